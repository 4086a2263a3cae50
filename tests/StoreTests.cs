/*
 * Checks purchase, video reward, rating prompt and unlock code flows. It scripts commands into
 * Game, calls a billing stub to complete a purchase, and reads or edits the files under the game's
 * data directory between launches. BuyCar and Run are shared command sequences joined in front of
 * each test's own steps.
 */
using System.IO;
using System.Linq;
using System.Text.Json;
using Xunit;

public class StoreTests
{
    /// <summary>
    /// Dismisses both prompts and buys the first car, so the player owns something that Run can
    /// race.
    /// </summary>
    static readonly string[] BuyCar = { "click UIController TutorialNever", "click UIController HideNoCar", "click UIController BuyVehicle" };

    // A test-and-tune run: burnout, roll in and stage, launch, three shifts, to the finish.
    static readonly string[] Run =
    {
        "click UIController ShowScreen Race", "click RaceScreen StartTuningRace", "wait 2", "press Shift", "wait 0.5", "release", "wait 1",
        "press Shift", "wait 4", "release", "wait 1", "press Shift", "wait 1", "release", "wait 2", "press LaunchControl", "wait 3", "release",
        "wait 3", "press Shift", "release", "wait 3", "press Shift", "release", "wait 3", "press Shift", "release", "wait 30"
    };

    [Fact]
    public void PurchasesFailUnpaidUntilTheBillingServiceCompletesOneThenMembersPayLess()
    {
        using (Game game = new Game())
        {
            game.Do("click UIController TutorialNever", "click UIController HideNoCar");
            Assert.Contains("UI/Vehicle/Right/Purchase/Cash: $20,000", game.Do("show UI/Vehicle"));
            Assert.Contains("UI/BuyCoins/membership: Membership and 100 gold", game.Do("click UIController BuyGold", "show UI/BuyCoins"));
            // The billing stub has not completed anything yet, so the purchase button reports
            // failure.
            Assert.Contains("UI/Message/Text: Purchase failed. Maybe try again later?", game.Do("click UI/BuyCoins/membership:PurchaseButton Purchase", "show UI/Message"));
            // Nothing was paid, so there is nothing to restore.
            string shown = game.Do("click UIController HideMessage", "click UIController RestorePurchases", "show");
            Assert.DoesNotContain("UI/Message", shown);
            Assert.Contains("UI/Header/Gold: Gold: 0", shown);

            // Calls CompletePurchaseForTest on the stub, which completes the membership purchase
            // as if the billing service had finished it. The success message and the 100 gold
            // follow from this call.
            game.Call("Stubs", "Unibiller", "CompletePurchaseForTest", "com.brivoria.nolimit.membership");
            shown = game.Do("show");
            Assert.Contains("UI/Message/Text: Transaction complete! Good luck with your racing!", shown);
            Assert.Contains("UI/Header/Gold: Gold: 100", shown);
            // Restore now finds the completed membership.
            Assert.Contains("UI/Message/Text: You're already a member!", game.Do("click UIController RestorePurchases", "show UI/Message"));
            // Membership drops the car price from $20,000 to $16,000, which is 80 percent of the
            // full price.
            Assert.Contains("UI/Vehicle/Right/Purchase/Cash: $16,000", game.Do("click UIController HideNoCar", "show UI/Vehicle"));
        }
    }

    [Fact]
    public void NoVideoIsEverReadySoTheResultsHideTheButtonAndWatchingEarnsNoGold()
    {
        using (Game game = new Game())
        {
            // Joined into one command list, so buying the car and racing happen in a single Do
            // call.
            game.Do(BuyCar.Concat(Run).ToArray());
            // WatchVideo is clicked even though the results screen does not list that button,
            // which produces the no-gold message.
            string shown = game.Do("show UI/RaceOver", "click DisplayResults WatchVideo", "show");
            Assert.Contains("UI/RaceOver/wonLost:", shown);
            Assert.DoesNotContain("WatchVideo", shown);
            Assert.Contains("UI/Message/Text: No gold earned. Video failed or skipped.", shown);
            Assert.Contains("UI/Header/Gold: Gold: 0", shown);
        }
    }

    [Fact]
    public void AfterTenRacesTheRaceScreenAsksToRateRemindAsksAgainNextRunAndRateStopsIt()
    {
        // The exact prompt text that Do returns when the device asks for a rating.
        const string race = "click UIController ShowScreen Race", asks = "Device asks: Be nice! Like No Limit? Rate it!";
        string data;
        using (Game game = new Game())
        {
            data = game.Data;
            // A fresh install has a low race count, so showing the race screen asks nothing.
            Assert.DoesNotContain(asks, game.Do(BuyCar.Append(race).ToArray()));
        }
        // Eleven races run on this device before (written into its saved data).
        File.AppendAllText(Path.Combine(data, "playerprefs.txt"), "i\tRaceCount\t11\n");
        using (Game game = new Game(data))
        {
            Assert.Contains(asks, game.Do(race));
            // The second remind finds nothing asked, so remind does not ask again in the same
            // launch.
            Assert.Contains("the device asks nothing", game.Do("answer remind", "answer remind"));
        }
        // Remind leaves Rated saved as 0, which is why the next launch asks again.
        Assert.Contains("i\tRated\t0", File.ReadAllText(Path.Combine(data, "playerprefs.txt")));
        using (Game game = new Game(data))
        {
            Assert.Contains(asks, game.Do(race));
            // Rate is what stops the prompt on the following launch.
            game.Do("answer rate");
        }
        using (Game game = new Game(data))
        {
            Assert.DoesNotContain(asks, game.Do(race));
        }
    }

    [Fact]
    public void ARequireKeyBuildStartsLockedNoCodeUnlocksItAndItsRunsAreNotSubmitted()
    {
        string data;
        using (Game game = new Game())
        {
            data = game.Data;
            Assert.Contains("UI/EnterCode is not shown", game.Do("show UI/EnterCode"));
            // Registering an account before racing is what lets the first run be submitted. The
            // short wait gives the form submission time to finish before Run starts.
            game.Do(BuyCar.Concat(new[] { "click UIController ShowScreen Settings", "type UI/Settings/Email bob@example.com", "type UI/Settings/Password secret1",
                "type UI/Settings/PasswordConfirm secret1", "type UI/Settings/RacerName Bobby", "click SettingsScreen SubmitForm", "wait 0.2" }).Concat(Run).ToArray());
        }
        // Counts the entries in the Runs array of the saved web service file.
        int runs() => JsonDocument.Parse(File.ReadAllText(Path.Combine(data, "webservice.json"))).RootElement.GetProperty("Runs").GetArrayLength();
        // The single run from the first launch.
        Assert.Equal(1, runs());
        // The same data, but requireKey starts the build locked even though it had no lock before.
        using (Game game = new Game(data, requireKey: true))
        {
            Assert.Contains("UI/EnterCode/message: Enter your unlock code", game.Do("show UI/EnterCode"));
            // The code 12 is rejected, and Cancel does not dismiss the lock screen.
            string shown = game.Do("click EnterPINScreen Entry 1", "click EnterPINScreen Entry 2", "click EnterPINScreen Done",
                "click EnterPINScreen Cancel", "show UI/EnterCode");
            Assert.Contains("UI/EnterCode/message: That code is not valid", shown);
            // A run raced behind the lock screen is not submitted.
            game.Do(Run);
        }
        // Still one, so the run raced behind the lock was not added.
        Assert.Equal(1, runs());
        using (Game game = new Game(data, requireKey: true))
        {
            // The failed entry did not unlock anything, so the next launch is locked again.
            Assert.Contains("UI/EnterCode/message: Enter your unlock code", game.Do("show UI/EnterCode"));
        }
    }
}
