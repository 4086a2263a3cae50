// The TrackWork scene's screens: race, tune, upgrade, results, settings, leaderboards and hosting,
// the race controls, and the drag strip with its timing.
using System;
using System.Linq;
using UnityEngine;
using static Wiring;

public static partial class Scene
{
    static void BuildRaceScreens(GameObject ui, UIController controller, Func<string, GameObject> screen)
    {
        GameObject race = screen("Race");
        RaceScreen raceScreen = Single(race.AddComponent<RaceScreen>());
        controller.raceScreen = raceScreen;
        GameObject career = Child(race, "Career");
        GameObject multiplayer = Child(race, "Multiplayer");
        raceScreen.screens = new[] { career, Child(race, "QuickRace"), Child(race, "Tune"), multiplayer };
        raceScreen.careerRaceGroups = Child(career, "Groups");
        RaceGroupListHandler groups = raceScreen.careerRaceGroups.AddComponent<RaceGroupListHandler>();
        groups.list = List(raceScreen.careerRaceGroups);
        groups.panelPrefab = Template<RaceGroupDisplay>(raceScreen.careerRaceGroups, "GroupTemplate");
        raceScreen.careerRaces = Child(career, "Races", false);
        CareerRaceListHandler careerRaces = Single(career.AddComponent<CareerRaceListHandler>());
        careerRaces.list = List(raceScreen.careerRaces);
        careerRaces.panelPrefab = Template<CareerRaceDisplay>(raceScreen.careerRaces, "RaceTemplate");
        controller.careerRaceList = careerRaces;
        raceScreen.multiplayerScreen = Single(multiplayer.AddComponent<MultiplayerScreen>());

        Single(screen("Host").AddComponent<HostScreen>());

        GameObject tune = screen("Tune");
        TuneScreen tuneScreen = Single(tune.AddComponent<TuneScreen>());
        tuneScreen.screens = new[] { "Drivetrain", "Suspension", "Launch", "Engine" }.Select(n => Child(tune, n, false)).ToArray();

        GameObject upgrade = screen("Upgrade");
        UpgradeListHandler upgrades = Single(upgrade.AddComponent<UpgradeListHandler>());
        upgrades.mainScreen = Child(upgrade, "Main");
        upgrades.list = List(Child(upgrade, "Parts"));
        upgrades.panelPrefab = Template<ModificationDisplay>(upgrade, "PartTemplate");

        DisplayResults results = Single(screen("RaceOver").AddComponent<DisplayResults>());
        controller.displayResultsScript = results;
        GameObject slip = Child(results.gameObject, "Timeslip");
        foreach (string field in new[] { "dialIn", "rt", "sixty", "sixSixtyET", "sixSixtyMPH", "quarterET", "quarterMPH", "overUnder", "runFPS" })
        {
            typeof(DisplayResults).GetField(field).SetValue(results, new[] { Child<UILabel>(slip, field + "Left"), Child<UILabel>(slip, field + "Right") });
        }

        Single(screen("Settings").AddComponent<SettingsScreen>());
        Single(screen("Leaderboards").AddComponent<LeaderboardScreen>());

        GameObject play = screen("Play");
        controller.raceUI = Child(play, "Controls");
        controller.tutorial = Child(play, "Tutorial", false);
        controller.tutorial.AddComponent<Tutorial>();
        controller.enterDialIn = Child(ui, "DialIn", false);
        controller.enterDialIn.AddComponent<SetDialIn>();
        controller.wrapShop = Child(ui, "WrapShop", false);
        Single(controller.wrapShop.AddComponent<SetWrapProperties>());
        controller.wrapShop.AddComponent<WrapScreen>();
        controller.wrapColorPicker = Child<ColorPickerUnityUI>(Child(controller.wrapShop, "ColorPicker"), "Picker");
        controller.vehicleColorPicker = Child<ColorPickerUnityUI>(Child(controller.colorPicker, "Picker"), "Picker");
        foreach (string control in new[] { "Shift", "Brake", "LaunchControl", "Purge" })
        {
            BoxCollider box = Child<BoxCollider>(controller.raceUI, control);
            box.transform.localPosition = new Vector3(-1.2f + 0.8f * Array.IndexOf(new[] { "Shift", "Brake", "LaunchControl", "Purge" }, control), -0.7f, 0f);
            box.size = new Vector3(0.3f, 0.3f, 0.3f);
        }
        controller.purgeButton = controller.raceUI.transform.Find("Purge").gameObject;
        controller.brakeButton = controller.raceUI.transform.Find("Brake").gameObject;
        Single(Child<UITree>(controller.raceUI, "Tree"));
        controller.replayManager = Child<Replay>(ui, "Recorder");
        controller.replayManagerReplay = Child<Replay>(ui, "Replayer");
    }

    static ItemList List(GameObject parent)
    {
        ItemList list = Child<ItemList>(parent, "List");
        list.parentPanel = Child(list.gameObject, "Panel");
        return list;
    }

    static GameObject Template<T>(GameObject parent, string name) where T : MonoBehaviour
    {
        GameObject template = Child(parent, name, false);
        template.AddComponent<T>();
        return template;
    }
}
