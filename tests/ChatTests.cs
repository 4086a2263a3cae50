/*
 * Exercises friends and chat end to end through the host's command verbs, with the host standing
 * in for the other chat users by sending and recording messages. Each test starts from LoggedIn, a
 * fresh device with a new account, and sometimes from AskRico, which has the player send a race
 * request to a new friend. Outgoing messages are checked through "remote sent", which prints them
 * as "chat to <id>: <sender>-<n>:<KIND>:1:<name>[:payload]". Screen text is read back with "show",
 * and colour tags such as [FFFFFF] are part of the text being matched.
 */
using Xunit;

// Friends and chat: the player (Speedy) and other chat users played by the host.
public class ChatTests
{
    // A new device whose player creates an account (Speedy, id 1) through the Settings form.
    static Game LoggedIn()
    {
        // Each Game gets its own temporary data folder, so the account made here exists only on
        // this device unless the folder is passed to a later Game.
        Game game = new Game();
        // The final half-second wait gives the form time to finish submitting before the caller's
        // first command runs.
        game.Do("click UIController ShowScreen Settings", "type UI/Settings/Email speedy@example.com", "type UI/Settings/Password secret1",
            "type UI/Settings/PasswordConfirm secret1", "type UI/Settings/RacerName Speedy", "click SettingsScreen SubmitForm", "wait 0.5");
        return game;
    }

    const string Request = "PRIVATE_RACE_REQUEST $500|Nitrous|Slicks|FULL|1/4|City Dragway|HEADS_UP";

    // The player buys the first car, takes the stranger Rico (77) as a friend and asks him to race.
    static void AskRico(Game game)
    {
        // A chat from an unknown id opens the yes/no prompt; answering Yes makes Rico a friend,
        // and he is then selected in the friends list.
        game.Do("click UIController BuyVehicle", "remote chat 77 Rico hi", "wait 1", "click UI/YesNo/Yes:UIButton OnClick");
        game.Do("click FriendsListScreen RaceFriend", "click HostScreen HostNowPending");
    }

    [Fact]
    public void AStrangerBecomesAFriendAndTheyChatBothWays()
    {
        using (Game game = LoggedIn())
        {
            // The prompt appears only after the one-second wait, so the wait must stay before the
            // "show".
            Assert.Contains("Rico[FFFFFF] wants to chat", game.Do("remote chat 77 Rico hi", "wait 1", "show UI/YesNo"));
            game.Do("click UI/YesNo/Yes:UIButton OnClick", "type UI/Friends/Panel/Chat/Input hello", "click FriendsListScreen SendChat");
            Assert.Contains("Lines: Rico: hi / Speedy: hello", game.Do("show UI/Friends"));
            // The counter after "1-" is not fixed, so the match uses \d+ and does not pin it to a
            // value.
            Assert.Matches("chat to 77: 1-\\d+:PRIVATE_CHAT:1:Speedy:hello", game.Do("remote sent"));

            // The summary notice is one of several that appear two seconds apart, so all three
            // views are captured and searched together.
            string shown = game.Do("remote status 77 online", "wait 1", "click FriendsListScreen ShowFriends", "show UI/Friends",
                "wait 2", "show UI/Notification", "wait 2", "show UI/Notification", "wait 2", "show UI/Notification");
            Assert.Contains("Grid/77/Name: Rico", shown);
            Assert.Contains("Grid/77/Status: Online", shown);
            Assert.Contains("You have 1 friend online.", shown);

            // A message arriving while the friends list is closed raises a notification instead of
            // adding silently, and the conversation keeps its earlier lines in order.
            shown = game.Do("click UIController ShowFriendsList", "remote chat 77 Rico race me?", "wait 1", "show UI/Notification",
                "click UIController ShowFriendsList", "click UI/Friends/Panel/List/Grid/77:FriendLine Chat", "show UI/Friends");
            Assert.Contains("Rico[FFFFFF] has sent you a message.", shown);
            Assert.Contains("Lines: Rico: hi / Speedy: hello / Rico: race me?", shown);
            // Without a car, racing him stops where the Race button stops, with no error for the error log.
            shown = game.Do("click SettingsScreen EnableErrorLogging", "click FriendsListScreen RaceFriend", "wait 0.1", "show UI/Race", "remote sent");
            Assert.Contains("UI/Race is not shown", shown);
            Assert.DoesNotContain("error report", shown);

            // Removing the only friend leaves the list showing its empty-state text.
            shown = game.Do("click UIController ShowFriendsList", "click UI/Friends/Panel/List/Grid/77:FriendLine Chat", "click FriendsListScreen RemoveFriend", "show UI/Friends");
            Assert.DoesNotContain("Rico", shown);
            Assert.Contains("NoFriends", shown);
        }
    }

    [Fact]
    public void ARaceRequestAcceptedEitherWayHostsAndJoinsByPIN()
    {
        using (Game game = LoggedIn())
        {
            AskRico(game);
            // When the friend accepts, the player's device creates the room and replies with a
            // ten-digit PIN for the friend to join.
            string sent = game.Do("remote message 77 Rico PRIVATE_RACE_ACCEPTED", "wait 2", "remote sent");
            Assert.Contains("race: CreateRoom", sent);
            Assert.Matches("chat to 77: 1-\\d+:PRIVATE_RACE_READY:1:Speedy:\\d{10}", sent);
            // The reply to INCORRECT_COMBO appears only after several seconds, hence the
            // four-second wait.
            Assert.Contains("Rico doesn't have the right combo", game.Do("remote message 77 Rico INCORRECT_COMBO", "wait 4", "show UI/Message"));
        }
        using (Game game = LoggedIn())
        {
            // A car is bought first so that the player can say Yes to a request at all.
            game.Do("click UIController BuyVehicle", "remote message 77 Rico " + Request, "wait 1");
            Assert.Contains("Waiting for other racer...", game.Do("click UI/YesNo/Yes:UIButton OnClick", "show UI/Info"));
            // comboType=2 gives the hosted room a combo the stock car does not meet, so the
            // player's device refuses it and tells the host INCORRECT_COMBO after its own
            // ACCEPTED.
            string shown = game.Do("remote host Rico password=4455667788 playerId=77 comboType=2", "remote message 77 Rico PRIVATE_RACE_READY 4455667788",
                "wait 6", "show UI/Message", "remote sent");
            Assert.Contains("Your car isn't configured for this race", shown);
            Assert.Matches("PRIVATE_RACE_ACCEPTED:1:Speedy\\s+chat to 77: 1-\\d+:INCORRECT_COMBO:1:Speedy", shown);
            // The second room is hosted with the default combo and a different PIN, so this time
            // the join goes through.
            shown = game.Do("remote message 77 Rico " + Request, "wait 1", "click UI/YesNo/Yes:UIButton OnClick",
                "remote host Rico password=1122334455 playerId=77", "remote message 77 Rico PRIVATE_RACE_READY 1122334455", "wait 6", "remote sent");
            // The backreference \1 requires JoinRoom to name the same room that was printed on the
            // "room:" line.
            Assert.Matches("room: (\\S+)[\\s\\S]*race: JoinRoom \\1", shown);
        }
    }

    [Fact]
    public void RaceRequestsRefusedBusyCancelledAndBlocked()
    {
        using (Game game = LoggedIn())
        {
            // The request text in the prompt gives the wager taken from the request's first field.
            Assert.Contains("Rico[FFFFFF] wants to race for $500!", game.Do("remote message 77 Rico " + Request, "wait 1", "show UI/YesNo"));
            // While Rico's prompt is still open, Dana's request is not shown; her device is sent
            // BUSY on its own.
            Assert.Matches("chat to 78: 1-\\d+:BUSY:1:Speedy", game.Do("remote message 78 Dana " + Request, "wait 4", "remote sent"));
            // A cancel from the sender closes the open prompt and shows a message in its place.
            string shown = game.Do("remote message 77 Rico PRIVATE_RACE_CANCELLED", "wait 4", "show UI/Message", "show UI/YesNo");
            Assert.Contains("Rico[FFFFFF] cancelled the request", shown);
            Assert.Contains("UI/YesNo is not shown", shown);

            // Each fresh request reopens the prompt, so every button is tested from the same
            // starting point.
            Assert.Contains(":PRIVATE_RACE_DENIED:1:Speedy", game.Do("remote message 77 Rico " + Request, "wait 1", "click UI/YesNo/No:UIButton OnClick", "remote sent"));
            Assert.Contains("User blocked", game.Do("remote message 77 Rico " + Request, "wait 1", "click UI/YesNo/Block:UIButton OnClick", "show UI/Message"));
            // After Block, even a plain chat from that id is answered with BUSY.
            string sent = game.Do("remote chat 77 Rico hey", "wait 1", "remote sent");
            Assert.EndsWith(":BUSY:1:Speedy", sent.Trim());
            // The block is per user: Dana's request still opens the prompt.
            Assert.Contains("Dana[FFFFFF] wants to race", game.Do("remote message 78 Dana " + Request, "wait 1", "show UI/YesNo"));
            game.Do("click UI/YesNo/No:UIButton OnClick");
        }
        using (Game game = LoggedIn())
        {
            AskRico(game);
            // With no wager set, the request carries $100 and the stock car's induction and tyres.
            Assert.Contains(":PRIVATE_RACE_REQUEST:1:Speedy:$100|Naturally Aspirated|Street Tires|FULL|1/4|City Dragway|HEADS_UP", game.Do("remote sent"));
            // The wait panel is read both before and after the denial to show it closes when the
            // answer arrives.
            string shown = game.Do("show UI/Wait", "remote message 77 Rico PRIVATE_RACE_DENIED", "wait 1", "show UI/Message", "show UI/Wait");
            Assert.Contains("UI/Wait/Text: Waiting for your friend to answer", shown);
            Assert.Contains("Rico doesn't want to race right now.", shown);
            Assert.Contains("UI/Wait is not shown", shown);
            game.Do("click UIController ShowFriendsList", "click UI/Friends/Panel/List/Grid/77:FriendLine Chat", "click FriendsListScreen RaceFriend", "click HostScreen HostNowPending");
            // BUSY from the friend closes the wait and reports it as a message.
            Assert.Contains("Rico [FFFFFF] is currently busy.", game.Do("remote message 77 Rico BUSY", "wait 1", "show UI/Message"));
            game.Do("click UIController ShowFriendsList", "click UI/Friends/Panel/List/Grid/77:FriendLine Chat", "click FriendsListScreen RaceFriend", "click HostScreen HostNowPending");
            // A single cancel click must send exactly one CANCELLED message; the regex count shows
            // that nothing is sent twice.
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(game.Do("click UI/Wait/Cancel:UIButton OnClick", "remote sent"), ":PRIVATE_RACE_CANCELLED:1:Speedy"));
        }
    }

    [Fact]
    public void AStrangerToldNoRepAndGoodRaceNoticesAndARepeatedMessageDropped()
    {
        using (Game game = LoggedIn())
        {
            // Saying No to a stranger's chat replies NOT_A_FRIEND instead of adding a friend.
            game.Do("remote chat 90 Vex yo", "wait 1", "click UI/YesNo/No:UIButton OnClick");
            Assert.Matches("chat to 90: 1-\\d+:NOT_A_FRIEND:1:Speedy", game.Do("remote sent"));
            Assert.Contains("Vex[FFFFFF] does not have you as a friend", game.Do("remote message 90 Vex NOT_A_FRIEND", "wait 1", "show UI/Message"));

            // Rep starts at 50 RP on a new account, so one added point shows 51.
            string shown = game.Do("remote message 78 Dana REP_POINT_ADDED", "wait 1", "show UI/Header", "show UI/Notification");
            Assert.Contains("Rep: 51 RP", shown);
            Assert.Contains("Dana has given you 1 rep point!", shown);
            // "remote again" redelivers the last message, REP_POINT_REMOVED. Rep goes from 51 to
            // 50 and not 49, and only one "taken away" notice appears, which shows the duplicate
            // is ignored.
            shown = game.Do("remote message 78 Dana GOOD_RACE", "remote message 78 Dana REP_POINT_REMOVED", "remote again", "wait 1", "show UI/Header",
                "wait 1.5", "show UI/Notification", "wait 2", "show UI/Notification", "wait 2", "show UI/Notification");
            Assert.Contains("Rep: 50 RP", shown);
            Assert.Contains("Dana says good race!", shown);
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(shown, "Dana has taken away 1 rep point!"));
            // A name containing the pipe character is kept whole, even though pipes separate the
            // fields of race requests.
            game.Do("remote chat 91 Bo|Duke yo", "wait 1", "click UI/YesNo/Yes:UIButton OnClick");
            // A second Game on the same data folder reads what the first saved, as a later run of
            // the app would.
            using (Game next = new Game(game.Data))
            {
                Assert.Contains("Grid/91/Name: Bo|Duke", next.Do("click UIController ShowFriendsList", "show UI/Friends"));
            }
        }
    }
}
