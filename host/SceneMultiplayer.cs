// Multiplayer: the race types with their counts of public races, a lobby for each type listing the
// other racers' rooms, the Host screen's choices with the wager to type, and the results' buttons for
// the other racer (the PIN pad is UIController's enterCode).
using UnityEngine;
using static Wiring;

public static partial class Scene
{
    /// <summary>
    /// Fills in controller.raceScreen.multiplayerScreen, the HostScreen added to host, and
    /// controller.displayResultsScript. All three must exist on the controller before this runs.
    /// </summary>
    static void BuildMultiplayer(UIController controller, GameObject host)
    {
        MultiplayerScreen screen = controller.raceScreen.multiplayerScreen;
        GameObject multiplayer = screen.gameObject;
        screen.main = Child(multiplayer, "Main");
        // Each entry gives the race type, the name used for objects and fields, and the text the
        // player reads.
        var types = new[]
        {
            (MultiplayerRaceType.HEADS_UP, "HeadsUp", "Heads up"), (MultiplayerRaceType.GRUDGE, "Grudge", "Grudge"), (MultiplayerRaceType.BRACKET, "Bracket", "Bracket"),
            (MultiplayerRaceType.INDEX1050, "Index1050", "10.50 index"), (MultiplayerRaceType.INDEX890, "Index890", "8.90 index"), (MultiplayerRaceType.INDEX590, "Index590", "5.90 index")
        };
        foreach ((MultiplayerRaceType type, string name, string text) in types)
        {
            // Each type's count label sits under that type's label in Main.
            UILabel count = Child<UILabel>(Label(screen.main, name, text).gameObject, "Count");
            // One lobby per type, named like HeadsUpLobby, directly under the multiplayer object.
            Lobby lobby = Child<Lobby>(multiplayer, name + "Lobby", false);
            lobby.raceType = type;
            lobby.nameValue = text;
            lobby.grid = Child<UIGrid>(lobby.gameObject, "Races");
            lobby.raceLineTemplate = Row<MultiplayerRaceLine>("Line");
            lobby.hostButton = Label(lobby.gameObject, "Host", "Host a race").gameObject;
            lobby.refreshButton = Label(lobby.gameObject, "Refresh", "Refresh").gameObject;
            // This label is not kept in any field.
            Label(lobby.gameObject, "JoinPrivate", "Join a private race");
            // Field names come from the lowercased name, so "HeadsUp" fills headsupLobby and
            // headsupCount. If MultiplayerScreen has no such field, GetField returns null and
            // SetValue throws.
            typeof(MultiplayerScreen).GetField(name.ToLower() + "Lobby").SetValue(screen, lobby.gameObject);
            typeof(MultiplayerScreen).GetField(name.ToLower() + "Count").SetValue(screen, count);
        }

        HostScreen form = Single(host.AddComponent<HostScreen>());
        form.title = Child<UILabel>(host, "Title");
        form.wager = Field(host, "Wager");
        form.raceTypeOptions = Child(host, "RaceType");
        // The race type choice, the heads-up options and the bracket options are three separate
        // groups under host.
        form.bracketRace = Button(form.raceTypeOptions, "Bracket", "Bracket");
        form.headsUpRace = Button(form.raceTypeOptions, "HeadsUp", "Heads up");
        form.headsUpOptions = Child(host, "HeadsUpOptions");
        form.typeNormal = Button(form.headsUpOptions, "Normal", "Heads up");
        form.typeGrudge = Button(form.headsUpOptions, "Grudge", "Grudge (times hidden)");
        form.bracketOptions = Child(host, "BracketOptions");
        form.customDial = Button(form.bracketOptions, "CustomDial", "Your dial-in");
        form.index590 = Button(form.bracketOptions, "Index590", "5.90 index");
        form.index890 = Button(form.bracketOptions, "Index890", "8.90 index");
        form.left = Button(host, "Left", "Left lane");
        form.right = Button(host, "Right", "Right lane");
        form.city = Button(host, "City", "City Dragway");
        form.world = Button(host, "World", "World Dragway");
        // The field names stand as they are. The objects are named Warehouse and Airport, so paths
        // must use those names.
        form.warhouse = Button(host, "Warehouse", "Warehouse District");
        form.cityCenter = Button(host, "Airport", "Airport (1/2 mile)");
        form.fullTree = Button(host, "FullTree", "Full tree");
        form.proTree = Button(host, "ProTree", "Pro tree");
        form.distance1320 = Button(host, "Quarter", "1/4 mile");
        form.distance660 = Button(host, "Eighth", "1/8 mile");
        form.comboAny = Button(host, "AnyCombo", "Any combo");
        form.comboAllMotor = Button(host, "AllMotor", "All motor");
        form.tiresAny = Button(host, "AnyTires", "Any tires");
        form.tiresCurrent = Button(host, "YourTires", "Your tires:");
        // The current tyre text goes in a Tires label under the YourTires button.
        form.tiresCurrentLabel = Child<UILabel>(form.tiresCurrent.gameObject, "Tires");
        form.publicRace = Button(host, "Public", "Public");
        form.privateRace = Button(host, "Private", "Private (with a PIN)");

        // The results' multiplayer buttons: rep for the other racer, add them as a friend, race them again.
        DisplayResults results = controller.displayResultsScript;
        // The Send and Take buttons share the Rep group. RepSent and its Text label are kept apart
        // from them.
        results.repButtons = Child(results.gameObject, "Rep");
        Label(results.repButtons, "Send", "Send rep");
        Label(results.repButtons, "Take", "Take rep");
        results.repSentLabel = Child(results.gameObject, "RepSent");
        results.repSentLabelText = Child<UILabel>(results.repSentLabel, "Text");
        results.addFriendButton = Label(results.gameObject, "AddFriend", "Add friend").gameObject;
        results.reRaceButton = Label(results.gameObject, "ReRace", "Race again").gameObject;
    }
}
