// The TrackWork scene: the game's real components, named and joined the way their fields and
// lookups need. Screens start hidden; UIController shows the main screen when it starts.
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using static Wiring;

public static partial class Scene
{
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
        uiCamera.orthographic = true;
        uiCamera.transform.localPosition = new Vector3(0f, 0f, -10f);
        controller.uiCamera = uiCamera;

        GameObject[] screens = controller.screens = ScreenNames.Select(n => Child(ui, n, false)).ToArray();
        GameObject Screen(string name) => screens.First(s => s.name == name);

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
        Label(Screen("Credits"), "Title", "No Limit Drag Racing");
        Label(Screen("BuyCoins"), "Title", "Buy gold or become a No Limit member");
        BuildStore(Screen("BuyCoins"), Screen("RaceOver"), controller);
        Label(Screen("DynoRoom"), "Title", "Dyno Room");

        foreach (GameObject root in new[] { network, ui, services, controller.track, controller.carCamera }) WireAll(root, true);
    }

    static void BuildHeader(GameObject ui, UIController controller)
    {
        controller.header = Child(ui, "Header");
        controller.cash = Child<UILabel>(controller.header, "Cash");
        controller.gold = Child<UILabel>(controller.header, "Gold");
        controller.rep = Child<UILabel>(controller.header, "Rep");
        controller.notificationHeader = Child(ui, "Notification", false);
        controller.notificationLabel = Child<UILabel>(controller.notificationHeader, "Text");
    }

    static void BuildGarage(GameObject ui, GameObject main, UIController controller)
    {
        controller.tutorialNag = Child(main, "TutorialNag", false);
        Label(controller.tutorialNag, "Text", "New to drag racing? Take the tutorial: Now, Later or Never");
        controller.noCar = Child(main, "NoCar", false);
        Label(controller.noCar, "Text", "You don't have a car yet. Visit the garage to buy one!");

        controller.vehicleUI = Child(ui, "Vehicle", false);
        controller.vehiclePower = Child<UISlider>(controller.vehicleUI, "Power");
        controller.vehicleGrip = Child<UISlider>(controller.vehicleUI, "Grip");
        controller.vehicleWeight = Child<UISlider>(controller.vehicleUI, "Weight");
        controller.vehicleStrength = Child<UISlider>(controller.vehicleUI, "Strength");
        controller.purchaseVehicle = Child(controller.vehicleUI, "Purchase");
        controller.vehicleCostCash = Child<UILabel>(controller.purchaseVehicle, "Cash");
        controller.vehicleCostGold = Child<UILabel>(controller.purchaseVehicle, "Gold");
        controller.activateVehicle = Child(controller.vehicleUI, "Activate");
        Label(controller.activateVehicle, "Text", "Owned: make this your car");
        controller.vehicleActive = Child(controller.vehicleUI, "Active");
        Label(controller.vehicleActive, "Text", "Your car");
        controller.comingSoon = Child(controller.vehicleUI, "ComingSoon", false);
        Label(controller.comingSoon, "Text", "Coming soon");
        controller.wrapShopButton = Child(controller.vehicleUI, "WrapShop", false);
        controller.repairSection = Child(ui, "Repair", false);
        controller.engineState = Child<UILabel>(controller.repairSection, "Engine");
        controller.tiresState = Child<UILabel>(controller.repairSection, "Tires");
        controller.repairCost = Child<UILabel>(controller.repairSection, "Cost");
        controller.repairCostGold = Child<UILabel>(controller.repairSection, "CostGold");
        controller.customColorPicker = Child<SetCustomColor>(ui, "CustomPaint", false);

        GameObject garage = new GameObject("Garage");
        controller.turnTable = Child(garage, "TurnTable");
        controller.sun = Child<Light>(garage, "Sun").gameObject;
    }

    static void BuildBoxes(GameObject ui, UIController controller)
    {
        controller.messageScreen = Child(ui, "Message", false);
        controller.messageLabel = Child<UILabel>(controller.messageScreen, "Text");
        controller.infoBox = Child(ui, "Info", false);
        controller.waitingLabel = Child<UILabel>(controller.infoBox, "Text");
        controller.yesNoBox = Child(ui, "YesNo", false);
        controller.yesNoBoxLabel = Child<UILabel>(controller.yesNoBox, "Text");
        controller.yesButton = Child<UIButton>(controller.yesNoBox, "Yes");
        controller.yesButtonText = Child<UILabel>(controller.yesButton.gameObject, "Text");
        controller.noButton = Child<UIButton>(controller.yesNoBox, "No");
        controller.noButtonText = Child<UILabel>(controller.noButton.gameObject, "Text");
        controller.blockButton = Child<UIButton>(controller.yesNoBox, "Block");
        Label(controller.blockButton.gameObject, "Text", "Block");
        controller.waitBox = Child(ui, "Wait", false);
        Label(controller.waitBox, "Text", "Waiting for your friend to answer");
        controller.cancelButton = Child<UIButton>(controller.waitBox, "Cancel");
        Label(controller.cancelButton.gameObject, "Text", "Cancel");
        controller.twistedAd = Child(ui, "TwistedAd", false);
        Label(controller.twistedAd, "Text", "Try our other game, Twisted: Download, Later or Never");
        controller.enterCode = Child(ui, "EnterCode", false);
        controller.enterCode.AddComponent<EnterPINScreen>();
        controller.pauseScreen = Child(ui, "Pause", false);
        Label(controller.pauseScreen, "Text", "Paused");
        controller.quitWarning = Child(ui, "QuitWarning", false);
        controller.quitWarningCost = Child<UILabel>(controller.quitWarning, "Cost");

        GameObject friends = Child(ui, "Friends");
        FriendsListScreen friendsList = Single(friends.AddComponent<FriendsListScreen>());
        friendsList.panel = Child(friends, "Panel", false);
        friendsList.title = Child<UILabel>(friendsList.panel, "Title");
        friendsList.friendsView = Child(friendsList.panel, "List");
        friendsList.grid = Child<UIGrid>(friendsList.friendsView, "Grid");
        friendsList.noFriends = Label(friendsList.friendsView, "NoFriends", "No friends yet");
        friendsList.chatView = Child(friendsList.panel, "Chat", false);
        friendsList.chatLines = Child<UILabel>(friendsList.chatView, "Lines");
        friendsList.chatInput = Child<UIInput>(friendsList.chatView, "Input");
        friendsList.chatInput.label = Child<UILabel>(friendsList.chatInput.gameObject, "Text");
        friendsList.friendLineTemplate = Child(friends, "FriendLine", false);
        FriendLine line = friendsList.friendLineTemplate.AddComponent<FriendLine>();
        line.name = Child<UILabel>(friendsList.friendLineTemplate, "Name");
        line.status = Child<UILabel>(friendsList.friendLineTemplate, "Status");
    }
}
