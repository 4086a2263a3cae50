// The garage's screens: Upgrade (the part types, the parts list and the bundles), Tune (the sliders
// and the blocks over what needs a part first) and the custom paint sliders.
using System;
using System.Linq;
using UnityEngine;
using static Wiring;

public static partial class Scene
{
    // Tune sliders: field, sub-screen, lowest, highest, step, shown as.
    static readonly (string field, int screen, float min, float max, float step, string format)[] TuneSliders =
    {
        ("firstRatio", 0, 0.5f, 6.5f, 0.01f, "0.000"), ("secondRatio", 0, 0.5f, 6.5f, 0.01f, "0.000"),
        ("thirdRatio", 0, 0.5f, 6.5f, 0.01f, "0.000"), ("fourthRatio", 0, 0.5f, 6.5f, 0.01f, "0.000"),
        ("fifthRatio", 0, 0.5f, 6.5f, 0.01f, "0.000"), ("sixthRatio", 0, 0.5f, 6.5f, 0.01f, "0.000"),
        ("rearRatio", 0, 2f, 7f, 0.01f, "0.00"),
        ("rearRebound", 1, 0f, 5f, 0.1f, "0.0"), ("rearCompression", 1, 0f, 5f, 0.1f, "0.0"),
        ("rearTravel", 1, 0f, 1f, 0.01f, "0.00"), ("rearStiffness", 1, 0f, 50f, 0.1f, "0.0"),
        ("wheelieBarHeight", 1, 0f, 10f, 0.5f, "0.0"), ("tirePSI", 1, 0f, 40f, 0.5f, "0.0"),
        ("launchRPM", 2, 2000f, 8000f, 100f, "0"), ("revLimiter", 2, 6000f, 9500f, 100f, "0"),
        ("shiftLight", 2, 5000f, 9500f, 100f, "0"), ("delayBox", 2, 0f, 2f, 0.01f, "0.00"),
        ("fuelRate", 3, -20f, 20f, 1f, "0"), ("ignitionTiming", 3, -20f, 20f, 1f, "0")
    };

    /// <summary>
    /// Upgrade and Tune are looked up by name through the screen function. The paint sliders are
    /// hung under controller.customColorPicker's GameObject, so that component must already exist
    /// when this runs.
    /// </summary>
    static void BuildGarageScreens(UIController controller, Func<string, GameObject> screen)
    {
        GameObject upgrade = screen("Upgrade");
        UpgradeListHandler upgrades = upgrade.AddComponent<UpgradeListHandler>();
        upgrades.mainScreen = Child(upgrade, "Main");
        Label(upgrades.mainScreen, "Text", "Engine, Exhaust, Forced Induction, Chassis, Driveline, Tires, Style or Bundles");
        // Style and Bundles start inactive, while Main and Parts start active.
        upgrades.styleSubMenu = Child(upgrade, "Style", false);
        Label(upgrades.styleSubMenu, "Text", "Body Style, Body Accessories, Wheels, Wheel Colors or Bead Locks");
        // List adds a "List" child carrying the ItemList under Parts, and the spacing set here
        // applies to that list.
        upgrades.list = List(Child(upgrade, "Parts"));
        upgrades.list.spacing = 1f;
        upgrades.bundles = Child(upgrade, "Bundles", false);
        // The three bundles share one layout: a group object holding a Cash label and a Gold
        // label.
        GameObject beginner = Child(upgrades.bundles, "Beginner"), dabbler = Child(upgrades.bundles, "Dabbler"), pro = Child(upgrades.bundles, "Pro");
        upgrades.beginnerCashCost = Child<UILabel>(beginner, "Cash");
        upgrades.beginnerGoldCost = Child<UILabel>(beginner, "Gold");
        upgrades.dabblerCashCost = Child<UILabel>(dabbler, "Cash");
        upgrades.dabblerGoldCost = Child<UILabel>(dabbler, "Gold");
        upgrades.proCashCost = Child<UILabel>(pro, "Cash");
        upgrades.proGoldCost = Child<UILabel>(pro, "Gold");

        // Row runs this builder after it sets lockedScreen and before WireAll. Wire fills only
        // null fields, so the buttons set here stay in place instead of being replaced by
        // placeholder children.
        upgrades.panelPrefab = Row<ModificationDisplay>("Part", display =>
        {
            GameObject part = display.gameObject;
            display.buyNowButton = Label(part, "BuyNow", "Buy now").gameObject;
            display.installNowButton = Label(part, "InstallNow", "Install").gameObject;
            display.installedLabel = Label(part, "Installed", "Installed").gameObject;
            // Uninstall is a child of the Installed label, so it is hidden whenever Installed is
            // deactivated.
            Label(display.installedLabel, "Uninstall", "Uninstall");
            display.orLabel = Label(part, "Or", "or").gameObject;
            display.membersOnly = Label(part, "MembersOnly", "Cash for members only").gameObject;
            display.goldOnly = Label(part, "GoldOnly", "Gold only").gameObject;
        });

        GameObject tune = screen("Tune");
        TuneScreen tuneScreen = tune.AddComponent<TuneScreen>();
        // The four sub-screens start inactive and keep this order. The screen number in
        // TuneSliders indexes this array: 0 is Drivetrain, 1 Suspension, 2 Launch and 3 Engine.
        tuneScreen.screens = new[] { "Drivetrain", "Suspension", "Launch", "Engine" }.Select(n => Child(tune, n, false)).ToArray();
        // Each tuple builds a slider under its sub-screen and stores it by reflection in the
        // TuneScreen field of the same name. For example, ("launchRPM", 2, 2000, 8000, 100, "0")
        // goes under Launch with a range of 2000 to 8000 in steps of 100. A tuple whose name has
        // no public field there makes GetField return null and SetValue throw.
        foreach (var s in TuneSliders)
        {
            typeof(TuneScreen).GetField(s.field).SetValue(tuneScreen, Tuning(tuneScreen.screens[s.screen], s.field, s.min, s.max, s.step, s.format));
        }
        // Each sub-screen gets its own child named Locked, and the GameObject is kept as that
        // screen's block.
        tuneScreen.transmissionBlock = Label(tuneScreen.screens[0], "Locked", "Buy the Adjustable Transmission ($5,000) to tune the gears").gameObject;
        tuneScreen.suspensionBlock = Label(tuneScreen.screens[1], "Locked", "Buy the Adjustable Suspension ($1,500) to tune it").gameObject;
        tuneScreen.launchBlock = Label(tuneScreen.screens[2], "Locked", "Buy the Adjustable Computer ($2,000) to tune the launch").gameObject;
        tuneScreen.fuelBlock = Label(tuneScreen.screens[3], "Locked", "Buy the Adjustable Computer ($2,000) to tune the engine").gameObject;
        GameObject customTune = Child(tune, "CustomTune");
        Label(customTune, "Text", "A tune for your car's power");
        // The field names customeTuneCashCost and customeTuneGoldCost are used as TuneScreen
        // declares them.
        tuneScreen.customeTuneCashCost = Child<UILabel>(customTune, "Cash");
        tuneScreen.customeTuneGoldCost = Child<UILabel>(customTune, "Gold");
        tuneScreen.clearTuneLabel = Label(tune, "ClearTune", "Clear Tune");

        SetCustomColor paint = controller.customColorPicker;
        paint.r = Child<UISlider>(paint.gameObject, "Red");
        paint.g = Child<UISlider>(paint.gameObject, "Green");
        paint.b = Child<UISlider>(paint.gameObject, "Blue");
    }

    // A slider from min to max in steps, its value shown in the format; a new slider stands at 1.
    static TuningSlider Tuning(GameObject parent, string name, float min, float max, float step, string format, float start = 1f)
    {
        // The TuningSlider lives on a child named after the tune field, with its UISlider and
        // value label as its own children "Slider" and "Value".
        TuningSlider slider = Child<TuningSlider>(parent, name);
        slider.minRatio = min;
        slider.maxRatio = max;
        slider.step = step;
        slider.labelFormat = format;
        slider.mySlider = Child<UISlider>(slider.gameObject, "Slider");
        // UISlider values run from 0 to 1, so the default start of 1 puts the slider at its far
        // end.
        slider.mySlider.value = start;
        slider.valueLabel = Child<UILabel>(slider.gameObject, "Value");
        // NGUI finds "ValueChange" on the TuningSlider by name when the event fires, so renaming
        // that method breaks this link without a compile error.
        slider.mySlider.onChange.Add(new EventDelegate(slider, "ValueChange"));
        return slider;
    }
}
