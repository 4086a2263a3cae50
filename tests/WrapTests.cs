/*
 * Checks buying and editing a two-layer wrap and that it persists across launches, and how
 * installed parts change the garage and race car models. It reads "look" output, which lists
 * object paths with their material names and shader values. CarWith writes saved data directly so
 * a car can have parts without buying them.
 */
using System.IO;
using Xunit;

public class WrapTests
{
    /// <summary>
    /// Path of the garage car instance that the look commands inspect.
    /// </summary>
    const string Car = "Garage/TurnTable/Backwoods(Clone)";

    [Fact]
    public void AWrapIsBoughtSetOnTheCarAndItsHoodSavedOnLeavingAndRestoredOnTheNextRun()
    {
        string data;
        using (Game game = new Game())
        {
            data = game.Data;
            game.Do("click UIController TutorialNever", "click UIController HideNoCar", "click UIController BuyVehicle");
            Assert.Contains("UI/WrapShop/Buy/Text: Wraps for this car: $5,000 or 50 gold", game.Do("click UIController ShowWrapShop", "show UI/WrapShop"));
            string shown = game.Do("click WrapScreen BuyWraps", "show");
            // Starting cash of $21,000 minus the $20,000 car leaves $1,000, below the $5,000 cash
            // price, so the buy fails and the shop closes.
            Assert.Contains("UI/Message/Text: Looks like you're out of cash!", shown);
            Assert.DoesNotContain("UI/WrapShop", shown);
            // Credits 300 gold through the billing stub, paying for the part bought next and for
            // the wraps on the following launch.
            game.Call("Stubs", "Unibiller", "CompletePurchaseForTest", "com.brivoria.nolimit.300gold");
            // Installs the second part in the body accessories list, the scoop hood that later
            // carries the wrap.
            game.Do("click UIController ShowScreen Upgrade", "click UpgradeListHandler ApplyBodyAccessoriesFilter",
                "click UI/Upgrade/Parts/List/Panel/Part(Clone)#2:ModificationDisplay OnBuyNow");
        }
        // Second launch from the same data; now that gold is available, BuyWraps succeeds.
        using (Game game = new Game(data))
        {
            string shown = game.Do("click UIController HideNoCar", "click UIController ShowWrapShop", "click WrapScreen BuyWraps", "show");
            Assert.Contains("UI/Header/Gold: Gold: 150", shown);
            Assert.Contains("UI/WrapShop/Layers/Top: Top layer", shown);
            Assert.Contains("UI/WrapShop/BuySecondLayer/Text", shown);
            // Buys the second layer, steps the top wrap twice, colours it red and sets its x
            // offset slider, then switches to the bottom layer, colours it blue and sets its y
            // offset. The short wait lets the material update before looking.
            shown = game.Do("click WrapScreen BuySecondLayer", "click WrapScreen NextTop", "click WrapScreen NextTop", "type UI/WrapColor/Picker 1,0,0",
                "type UI/WrapShop/Edit/xOffset/Slider 0.75", "click WrapScreen NextBottom", "type UI/WrapColor/Picker 0,0,1",
                "type UI/WrapShop/Edit/yOffset/Slider 0.75", "wait 0.1", "show", "look " + Car + "/Car");
            // The second layer took 10 gold, from 150 to 140.
            Assert.Contains("UI/Header/Gold: Gold: 140", shown);
            Assert.DoesNotContain("BuySecondLayer", shown);
            // After NextBottom the offset panel shows 0.00, not the 0.75 set on the top layer.
            Assert.Contains("UI/WrapShop/Edit/xOffset/Value: 0.00", shown);
            Assert.Contains("Car/Body_Wrap: Body_Wrap0 _Wrap1 Wrap2 _WrapColor1 [255,0,0] _Wrap2 Wrap1 _WrapColor2 [0,0,255]", shown);
            // The slider setting of 0.75 appears as 0.5 on the material, and the panel reads 0.50
            // on the next launch.
            Assert.Contains("_Wrap1_ST_Offset 0.5,0", shown);
            Assert.Contains("_Wrap2_ST_Offset 0,0.5", shown);
            // The scoop hood carries only the top layer in red.
            Assert.Matches(@"Hood_Scoop/ScoopHoodMesh\(Clone\): .* _Wrap1 Wrap2 _WrapColor1 \[255,0,0\]", shown);
            // Leaving the shop closes it, and the test name ties this to saving the hood.
            Assert.Contains("UI/WrapShop is not shown", game.Do("click UIController HideNoCar", "show UI/WrapShop"));
        }
        using (Game game = new Game(data))
        {
            // Third launch; both layers are restored onto the body without opening the shop.
            string shown = game.Do("click UIController HideNoCar", "look " + Car + "/Car/Body_Wrap");
            Assert.Contains("_Wrap1 Wrap2 _WrapColor1 [255,0,0] _Wrap2 Wrap1 _WrapColor2 [0,0,255]", shown);
            // Layer1 selects the top layer, so the offset panel shows its 0.50.
            shown = game.Do("click UIController ShowWrapShop", "click WrapScreen Layer1", "show UI/WrapShop", "look UI/WrapShop/Layers");
            Assert.Contains("UI/WrapShop/Edit/xOffset/Value: 0.50", shown);
            Assert.Contains("UI/WrapShop/Layers/Top/Image: Wrap2_thumb", shown);
            Assert.Contains("UI/WrapShop/Layers/Bottom/Image: Wrap1_thumb", shown);
            // Both layers are owned, so no buy button is offered.
            Assert.DoesNotContain("Buy", shown);
        }
    }

    // A car with these parts installed, kept as the game keeps it (a new player could not pay for them all).
    static Game CarWith(string parts, string hood, string spoiler, string wheels, string newWheels)
    {
        // A new temporary directory per call, so each car starts from its own saved data.
        string data = Directory.CreateTempSubdirectory("nolimit").FullName;
        // FirstLoad and TutorialComplete skip the first-run prompts. The part list's "|"
        // separators are written as %7C, the form the saved modifications value uses.
        File.WriteAllLines(Path.Combine(data, "playerprefs.txt"), new[]
        {
            "i\tFirstLoad\t0", "i\tTutorialComplete\t1", "i\tBackwoods\t1", "s\tCurrentVehicle\tBackwoods",
            "s\tBackwoodsModifications\t" + parts.Replace("|", "%7C"), "s\tBackwoodsHood\t" + hood, "s\tBackwoodsSpoiler\t" + spoiler,
            "s\tBackwoodsWheelset\t" + wheels, "s\tBackwoodsNewWheelset\t" + newWheels
        });
        // The caller owns the returned Game and disposes it with using.
        return new Game(data);
    }

    [Fact]
    public void TheGarageAndRaceCarsShowWhatTheInstalledPartsGive()
    {
        // Pro Mod Scoop, Drag Spoiler, Wheel 7, Single Wheelie Bar, Parachutes, Zoomies, Chrome Paint, Black Wheels, Red Beadlocks, Gold Rears.
        using (Game game = CarWith("55,1|56,1|80,1|71,1|68,1|66,1|70,1|65,1|75,1|102,1", "Scoop", "Drag", "", "8"))
        {
            string shown = game.Do("look " + Car);
            Assert.Contains(Car + "/Car/Body: Body0 _Color [128,128,128] _Reflection 0.8", shown);
            Assert.Contains(Car + "/Car/Hood_Scoop/ScoopHoodMesh(Clone)", shown);
            Assert.Contains(Car + "/Car/Spoiler_Drag", shown);
            Assert.Contains(Car + "/wheelFL/08Whl Drag FL(Clone): 08Whl Drag FL0 _Reflection 0.4 _Color [38,38,38]", shown);
            Assert.Contains(Car + "/wheelRR/08Whl Drag RR(Clone): 08Whl Drag RR0 _Reflection 0.4 _Color [242,168,0]", shown);
            Assert.Contains(Car + "/wheelRR/08Whl Drag RR(Clone)/BeadLock(Clone): BeadLock0 _Color [128,0,0]", shown);
            Assert.Contains(Car + "/ParachuteSystem/Parachutes", shown);
            Assert.Contains(Car + "/Exhausts/Zoomies/ZoomieDriver", shown);
            Assert.Contains(Car + "/WheelieBars/SingleWheelieParent/SingleWheelieBar", shown);
            // With the single wheelie bar installed, the plain WheelieBars mesh is not listed,
            // unlike on the second car.
            Assert.DoesNotContain("WheelieBars:", shown);
            Assert.DoesNotContain("SideExit", shown);

            // The race car on the track is built from the same parts, including the chrome body
            // and beadlocks.
            shown = game.Do("click UIController TestRunNow", "click RaceScreen StartTuningRace", "look Track/Backwoods(Clone)");
            Assert.Contains("Track/Backwoods(Clone)/Car/Body: Body0 _Reflection 0.8", shown);
            Assert.Contains("Track/Backwoods(Clone)/wheelRL/08Whl Drag RL(Clone)/BeadLock(Clone)", shown);
            Assert.Contains("Track/Backwoods(Clone)/wheelFR/08Whl Drag FR(Clone): 08Whl Drag FR0 _Reflection 0.4 _Color [38,38,38]", shown);
        }
        // Stage 1 Blower, Wheelie Bar, Wheel 3, Side Exit, Matte Paint, Orange Fronts.
        using (Game game = CarWith("24,1|50,1|59,1|67,1|64,1|89,1", "", "Stock", "4", ""))
        {
            string shown = game.Do("look " + Car);
            // Matte paint sets _Reflection to 0, where the chrome car has 0.8.
            Assert.Contains(Car + "/Car/Body: Body0 _Color [128,128,128] _Reflection 0", shown);
            Assert.Contains(Car + "/Car/Hood_Supercharger", shown);
            Assert.Contains(Car + "/Car/Spoiler_Stock", shown);
            Assert.Contains(Car + "/wheelFL/04Whl Drag FL(Clone): 04Whl Drag FL0 _Reflection 0.4 _Color [191,76,0]", shown);
            // The rear wheels have no colour part, so they keep two plain materials with no _Color
            // override.
            Assert.Contains(Car + "/wheelRL/04Whl Drag RL(Clone): 04Whl Drag RL0 / 04Whl Drag RL1", shown);
            Assert.Contains(Car + "/Exhausts/SideExit/SideExit", shown);
            Assert.Contains(Car + "/WheelieBars: WheelieBars0", shown);
            // None of the first car's extras appear on this car.
            foreach (string absent in new[] { "Scoop", "Spoiler_Drag", "BeadLock", "Parachutes", "Zoomies", "Single" }) Assert.DoesNotContain(absent, shown);
        }
    }
}
