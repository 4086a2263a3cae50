using Xunit;

public class GarageTests
{
    /// <summary>
    /// The first part card in the upgrade list; later cards carry a "#2"-style suffix on the same
    /// path.
    /// </summary>
    const string Part = "UI/Upgrade/Parts/List/Panel/Part(Clone)";

    // A new player who buys the first car; a member pays $16,000 of the $21,000 and keeps 100 gold.
    static Game WithCar(bool member)
    {
        // Each new Game gets its own temporary folder, so cash, gold and owned cars start from a
        // new player's values.
        Game game = new Game();
        // The membership must be bought before the car, since the member price of the car is what
        // leaves $5,000 in cash.
        if (member) Buy(game, "membership");
        // TutorialNever and HideNoCar clear the start-up panels so that BuyVehicle reaches the
        // purchase.
        game.Do("click UIController TutorialNever", "click UIController HideNoCar", "click UIController BuyVehicle");
        return game;
    }

    static void Buy(Game game, string item)
    {
        game.Call("Stubs", "Unibiller", "CompletePurchaseForTest", "com.brivoria.nolimit." + item);
    }

    [Fact]
    public void BuyTheCarsWithCashThenGoldSwitchBetweenThemAndPaintOneKeptAcrossRuns()
    {
        string data;
        using (Game game = WithCar(true))
        {
            data = game.Data;
            string shown = game.Do("show");
            Assert.Contains("UI/Header/Cash: $5,000", shown);
            Assert.Contains("UI/Vehicle/Right/Active/Text: Your car", shown);

            // The second car costs $16,000 in cash or 160 gold, and its power is shown so the part
            // tests have a base to compare against.
            shown = game.Do("click UIController NextVehicle", "show UI/Vehicle");
            Assert.Contains("UI/Vehicle/Right/Purchase/Cash: $16,000", shown);
            Assert.Contains("UI/Vehicle/Right/Purchase/Gold: 160", shown);
            Assert.Contains("UI/Vehicle/Power: 0.212", shown);
            // $5,000 cannot cover $16,000, so the purchase is refused and the coin store opens.
            shown = game.Do("click UIController BuyVehicle", "show");
            Assert.Contains("UI/Message/Text: Looks like you're out of cash!", shown);
            Assert.Contains("UI/BuyCoins/Title", shown);

            // 500 gold added to the 100 held gives 600. Buying the car for 160 leaves 440, which
            // shows the car was paid in gold once cash fell short.
            Buy(game, "500gold");
            shown = game.Do("click UIController HideNoCar", "click UIController BuyVehicle", "show");
            Assert.Contains("UI/Header/Gold: Gold: 440", shown);
            Assert.Contains("UI/Vehicle/Right/Active/Text: Your car", shown);
            shown = game.Do("click UIController PreviousVehicle", "show UI/Vehicle");
            // An owned car that is not active offers activation instead of a price.
            Assert.Contains("UI/Vehicle/Right/Activate/Text: Owned: make this your car", shown);
            Assert.Contains("UI/Vehicle/Right/Active/Text: Your car", game.Do("click UIController ActivateVehicle", "show UI/Vehicle"));

            // Custom paint is a gold-only part; its sliders show and set the car's colour.
            game.Do("click UIController ShowScreen Upgrade", "click UpgradeListHandler ApplyBodyStyleFilter", "click " + Part + ":ModificationDisplay OnBuyNow");
            // SetColor takes red, green and blue from 0 to 1; sliders print three decimals, so 0.5
            // reads "0.500".
            game.Do("click UIController HideNoCar", "click UIController SetColor 1,0.5,0");
            Assert.Contains("UI/CustomPaint/Green: 0.500", game.Do("show UI/CustomPaint"));
            // The short wait lets the typed slider value be applied before the game is closed.
            game.Do("type UI/CustomPaint/Blue 0.25", "wait 0.1");
        }
        // A new Game on the same folder shows what was saved: gold at 360 (440 less 80 for the
        // paint) and both colour channels set earlier.
        using (Game game = new Game(data))
        {
            string shown = game.Do("click UIController HideNoCar", "show");
            Assert.Contains("UI/Header/Gold: Gold: 360", shown);
            Assert.Contains("UI/CustomPaint/Red: 1.000", shown);
            Assert.Contains("UI/CustomPaint/Blue: 0.250", shown);
        }
    }

    [Fact]
    public void RepairChargesForTheWearAndRestoresEngineAndTyres()
    {
        string data;
        // The game is opened once only to create the save folder with a car, then closed so the
        // file can be edited.
        using (Game game = WithCar(false)) data = game.Data;
        // No race can be run yet: the wear that races leave is written where the game keeps it.
        System.IO.File.AppendAllLines(System.IO.Path.Combine(data, "playerprefs.txt"), new[] { "i\tBackwoods_EngineState\t15", "i\tBackwoods_TireState\t12" });
        using (Game game = new Game(data))
        {
            string shown = game.Do("click UIController HideNoCar", "show UI/Repair");
            Assert.Contains("UI/Repair/Engine: 95%", shown);
            Assert.Contains("UI/Repair/Tires: 92%", shown);
            // The repair cost covers both parts' wear; paying it takes cash from $1,000 to $850.
            Assert.Contains("UI/Repair/Cost: $150", shown);
            shown = game.Do("click UIController RepairNow", "show");
            Assert.Contains("UI/Header/Cash: $850", shown);
            Assert.Contains("UI/Repair/Engine: 100%", shown);
            Assert.Contains("UI/Repair/Tires: 100%", shown);
            // After the repair both parts read 100% and the cost falls to $0, so a second repair
            // costs nothing.
            Assert.Contains("UI/Repair/Cost: $0", shown);
        }
    }

    [Fact]
    public void PartsOfATypeAreListedBoughtUninstalledAndReinstalledAndABundleInstallsItsParts()
    {
        using (Game game = WithCar(true))
        {
            // The engine filter lists each engine part with its prices and the power and strength
            // it gives.
            string shown = game.Do("click UIController ShowScreen Upgrade", "click UpgradeListHandler ApplyEngineFilter", "show UI/Upgrade/Parts");
            Assert.Contains(Part + "/name: Stroked Stock Block", shown);
            Assert.Contains(Part + "/cashCost: $1,200", shown);
            Assert.Contains(Part + "/goldCost: 12", shown);
            Assert.Contains(Part + "/newPower: 0.223", shown);
            Assert.Contains(Part + "/strengthAddition: +5%", shown);
            Assert.Contains(Part + "#2/name: Aluminum Small Block", shown);
            // The part is paid in cash when cash covers it: $5,000 less $1,200 leaves $3,800.
            shown = game.Do("click " + Part + ":ModificationDisplay OnBuyNow", "show");
            Assert.Contains(Part + "/Installed: Installed", shown);
            Assert.Contains("UI/Header/Cash: $3,800", shown);
            Assert.Contains("UI/Vehicle/Power: 0.223", game.Do("click UIController HideNoCar", "show UI/Vehicle"));
            // Uninstalling keeps the part owned: its card offers Install again and the car's power
            // goes back to 0.212.
            game.Do("click UIController ShowScreen Upgrade", "click " + Part + ":ModificationDisplay OnUninstallNow");
            Assert.Contains(Part + "/InstallNow: Install", game.Do("show " + Part));
            Assert.Contains("UI/Vehicle/Power: 0.212", game.Do("click UIController HideNoCar", "show UI/Vehicle"));
            // Reinstalling costs nothing and brings back the part's strength gain.
            game.Do("click UIController ShowScreen Upgrade", "click " + Part + ":ModificationDisplay OnInstallNow");
            Assert.Contains("UI/Vehicle/Strength: 0.547", game.Do("click UIController HideNoCar", "show UI/Vehicle"));

            shown = game.Do("click UIController ShowScreen Upgrade", "click UpgradeListHandler ShowBundles", "show UI/Upgrade/Bundles");
            // A bundle has a cash price and a gold price. $3,800 cannot cover $7,680, so buying it
            // takes 77 gold and leaves 23.
            Assert.Contains("UI/Upgrade/Bundles/Beginner/Cash: $7,680", shown);
            Assert.Contains("UI/Upgrade/Bundles/Beginner/Gold: 77", shown);
            shown = game.Do("click UpgradeListHandler PurchaseBeginner", "click UIController HideNoCar", "show");
            Assert.Contains("UI/Message/Text: Bundle installed!", shown);
            Assert.Contains("UI/Header/Gold: Gold: 23", shown);
            // The bundle's parts are installed at once, which raises power and grip.
            Assert.Contains("UI/Vehicle/Power: 0.300", shown);
            Assert.Contains("UI/Vehicle/Grip: 0.520", shown);
        }
    }

    [Fact]
    public void TheTuneLoadsIntoTheSlidersIsSavedOnLeavingCanBeBoughtOrClearedAndPartsLiftTheBlocks()
    {
        string data;
        using (Game game = WithCar(true))
        {
            data = game.Data;
            string shown = game.Do("click UIController ShowTune", "show UI/Tune");
            // Gear ratios are shown, but changing them is locked until the Adjustable Transmission
            // is bought.
            Assert.Contains("UI/Tune/Drivetrain/firstRatio/Value: 3.664", shown);
            Assert.Contains("UI/Tune/Drivetrain/Locked: Buy the Adjustable Transmission", shown);
            Assert.Contains("UI/Tune/CustomTune/Cash: $4,000", shown);
            // One Increase step raises the launch RPM by 100. Leaving the tune screen (HideNoCar)
            // saves it, as the restart shows.
            game.Do("click TuneScreen ShowScreen Launch", "click UI/Tune/Launch/launchRPM:TuningSlider Increase", "click UIController HideNoCar");
        }
        using (Game game = new Game(data))
        {
            string shown = game.Do("click UIController ShowTune", "click TuneScreen ShowScreen Launch", "show UI/Tune/Launch");
            // 3600 is the stock 3500 plus the one step, read back after the device restarts.
            Assert.Contains("UI/Tune/Launch/launchRPM/Value: 3600", shown);
            Assert.Contains("UI/Tune/Launch/Locked", shown);
            // Unlocking launch control costs $2,000 in cash: from $5,000 to $3,000.
            shown = game.Do("click TuneScreen BuyLaunch", "show");
            Assert.DoesNotContain("UI/Tune/Launch/Locked", shown);
            Assert.Contains("UI/Header/Cash: $3,000", shown);

            // The $3,000 left cannot cover the $4,000 tune, so it is paid in gold, 100 down to 60,
            // and the bought settings replace the sliders.
            shown = game.Do("click TuneScreen BuyTune", "show");
            Assert.Contains("UI/Message/Text: Tune has been applied. Good luck!", shown);
            Assert.Contains("UI/Header/Gold: Gold: 60", shown);
            Assert.Contains("UI/Tune/Launch/revLimiter/Value: 7650", shown);
            Assert.Contains("UI/Tune/Launch/shiftLight/Value: 7200", shown);
            // The first Clear asks for confirmation and changes nothing; only a second tap within
            // the same screen restores the stock values.
            Assert.Contains("UI/Tune/ClearTune: Tap again to confirm.", game.Do("click TuneScreen ClearTune", "show UI/Tune"));
            shown = game.Do("click TuneScreen ClearTune", "show");
            Assert.Contains("UI/Tune/ClearTune: Stock Tune", shown);
            Assert.Contains("UI/Tune/Launch/revLimiter/Value: 7500", shown);
            Assert.Contains("UI/Tune/Launch/launchRPM/Value: 3500", shown);
        }
    }

    [Fact]
    public void APartReplacesTheOtherPartOfItsGroup()
    {
        using (Game game = WithCar(true))
        {
            // A filter with no parts shows an empty list, with no error for the error log.
            Assert.DoesNotContain("error report", game.Do("click UIController ShowScreen Settings", "click SettingsScreen EnableErrorLogging",
                "click UIController ShowScreen Upgrade", "click UpgradeListHandler ApplyAppearanceFilter", "wait 0.5", "remote sent"));
            // In the exhaust filter, both parts of one group are bought in turn. SlideLeft brings
            // the second card forward so its Buy button can be clicked.
            game.Do("click UIController ShowScreen Upgrade", "click UpgradeListHandler ApplyExhaustFilter", "click " + Part + ":ModificationDisplay OnBuyNow",
                "click UI/Upgrade/Parts/List:ItemList SlideLeft", "click " + Part + "#2:ModificationDisplay OnBuyNow");
            string shown = game.Do("show");
            // Buying the second part uninstalls the first, which stays owned and offers Install.
            Assert.Contains(Part + "/name: Ported Intake", shown);
            Assert.Contains(Part + "/InstallNow: Install", shown);
            Assert.Contains(Part + "#2/Installed: Installed", shown);
            Assert.Contains("UI/Header/Cash: $3,800", shown);
            // The list goes forward and back to the part asked for.
            Assert.Contains(Part + "/name: Ported Intake", game.Do("click UI/Upgrade/Parts/List:ItemList ShowItem 3", "click UI/Upgrade/Parts/List:ItemList ShowItem 0", "show " + Part));
            // Only the Performance Intake's 5% counts: both would make 0.227.
            Assert.Contains("UI/Vehicle/Power: 0.223", game.Do("click UIController HideNoCar", "show UI/Vehicle"));

            // A tune bought at 367.5 and then at 357 is the 350 step's both times.
            game.Do("click UIController ShowTune", "click TuneScreen BuyTune", "click UIController ShowScreen Upgrade", "click UpgradeListHandler ApplyExhaustFilter",
                "click " + Part + ":ModificationDisplay OnInstallNow");
            // The first part is installed again before buying a second tune, so the two purchases
            // see different power, and the values still match the earlier tune.
            shown = game.Do("click UIController ShowTune", "click TuneScreen ShowScreen Launch", "click TuneScreen BuyTune", "show UI/Tune/Launch");
            // Both tunes give 7650 and 7200 because the tune comes from a power step, not from
            // exact power.
            Assert.Contains("UI/Tune/Launch/revLimiter/Value: 7650", shown);
            Assert.Contains("UI/Tune/Launch/shiftLight/Value: 7200", shown);
        }
    }

    [Fact]
    public void AGoldOnlyPartTakesGoldFromAPlayerWhoIsNotAMember()
    {
        using (Game game = WithCar(false))
        {
            // The extra $5,000 shows that having cash is not enough for a gold-only part.
            Buy(game, "5000cash");
            string shown = game.Do("click UIController ShowScreen Upgrade", "click UpgradeListHandler ApplyBodyAccessoriesFilter", "show " + Part);
            Assert.Contains(Part + "/name: Cowl Hood", shown);
            Assert.Contains(Part + "/GoldOnly: Gold only", shown);
            shown = game.Do("click " + Part + ":ModificationDisplay OnBuyNow", "show");
            // A non-member is refused a gold-only part and sent to the coin store.
            Assert.Contains("UI/Message/Text: The item you tried to purchase must be purchased with gold since you are not a No Limit Member.", shown);
            Assert.Contains("UI/BuyCoins/Title", shown);

            // With gold added, the same click installs the part and takes only gold: cash stays at
            // $6,000.
            Buy(game, "50goldb");
            shown = game.Do("click UIController ShowScreen Upgrade", "click " + Part + ":ModificationDisplay OnBuyNow", "show");
            Assert.Contains(Part + "/Installed: Installed", shown);
            Assert.Contains("UI/Header/Cash: $6,000", shown);
            Assert.Contains("UI/Header/Gold: Gold: 20", shown);
        }
    }

    [Fact]
    public void ABundleIsSoldOncePerCarAndNeverOnCredit()
    {
        using (Game game = WithCar(true))
        {
            game.Do("click UIController ShowScreen Upgrade", "click UpgradeListHandler ShowBundles");
            // The Pro bundle cannot be paid in cash or gold here, and nothing is taken: gold stays
            // at 100, so a bundle is never bought with less than its price.
            string shown = game.Do("click UpgradeListHandler PurchasePro", "show");
            Assert.Contains("UI/Message/Text: Looks like you're out of cash!", shown);
            Assert.Contains("UI/Header/Gold: Gold: 100", shown);
            game.Do("click UIController ShowScreen Upgrade", "click UpgradeListHandler PurchaseBeginner");
            // A bundle is recorded per car, so buying Beginner twice is refused and gold stays at
            // 23.
            shown = game.Do("click UpgradeListHandler PurchaseBeginner", "show");
            Assert.Contains("UI/Message/Text: You already purchased this bundle for this vehicle!", shown);
            Assert.Contains("UI/Header/Gold: Gold: 23", shown);

            Buy(game, "500gold");
            // 500 more gold makes 523; buying the second car for 160 gold leaves 363.
            game.Do("click UIController HideNoCar", "click UIController NextVehicle", "click UIController BuyVehicle");
            shown = game.Do("click UIController ShowScreen Upgrade", "click UpgradeListHandler PurchaseBeginner", "show");
            Assert.Contains("UI/Message/Text: Bundle installed!", shown);
            // On the second car the same bundle is sold again: 363 less 77 is 286.
            Assert.Contains("UI/Header/Gold: Gold: 286", shown);
        }
    }

    // The garage's turntable turns by itself, goes back to its default angle in the wrap shop and turns under a drag.
    [Fact]
    public void TheTurntableTurnsByItselfStopsInTheWrapShopAndTurnsUnderADrag()
    {
        using (Game game = WithCar(false))
        {
            // Only the difference is checked, because the angle at the start depends on how long
            // the device has been running.
            int before = Angle(game.Do("look Garage/TurnTable"));
            // 20 degrees in two seconds is ten degrees a second.
            Assert.Equal(20, Angle(game.Do("wait 2", "look Garage/TurnTable")) - before);
            // The wrap shop sets the turntable to 325 degrees and holds it there through the
            // three-second wait.
            Assert.Equal(325, Angle(game.Do("click UIController ShowWrapShop", "wait 3", "look Garage/TurnTable")));
            // A 60-pixel horizontal drag from 325 ends at 310 once the turntable settles a second
            // later.
            Assert.Equal(310, Angle(game.Do("press Main", "drag 60 0", "release", "wait 1", "look Garage/TurnTable")));
        }
    }

    static int Angle(string looked)
    {
        // Reads the third rotation component from the "look" output; a missing match would make
        // int.Parse throw.
        return int.Parse(System.Text.RegularExpressions.Regex.Match(looked, @"TurnTable: rotation 0,0,(\d+)").Groups[1].Value);
    }

    // The bottom menu leaves the garage (its car panel hides), the Race screen's tabs show their screens,
    // and a car that is coming soon shows no buy panel.
    [Fact]
    public void TheMenuLeavesTheGarageTheRaceTabsShowTheirScreensAndAComingCarCannotBeBought()
    {
        using (Game game = WithCar(false))
        {
            // Any bottom-menu button other than Garage hides the car panel.
            Assert.Contains("UI/Vehicle is not shown", game.Do("click UI/Header/Menu/Upgrade:MainScreenButton OnClick", "show UI/Vehicle"));
            string shown = game.Do("click UI/Header/Menu/Race:MainScreenButton OnClick", "click UI/Race/Tabs/Tune:MainScreenButton OnClick", "show UI/Race");
            Assert.Contains("UI/Race/Tune/LeftLane: Left lane", shown);
            // The Tune tab replaces the Race screen's content: no Career element is shown with it.
            Assert.DoesNotContain("UI/Race/Career/", shown);
            Assert.Contains("UI/Vehicle/Right/Active/Text: Your car", game.Do("click UI/Header/Menu/Garage:MainScreenButton OnClick", "show UI/Vehicle"));

            // Three steps back from the first car reach one that is not yet for sale.
            shown = game.Do("click UIController PreviousVehicle", "click UIController PreviousVehicle", "click UIController PreviousVehicle", "show UI/Vehicle");
            Assert.Contains("UI/Vehicle/ComingSoon/Text: Coming soon", shown);
            // A coming-soon car shows no Purchase element at all, not only a disabled one.
            Assert.DoesNotContain("Purchase", shown);
        }
    }
}
