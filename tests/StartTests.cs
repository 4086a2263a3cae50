/*
 * Drives the game through its text command interface to check the first launch and then a later
 * launch from the same saved data. It also checks that a locale using a decimal comma still
 * formats cash and sets up the cars, and that the dyno, credits, link and ad buttons respond.
 * Game.Data gives the saved-data location that a second Game reopens.
 */
using System.Globalization;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstRunShowsStartingBalancesAndTheTutorialNagThenLaterRunsKeepWhatWasLeft()
    {
        // Kept outside the first using block so the second Game can reopen the same saved data
        // after the first is disposed.
        string data;
        using (Game game = new Game())
        {
            data = game.Data;
            string shown = game.Do("show");
            Assert.Contains("UI/Header/Cash: $21,000", shown);
            Assert.Contains("UI/Header/Gold: Gold: 0", shown);
            Assert.Contains("UI/Header/Rep: 50 RP", shown);
            Assert.Contains("UI/Main/TutorialNag/Text:", shown);
            // Choosing never here is why the later launch must show no tutorial nag.
            game.Do("click UIController TutorialNever");
        }
        // Cash is still $21,000 because nothing was bought, and with no car owned the no-car
        // prompt appears instead of the nag.
        using (Game game = new Game(data))
        {
            string shown = game.Do("show");
            Assert.DoesNotContain("TutorialNag", shown);
            Assert.Contains("UI/Header/Cash: $21,000", shown);
            Assert.Contains("UI/Main/NoCar/Text:", shown);
        }
    }

    // A device whose locale writes decimals with a comma sets up its cars on the first run.
    [Fact]
    public void FirstRunOnADeviceWithADecimalCommaSetsUpTheCars()
    {
        // Saved so the finally block can restore it, keeping the German culture from leaking into
        // later tests on this thread.
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            using (Game game = new Game())
            {
                // In de-DE the group separator is a dot, so 21,000 is written $21.000.
                Assert.Contains("UI/Header/Cash: $21.000", game.Do("show UI/Header"));
                // Reaching the purchase panel with a $20.000 price shows the cars were set up
                // under the comma locale.
                Assert.Contains("UI/Vehicle/Right/Purchase/Cash: $20.000", game.Do("click UIController TutorialNever", "click UIController HideNoCar", "show UI/Vehicle/Right"));
            }
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void DynoCreditsLinksAndTheTwistedAd()
    {
        using (Game game = new Game())
        {
            Assert.Contains("UI/DynoRoom/Title", game.Do("click UIController DynoNow", "show UI/DynoRoom"));
            Assert.Contains("UI/Credits/Title", game.Do("click UIController ShowCredits", "show UI/Credits"));
            Assert.Contains("OpenURL: http://www.facebook.com/NoLimitDragRacing", game.Do("click UIController ShowFacebook"));
            Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.rendavo.twisted", game.Do("click UIController DownloadTwisted"));
            Assert.Contains("UI/TwistedAd/Text", game.Do("click UIController ShowTwistedAd", "show UI/TwistedAd"));
            // TwistedLater closes the ad that ShowTwistedAd opened.
            Assert.Contains("UI/TwistedAd is not shown", game.Do("click UIController TwistedLater", "show UI/TwistedAd"));
        }
    }
}
