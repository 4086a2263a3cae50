/*
 * Drives a Game through scripted command strings (clicks, key presses, releases, waits and shows)
 * and checks the text it returns for the tutorial, career, quick, bracket and test-and-tune races,
 * pausing, tree timing, redlights and engine damage. Helpers build the starting states: a bought
 * car, or a car with the Dabbler bundle. Each race then runs Stage and Launch in that order,
 * because Launch begins by releasing the launch control that Stage's last step holds. The returned
 * text is read as lines of the form "path: value", and Value and Number pull single entries out of
 * it.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class RaceTests
{
    /// <summary>
    /// Paths to repeated UI items name the first clone; tests append "#2" or "#3" to reach later
    /// ones, as in Races + "#2".
    /// </summary>
    const string Tree = "UI/Play/Controls/Tree";
    const string Groups = "UI/Race/Career/Groups/List/Panel/Group(Clone)";
    const string Races = "UI/Race/Career/Races/List/Panel/Race(Clone)";
    /// <summary>
    /// Ends with a slash so a line name from QuickLine can be appended directly.
    /// </summary>
    const string Quick = "UI/Race/QuickRace/Lobby/Races/";

    // Burnout to the middle of the gauge, roll to pre-stage, stage and hold launch control.
    static readonly string[] Stage = { "press Shift", "wait 3.4", "release", "wait 5", "press Shift", "release", "press LaunchControl" };

    /// <summary>
    /// Skips the tutorial, hides the no-car prompt and buys a vehicle; the tests treat $1,000 as
    /// the cash this leaves.
    /// </summary>
    static Game WithCar()
    {
        Game game = new Game();
        game.Do("click UIController TutorialNever", "click UIController HideNoCar", "click UIController BuyVehicle");
        return game;
    }

    // $20,000 bought in the store pay for the Dabbler bundle: about twice the power, the adjustable computer.
    static Game WithDabbler()
    {
        Game game = WithCar();
        for (int i = 0; i < 4; i++) game.Call("Stubs", "Unibiller", "CompletePurchaseForTest", "com.brivoria.nolimit.5000cash");
        game.Do("click UIController ShowScreen Upgrade", "click UpgradeListHandler PurchaseDabbler");
        return game;
    }

    // Let go of launch control on the lane's green, shift on each shift light, and read the results.
    static string Launch(Game game, string lane = "Left")
    {
        // The lane must be the one the player's tree runs on; bracket tests get it from
        // PlayerLane.
        game.Do("wait " + Tree + "/" + lane + "/Green", "release");
        // Four passes, one shift from each of gears 1 to 4, each waiting for the shift light
        // before pressing.
        for (int gear = 1; gear < 6; gear++) game.Do("wait UI/Play/Controls/ShiftLight", "press Shift", "release");
        // The text returned joins the three shows, so callers can check results, header cash and
        // any message together.
        return game.Do("wait UI/RaceOver", "show UI/RaceOver", "show UI/Header", "show UI/Message");
    }

    /// <summary>
    /// The path is escaped so its slashes, dots and parentheses match literally, and Multiline
    /// anchors it to a line start. Because the match ends at ": ", "quarterET/You" does not pick up
    /// "quarterET/Title". The lazy group with an optional \r drops a Windows line ending. With no
    /// match, Groups[1].Value is "", so "UI/Header/Cash: $4,100" gives "$4,100" and an absent path
    /// gives an empty string.
    /// </summary>
    static string Value(string shown, string path)
    {
        return Regex.Match(shown, "^" + Regex.Escape(path) + ": (.*?)\r?$", RegexOptions.Multiline).Groups[1].Value;
    }

    /// <summary>
    /// Keeps only digits, minus signs and dots, then parses with the invariant culture. "$4,100"
    /// becomes 4100, "99%" becomes 99 and "-$300" becomes -300. An absent path leaves "", and
    /// float.Parse then throws FormatException, so a missing line fails the test.
    /// </summary>
    static float Number(string shown, string path)
    {
        return float.Parse(Regex.Replace(Value(shown, path), "[^-0-9.]", ""), System.Globalization.CultureInfo.InvariantCulture);
    }

    // A quick race's line: the first heads-up one (no dial) or the first bracket one.
    static string QuickLine(string shown, bool bracket)
    {
        // Group 1 captures the line's own name, such as "Line(Clone)" or "Line(Clone)#3", and
        // group 2 captures its dial text. First takes the earliest line whose "is it not N/A" test
        // equals bracket, and it throws if no line qualifies.
        return Regex.Matches(shown, Regex.Escape(Quick) + @"(Line\(Clone\)(?:#\d+)?)/dial: (.*)")
            .First(m => (m.Groups[2].Value.Trim() != "N/A") == bracket).Groups[1].Value;
    }

    // A bracket race's lane: the opponent's dial shows on the other side of the tree.
    static string PlayerLane(Game game, string dial)
    {
        // If the left dial shows the opponent's number, the player is on the right. Both sides are
        // parsed from text with the invariant culture, so equal strings compare equal.
        return Number(game.Do("show UI/Play/Controls/Dials"), "UI/Play/Controls/Dials/Left") == float.Parse(dial, System.Globalization.CultureInfo.InvariantCulture) ? "Right" : "Left";
    }

    /// <summary>
    /// The returned text holds both shows of UI/Race, from before and after the group opens, so
    /// callers can check group and race entries from one call.
    /// </summary>
    static string StartCareerRace(Game game)
    {
        return game.Do("click UIController ShowScreen Race", "show UI/Race", "click " + Groups + ":RaceGroupDisplay GoRacing", "show UI/Race",
            "click " + Races + ":CareerRaceDisplay GoRacing");
    }

    [Fact]
    public void TutorialStepsThroughBurnoutStageAndLaunchThenOpensTheGarage()
    {
        // The second Game is built from this data after the first is disposed, to check the nag
        // stays away in a new session.
        string data;
        using (Game game = new Game())
        {
            data = game.Data;
            Assert.Contains("Hold the Burnout button", game.Do("click UIController TutorialNow", "wait 1", "show UI/Play/Tutorial"));
            // These are Stage's timings: a 3.4 s burnout, then 0.6 s here plus 4.4 s next, the 5 s
            // that Stage waits to roll to pre-stage.
            Assert.Contains("Nice burnout!", game.Do("press Shift", "wait 3.4", "release", "wait 0.6", "show UI/Play/Tutorial"));
            Assert.Contains("You are pre-staged.", game.Do("wait 4.4", "show UI/Play/Tutorial"));
            Assert.Contains("You are staged!", game.Do("press Shift", "release", "wait 2", "show UI/Play/Tutorial"));
            Assert.Contains("Go! Tap Shift", game.Do("press LaunchControl", "wait " + Tree + "/Left/Green", "release", "wait 1", "show UI/Play/Tutorial"));
            // Once the tutorial run finishes, the game should land on the no-car screen with the
            // play UI and the tutorial nag gone.
            string shown = game.Do("wait UI/Main/NoCar", "show");
            Assert.DoesNotContain("TutorialNag", shown);
            Assert.DoesNotContain("UI/Play", shown);
        }
        using (Game later = new Game(data)) Assert.DoesNotContain("TutorialNag", later.Do("show"));
    }

    [Fact]
    public void CareerLossOffersRetryAWinPaysAndUnlocksTheNextAndTheHiredGunRaceIsInTheHiredCar()
    {
        // More power than the first opponents may have.
        using (Game game = WithDabbler())
        {
            // Only the first group and its first race are open at the start; the second of each
            // shows Locked.
            string shown = StartCareerRace(game);
            Assert.Contains(Groups + "/name: City Championship", shown);
            Assert.Contains(Groups + "#2/Locked: Locked", shown);
            Assert.Contains(Races + "/opponent: Bobby Butterfield", shown);
            Assert.Contains(Races + "#2/Locked: Locked", shown);

            // Never shifting out of first gear loses: a tip and Retry.
            shown = game.Do(Stage.Concat(new[] { "wait " + Tree + "/Left/Green", "release", "wait UI/RaceOver", "show UI/RaceOver" }).ToArray());
            Assert.Contains("UI/RaceOver/wonLost: You lost!", shown);
            Assert.StartsWith("Tip:", Value(shown, "UI/RaceOver/note"));
            Assert.DoesNotContain("NextRace", shown);

            // Retry replays the same race, so it needs a fresh Stage before Launch.
            game.Do("click DisplayResults RetryRace");
            game.Do(Stage);
            shown = Launch(game);
            Assert.Contains("UI/RaceOver/wonLost: You won!", shown);
            Assert.Contains("UI/RaceOver/payout: $300", shown);
            Assert.Contains("UI/RaceOver/note: 4 more races until a hired gun race!", shown);
            Assert.Contains("UI/RaceOver/NextRace: Next race", shown);
            Assert.DoesNotContain("UI/RaceOver/Retry", shown);
            Assert.Contains("UI/Header/Cash: $4,100", shown);
            // Winning race 1 unlocks race 2 only, so race 3 still shows Locked.
            shown = game.Do("click UIController ShowScreen Race", "click " + Groups + ":RaceGroupDisplay GoRacing", "show UI/Race");
            Assert.DoesNotContain(Races + "#2/Locked", shown);
            Assert.Contains(Races + "#3/Locked", shown);

            // Races 2 to 5 (NextRace goes on), then the hired gun race in someone else's car: no wear, no repair.
            game.Do("click " + Races + "#2:CareerRaceDisplay GoRacing");
            // Five races, 2 to 6. Race 2 starts from the career list and the rest from NextRace,
            // so the checks after the loop apply to race 6, the hired gun race that race 1's note
            // counted down to.
            for (int race = 2; race <= 6; race++)
            {
                if (race > 2) game.Do("click DisplayResults NextRace");
                game.Do(Stage);
                shown = Launch(game);
                Assert.Contains("UI/RaceOver/wonLost: You won!", shown);
            }
            Assert.Contains("UI/RaceOver/payout: $450", shown);
            Assert.Contains("UI/RaceOver/engineState: --", shown);
            Assert.DoesNotContain("UI/RaceOver/Repair", shown);
            Assert.Contains("UI/RaceOver/note: 3 more races and the championship is yours!", shown);
        }
    }

    [Fact]
    public void ARunBurnsOutStagesLaunchesShiftsAndBrakesAndEndsInATimeslipAndWear()
    {
        using (Game game = WithCar())
        {
            StartCareerRace(game);
            // Holding Shift for 3.4 s is the burnout; the tire temperature is read before release.
            string shown = game.Do("press Shift", "wait 3.4", "show UI/Play/Controls");
            Assert.Contains("Shift/Label: Burnout", shown);
            Assert.Contains("TireTemp: 51", shown);
            shown = game.Do("release", "wait 5", "show UI/Play/Controls");
            Assert.Contains("Shift/Label: Stage", shown);
            Assert.Contains("/PreStage: PreStage", shown);
            // With launch control held after staging, the tachometer should sit between 3,300 and
            // 3,500 and the brake control is absent.
            shown = game.Do("press Shift", "release", "wait 2", "press LaunchControl", "wait 0.5", "show UI/Play/Controls");
            Assert.Contains("Shift/Label: Shift", shown);
            Assert.Contains("/Stage: Stage", shown);
            Assert.InRange(Number(shown, "UI/Play/Controls/Tachometer"), 3300, 3500);
            Assert.DoesNotContain("Brake", shown);

            // Taken 1.7 s after the green in first gear, near the shift point: 7,000 to 7,600 rpm.
            shown = game.Do("wait " + Tree + "/Left/Green", "release", "wait 1.7", "show UI/Play/Controls");
            Assert.Contains("Gear: 1", shown);
            Assert.Contains("Brake/Label: Brake", shown);
            Assert.InRange(Number(shown, "UI/Play/Controls/Tachometer"), 7000, 7600);
            Assert.Contains("Gear: 2", game.Do("press Shift", "release", "show UI/Play/Controls/Gear"));
            // Speed is sampled before braking, after 1 s of braking and 1 s after release; the car
            // must slow and then pick up again.
            float before = Number(game.Do("show UI/Play/Controls"), "UI/Play/Controls/Speed");
            float braked = Number(game.Do("press Brake", "wait 1", "show UI/Play/Controls"), "UI/Play/Controls/Speed");
            float after = Number(game.Do("release", "wait 1", "show UI/Play/Controls"), "UI/Play/Controls/Speed");
            Assert.True(braked < before && after > braked, before + " " + braked + " " + after);

            // The first shift was made above, so these four make five in all, the same count
            // Launch makes.
            shown = game.Do("wait 1", "press Shift", "release", "wait 1.2", "press Shift", "release", "wait 2", "press Shift", "release",
                "wait 2", "press Shift", "release", "wait UI/RaceOver", "show UI/RaceOver", "show Track");
            Assert.InRange(Number(shown, "UI/RaceOver/Timeslip/rt/You"), 0.1f, 0.3f);
            Assert.InRange(Number(shown, "UI/RaceOver/Timeslip/sixty/You"), 1.8f, 2.2f);
            Assert.InRange(Number(shown, "UI/RaceOver/Timeslip/sixSixtyET/You"), 7.5f, 11f);
            Assert.InRange(Number(shown, "UI/RaceOver/Timeslip/quarterET/You"), 12f, 16f);
            Assert.InRange(Number(shown, "UI/RaceOver/Timeslip/quarterMPH/You"), 90f, 115f);
            Assert.InRange(Number(shown, "UI/RaceOver/Timeslip/quarterET/Them"), 11f, 14.5f);
            // The player's ET must appear on one of the two track boards; joining both strings
            // lets one Contains cover either lane.
            Assert.Contains(Value(shown, "UI/RaceOver/Timeslip/quarterET/You"), Value(shown, "Track/LeftBoard") + Value(shown, "Track/RightBoard"));
            // A single first-gear-heavy run costs 1% engine and 1% tires and a $100 repair.
            Assert.Contains("UI/RaceOver/engineState: 99%", shown);
            Assert.Contains("UI/RaceOver/tiresState: 99%", shown);
            Assert.Contains("UI/RaceOver/repairCost: $100", shown);
        }
    }

    [Fact]
    public void QuickRaceTakesTheWagerAtTheStartAndPaysItBackDoubledOnAWin()
    {
        using (Game game = WithCar())
        {
            string shown = game.Do("click UIController ShowScreen Race", "click RaceScreen ShowScreen QuickRace", "show UI/Race/QuickRace");
            // The lobby offers 10 races; QuickLine takes the first heads-up one.
            Assert.Contains("UI/Race/QuickRace/Lobby/raceCount: 10 races", shown);
            string line = QuickLine(shown, false);
            int wager = (int)Number(shown, Quick + line + "/wager");
            // Exiting right after the start still keeps the wager, so cash drops from 1,000 to
            // 1,000 minus the wager.
            shown = game.Do("click " + Quick + line + ":MultiplayerRaceLine StartRace", "click UIController ExitGame", "show UI/Header");
            Assert.Equal(1000 - wager, (int)Number(shown, "UI/Header/Cash"));

            shown = game.Do("click UIController ShowScreen Race", "click RaceScreen ShowScreen QuickRace", "show UI/Race/QuickRace");
            line = QuickLine(shown, false);
            int second = (int)Number(shown, Quick + line + "/wager");
            game.Do("click " + Quick + line + ":MultiplayerRaceLine StartRace");
            game.Do(Stage);
            shown = Launch(game);
            // A heads-up result can go either way, so the checks branch on it. With a second wager
            // of 200, a win shows "$200" and leaves 1,000 - wager + 200, while a loss shows
            // "-$200" and leaves 1,000 - wager - 200.
            bool won = Value(shown, "UI/RaceOver/wonLost") == "You won!";
            Assert.Equal((won ? "" : "-") + "$" + second, Value(shown, "UI/RaceOver/payout"));
            Assert.Equal(1000 - wager + (won ? second : -second), (int)Number(shown, "UI/Header/Cash"));
            Assert.DoesNotContain("UI/RaceOver/Retry", shown);
        }
    }

    [Fact]
    public void BracketDialInIsTypedOnTheKeypadAndTheSlowerDialGetsTheTreeFirst()
    {
        using (Game game = WithCar())
        {
            string shown = game.Do("click UIController ShowScreen Race", "click RaceScreen ShowScreen QuickRace", "show UI/Race/QuickRace");
            string line = QuickLine(shown, true), dial = Value(shown, Quick + line + "/dial");
            int wager = (int)Number(shown, Quick + line + "/wager");
            // The keypad opens at 0 when a bracket line starts.
            Assert.Contains("UI/DialIn/Dial: 0", game.Do("click " + Quick + line + ":MultiplayerRaceLine StartRace", "show UI/DialIn"));
            // The keys typed are 1, 2, point, point, 5; the second point is ignored, giving 12.5.
            Assert.Contains("UI/DialIn/Dial: 12.5", game.Do("click SetDialIn Entry1", "click SetDialIn Entry2", "click SetDialIn EntryPoint", "click SetDialIn EntryPoint",
                "click SetDialIn Entry5", "show UI/DialIn"));
            // Backspace removes the last character and leaves the trailing point.
            Assert.Contains("UI/DialIn/Dial: 12.", game.Do("click SetDialIn Backspace", "show UI/DialIn"));
            // This check matches only the leading "2" after Clear.
            Assert.Contains("UI/DialIn/Dial: 2", game.Do("click SetDialIn Clear", "click SetDialIn Entry2", "click SetDialIn Entry5", "show UI/DialIn"));

            // Nothing dialled: 15, slower than the opponent's dial, so this lane's tree starts first.
            game.Do("click SetDialIn Clear", "click SetDialIn Done");
            // Read after Done, once the dials are on screen.
            string lane = PlayerLane(game, dial);
            game.Do(Stage);
            shown = game.Do("wait " + Tree + "/" + lane + "/Green", "show " + Tree);
            // At the moment this lane's green lights, the other lane's green must still be off.
            Assert.DoesNotContain(lane == "Left" ? "Right/Green" : "Left/Green", shown);

            // The car runs well under 15: it breaks out by more than the opponent and loses the wager.
            shown = Launch(game, lane);
            Assert.Contains("UI/RaceOver/Timeslip/dialIn/You: 15", shown);
            Assert.Contains("UI/RaceOver/Timeslip/dialIn/Them: " + dial, shown);
            // The player's over/under must be below zero and below the opponent's, so the player
            // broke out further.
            Assert.True(Number(shown, "UI/RaceOver/Timeslip/overUnder/You") < System.Math.Min(0, Number(shown, "UI/RaceOver/Timeslip/overUnder/Them")));
            Assert.Contains("UI/RaceOver/wonLost: You lost!", shown);
            // A loss pays nothing back, so cash is 1,000 minus the wager.
            Assert.Equal(1000 - wager, (int)Number(shown, "UI/Header/Cash"));
        }
    }

    [Fact]
    public void TestAndTuneRunsAloneOnTheChosenLaneTreeAndDistanceThenRacesItsGhost()
    {
        using (Game game = WithCar())
        {
            string shown = game.Do("click UIController TestRunNow", "click RaceScreen SetRightLane", "click RaceScreen SetTreePro", "click RaceScreen SetDistance660", "show UI/Race/Tune");
            // The bracketed numbers are RGB colours: the chosen right lane is coloured and the
            // left is grey.
            Assert.Contains("UI/Race/Tune/RightLane: Right lane [94,188,255]", shown);
            Assert.Contains("UI/Race/Tune/LeftLane: Left lane [128,128,128]", shown);
            // The Pro tree choice shows on the play screen once the tuning race starts.
            Assert.Contains("UI/Play/Controls/Tree/Pro: Pro tree", game.Do("click RaceScreen StartTuningRace", "show UI/Play"));
            game.Do(Stage);
            shown = Launch(game, "Right");
            Assert.Contains("UI/RaceOver/wonLost: Nice run!", shown);
            // With the 660 distance the quarterET entry is titled "1/8 ET:". Its Them side is
            // "---" because no opponent runs.
            Assert.Contains("UI/RaceOver/Timeslip/quarterET/Title: 1/8 ET:", shown);
            Assert.Contains("UI/RaceOver/Timeslip/quarterET/Them: ---", shown);
            Assert.Contains("UI/RaceOver/payout: $100", shown);
            // A test run pays $100, taking the $1,000 start to $1,100.
            Assert.Contains("UI/Header/Cash: $1,100", shown);
            Assert.Contains("UI/RaceOver/Retry: Retry", shown);

            // Retry: the last run's replay drives a ghost car, shown from the launch on.
            game.Do("click DisplayResults RetryRace");
            // The ghost is checked after staging and again 1 s after launch: hidden before, shown
            // after.
            shown = game.Do(Stage.Concat(new[] { "show Backwoods(Clone)", "show " + Tree }).ToArray());
            Assert.Contains("Backwoods(Clone) is not shown", shown);
            Assert.Contains(Tree + "/Right/PreStage", shown);
            Assert.DoesNotContain("not shown", game.Do("wait " + Tree + "/Right/Green", "release", "wait 1", "show Backwoods(Clone)"));
        }
    }

    [Fact]
    public void PauseStopsTheRaceChangeViewSwitchesCamerasAndExitLeavesForTheGarage()
    {
        using (Game game = WithCar())
        {
            StartCareerRace(game);
            game.Do(Stage);
            game.Do("wait " + Tree + "/Left/Green", "release", "wait 1");
            string shown = game.Do("click UIController PauseGame", "show UI/Pause", "show UI/Play/Controls/Speed");
            Assert.Contains("UI/Pause/Text: Paused", shown);
            // While paused, the speed reads the same 2 s later; after PauseOff and 1 s of running
            // it has changed.
            Assert.Equal(Value(shown, "UI/Play/Controls/Speed"), Value(game.Do("wait 2", "show UI/Play/Controls/Speed"), "UI/Play/Controls/Speed"));
            Assert.NotEqual(Value(shown, "UI/Play/Controls/Speed"), Value(game.Do("click UIController PauseOff", "wait 1", "show UI/Play/Controls/Speed"), "UI/Play/Controls/Speed"));

            const string Hood = "Track/Backwoods(Clone)/Cameras/CameraHood";
            Assert.Contains(Hood + " is not shown", game.Do("show " + Hood));
            // Each ChangeView toggles the hood camera: the first click shows it and the second
            // hides it again.
            Assert.DoesNotContain("not shown", game.Do("click UIController ChangeView", "show " + Hood));
            Assert.Contains(Hood + " is not shown", game.Do("click UIController ChangeView", "show " + Hood));

            shown = game.Do("click UIController ExitGame", "wait 5", "show");
            Assert.DoesNotContain("UI/Play", shown);
            Assert.DoesNotContain("UI/RaceOver", shown);
            // Leaving a career race midway leaves cash at the $1,000 start.
            Assert.Contains("UI/Header/Cash: $1,000", shown);
        }
    }

    [Fact]
    public void TheFirstResultsOfTheDayGiveTheDailyDynoRunAndLaterOnesDoNot()
    {
        using (Game game = WithCar())
        {
            game.Do("click UIController TestRunNow", "click RaceScreen SetDistance660", "click RaceScreen StartTuningRace");
            game.Do(Stage);
            // The daily dyno message comes with the first results; the second run's results have
            // no message line.
            Assert.Contains("UI/Message/Text: You've earned your daily dyno run!", Launch(game));
            game.Do("click UIController HideMessage", "click DisplayResults RetryRace");
            game.Do(Stage);
            Assert.DoesNotContain("UI/Message/Text", Launch(game));
        }
    }

    [Fact]
    public void TheFullTreeLightsItsAmbersHalfASecondApartAndTheProTreeAllAtOnce()
    {
        using (Game game = WithCar())
        {
            StartCareerRace(game);
            game.Do(Stage);
            // Amber1 is still the only amber 0.45 s after it lights. At 0.55 s Amber2 has taken
            // over, so the ambers step about every 0.5 s.
            string shown = game.Do("wait " + Tree + "/Left/Amber1", "wait 0.45", "show " + Tree);
            Assert.Contains("Left/Amber1", shown);
            Assert.DoesNotContain("Amber2", shown);
            shown = game.Do("wait 0.1", "show " + Tree);
            Assert.Contains("Left/Amber2", shown);
            Assert.DoesNotContain("Left/Amber1", shown);
            // Counting from Amber1, no green at 1.4 s but green by 1.6 s, which fits Amber3 at 1.0
            // s and green 0.5 s later.
            Assert.DoesNotContain("Green", game.Do("wait 0.85", "show " + Tree));
            Assert.Contains("Left/Green", game.Do("wait 0.2", "show " + Tree));

            // Launch control is released before exiting, and the next run is a tuning race with
            // the Pro tree.
            game.Do("release", "click UIController ExitGame", "click UIController TestRunNow", "click RaceScreen SetTreePro", "click RaceScreen StartTuningRace");
            game.Do(Stage);
            // On the Pro tree, waiting for Amber1 finds all three ambers lit together. Green
            // follows between 0.3 s and 0.5 s later.
            shown = game.Do("wait " + Tree + "/Left/Amber1", "show " + Tree);
            Assert.Contains("Left/Amber2", shown);
            Assert.Contains("Left/Amber3", shown);
            Assert.DoesNotContain("Green", game.Do("wait 0.3", "show " + Tree));
            Assert.Contains("Left/Green", game.Do("wait 0.2", "show " + Tree));
        }
    }

    [Fact]
    public void LeavingBeforeTheGreenRedLightsAndLoses()
    {
        using (Game game = WithCar())
        {
            StartCareerRace(game);
            // A 1-second burnout is too short and brings up a message, which must be hidden before
            // staging.
            Assert.Contains("UI/Message/Text: Your burnout wasn't long enough", game.Do("press Shift", "wait 1", "release", "show UI/Message"));
            game.Do("click UIController HideMessage", "wait 5", "press Shift", "release", "press LaunchControl");
            // Releasing at Amber3 leaves before the green; with Amber3 0.5 s ahead of green, the
            // reaction time falls between -0.5 and -0.1.
            game.Do("wait " + Tree + "/Left/Amber3", "release");
            // The car still runs the full distance after the redlight so that results appear.
            for (int gear = 1; gear < 6; gear++) game.Do("wait UI/Play/Controls/ShiftLight", "press Shift", "release");
            string shown = game.Do("show " + Tree, "wait UI/RaceOver", "show UI/RaceOver");
            Assert.Contains("/Red: Red", shown);
            Assert.InRange(Number(shown, "UI/RaceOver/Timeslip/rt/You"), -0.5f, -0.1f);
            Assert.Contains("UI/RaceOver/margin: Redlight", shown);
            Assert.Contains("UI/RaceOver/wonLost: You lost!", shown);
        }
    }

    [Fact]
    public void ABracketRunOverItsDialLosesUnlessTheOpponentBreaksOut()
    {
        using (Game game = WithCar())
        {
            string shown = game.Do("click UIController ShowScreen Race", "click RaceScreen ShowScreen QuickRace", "show UI/Race/QuickRace");
            string line = QuickLine(shown, true);
            // Clear, then a single 2, then Done sets the dial from the keypad; the timeslip then
            // shows 3 for it.
            game.Do("click " + Quick + line + ":MultiplayerRaceLine StartRace", "click SetDialIn Clear", "click SetDialIn Entry2", "click SetDialIn Done");
            string lane = PlayerLane(game, Value(shown, Quick + line + "/dial"));
            game.Do(Stage);
            shown = Launch(game, lane);
            Assert.Contains("UI/RaceOver/Timeslip/dialIn/You: 3", shown);
            // The run is more than 5 s over its dial, so it wins only if the opponent's over/under
            // is negative.
            Assert.True(Number(shown, "UI/RaceOver/Timeslip/overUnder/You") > 5);
            Assert.Equal(Number(shown, "UI/RaceOver/Timeslip/overUnder/Them") < 0 ? "You won!" : "You lost!", Value(shown, "UI/RaceOver/wonLost"));
        }
    }

    [Fact]
    public void AnEngineHeldPastTheRevsItTakesBlowsUpAndIsLeftAtNoLife()
    {
        // The computer lets the rev limiter go to 9,500; the bundle's parts take 7,905.
        using (Game game = WithDabbler())
        {
            // Typing 1 into the slider sets the rev limiter at the slider's end.
            game.Do("click UIController ShowTune", "click TuneScreen ShowScreen Launch", "type UI/Tune/Launch/revLimiter/Slider 1");
            StartCareerRace(game);
            game.Do(Stage);
            Assert.Contains("UI/Play/Controls/BlownEngine: Your engine blew up!", game.Do("wait " + Tree + "/Left/Green", "release", "wait UI/Play/Controls/BlownEngine", "show UI/Play"));
            // It blinks: one of two looks 0.6 s apart finds it off.
            Assert.Contains("UI/Play/Controls/BlownEngine is not shown", game.Do("wait 0.6", "show UI/Play/Controls/BlownEngine", "wait 0.6", "show UI/Play/Controls/BlownEngine"));
            // Shifts come every 2 s rather than on the shift light, so the run can finish after
            // the engine blows.
            for (int gear = 1; gear < 6; gear++) game.Do("press Shift", "release", "wait 2");
            string shown = game.Do("wait UI/RaceOver", "show UI/RaceOver");
            // The blown engine is left at 80%, with a $400 repair.
            Assert.Contains("UI/RaceOver/engineState: 80%", shown);
            Assert.Contains("UI/RaceOver/repairCost: $400", shown);
        }
    }
}
