// The TrackWork scene: the game's real components, named and joined the way their fields and
// lookups need. Screens start hidden; UIController shows the main screen when it starts.
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using static Wiring;

public static partial class Scene
{
    /// <summary>
    /// This order is the order of controller.screens, and each name is how Screen and the menu
    /// buttons find a screen.
    /// </summary>
    static readonly string[] ScreenNames =
    {
        "Main", "Race", "Tune", "Upgrade", "Play", "RaceOver", "Settings", "Leaderboards", "Host", "BuyCoins", "Credits", "DynoRoom",
        "WrapShop" // hidden when another screen shows, which saves the wrap into the car
    };

    public static void BuildTrackWork()
    {
        ClearSingles();

        // MultiplayerManager's Start only records its Instance; UIController's Start connects through it.
        GameObject network = new GameObject("Network");
        // The PhotonView sits on the same object as MultiplayerManager.
        network.AddComponent<PhotonView>();
        Single(network.AddComponent<MultiplayerManager>());

        GameObject ui = new GameObject("UI");
        UIController controller = ui.AddComponent<UIController>();

        GameObject services = new GameObject("Services");
        services.AddComponent<CommunicationHandler>();
        services.AddComponent<CommunicationUIHandler>();
        Single(services.AddComponent<CloudManager>());
        services.AddComponent<UnibillProxy>();
        services.AddComponent<GlobalLogging>();
        services.AddComponent<EventSystem>();
        services.AddComponent<RateMePluginExample>();

        Camera uiCamera = Child<Camera>(ui, "Camera");
        // The orthographic camera sits 10 units back along z from the UI root and faces it.
        uiCamera.orthographic = true;
        uiCamera.transform.localPosition = new Vector3(0f, 0f, -10f);
        controller.uiCamera = uiCamera;

        // Each screen is created under the UI root with the false flag that leaves it hidden; the
        // same array serves both the controller and the local lookup.
        GameObject[] screens = controller.screens = ScreenNames.Select(n => Child(ui, n, false)).ToArray();
        // First throws when no screen has the name, so a mistyped name below fails while the scene
        // is built.
        GameObject Screen(string name) => screens.First(s => s.name == name);

        // The builders fill the controller's fields; BuildMenus later reads the header that is set
        // here.
        BuildHeader(ui, controller);
        BuildGarage(ui, Screen("Main"), controller);
        BuildBoxes(ui, controller);
        BuildRaceScreens(ui, controller, Screen);
        BuildMultiplayer(controller, Screen("Host"));
        BuildGarageScreens(controller, Screen);
        BuildWrapShop(ui, controller, Screen("WrapShop"));
        BuildAccount(Screen("Settings"), Screen("Leaderboards"));
        BuildStrip(controller);

        Single(Screen("DynoRoom").AddComponent<DynoRoomScreen>());
        // Credits and DynoRoom get only a title here; BuyCoins gets a title and then the store.
        Label(Screen("Credits"), "Title", "No Limit Drag Racing");
        Label(Screen("BuyCoins"), "Title", "Buy gold or become a No Limit member");
        BuildStore(Screen("BuyCoins"), Screen("RaceOver"), controller);
        Label(Screen("DynoRoom"), "Title", "Dyno Room");

        // controller.track and controller.carCamera are read here, so the builders above must have
        // set them; each root is wired with the flag true, where Prefabs.Car passes false.
        foreach (GameObject root in new[] { network, ui, services, controller.track, controller.carCamera }) WireAll(root, true);
        BuildMenus(controller, Screen);
    }

    // The bottom menu and the Race screen's tabs: the game's MainScreenButtons, joined after the wiring
    // as the editor leaves them (a menu button has no ScreenController to redirect to).
    static void BuildMenus(UIController controller, System.Func<string, GameObject> screen)
    {
        // The Garage button comes first, which makes it menu[0] below.
        MainScreenButton[] menu = Buttons(Child(controller.header, "Menu"), "Garage", "Race", "Upgrade", "Tune", "Settings", "Leaderboards");
        // No screen is named Garage, so that button opens Main; every other button opens the
        // screen of its own name, such as Race.
        foreach (MainScreenButton button in menu) button.targetWindow = screen(button.name == "Garage" ? "Main" : button.name);
        // Only the Garage button shows the garage and hides the background.
        menu[0].showGarage = true;
        menu[0].showBackground = false;
        RaceScreen raceScreen = controller.raceScreen;
        foreach (MainScreenButton tab in Buttons(Child(raceScreen.gameObject, "Tabs"), "Career", "QuickRace", "Tune", "Multiplayer"))
        {
            tab.redirect = true;
            tab.controller = raceScreen;
            // Each tab opens the RaceScreen sub-screen of its own name, and First throws if
            // RaceScreen has none by that name, such as QuickRace.
            tab.targetWindow = raceScreen.screens.First(s => s.name == tab.name);
        }
    }

    // A group of buttons, each named and labelled, with the Background sprite that the group swaps.
    static MainScreenButton[] Buttons(GameObject parent, params string[] names)
    {
        // Each button sits on the object Label makes, named and captioned with the same word.
        MainScreenButton[] buttons = names.Select(n => Label(parent, n, n).gameObject.AddComponent<MainScreenButton>()).ToArray();
        foreach (MainScreenButton button in buttons)
        {
            // Every button's Background starts with that button's inactiveSprite value.
            Child<UISprite>(button.gameObject, "Background").spriteName = button.inactiveSprite;
            // Each button gets the whole group, itself included, in a fresh array of the same
            // objects.
            button.buttonsInGroup = buttons.Select(b => b.gameObject).ToArray();
        }
        return buttons;
    }

    static void BuildHeader(GameObject ui, UIController controller)
    {
        // The header stays visible, while the notification bar beside it starts hidden with its
        // text label.
        controller.header = Child(ui, "Header");
        controller.cash = Child<UILabel>(controller.header, "Cash");
        controller.gold = Child<UILabel>(controller.header, "Gold");
        controller.rep = Child<UILabel>(controller.header, "Rep");
        controller.notificationHeader = Child(ui, "Notification", false);
        controller.notificationLabel = Child<UILabel>(controller.notificationHeader, "Text");
    }

    static void BuildGarage(GameObject ui, GameObject main, UIController controller)
    {
        // Both nags live on the Main screen and start hidden.
        controller.tutorialNag = Child(main, "TutorialNag", false);
        Label(controller.tutorialNag, "Text", "New to drag racing? Take the tutorial: Now, Later or Never");
        controller.noCar = Child(main, "NoCar", false);
        Label(controller.noCar, "Text", "You don't have a car yet. Visit the garage to buy one!");

        // The Vehicle panel starts hidden, with four sliders for power, grip, weight and strength.
        controller.vehicleUI = Child(ui, "Vehicle", false);
        controller.vehiclePower = Child<UISlider>(controller.vehicleUI, "Power");
        controller.vehicleGrip = Child<UISlider>(controller.vehicleUI, "Grip");
        controller.vehicleWeight = Child<UISlider>(controller.vehicleUI, "Weight");
        controller.vehicleStrength = Child<UISlider>(controller.vehicleUI, "Strength");
        // The buy and activate panels stand on the right anchor, which the garage hides for a car that is coming soon.
        controller.rightAnchor = Child(controller.vehicleUI, "Right");
        // Purchase, Activate and Active all hang under the right anchor, so hiding it hides all
        // three.
        controller.purchaseVehicle = Child(controller.rightAnchor, "Purchase");
        controller.vehicleCostCash = Child<UILabel>(controller.purchaseVehicle, "Cash");
        controller.vehicleCostGold = Child<UILabel>(controller.purchaseVehicle, "Gold");
        controller.activateVehicle = Child(controller.rightAnchor, "Activate");
        Label(controller.activateVehicle, "Text", "Owned: make this your car");
        controller.vehicleActive = Child(controller.rightAnchor, "Active");
        Label(controller.vehicleActive, "Text", "Your car");
        // ComingSoon and the WrapShop button sit beside the right anchor, not under it, so they
        // stay when it is hidden.
        controller.comingSoon = Child(controller.vehicleUI, "ComingSoon", false);
        Label(controller.comingSoon, "Text", "Coming soon");
        controller.wrapShopButton = Child(controller.vehicleUI, "WrapShop", false);
        // The repair section and the custom paint picker sit on the UI root and start hidden.
        controller.repairSection = Child(ui, "Repair", false);
        controller.engineState = Child<UILabel>(controller.repairSection, "Engine");
        controller.tiresState = Child<UILabel>(controller.repairSection, "Tires");
        controller.repairCost = Child<UILabel>(controller.repairSection, "Cost");
        controller.repairCostGold = Child<UILabel>(controller.repairSection, "CostGold");
        controller.customColorPicker = Child<SetCustomColor>(ui, "CustomPaint", false);

        // The turntable turns by itself; the garage camera turns it under a drag that starts on the Main
        // screen's collider, and circles it.
        GameObject garage = new GameObject("Garage");
        controller.turnTable = Child(garage, "TurnTable");
        controller.turnTable.AddComponent<RotateCS>().rotation = new Vector3(0f, 0f, 10f);
        Camera garageCamera = Child<Camera>(garage, "Camera");
        // The garage camera starts 1 up and 5 back from the garage root, with MouseRotate aimed at
        // the turntable.
        garageCamera.transform.localPosition = new Vector3(0f, 1f, -5f);
        garageCamera.gameObject.AddComponent<MouseRotate>().target = controller.turnTable.transform;
        controller.garageCamera = garageCamera.transform;
        // The collider is 2 by 1.2 and only 0.1 deep, and sits on the Main screen object itself.
        main.AddComponent<BoxCollider>().size = new Vector3(2f, 1.2f, 0.1f);
        // The sun is a Light on a child of the garage root, and the controller keeps its
        // GameObject.
        controller.sun = Child<Light>(garage, "Sun").gameObject;
    }

    static void BuildBoxes(GameObject ui, UIController controller)
    {
        // Every box below is created hidden, and the controller keeps both the box and the labels
        // or buttons inside it.
        controller.messageScreen = Child(ui, "Message", false);
        controller.messageLabel = Child<UILabel>(controller.messageScreen, "Text");
        controller.infoBox = Child(ui, "Info", false);
        controller.waitingLabel = Child<UILabel>(controller.infoBox, "Text");
        controller.yesNoBox = Child(ui, "YesNo", false);
        controller.yesNoBoxLabel = Child<UILabel>(controller.yesNoBox, "Text");
        controller.yesButton = Child<UIButton>(controller.yesNoBox, "Yes");
        // Each answer button carries its own Text label, which the controller also keeps.
        controller.yesButtonText = Child<UILabel>(controller.yesButton.gameObject, "Text");
        controller.noButton = Child<UIButton>(controller.yesNoBox, "No");
        controller.noButtonText = Child<UILabel>(controller.noButton.gameObject, "Text");
        // The Block button's caption is fixed, so the controller keeps only the button.
        controller.blockButton = Child<UIButton>(controller.yesNoBox, "Block");
        Label(controller.blockButton.gameObject, "Text", "Block");
        controller.waitBox = Child(ui, "Wait", false);
        Label(controller.waitBox, "Text", "Waiting for your friend to answer");
        controller.cancelButton = Child<UIButton>(controller.waitBox, "Cancel");
        Label(controller.cancelButton.gameObject, "Text", "Cancel");
        controller.twistedAd = Child(ui, "TwistedAd", false);
        Label(controller.twistedAd, "Text", "Try our other game, Twisted: Download, Later or Never");
        controller.enterCode = Child(ui, "EnterCode", false);
        // The code box carries EnterPINScreen directly, with no child labels.
        controller.enterCode.AddComponent<EnterPINScreen>();
        controller.pauseScreen = Child(ui, "Pause", false);
        Label(controller.pauseScreen, "Text", "Paused");
        controller.quitWarning = Child(ui, "QuitWarning", false);
        controller.quitWarningCost = Child<UILabel>(controller.quitWarning, "Cost");

        // The Friends root itself stays active, while its panel, chat view and line template start
        // hidden.
        GameObject friends = Child(ui, "Friends");
        FriendsListScreen friendsList = Single(friends.AddComponent<FriendsListScreen>());
        friendsList.panel = Child(friends, "Panel", false);
        friendsList.title = Child<UILabel>(friendsList.panel, "Title");
        // The list view holds the grid and the no-friends label; Label returns that label for the
        // screen to keep.
        friendsList.friendsView = Child(friendsList.panel, "List");
        friendsList.grid = Child<UIGrid>(friendsList.friendsView, "Grid");
        friendsList.noFriends = Label(friendsList.friendsView, "NoFriends", "No friends yet");
        friendsList.chatView = Child(friendsList.panel, "Chat", false);
        friendsList.chatLines = Child<UILabel>(friendsList.chatView, "Lines");
        friendsList.chatInput = Child<UIInput>(friendsList.chatView, "Input");
        friendsList.chatInput.label = Child<UILabel>(friendsList.chatInput.gameObject, "Text");
        // The hidden FriendLine object is a template, with a FriendLine component whose name and
        // status fields point at its two labels.
        friendsList.friendLineTemplate = Child(friends, "FriendLine", false);
        FriendLine line = friendsList.friendLineTemplate.AddComponent<FriendLine>();
        line.name = Child<UILabel>(friendsList.friendLineTemplate, "Name");
        line.status = Child<UILabel>(friendsList.friendLineTemplate, "Status");
    }
}
