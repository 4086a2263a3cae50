/*
 * Plays multiplayer races against the other racer's device, whose hosting, joining and runs are
 * driven by the host's remote verbs. WithCar makes a new device with the first car, logged in when
 * a test needs chat. Lobbies opens the multiplayer screen and one lobby, and Race drives the
 * player's whole run and returns the result screens. Lobby and race traffic from the game is read
 * through "remote sent" as "race:" and "chat to" lines.
 */
using System.Text.RegularExpressions;
using Xunit;

// Multiplayer races against the other racer's device, played by the host's `remote` verbs.
public class MultiplayerTests
{
    /// <summary>
    /// The first heads-up lobby line; the second line carries "#2".
    /// </summary>
    const string Lobby = "UI/Race/Multiplayer/HeadsUpLobby/Races/Line(Clone)";

    static Game WithCar(bool loggedIn)
    {
        Game game = new Game();
        // Logging in is needed only where the test uses chat, such as sending rep, adding a friend
        // or asking for a rerace.
        if (loggedIn) game.Do("click UIController ShowScreen Settings", "type UI/Settings/Email speedy@example.com", "type UI/Settings/Password secret1",
            "type UI/Settings/PasswordConfirm secret1", "type UI/Settings/RacerName Speedy", "click SettingsScreen SubmitForm", "wait 0.5");
        game.Do("click UIController TutorialNever", "click UIController HideNoCar", "click UIController BuyVehicle");
        return game;
    }

    static string Lobbies(Game game, string show)
    {
        // The multiplayer screen is shown before the lobby is opened so that the chosen lobby
        // loads its races.
        return game.Do("click UIController ShowScreen Race", "click RaceScreen ShowScreen Multiplayer", "show UI/Race/Multiplayer", "click MultiplayerScreen " + show,
            "show UI/Race/Multiplayer");
    }

    // Burnout, stage, leave on the lane's green, shift on each shift light; the results and the balances,
    // read for a second (the game refreshes its lobby a second after it is back in it).
    static string Race(Game game, string lane)
    {
        // Holding Shift for 3.4 seconds is the burnout; after five seconds, Shift again stages.
        // Launch control is then held until the lane's green, and releasing it leaves.
        game.Do("press Shift", "wait 3.4", "release", "wait 5", "press Shift", "release", "press LaunchControl", "wait UI/Play/Controls/Tree/" + lane + "/Green", "release");
        // Four shifts, one on each shift light, move the car through its gears during the run.
        for (int gear = 1; gear < 5; gear++) game.Do("wait UI/Play/Controls/ShiftLight", "press Shift", "release");
        // The extra second lets the game refresh the lobby before the screens are read.
        return game.Do("wait UI/RaceOver", "wait 1", "show UI/RaceOver", "show UI/Header", "show UI/Message");
    }

    [Fact]
    public void HostingAPrivateRaceShowsItsPinTheOtherJoinsAndTheWinnerTakesTheWagerThenAsksForARerace()
    {
        using (Game game = WithCar(true))
        {
            Lobbies(game, "ShowHeadsupLobby");
            // A wager above the player's $1,000 is refused before any room is made.
            Assert.Contains("Invalid wager amount", game.Do("click Lobby HostRace", "type UI/Host/Wager $5,000", "click HostScreen HostNowPending", "show UI/Message"));
            // SetPrivate makes the room private, so the info text shows a six-digit PIN for the
            // other racer to join with.
            string shown = game.Do("type UI/Host/Wager $400", "click HostScreen SetPrivate", "click HostScreen HostNowPending", "wait 1", "show UI/Info", "remote sent");
            Assert.Matches(@"UI/Info/Text: Waiting for competitor to join. / Race PIN: \d{6}", shown);
            Assert.Contains("race: CreateRoom", shown);

            // Rico joins, stages and leaves a second after his green: the player wins by more than his car's edge.
            Assert.Contains("Now racing: Rico", game.Do("remote join Rico 77", "wait 1", "remote run 1", "show UI/Message"));
            shown = Race(game, "Left");
            Assert.Contains("UI/RaceOver/wonLost: You won!", shown);
            Assert.Contains("UI/RaceOver/Timeslip/rt/Them: 1", shown);
            // The other car's quarter-mile time is parsed with the invariant culture, so a decimal
            // point reads the same on any machine.
            Assert.InRange(float.Parse(Regex.Match(shown, "quarterET/Them: (.*)").Groups[1].Value.Trim(), System.Globalization.CultureInfo.InvariantCulture), 12f, 14.5f);
            Assert.Contains("UI/RaceOver/payout: $400", shown);
            // Winning the $400 wager takes cash from $1,000 to $1,400.
            Assert.Contains("UI/Header/Cash: $1,400", shown);
            Assert.Contains("UI/RaceOver/theirName: Rico", shown);
            // The first win leaves 14 more of the 15 in a row that earn 10 gold.
            Assert.Contains("UI/RaceOver/Session/Streak/Status: Win 14 more in a row to earn 10 gold!", shown);
            Assert.Contains("UI/RaceOver/AddFriend: Add friend", shown);
            Assert.Contains("UI/RaceOver/ReRace: Race again", shown);

            shown = game.Do("click DisplayResults SendRep", "click DisplayResults AddFriend", "show UI/RaceOver", "show UI/Message", "remote sent");
            Assert.Contains("UI/RaceOver/RepSent/Text: Rep sent!", shown);
            Assert.Contains("UI/Message/Text: Friend added!", shown);
            Assert.Matches(@"chat to 77: \S+:REP_POINT_ADDED:1:Speedy", shown);
            // The player's result goes to the other device with lane 0 and the run's numbers.
            Assert.Matches(@"race: ReceiveRunComplete 0 [\d.;]+", shown);

            // Race again: a private race request to Rico; his yes makes the room and tells him it is ready.
            game.Do("click DisplayResults ReRace", "click HostScreen HostNowPending");
            shown = game.Do("remote message 77 Rico PRIVATE_RACE_ACCEPTED", "wait 1", "remote sent");
            Assert.Matches(@"chat to 77: \S+:PRIVATE_RACE_REQUEST:1:Speedy:\$400\|", shown);
            Assert.Matches(@"chat to 77: \S+:PRIVATE_RACE_READY:1:Speedy:\d{10}", shown);
            Assert.Contains("Now racing: Rico", game.Do("remote join Rico 77", "wait 1", "show UI/Message"));

            // Rico's car now runs the quarter in under five seconds: the player is given the win, and only the win counts.
            game.Do("remote car Backwoods 50000 1000 10", "remote run 0.4");
            shown = Race(game, "Left");
            Assert.Contains("UI/RaceOver/wonLost: You won!", shown);
            // The session holds both wins, and the streak needs 13 more.
            Assert.Contains("UI/RaceOver/Session/WinsLosses: 2/0", shown);
            Assert.Contains("UI/RaceOver/Session/Streak/Status: Win 13 more in a row to earn 10 gold!", shown);
        }
    }

    [Fact]
    public void JoiningChecksTheCarsComboTyresAndTheWagerAndABracketRaceSendsTheDialIns()
    {
        using (Game game = WithCar(false))
        {
            // The hosted race needs tyre type 5 and combo 2, which the stock car lacks.
            game.Do("remote host Dana tireType=5 comboType=2");
            string shown = Lobbies(game, "ShowHeadsupLobby");
            Assert.Contains("UI/Race/Multiplayer/Main/HeadsUp/Count: 1 races", shown);
            Assert.Contains("UI/Race/Multiplayer/Main/Bracket/Count: -- races", shown);
            Assert.Contains(Lobby + "/name: Dana", shown);
            Assert.Contains(Lobby + "/treeType: Full Slicks 1/4: Full Tree", shown);
            shown = game.Do("click " + Lobby + ":MultiplayerRaceLine StartRace", "show UI/Message");
            // The refusal names each requirement the player's car does not meet.
            Assert.Contains("isn't configured for this race. This race requires you to have the following:  / Forced Induction / Full Slicks", shown);

            game.Do("remote host Dana wager=1500");
            // LoadRaces refreshes the lobby so that the new $1,500 wager replaces the earlier one.
            shown = game.Do("click MultiplayerScreen LoadRaces", "show " + Lobby, "click " + Lobby + ":MultiplayerRaceLine StartRace", "show UI/Message", "show UI/BuyCoins");
            Assert.Contains("wager: $1,500", shown);
            Assert.Contains("You don't have enough cash for that wager", shown);
            Assert.Contains("UI/BuyCoins/Title", shown);

            // A bracket race: Dana dials what her car runs, the player types 14; both dials reach both trees.
            game.Do("remote host Dana type=2 wager=200");
            shown = Lobbies(game, "ShowBracketLobby");
            // The lobby shows Dana's dial with fewer decimals than the tree does.
            string dial = Regex.Match(shown, "BracketLobby/Races/Line\\(Clone\\)/dial: (.*)").Groups[1].Value.Trim();
            shown = game.Do("click UI/Race/Multiplayer/BracketLobby/Races/Line(Clone):MultiplayerRaceLine StartRace", "type UI/DialIn/Dial 14", "click SetDialIn Done",
                "wait 1", "show UI/Play/Controls/Dials", "remote sent");
            Assert.Contains("UI/Play/Controls/Dials/Right: 14.000", shown);
            // The tree shows three decimals, so one "0" is added to the lobby's dial to match it.
            Assert.Contains("UI/Play/Controls/Dials/Left: " + dial + "0", shown);
            Assert.Contains("race: ReceiveDialIn 14", shown);

            game.Do("remote run 0.4");
            shown = Race(game, "Right");
            Assert.Contains("UI/RaceOver/Timeslip/dialIn/You: 14", shown);
            // The timeslip drops trailing zeros, so the dial is trimmed the same way for the
            // match.
            Assert.Contains("UI/RaceOver/Timeslip/dialIn/Them: " + dial.TrimEnd('0'), shown);
            Assert.StartsWith("-", Regex.Match(shown, "overUnder/You: (.*)").Groups[1].Value);
            Assert.Contains("UI/RaceOver/wonLost: You lost!", shown);
            // Losing the $200 wager takes cash from $1,000 to $800.
            Assert.Contains("UI/Header/Cash: $800", shown);
        }
    }

    [Fact]
    public void ThreeRacersHostAtOnceTheLobbiesListEachAndJoiningTheSecondRacesThatRacer()
    {
        using (Game game = WithCar(false))
        {
            // Ann and Bo host heads-up races; Cy's type=2 race goes to the bracket lobby, so each
            // lobby counts its own.
            game.Do("remote host Ann wager=100", "remote host Bo wager=250", "remote host Cy type=2 wager=200");
            string shown = Lobbies(game, "ShowHeadsupLobby");
            Assert.Contains("UI/Race/Multiplayer/Main/HeadsUp/Count: 2 races", shown);
            Assert.Contains("UI/Race/Multiplayer/Main/Bracket/Count: 1 races", shown);
            Assert.Contains(Lobby + "/name: Ann", shown);
            Assert.Contains(Lobby + "/wager: $100", shown);
            Assert.Contains(Lobby + "#2/name: Bo", shown);
            Assert.Contains(Lobby + "#2/wager: $250", shown);

            // Bo's race: he leaves a second after his green; Ann's and Cy's races stay listed.
            game.Do("click " + Lobby + "#2:MultiplayerRaceLine StartRace", "wait 1", "remote as Bo run 1");
            shown = Race(game, "Right");
            Assert.Contains("UI/RaceOver/theirName: Bo", shown);
            Assert.Contains("UI/RaceOver/payout: $250", shown);
            // After the race only Bo's line is gone: Ann stays in heads-up and Cy in bracket.
            shown = Lobbies(game, "ShowHeadsupLobby") + game.Do("click MultiplayerScreen ShowBracketLobby", "show UI/Race/Multiplayer/BracketLobby");
            Assert.Contains("UI/Race/Multiplayer/Main/HeadsUp/Count: 1 races", shown);
            Assert.Contains(Lobby + "/name: Ann", shown);
            Assert.DoesNotContain(Lobby + "#2", shown);
            Assert.Contains("UI/Race/Multiplayer/BracketLobby/Races/Line(Clone)/name: Cy", shown);
        }
    }

    [Fact]
    public void APrivateRaceIsJoinedByItsPinAndLeavingTheRaceGivesTheWagerBack()
    {
        using (Game game = WithCar(false))
        {
            // A race with a password is left out of the lobby lists, so the 1050 lobby counts
            // none; only its PIN finds it.
            game.Do("remote host Rico password=445566 type=3 wager=300 treeType=1");
            Assert.Contains("Index1050Lobby/raceCount: 0 races", Lobbies(game, "Show1050Lobby"));
            // A PIN that matches no race keeps the entry screen open with a message.
            string shown = game.Do("click Lobby JoinPrivate", "type UI/EnterCode/current 4455", "click EnterPINScreen Done", "show UI/EnterCode");
            Assert.Contains("UI/EnterCode/message: No race found with that PIN", shown);
            shown = game.Do("type UI/EnterCode/current 445566", "click EnterPINScreen Done", "wait 1", "show UI/Play", "show UI/Message", "show UI/Header");
            // With both dials at 10.5 the race is run on the Pro tree.
            Assert.Contains("Now racing: Rico / Naturally Aspirated Small Block on Street Tires / Dial: 10.5", shown);
            Assert.Contains("UI/Play/Controls/Dials/Left: 10.500", shown);
            Assert.Contains("UI/Play/Controls/Dials/Right: 10.500", shown);
            Assert.Contains("UI/Play/Controls/Tree/Pro: Pro tree", shown);
            // Leaving the race before it runs returns the $300 wager, so cash is back to $1,000.
            shown = game.Do("click UIController ExitGame", "wait 1", "show UI/Header", "remote sent");
            Assert.Contains("UI/Header/Cash: $1,000", shown);
            // The backreference requires LeaveRoom to name the same room as JoinRoom.
            Assert.Matches("race: JoinRoom (\\S+)[\\s\\S]*race: LeaveRoom \\1", shown);
        }
    }

    [Fact]
    public void AnOtherRacerWhoNeverStagesIsDisqualifiedByTheStartCountdown()
    {
        using (Game game = WithCar(false))
        {
            // No "remote run" is given, so Rico never stages or leaves.
            game.Do("remote host Rico wager=100");
            Lobbies(game, "ShowHeadsupLobby");
            // The join output and the race output are joined so one string holds all the results.
            string shown = game.Do("click " + Lobby + ":MultiplayerRaceLine StartRace", "wait 1") + Race(game, "Right");
            Assert.Contains("UI/RaceOver/wonLost: You won!", shown);
            Assert.Contains("UI/RaceOver/margin: DQ", shown);
            Assert.Contains("UI/RaceOver/Timeslip/quarterET/Them: ---", shown);
            // The DQ win pays the $100 wager: $1,000 becomes $1,100.
            Assert.Contains("UI/Header/Cash: $1,100", shown);

            // Rico's lane (the left) is the one the countdown red-lights.
            shown = game.Do("remote sent");
            // Only Rico's lane, 0, is red-lighted; the player's lane, 1, is not.
            Assert.Contains("race: ReceiveRedlighted 0", shown);
            Assert.DoesNotContain("race: ReceiveRedlighted 1", shown);
        }
    }

    [Fact]
    public void TakingRepStopsAfterTenADayAndFifteenWinsInARowOverFiveRacersPayTheStreakBonus()
    {
        using (Game game = WithCar(true))
        {
            string[] racers = { "Ann", "Bo", "Cy", "Di", "Ed" };
            string shown = null;
            for (int race = 1; race <= 30; race++)
            {
                // Fifteen wins over the five racers pay the bonus; fifteen more over Ann and Bo alone do not.
                int racer = race <= 15 ? race % 5 : race % 2;
                // Each racer is hosted with its own playerId from 80 on, so the game counts them
                // as different racers.
                game.Do("remote host " + racers[racer] + " playerId=" + (80 + racer) + " distance=660 treeType=1");
                game.Do("click UIController ShowScreen Race", "click RaceScreen ShowScreen Multiplayer", "click MultiplayerScreen ShowHeadsupLobby",
                    "click " + Lobby + ":MultiplayerRaceLine StartRace", "wait 1", "remote run 1");
                shown = Race(game, "Right");
                Assert.Contains("UI/RaceOver/wonLost: You won!", shown);
                // Rep is taken after races 1 to 11 only, which is enough to reach the daily limit
                // and try once past it.
                if (race <= 11) shown += game.Do("click DisplayResults TakeRep", "show UI/RaceOver/RepSent", "show UI/Message");
                if (race == 10) Assert.Contains("UI/RaceOver/RepSent/Text: Rep taken!", shown);
                // The eleventh TakeRep is refused once ten have been used that day.
                if (race == 11) Assert.Contains("You cannot send negative rep anymore today. You can only do that 10 times a day.", shown);
                if (race == 15) Assert.Contains("UI/Message/Text: Win streak at 15! 10 Gold BONUS!", shown);
            }
            // The second 15-win streak, raced only against Ann and Bo, earns no bonus.
            Assert.Contains("UI/Message/Text: Win streak at 15, but you must race at least 5 other racers to earn the gold bonus.", shown);
            // Gold ends at 10, the one bonus from race 15.
            Assert.Contains("UI/Header/Gold: Gold: 10", shown);
            Assert.Contains("UI/RaceOver/Session/WinsLosses: 30/0", shown);
            Assert.Contains("UI/RaceOver/Session/Streak/Daily: Race 20 more in a row to earn 10 gold!", shown);
            // Exactly ten removals are sent, so the refused eleventh sends nothing.
            Assert.Equal(10, Regex.Matches(game.Do("remote sent"), "REP_POINT_REMOVED").Count);
        }
    }
}
