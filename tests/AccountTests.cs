/*
 * Drives the game through text commands given to Game.Do and Game.Call, and asserts on the text
 * they return. Form submissions and leaderboard clicks are followed by a short wait before the
 * result is shown, so the service's answer has time to arrive. The account test runs two games on
 * one data folder, so the second can only show what the first saved. The leaderboard test logs two
 * racers in turn so that their runs share boards. The last two tests check what reaches the
 * service and what the screens show when the service refuses a request or has been stopped.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class AccountTests
{
    // Fills the Settings form, presses Login (or Save) and returns the message the screen pops.
    static string Submit(Game game, string email, string password, string confirm, string name, string team = "")
    {
        // The 0.1 second wait gives the request time to be answered before UI/Message is read.
        return game.Do("type UI/Settings/Email " + email, "type UI/Settings/Password " + password, "type UI/Settings/PasswordConfirm " + confirm,
            "type UI/Settings/RacerName " + name, "type UI/Settings/TeamName " + team, "click SettingsScreen SubmitForm", "wait 0.1", "show UI/Message");
    }

    [Fact]
    public void AccountFormChecksCreatesSavesLogsOutAndLogsInAndTheLoginIsKept()
    {
        string data;
        using (Game game = new Game())
        {
            data = game.Data;
            game.Do("click UIController ShowScreen Settings");
            // Each of these submissions breaks exactly one rule and keeps the others valid, so the
            // message names that rule: a confirmation that differs, a 3-letter password, a
            // 3-letter name, an email with no dot after the @, the refused name guest, a 13-letter
            // team, a bad word, and a 24-character name.
            Assert.Contains("Passwords do not match.", Submit(game, "bob@example.com", "secret1", "secret2", "Bobby"));
            Assert.Contains("Passwords must be at least 5", Submit(game, "bob@example.com", "abc", "abc", "Bobby"));
            Assert.Contains("Racer name must be at least 4", Submit(game, "bob@example.com", "secret1", "secret1", "Bob"));
            Assert.Contains("Email is invalid.", Submit(game, "bob@example", "secret1", "secret1", "Bobby"));
            Assert.Contains("Please choose a unique Racer Name", Submit(game, "bob@example.com", "secret1", "secret1", "guest"));
            Assert.Contains("Team name must be less than 10", Submit(game, "bob@example.com", "secret1", "secret1", "Bobby", "TheRocketeers"));
            Assert.Contains("Racer Name cannot contain bad words.", Submit(game, "bob@example.com", "secret1", "secret1", "Shitbox"));
            Assert.Contains("Name must be less than 20", Submit(game, "bob@example.com", "secret1", "secret1", "Bobby_the_quickest_racer"));
            // None of the refused submissions may leave the waiting icon up.
            Assert.Contains("Services/waitingIcon is not shown", game.Do("show Services/waitingIcon"));
            Assert.Contains("Account created!", Submit(game, "bob@example.com", "secret1", "secret1", "Bobby", "Rockets"));
            // Once logged in, submitting again updates the account instead of creating one, and
            // the rename to Bobcat is what the later logins must use.
            Assert.Contains("Information updated.", game.Do("type UI/Settings/RacerName Bobcat", "click SettingsScreen SubmitForm", "wait 0.1", "show UI/Message"));
            Assert.Contains("You're now logged out.", game.Do("click SettingsScreen Logout", "show UI/Message"));
            // After the logout, a known email with a wrong password is refused as existing, and a
            // taken name is caught whatever its case, since BOBCAT matches Bobcat.
            Assert.Contains("Email already exists!", Submit(game, "bob@example.com", "wrong12", "wrong12", "Bobcat"));
            Assert.Contains("Racer name already exists!", Submit(game, "ann@example.com", "secret1", "secret1", "BOBCAT"));
            // The right email and password with the current name log back in.
            Assert.Contains("You're now logged in!", Submit(game, "bob@example.com", "secret1", "secret1", "Bobcat", "Rockets"));

            // Each chosen option must then show in the settings with the same bracketed value, and
            // the button reads Save while logged in.
            string shown = game.Do("click SettingsScreen ChooseHigh", "click SettingsScreen DisableSound", "click SettingsScreen EnableErrorLogging",
                "click SettingsScreen DisableGooglePlay", "click SettingsScreen EnableVideoAds", "show UI/Settings");
            Assert.Contains("Login: Save", shown);
            Assert.Contains("Graphics/High: High [94,188,255]", shown);
            Assert.Contains("Sound/Off: Off [94,188,255]", shown);
            Assert.Contains("ErrorLogging/On: On [94,188,255]", shown);
            Assert.Contains("GooglePlay/Off: Off [94,188,255]", shown);
            Assert.Contains("VideoAds/Off: Off [94,188,255]", shown);
        }
        // A second game on the first one's data folder must start logged in, with the saved name,
        // team and sound choice, and can submit straight away as an update.
        using (Game game = new Game(data))
        {
            string shown = game.Do("click UIController ShowScreen Settings", "show UI/Settings");
            Assert.Contains("RacerName: Bobcat", shown);
            Assert.Contains("TeamName: Rockets", shown);
            Assert.Contains("Login: Save", shown);
            Assert.Contains("Sound/Off: Off [94,188,255]", shown);
            Assert.Contains("Information updated.", game.Do("click SettingsScreen SubmitForm", "wait 0.1", "show UI/Message"));
        }
        // The saved preferences must not hold the password as typed.
        Assert.DoesNotContain("secret1", File.ReadAllText(Path.Combine(data, "playerprefs.txt")));
    }

    // A test-and-tune run: burnout, roll in, stage, launch on the green, then shift through the gears or stay in first.
    static float Race(Game game, bool shift)
    {
        // The steps run in this order: hold Shift for 3.4 seconds, release, and wait 5 seconds.
        // Then tap Shift once, hold LaunchControl until the tree's left green shows, and release
        // it.
        game.Do("click UIController TestRunNow", "click RaceScreen StartTuningRace", "wait 1", "press Shift", "wait 3.4", "release", "wait 5",
            "press Shift", "release", "press LaunchControl", "wait UI/Play/Controls/Tree/Left/Green", "release");
        // With shift, four more Shift taps follow, 1.5 seconds apart; without it, the car stays in
        // first gear for the whole run.
        if (shift) game.Do(Enumerable.Repeat(new[] { "wait 1.5", "press Shift", "release" }, 4).SelectMany(c => c).ToArray());
        // The result is the You reading of the timeslip's quarterET once the race-over screen
        // appears.
        return Number(game.Do("wait UI/RaceOver", "show UI/RaceOver/Timeslip/quarterET/You"), "You");
    }

    static float Number(string shown, string path)
    {
        // Reads the first number after "path: " in the shown text, with the path escaped so that
        // brackets and dots match literally. For example, "Score(Clone)/Score: 11.52" gives 11.52.
        // A path that is not shown leaves the group empty, and float.Parse throws.
        return float.Parse(Regex.Match(shown, Regex.Escape(path) + ": ([0-9.]+)").Groups[1].Value, CultureInfo.InvariantCulture);
    }

    [Fact]
    public void LoggedInRunsReachTheBoardsRankedAndPurchasesSnapshotTheBalance()
    {
        using (Game game = new Game())
        {
            // The tutorial and no-car prompts are dismissed and a car is bought first, so the
            // logged-in racer can race.
            game.Do("click UIController TutorialNever", "click UIController HideNoCar", "click UIController BuyVehicle", "click UIController ShowScreen Settings");
            Submit(game, "ann@example.com", "secret1", "secret1", "Annie", "Rockets");
            float annie = Race(game, true);
            game.Do("click UIController ShowScreen Upgrade", "click UpgradeListHandler ApplyExhaustFilter", "click UI/Upgrade/Parts/List/Panel/Part(Clone):ModificationDisplay OnBuyNow");
            // Buying the exhaust part must send a balance snapshot with the cash left after the
            // purchase.
            Assert.Contains("balance snapshot: Cash 600, Gold 0, Rep 50", game.Do("remote sent"));
            game.Do("click UIController ShowScreen Settings", "click SettingsScreen Logout");
            Submit(game, "bob@example.com", "secret1", "secret1", "Bobby");
            float bobby = Race(game, false);

            string shown = game.Do("click UIController ShowLeaderboards", "wait 0.1", "show UI/Leaderboards");
            // The board name comes from the timeslip reading that the submitted score matched
            // (finishTime gives Finish Time). Board 12's score matched no reading, so it is named
            // Score.
            Assert.Contains("Board(Clone)/Name: Finish Time #1", shown);
            // The leader's time is printed with the format 0.###, so 11.5 shows as 11.5 and
            // 11.5234 shows as 11.523.
            Assert.Contains("Board(Clone)/Leader: Leader: Annie (Rockets)  @ " + annie.ToString("0.###", CultureInfo.InvariantCulture), shown);
            Assert.Contains("Name: Score #12", shown);
            shown = game.Do("click UI/Leaderboards/Boards/Grid/Board(Clone):LeaderboardSummary ShowScores", "wait 0.1", "show UI/Leaderboards");
            Assert.Contains("Title: Finish Time #1", shown);
            Assert.Contains("Score(Clone)/Rank: 1)", shown);
            Assert.Contains("Score(Clone)/Racer: Annie", shown);
            Assert.Contains("Score(Clone)/Team: Rockets", shown);
            // A field containing Time makes the board ascending, so Annie's faster shifted run
            // must rank first and Bobby's run, which stays in first gear, second. Bobby has no
            // team, so None is shown.
            Assert.Equal(annie, Number(shown, "Score(Clone)/Score"));
            Assert.Contains("Score(Clone)#2/Rank: 2)", shown);
            Assert.Contains("Score(Clone)#2/Racer: Bobby", shown);
            Assert.Contains("Score(Clone)#2/Team: None", shown);
            Assert.Equal(bobby, Number(shown, "Score(Clone)#2/Score"));
            Assert.True(annie < bobby);

            // The service is stopped before the second board is opened, so its request gets no
            // answer. The screen must still offer Back and must not leave its waiting icon up.
            shown = game.Do("click LeaderboardScreen ShowLeaderboards", "remote service stop",
                "click UI/Leaderboards/Boards/Grid/Board(Clone)#2:LeaderboardSummary ShowScores", "wait 0.1", "show UI/Leaderboards", "show UI/Leaderboards/waitingIcon");
            Assert.Contains("UI/Leaderboards/Back: Back", shown);
            Assert.Contains("waitingIcon is not shown", shown);
        }
    }

    [Fact]
    public void ErrorsReachTheServiceOnlyWithErrorLoggingOn()
    {
        using (Game game = new Game())
        {
            // This error is logged while error logging is still off, so it must not be sent.
            game.Call("Stubs", "UnityEngine.Debug", "LogError", "Before");
            game.Do("click UIController ShowScreen Settings", "click SettingsScreen EnableErrorLogging");
            game.Call("Stubs", "UnityEngine.Debug", "LogError", "After");
            // This error and the warning are logged with error logging on, yet neither may reach
            // the service; only After is sent.
            game.Call("Stubs", "UnityEngine.Debug", "LogError", "Shader failed");
            game.Call("Stubs", "UnityEngine.Debug", "LogWarning", "Warned");
            string sent = game.Do("wait 0.1", "remote sent");
            Assert.Contains("error report: After: ", sent);
            Assert.DoesNotContain("Before", sent);
            Assert.DoesNotContain("Shader", sent);
            Assert.DoesNotContain("Warned", sent);
        }
    }

    [Fact]
    public void ServiceRefusingOrNotAnsweringShowsTheScreensMessage()
    {
        using (Game game = new Game())
        {
            game.Do("click UIController ShowScreen Settings");
            Submit(game, "ann@example.com", "secret1", "secret1", "Annie");
            game.Do("click SettingsScreen Logout");
            Submit(game, "bob@example.com", "secret1", "secret1", "Bobby");
            // The name annie differs only in case from the first account's name, so the service
            // refuses the rename and the screen shows its save error.
            Assert.Contains("Error saving information.", game.Do("type UI/Settings/RacerName annie", "click SettingsScreen SubmitForm", "wait 0.1", "show UI/Message"));

            // With the service stopped, creating a third account gets no answer, and the screen
            // must report that the user data could not be saved.
            game.Do("remote service stop", "click SettingsScreen Logout");
            Assert.Contains("Had an error saving user data", Submit(game, "cat@example.com", "secret1", "secret1", "Catty"));
        }
    }
}
