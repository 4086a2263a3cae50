// The TrackWork scene's screens: race (career, quick races, test and tune), results and the race
// controls.
using System;
using System.Linq;
using UnityEngine;
using static Wiring;

public static partial class Scene
{
    /// <summary>
    /// The Race screen gets four sub-screens and the career lists, and it is stored on the
    /// controller. RaceOver and Play are then built from their own objects, which the screen
    /// function returns by name.
    /// </summary>
    static void BuildRaceScreens(GameObject ui, UIController controller, Func<string, GameObject> screen)
    {
        GameObject race = screen("Race");
        RaceScreen raceScreen = race.AddComponent<RaceScreen>();
        controller.raceScreen = raceScreen;
        GameObject career = Child(race, "Career");
        GameObject multiplayer = Child(race, "Multiplayer");
        // BuildQuickAndTestRaces reads screens[1] and screens[2], so this array must be set first,
        // with QuickRace and Tune kept at those indices.
        raceScreen.screens = new[] { career, Child(race, "QuickRace"), Child(race, "Tune"), multiplayer };
        BuildQuickAndTestRaces(raceScreen);
        raceScreen.careerRaceGroups = Child(career, "Groups");
        RaceGroupListHandler groups = raceScreen.careerRaceGroups.AddComponent<RaceGroupListHandler>();
        groups.list = List(raceScreen.careerRaceGroups);
        // Row is called without a builder, so the group row gets only its component, the Locked
        // label if RaceGroupDisplay declares lockedScreen, and placeholders from WireAll.
        groups.panelPrefab = Row<RaceGroupDisplay>("Group");
        raceScreen.careerRaces = Child(career, "Races", false);
        // Single registers this instance, so a later Wire with sceneRefs set fills any empty field
        // of this type, or of a base type it matches, with it instead of a new child.
        CareerRaceListHandler careerRaces = Single(career.AddComponent<CareerRaceListHandler>());
        careerRaces.list = List(raceScreen.careerRaces);
        careerRaces.panelPrefab = Row<CareerRaceDisplay>("Race");
        raceScreen.multiplayerScreen = multiplayer.AddComponent<MultiplayerScreen>();

        BuildRaceOver(controller, screen("RaceOver"));
        BuildPlay(ui, controller, screen("Play"));
    }

    static ItemList List(GameObject parent)
    {
        // Every list made here sits on a child named "List", with its parentPanel a child "Panel"
        // of that list object, and recycling is switched on.
        ItemList list = Child<ItemList>(parent, "List");
        list.parentPanel = Child(list.gameObject, "Panel");
        list.recycle = true;
        return list;
    }

    // A list's row (a grid's cell) is a prefab: the list shows its clones, with the lock over a locked one.
    static GameObject Row<T>(string name, Action<T> build = null) where T : MonoBehaviour
    {
        // Row's object is created without a parent, and MakingAssets stays true from its creation
        // until WireAll has finished filling it.
        Engine.MakingAssets = true;
        GameObject row = new GameObject(name);
        T item = row.AddComponent<T>();
        // If T has no public lockedScreen, GetField returns null and ?. skips the whole call,
        // including its argument, so no Locked label is made. RaceGroupDisplay and the other row
        // types get one only if they declare the field.
        typeof(T).GetField("lockedScreen")?.SetValue(item, Label(row, "Locked", "Locked").gameObject);
        build?.Invoke(item);
        // With sceneRefs false, empty fields get new children of the row, never a registered
        // single, so the prefab refers only to objects inside itself.
        WireAll(row, false);
        Engine.MakingAssets = false;
        return row;
    }

    // Quick races: the lobby of random opponents; test and tune: lane, ghost, tree, location and distance.
    static void BuildQuickAndTestRaces(RaceScreen raceScreen)
    {
        Lobby quick = Child<Lobby>(raceScreen.screens[1], "Lobby");
        quick.lobbyType = Lobby.LobbyType.QUICK;
        // The chained assignment hides both the host-race and refresh controls of the quick lobby.
        quick.showHostRace = quick.showRefresh = false;
        quick.nameValue = "Quick Race";
        quick.grid = Child<UIGrid>(quick.gameObject, "Races");
        // The race line template is an unparented Row object, like the other list rows.
        quick.raceLineTemplate = Row<MultiplayerRaceLine>("Line");

        GameObject tune = raceScreen.screens[2];
        raceScreen.leftLane = Button(tune, "LeftLane", "Left lane");
        raceScreen.rightLane = Button(tune, "RightLane", "Right lane");
        raceScreen.ghostYes = Button(tune, "GhostOn", "Ghost on");
        raceScreen.ghostNo = Button(tune, "GhostOff", "Ghost off");
        raceScreen.fullTree = Button(tune, "FullTree", "Full tree");
        raceScreen.proTree = Button(tune, "ProTree", "Pro tree");
        raceScreen.stripLocation = Button(tune, "Strip", "Drag strip");
        raceScreen.streetLocation = Button(tune, "Street", "Street");
        raceScreen.airportLocation = Button(tune, "Airport", "Airport");
        raceScreen.distanceBox = Child(tune, "Distance");
        // Both distance buttons sit inside distanceBox, so hiding the box hides them together.
        raceScreen.distance1320 = Button(raceScreen.distanceBox, "Quarter", "1/4 mile");
        raceScreen.distance660 = Button(raceScreen.distanceBox, "Eighth", "1/8 mile");
        // The half-mile label exists but starts inactive.
        raceScreen.halfMileLabel = Label(tune, "HalfMile", "1/2 mile").gameObject;
        raceScreen.halfMileLabel.SetActive(false);
    }

    // The results: both timeslips row by row (yours, theirs), the winner, the money and the car's wear.
    static void BuildRaceOver(UIController controller, GameObject raceOver)
    {
        DisplayResults results = raceOver.AddComponent<DisplayResults>();
        controller.displayResultsScript = results;
        GameObject slip = Child(raceOver, "Timeslip");
        // Each entry is a DisplayResults field name, optionally followed by a space and a title.
        // Split with a count of 2 keeps multi-word titles whole: "sixty 60 ft" gives field sixty
        // with title "60 ft", while "quarterET" leaves its Title text unset here. Each field
        // receives a two-element array, You then Them.
        foreach (string row in new[] { "dialIn Dial-in", "rt Reaction", "sixty 60 ft", "sixSixtyET", "sixSixtyMPH", "quarterET", "quarterMPH", "overUnder Over/under", "runFPS Frames/s" })
        {
            string[] parts = row.Split(new[] { ' ' }, 2);
            GameObject line = Child(slip, parts[0]);
            UILabel title = Child<UILabel>(line, "Title");
            if (parts.Length > 1) title.text = parts[1];
            typeof(DisplayResults).GetField(parts[0]).SetValue(results, new[] { Child<UILabel>(line, "You"), Child<UILabel>(line, "Them") });
        }
        // The four rows given no title above also expose their Title labels through these fields,
        // so the Find paths must match the row names in that list.
        results.et660 = slip.transform.Find("sixSixtyET/Title").GetComponent<UILabel>();
        results.mph660 = slip.transform.Find("sixSixtyMPH/Title").GetComponent<UILabel>();
        results.et1320 = slip.transform.Find("quarterET/Title").GetComponent<UILabel>();
        results.mph1320 = slip.transform.Find("quarterMPH/Title").GetComponent<UILabel>();
        results.nextRace = Label(raceOver, "NextRace", "Next race").gameObject;
        results.retry = Label(raceOver, "Retry", "Retry").gameObject;
        results.tune = Label(raceOver, "Tune", "Tune").gameObject;
        results.repair = Label(raceOver, "Repair", "Repair").gameObject;
        results.sponsorWindow = Child(raceOver, "Sponsor", false);
        results.sponsorText = Child<UILabel>(results.sponsorWindow, "Text");
        controller.sessionRecord = Child(raceOver, "Session");
        controller.winLossRecord = Child<UILabel>(controller.sessionRecord, "WinsLosses");
        controller.signInPrompt = Label(controller.sessionRecord, "SignIn", "Sign in to earn streak bonuses").gameObject;
        controller.streakData = Child(controller.sessionRecord, "Streak");
        controller.winStreak = Child<UILabel>(controller.streakData, "Wins");
        controller.streakStatus = Child<UILabel>(controller.streakData, "Status");
        controller.dailyRacesStatus = Child<UILabel>(controller.streakData, "Daily");
    }

    // The race: the controls the player touches (colliders that the car's controller finds under the
    // pointer), the gauges, the tree, the tutorial's steps and the dial-in keypad.
    static void BuildPlay(GameObject ui, UIController controller, GameObject play)
    {
        // The chained assignment stores Controls as raceUI and keeps it locally for the children
        // below.
        GameObject controls = controller.raceUI = Child(play, "Controls");
        // texts[0] is null, so the Shift label starts empty; it is fetched below as shiftLabel.
        string[] names = { "Shift", "Brake", "LaunchControl", "Purge" }, texts = { null, "Brake", "Launch control", "Purge" };
        for (int i = 0; i < names.Length; i++)
        {
            BoxCollider box = Child<BoxCollider>(controls, names[i]);
            // x = -1.2 + 0.8 × i places Shift at -1.2, Brake at -0.4, LaunchControl at 0.4 and
            // Purge at 1.2, all at y -0.7 as 0.3 cubes.
            box.transform.localPosition = new Vector3(-1.2f + 0.8f * i, -0.7f, 0f);
            box.size = new Vector3(0.3f, 0.3f, 0.3f);
            Label(box.gameObject, "Label", texts[i]);
        }
        controller.shiftLabel = controls.transform.Find("Shift/Label").GetComponent<UILabel>();
        controller.purgeButton = controls.transform.Find("Purge").gameObject;
        controller.brakeButton = controls.transform.Find("Brake").gameObject;
        // The tachometer reads up to 10000 and the tire-temperature gauge up to 100; Gauge sets
        // their sweep.
        controller.tachometer = Gauge(controls, "Tachometer", 10000f);
        controller.tireTemp = Gauge(controls, "TireTemp", 100f);
        controller.shiftLight = Child<UITexture>(controls, "ShiftLight");
        controller.tractionControl = Child<UITexture>(controls, "TractionControl");
        // Both indicator textures start fully transparent.
        controller.shiftLight.color = controller.tractionControl.color = Color.clear;
        controller.gear = Child<UILabel>(controls, "Gear");
        controller.speed = Child<UILabel>(controls, "Speed");
        controller.parachuteUI = Label(controls, "Parachutes", "Parachutes").gameObject;
        // The dial-in readouts start hidden under an inactive Dials object.
        controller.dialLabel = Child(controls, "Dials", false);
        controller.leftDial = Child<UILabel>(controller.dialLabel, "Left");
        controller.rightDial = Child<UILabel>(controller.dialLabel, "Right");
        controller.startWarning = Label(controls, "StartWarning", "Stage before the countdown ends").gameObject;
        // The countdown is a child of the start warning, so it shows and hides with it.
        controller.startCountdown = Child<UILabel>(controller.startWarning, "Countdown");
        controller.playerDQ = Label(controls, "DQ", "Disqualified").gameObject;
        controller.blownEngine = Label(controls, "BlownEngine", "Your engine blew up!").gameObject;
        controller.blownEngine.SetActive(false);
        controller.pauseButton = Label(play, "Pause", "Pause").gameObject;

        // The tree on the screen: a lane's bulbs lit (with their names) or dark.
        UITree tree = Single(Child<UITree>(controls, "Tree"));
        tree.fullTreeLabel = Label(tree.gameObject, "Full", "Full tree").gameObject;
        tree.proTreeLabel = Label(tree.gameObject, "Pro", "Pro tree").gameObject;
        // A bulb set lands at set × 4 + side, plus 2 for its lit copy; set 0 holds the staging
        // bulbs and set 1 the amber, green and red ones. For example, set 1, side 1, lit gives 1 ×
        // 4 + 1 + 2 = 7, which is rightLightsOn.
        GameObject[][] bulbs = new GameObject[8][];
        for (int side = 0; side < 2; side++)
        {
            // Each side keeps its dark bulbs under a "Dark" child and its lit bulbs directly under
            // the side, so the same names occur in both places without clashing.
            GameObject half = Child(tree.gameObject, side == 0 ? "Left" : "Right"), dark = Child(half, "Dark");
            string[][] sets = { new[] { "PreStage", "PreStage2", "Stage", "Stage2" }, new[] { "Amber1", "Amber2", "Amber3", "Green", "Red" } };
            for (int set = 0; set < 2; set++)
            {
                bulbs[set * 4 + side] = sets[set].Select(n => Child(dark, n)).ToArray();
                // Lit bulbs whose names end in "Stage2" (PreStage2 and Stage2) are plain objects,
                // and the rest are labels showing their own name. Every lit bulb starts inactive.
                bulbs[set * 4 + side + 2] = sets[set].Select(n => n.EndsWith("Stage2") ? Child(half, n) : Label(half, n, n).gameObject).ToArray();
                foreach (GameObject lit in bulbs[set * 4 + side + 2]) lit.SetActive(false);
            }
        }
        tree.leftStagedLights = bulbs[0];
        tree.rightStagedLights = bulbs[1];
        tree.leftStagedLightsOn = bulbs[2];
        tree.rightStagedLightsOn = bulbs[3];
        tree.leftLights = bulbs[4];
        tree.rightLights = bulbs[5];
        tree.leftLightsOn = bulbs[6];
        tree.rightLightsOn = bulbs[7];

        // Both the tutorial and its panel start inactive.
        controller.tutorial = Child(play, "Tutorial", false);
        Tutorial tutorial = controller.tutorial.AddComponent<Tutorial>();
        tutorial.panel = Child(controller.tutorial, "Panel", false);
        tutorial.stepText = Child<UILabel>(tutorial.panel, "Text");
        // The dial-in keypad hangs from the UI root, not from Play, and starts inactive.
        controller.enterDialIn = Child(ui, "DialIn", false);
        controller.enterDialIn.AddComponent<SetDialIn>().current = Child<UILabel>(controller.enterDialIn, "Dial");
        Label(controller.enterDialIn, "Text", "Enter your dial-in");
    }

    static CircularGauage Gauge(GameObject parent, string name, float max)
    {
        CircularGauage gauge = Child<CircularGauage>(parent, name);
        gauge.maxValue = max;
        // The needle sweeps from 135° at zero to -135° at maxValue, a 270° arc.
        gauge.minAngle = 135f;
        gauge.maxAngle = -135f;
        return gauge;
    }
}
