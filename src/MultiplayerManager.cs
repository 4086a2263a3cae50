/*
 * Runs two-player drag races over Photon. It connects and joins the lobby, hosts a race as a
 * two-player room whose custom properties describe the race, turns the lobby's open rooms back
 * into races, joins one by selection or PIN, and then trades race events with the opponent through
 * RPCs. A host goes CreateRace, then DialInComplete, then CreateRoom directly or through
 * OnJoinedLobby after leaving a room, and ends in OnJoinedRoom. A joiner goes JoinRace, then
 * DialInComplete or JoinRoom, and also ends in OnJoinedRoom. isHost, GameState.currentRace,
 * currentRoomOptions, opponentPlayerId and networkCarStyle carry state between these steps.
 */
using System;
using System.Globalization;
using ExitGames.Client.Photon.Chat;
using ExitGames.Client;
using ExitGames.Client.Photon;

using SampleClassLibrary;
using Photon;

using UnityEngine;

public class MultiplayerManager : Photon.MonoBehaviour
{
    public static string chatAppID = "YOUR_CHAT_APP_ID";
    
    /// <summary>
    /// Proxy for the opponent's car, driven by the Receive handlers and styled in HaveNetworkCar.
    /// The throttle, RPM and burnout receivers check it for null; the purge, parachute and update
    /// receivers use it directly, so it must be assigned before those RPCs arrive.
    /// </summary>
    public MobileCarControllerProxy networkCar = null;

    /// <summary>
    /// Set in Start, so it is null until this component's Start has run.
    /// </summary>
    public static MultiplayerManager Instance;

    /// <summary>
    /// Pipe-delimited vehicle string stored by ReceiveVehicle and parsed by HaveNetworkCar.
    /// DialInComplete and JoinRace clear it so a previous opponent's car is not reused.
    /// </summary>
    public string networkCarStyle = string.Empty;
    public string networkPlayerName = string.Empty;

    // chat
    //Contains the initialized instance of your ChatClient
    public static ChatClient chatClient;

    /// <summary>
    /// Matched against each listed room's "password" property in JoinRaceByPIN.
    /// </summary>
    public string raceToJoinPIN = string.Empty;

    /// <summary>
    /// Passed as the game version to ConnectUsingSettings, so only clients using the same string
    /// share the lobby and its rooms.
    /// </summary>
    public static string multiplayerVersion = "10.5";

    public MultiplayerRace currentRace = null;
    /// <summary>
    /// Set from the joined room's name in OnJoinedRoom and cleared in LeaveRace.
    /// </summary>
    public string currentRoom = null;
    public bool requestWaiting = false;

    /// <summary>
    /// CreateRace sets this to true and JoinRace sets it to false. It decides the lane, whether
    /// DialInComplete creates or joins a room, and whether OnJoinedRoom closes the room.
    /// </summary>
    public bool isHost = false;

    /// <summary>
    /// Built by DialInComplete. If the client was still in a room, the options wait here until
    /// OnJoinedLobby creates the room with them and clears them.
    /// </summary>
    public RoomOptions currentRoomOptions;

    public bool hadNetworkedCar = false;

    /// <summary>
    /// Id of an invited player, passed to CreateRace. OnJoinedRoom sends that player the ready
    /// signal only when hosting and the id is neither null nor "0"; in every other case it clears
    /// the field.
    /// </summary>
    private string opponentPlayerId;

    public void Start()
    {
        Instance = this;
    }

    public void Connect()
    {
        // With autoJoinLobby set, the client enters the lobby after connecting, which fires
        // OnJoinedLobby and fills the room list that GetRaces reads.
        PhotonNetwork.autoJoinLobby = true;
        PhotonNetwork.ConnectUsingSettings(MultiplayerManager.multiplayerVersion);
    }

    public virtual void OnConnectedToMaster()
    {
    }

    public virtual void OnConnectedToPhoton()
    {
    }

    public virtual void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
    }

    public virtual void OnConnectionFail(DisconnectCause cause)
    {
    }

    public void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        // HaveNetworkCar later overwrites this with the first entry of PhotonNetwork.otherPlayers.
        networkPlayerName = player.name;
    }

    public void OnPhotonCreateRoomFailed()
    {
        UIController.Instance.PopMessage("Could not create race right now. Please try back - sorry!");
    }

    public void OnPhotonJoinRoomFailed()
    {
        // Hides the waiting state and reloads the list, so a room that closed or filled up drops
        // off the screen.
        UIController.Instance.PopMessage("Could not join that race. It was either already full, or the host gave up.");
        UIController.Instance.HideWaiting();
        MultiplayerScreen.Instance.LoadRaces();
    }

    public void OnJoinedRoom()
    {
        UIController.Instance.enterDialIn.SetActive(false);
        currentRoom = PhotonNetwork.room.name;
        // Host and joiner both read the lane the host chose, which the host stored as the "lane"
        // room property.
        int hostLaneIndex = (int)PhotonNetwork.room.customProperties["lane"];
        if (isHost)
            UIController.Instance.ShowWaiting();
        if (isHost)
        {
            Debug.Log("I am the host.");
        }
        else
        {
            // The joiner hides and closes the room, so it leaves the lobby list and GetRaces,
            // which lists only open one-player rooms, no longer offers it.
            PhotonNetwork.room.visible = false;
            PhotonNetwork.room.open = false;
        }
        // The joiner takes the other lane: a host lane of 1 gives the joiner 0, and a host lane of
        // 0 gives 1. Any host value other than 0 sends the joiner to lane 0.
        int laneIndex = isHost ? hostLaneIndex : (hostLaneIndex == 0 ? 1 : 0);

        MultiplayerRace race = (MultiplayerRace)GameState.currentRace;
        // Bracket and index races use a dial-in. It goes out as a buffered RPC, so an opponent who
        // joins later still gets it, and it is shown in this client's lane with three decimals, so
        // 10.5 shows as "10.500".
        if (race.multiplayerRaceType == MultiplayerRaceType.BRACKET || race.multiplayerRaceType == MultiplayerRaceType.INDEX1050 ||
            race.multiplayerRaceType == MultiplayerRaceType.INDEX590 || race.multiplayerRaceType == MultiplayerRaceType.INDEX890)
        {
            //need to send opponent my dial in.
            MultiplayerManager.Instance.SetDialIn(GameState.CurrentVehicle.dialIn);
            UIController.Instance.dialLabel.SetActive(true);
            if (laneIndex == 0)
                UIController.Instance.leftDial.text = GameState.CurrentVehicle.dialIn.ToString("0.000");
            else
                UIController.Instance.rightDial.text = GameState.CurrentVehicle.dialIn.ToString("0.000");
        }
        else
        {
            UIController.Instance.dialLabel.SetActive(false);
        }

        // Sends "name|dialIn|serialized vehicle". HaveNetworkCar on the other client splits on
        // '|', so piece 0 is the name, piece 1 the dial-in, and later indices come from
        // Serialized. The invariant culture keeps the dial-in parseable in any locale.
        MultiplayerManager.Instance.SendVehicle(PhotonNetwork.playerName + "|"
                + GameState.CurrentVehicle.dialIn.ToString(CultureInfo.InvariantCulture) + "|" + GameState.CurrentVehicle.Serialized());
        // Sends this player's own id. The receiver stores it in its race as the opponent's id.
        MultiplayerManager.Instance.SetOpponentPlayerId(GameState.PlayerId);

        UIController.Instance.StartRace(laneIndex, false);

        // For an invited race the host tells the invited player the room is ready, passing the
        // race password as the PIN to join with.
        if (isHost && this.opponentPlayerId != null && this.opponentPlayerId != "0")
        {
            CommunicationHandler.Instance.SendPrivateRaceReady(this.opponentPlayerId, race.password);
            UIController.Instance.HideWaitBox();
        }
        else
        {
            opponentPlayerId = null;
        }
    }

    public virtual void OnJoinedLobby()
    {
        if (MultiplayerScreen.Instance != null)
        {
            // Invoke looks the method up by name after one second, so renaming LoadRaces silently
            // breaks this call.
            this.Invoke("LoadRaces", 1f);
        }

        // Set before any room is created, so the opponent reads this name from otherPlayers in
        // HaveNetworkCar.
        PhotonNetwork.playerName = GameState.RacerName;

        // Options left pending by DialInComplete, when it had to leave a room first, are used here
        // once the lobby has been re-entered.
        if (currentRoomOptions != null)
        {
            PhotonNetwork.CreateRoom(null, currentRoomOptions, null);
        }

        currentRoomOptions = null;
    }

    public void LoadRaces()
    {
        MultiplayerScreen.Instance.LoadRaces();
    }

    /// <summary>
    /// Stores the race and hosting state, then picks the dial-in by race type. A bracket race opens
    /// the dial-in entry panel instead of calling DialInComplete. The three index races use fixed
    /// dial-ins of 10.50, 5.90 and 8.90, and every other type uses 0.
    /// </summary>
    public void CreateRace(MultiplayerRace race, string playerId)
    {
        GameState.currentRace = race;
        this.opponentPlayerId = playerId;
        this.isHost = true;

        if (race.multiplayerRaceType == MultiplayerRaceType.BRACKET)
        {
            UIController.Instance.enterDialIn.SetActive(true);
        }
        else if (race.multiplayerRaceType == MultiplayerRaceType.INDEX1050)
        {
            DialInComplete(10.50f);
        }
        else if (race.multiplayerRaceType == MultiplayerRaceType.INDEX590)
        {
            DialInComplete(5.90f);
        }
        else if (race.multiplayerRaceType == MultiplayerRaceType.INDEX890)
        {
            DialInComplete(8.90f);
        }
        else
        {
            DialInComplete(0);
        }
    }

    public void DialInComplete(float value)
    {
        networkCarStyle = string.Empty;
        MultiplayerRace race = ((MultiplayerRace)GameState.currentRace);

        // int.Parse throws unless RandomString returns a numeric string here.
        if (isHost)
            race.raceId = int.Parse(Utility.RandomString(6));

        // Same lane mapping as OnJoinedRoom, so the dial-in goes into the timing slot for this
        // client's own lane.
        int idx = isHost ? race.hostLane : (race.hostLane == 0 ? 1 : 0);
        UIController.Instance.timing.dialIn[idx] = value;
        GameState.CurrentVehicle.dialIn = value;
        // The chosen dial-in is saved on the current vehicle. The vehicle string sent in
        // OnJoinedRoom reads it from there.
        GameState.CurrentVehicle.Save();

        if (!isHost)
        {
            UIController.Instance.PopInfo("Joining race...");
            // The joiner stops here; OnJoinedRoom carries on once the join succeeds.
            PhotonNetwork.JoinRoom(race.name);
            return;
        }
        else
        {
            UIController.Instance.PopInfo("Creating race...");
            this.currentRoomOptions = new RoomOptions();

            // A non-empty password shorter than 10 characters is replaced by a fresh 6-character
            // PIN. The loop retries until no room in the current list has the same "password"
            // property. A password of 10 or more characters is kept as it is.
            if (race.password != null && race.password != string.Empty && race.password.Length < 10)
            {
                string newPassword = string.Empty;
                bool isUnique = false;
                while (!isUnique)
                {
                    newPassword = Utility.RandomString(6);

                    isUnique = true;

                    foreach (RoomInfo room in PhotonNetwork.GetRoomList())
                    {
                        string roomPassword = (string)room.customProperties["password"];

                        if (roomPassword == newPassword)
                        {
                            isUnique = false;
                        }
                    }
                }

                race.password = newPassword;
            }

            string hostTeam = string.Empty;
            if (GameState.TeamName != null && GameState.TeamName != string.Empty)
            {
                // With a team the advertised name becomes, for example, "Racer (Team)".
                hostTeam = " (" + GameState.TeamName + ")";
            }

            // GetRaces reads these keys back with direct casts, so each value's type must match
            // the cast used there. The colour goes out as "r,g,b" in the invariant culture: red
            // (1, 0, 0.5) becomes "1,0,0.5", and the decimal point cannot clash with the comma
            // separator.
            currentRoomOptions.customRoomProperties = new Hashtable() {
                { "racerName", GameState.RacerName + hostTeam },
                { "password", race.password },
                { "type", (int)race.multiplayerRaceType },
                { "wager", race.payout },
                { "powerAdder", GameState.CurrentVehicle.PowerAdder },
                { "tires", GameState.CurrentVehicle.tires },
                { "dial", value },
                { "treeType", (int)race.treeType },
                { "lane", race.hostLane },
                { "isMember", GameState.IsMember },
                { "color", GameState.CurrentVehicle.color.r.ToString(CultureInfo.InvariantCulture) + "," + GameState.CurrentVehicle.color.g.ToString(CultureInfo.InvariantCulture) + "," + GameState.CurrentVehicle.color.b.ToString(CultureInfo.InvariantCulture) },
                { "wheelieBars", GameState.CurrentVehicle.hasWheelieBar },
                { "location", race.locationID },
                { "distance", race.DistanceInFeet() },
                { "tireType", race.tireType },
                { "comboType", race.comboType },
                { "blockType", race.blockType },
                { "playerId", GameState.PlayerId },
                { "raceId", race.raceId },
                { "playerRep", GameState.Rep.ToString() }
            };

            // Two players: the host and one opponent.
            currentRoomOptions.maxPlayers = 2;
            // Lobby clients can only see the properties named here, so a key written above but
            // missing from this list is not visible to GetRaces.
            currentRoomOptions.customRoomPropertiesForLobby = new string[] { "racerName", "password", "type", "wager", "powerAdder", "tires", "dial", "treeType", "lane", "isMember", "location", "color", "wheelieBars", "distance", "tireType", "comboType", "blockType", "playerId", "raceId", "playerRep" };

            // Inside a room, the room must be left first; OnJoinedLobby then creates the new room
            // from currentRoomOptions. A null room name lets the server assign one.
            if (PhotonNetwork.inRoom)
            {
                PhotonNetwork.LeaveRoom();
            }
            else
            {
                PhotonNetwork.CreateRoom(null, currentRoomOptions, null);
            }
        }
    }

    public MultiplayerRace[] GetRaces(bool joinLobby = false)
    {
        MultiplayerRace[] races = new MultiplayerRace[0];

        // Leaving a room or joining the lobby completes later, so the list below is the room list
        // already held when this method runs.
        if (PhotonNetwork.inRoom)
        {
            PhotonNetwork.LeaveRoom();
        }

        if (!PhotonNetwork.insideLobby && joinLobby)
        {
            PhotonNetwork.JoinLobby();
        }

        foreach (RoomInfo room in PhotonNetwork.GetRoomList())
        {
            Debug.Log("Got a room: " + (string)room.customProperties["password"]);
            // Only open rooms with exactly one player are listed, meaning a host still waiting for
            // an opponent.
            if (room.open && room.playerCount == 1)
            {
                string hostName = (string)room.customProperties["racerName"];
                string hostPassword = (string)room.customProperties["password"];
                // These casts expect the types DialInComplete writes; a room missing one of these
                // keys, or holding another type, throws here.
                MultiplayerRaceType raceType = (MultiplayerRaceType)(int)room.customProperties["type"];
                int wager = (int)room.customProperties["wager"];
                string powerAdder = (string)room.customProperties["powerAdder"];
                string tires = (string)room.customProperties["tires"];
                float dialIn = (float)room.customProperties["dial"];
                TreeType treeType = (TreeType)(int)room.customProperties["treeType"];
                int hostLane = (int)room.customProperties["lane"];
                int distanceInFeet = (int)room.customProperties["distance"];
                int comboType = (int)room.customProperties["comboType"];
                int tireType = (int)room.customProperties["tireType"];
                int blockType = (int)room.customProperties["blockType"];
                string repString = (string)room.customProperties["playerRep"];

                int raceId = 0;

                int hostId = 0;
                bool hasWheelieBar = false;

                // Optional properties fall back to defaults when absent: location 1, no wheelie
                // bar, host id 0 and race id 0.
                int locationId = 1;
                if (room.customProperties["location"] != null)
                    locationId = (int)room.customProperties["location"];

                if (room.customProperties["wheelieBars"] != null)
                    hasWheelieBar = (bool)room.customProperties["wheelieBars"];

                if (room.customProperties["playerId"] != null)
                    hostId = (int)room.customProperties["playerId"];

                if (room.customProperties["raceId"] != null)
                    raceId = int.Parse(room.customProperties["raceId"].ToString());

                MultiplayerRace added = new MultiplayerRace(hostName, dialIn, wager, powerAdder, tires, raceType, hostPassword, treeType, hostLane, tireType, comboType, blockType, repString);
                added.SetDistanceInFeet(distanceInFeet);
                added.locationID = locationId;
                added.opponentPlayerId = hostId;
                added.raceId = raceId;
                Debug.Log("REP: " + repString);

                // If the host is a known friend whose stored name differs from the race's
                // opponentName, the friend entry is updated and the friends list saved.
                if (added.opponentPlayerId != 0)
                {
                    var pair = GameState.FindFriendById(added.opponentPlayerId.ToString());
                    if (pair.Key != null)
                    {
                        if (pair.Value != added.opponentName)
                        {
                            GameState.AddFriend(added.opponentPlayerId.ToString(), added.opponentName, false);
                            GameState.SaveFriends();
                        }
                    }
                }

                // Unlike the optional properties above, "isMember" is cast without a null check.
                added.hostedByMember = (bool)room.customProperties["isMember"];
                try
                {
                    // The handler catches UnityException only, so a FormatException from
                    // float.Parse is not handled here.
                    string hostColor = (string)room.customProperties["color"];
                    if (hostColor != null)
                    {
                        string[] hostColorSplit = hostColor.Split(',');
                        Color newHostColor = new Color(float.Parse(hostColorSplit[0], CultureInfo.InvariantCulture), float.Parse(hostColorSplit[1], CultureInfo.InvariantCulture), float.Parse(hostColorSplit[2], CultureInfo.InvariantCulture));
                        added.opponentColor = newHostColor;
                    }
                }
                catch (UnityEngine.UnityException)
                {
                }

                // The room name becomes the race name, which JoinRace and DialInComplete pass to
                // JoinRoom.
                added.name = room.name;

                races = Utility.AddToMultiplayerRaceArray(added, races);
            }
        }

        return races;
    }

    public bool JoinRaceByPIN()
    {
        Debug.Log("JoinRaceByPIN: " + raceToJoinPIN);

        bool foundRace = false;

        // Passing true joins the lobby if needed, but the list comes from rooms already known at
        // this moment.
        MultiplayerRace[] races = Instance.GetRaces(true);

        foreach (MultiplayerRace race in races)
        {
            // The loop does not stop at a match, so each race whose password equals the PIN is
            // handled.
            if (race.password != null && race.password != string.Empty && race.password == raceToJoinPIN)
            {
                foundRace = true;
                // The join is blocked only when both cash and gold fall short. For a payout of 500
                // with 300 cash, it goes ahead if gold covers CashCostToGoldCost(500).
                if (race.payout > GameState.Cash && Utility.CashCostToGoldCost(race.payout) > GameState.Gold)
                {
                    UIController.Instance.BuyGold("You don't have enough cash for that wager. You can buy gold to continue.");
                }
                else
                {
                    Instance.JoinRace(race);
                }
            }
        }

        // Returns true when a PIN matched, even when the join was blocked for lack of funds.
        return foundRace;
    }

    public void JoinRace(MultiplayerRace race)
    {
        if (PhotonNetwork.inRoom)
            LeaveRace();

        networkCarStyle = string.Empty;
        isHost = false;

        // The message lists a required combo or tire only when the race sets a non-zero value and
        // the current vehicle's value differs from it.
        if (!race.CurrentCarValidForRace())
        {
            string errorMessage = "Your car isn't configured for this race. This race requires you to have the following: \n";
            if (race.comboType != 0)
            {
                if (race.comboType != GameState.CurrentVehicle.ComboType())
                {
                    errorMessage += race.RequiredCombo() + "\n";
                }
            }

            if (race.tireType != 0)
            {
                if (race.tireType != GameState.CurrentVehicle.TireType())
                {
                    errorMessage += race.RequiredTire() + "\n";
                }
            }
            UIController.Instance.PopMessage(errorMessage);

            // A password longer than 6 characters tells the host that the car does not qualify and
            // clears the busy state. PINs made in DialInComplete are 6 characters, so such shorter
            // ones send nothing.
            if (race.password != null && race.password.Length > 6)
            {
                //send response that we have incorrect combo
                CommunicationHandler.Instance.SendIncorrectCombo(race.opponentPlayerId.ToString());

                GameState.NotBusy();
            }

            return;
        }

        GameState.currentRace = race;

        // Bracket and index races set a dial-in first, through the panel or DialInComplete, which
        // then joins the room. Other types join directly without DialInComplete, so the timing
        // dial-in and the saved vehicle stay as they were.
        if (race.multiplayerRaceType == MultiplayerRaceType.BRACKET)
        {
            UIController.Instance.enterDialIn.SetActive(true);
        }
        else if (race.multiplayerRaceType == MultiplayerRaceType.INDEX1050)
        {
            DialInComplete(10.50f);
        }
        else if (race.multiplayerRaceType == MultiplayerRaceType.INDEX590)
        {
            DialInComplete(5.90f);
        }
        else if (race.multiplayerRaceType == MultiplayerRaceType.INDEX890)
        {
            DialInComplete(8.90f);
        }
        else
        {
            //start loading your race
            UIController.Instance.PopInfo("Joining race...");
            PhotonNetwork.JoinRoom(race.name);
        }
    }

    public void LeaveRace()
    {
        if (PhotonNetwork.inRoom)
            PhotonNetwork.LeaveRoom();

        // After leaving, the client goes back to the lobby so the room list keeps updating.
        if (!PhotonNetwork.insideLobby)
            PhotonNetwork.JoinLobby();

        currentRoom = null;

        // Removes the cars from the race scene.
        UIController.Instance.ClearCars();
    }

    public void HaveNetworkCar()
    {
        Instance.hadNetworkedCar = true;

        string opponentCarString = string.Empty;
        float opDial = 0;
        try
        {
            if (networkCar != null)
            {
                // Splits the string from ReceiveVehicle. Piece 1 is the dial-in, 2 the colour
                // "r,g,b", 3 a supercharger flag used only by the short format, 6 the wheelie bar,
                // 7 the tire text, and 14 the block code.
                string[] pieces = networkCarStyle.Split(new char[] { '|' });

                // A kinematic body with its axles off means local physics does not move the
                // opponent's car.
                networkCar.GetComponent<Rigidbody>().isKinematic = true;
                Axles axles = networkCar.GetComponent<Axles>();
                if (axles != null)
                {
                    axles.enabled = false;
                }

                ApplyVehicleStyle apply = networkCar.GetComponent<ApplyVehicleStyle>();

                // Any parse or index error in this block lands in the catch below. That leaves
                // opponentCarString empty and opDial at 0, so the message shows only the name.
                if (apply != null && pieces.Length > 5)
                {
                    Style style = new Style();
                    style.HasWheelieBar = bool.Parse(pieces[6]);
                    string[] colorStrings = pieces[2].Split(',');
                    style.Color = new Color(float.Parse(colorStrings[0], CultureInfo.InvariantCulture), float.Parse(colorStrings[1], CultureInfo.InvariantCulture), float.Parse(colorStrings[2], CultureInfo.InvariantCulture));

                    // ToUpper makes the "full slicks" match case-insensitive.
                    if (pieces[7].ToUpper() == "FULL SLICKS")
                    {
                        style.hasSlicks = true;
                    }

                    // More than 11 pieces means the long format, with hood, wheels, spoiler and
                    // flags at 9 to 13. Shorter strings get default wheels and spoiler, with the
                    // hood from piece 3.
                    if (pieces.Length > 11) //zoomies check, because it was added later
                    {
                        style.Hood = pieces[9];
                        style.Wheels = pieces[10];
                        style.Spoiler = pieces[11];
                        style.HasZoomies = bool.Parse(pieces[12]);
                        style.HasSideExit = bool.Parse(pieces[13]);
                    }
                    else
                    {
                        style.Wheels = null;
                        if (bool.Parse(pieces[3]))
                            style.Hood = "Supercharger";
                        else
                            style.Hood = null;
                        style.Spoiler = "Stock";
                    }

                    // Each later field is read only when the string is long enough, so shorter
                    // strings from other clients still parse.
                    if (pieces.Length >= 16)
                    {
                        style.HasParachutes = bool.Parse(pieces[15]);
                    }

                    if (pieces.Length >= 18)
                    {
                        style.HasDoublePurge = bool.Parse(pieces[17]);
                    }

                    if (pieces.Length >= 19)
                    {
                        style.HasSingleWheelieBar = bool.Parse(pieces[18]);
                    }

                    if (pieces.Length >= 20)
                    {
                        style.wrapData = pieces[19];
                    }

                    if (pieces.Length >= 21)
                    {
                        style.HasBlackWheels = bool.Parse(pieces[20]);

                        apply.isBlackWheels = bool.Parse(pieces[20]);
                    }

                    if (pieces.Length >= 22)
                    {
                        style.isMatte = bool.Parse(pieces[21]);
                    }

                    if (pieces.Length >= 23)
                    {
                        style.isExtraGloss = bool.Parse(pieces[22]);
                    }

                    // An empty bead-lock or wheel-colour entry means that option is off.
                    if (pieces.Length >= 24 && pieces[23] != null && pieces[23] != string.Empty)
                    {
                        style.hasBeadLocks = true;
                        style.beadLockColor = Utility.GetColorFromName(pieces[23]);
                    }

                    if (pieces.Length >= 25 && pieces[24] != null && pieces[24] != string.Empty)
                    {
                        style.hasColoredFronts = true;
                        style.frontWheelColor = Utility.GetColorFromName(pieces[24]);
                    }

                    if (pieces.Length >= 26 && pieces[25] != null && pieces[25] != string.Empty)
                    {
                        style.hasColoredRears = true;
                        style.rearWheelColor = Utility.GetColorFromName(pieces[25]);
                    }

                    if (pieces.Length >= 27 && pieces[26] != null)
                    {
                        style.newWheels = pieces[26];
                    }

                    apply.useAlternativeMaterial = true;

                    apply.SetAccessories(style);
                    this.networkCar.doublePurge = style.HasDoublePurge;

                    string opBlockString = "Big Block";
                    // Block code "1" gives "Small Block" and anything else "Big Block". With piece
                    // 8 "X", code "1" and tires "Full Slicks" the line reads "X Small Block on
                    // Full Slicks".
                    if (pieces[14] == "1")
                    {
                        opBlockString = "Small Block";
                    }
                    opponentCarString = pieces[8] + " " + opBlockString + " on " + pieces[7];

                    // TryParse leaves 0 on failure, and a dial-in of 0 keeps the dial line out of
                    // the message.
                    float.TryParse(pieces[1], NumberStyles.Float, CultureInfo.InvariantCulture, out opDial);
                }
                else
                {
                    Debug.Log("Network style was null");
                }
            }
            else
            {
                Debug.Log("Network car was null when trying to set style");
            }
        }
        catch (Exception e)
        {
            Debug.Log("Could not set network style: " + e.Message);
        }

        // Uses the first other player's name and falls back to "Guest" when nobody else is in the
        // room or the name is empty.
        if (PhotonNetwork.otherPlayers.Length >= 1 && PhotonNetwork.otherPlayers[0].name != string.Empty)
            networkPlayerName = PhotonNetwork.otherPlayers[0].name;
        else
            networkPlayerName = "Guest";

        string message = "Now racing: " + networkPlayerName;
        if (opponentCarString != string.Empty)
        {
            message += "\r\n" + opponentCarString;
            GameState.currentRace.opponentComboString = opponentCarString;
        }

        if (opDial > 0)
        {
            // The opponent's dial-in is shown only for bracket timing.
            if (RaceTiming.Instance.isBracket)
                message += "\r\nDial: " + opDial.ToString();
        }

        UIController.Instance.PopMessage(message);
    }

    public void SetBaseDelay(float baseDelay)
    {
        // Set-up values (base delay, dial-in, opponent id, vehicle) go out OthersBuffered, so the
        // server keeps them for a player who joins later. Run events below use plain Others and
        // reach only players present at that moment.
        photonView.RPC("ReceiveBaseDelay", PhotonTargets.OthersBuffered, baseDelay);
    }

    #region RPC Signals

    public void SetDialIn(float dialIn)
    {
        photonView.RPC("ReceiveDialIn", PhotonTargets.OthersBuffered, dialIn);
    }

    public void SetOpponentPlayerId(int opponentPlayerId)
    {
        photonView.RPC("ReceiveOpponentPlayerId", PhotonTargets.OthersBuffered, opponentPlayerId);
    }

    public void RunComplete(int laneIndex, Timeslip timeslip)
    {
        Debug.Log(timeslip.Serialize());
        // The timeslip travels as its serialized string, and ReceiveRunComplete rebuilds it with
        // the Timeslip string constructor.
        photonView.RPC("ReceiveRunComplete", PhotonTargets.Others, laneIndex, timeslip.Serialize());
    }

    public void UpdateStatus(TreeStatus treeStatus, RunStage runStage, Timeslip timeslip, int laneIndex)
    {
        // Enums are sent as ints and cast back by ReceiveUpdate, so both clients need the same
        // enum order.
        photonView.RPC("ReceiveUpdate", PhotonTargets.Others, (int)treeStatus, (int)runStage, timeslip.Serialize(), laneIndex);
    }

    public void SignalLeaveRace()
    {
        photonView.RPC("ReceiveLeaveRace", PhotonTargets.Others);
    }

    public void PurgeOn()
    {
        photonView.RPC("ReceivePurgeOn", PhotonTargets.Others);
    }

    public void PurgeOff()
    {
        photonView.RPC("ReceivePurgeOff", PhotonTargets.Others);
    }

    public void PullParachutes()
    {
        photonView.RPC("ReceivePullParachutes", PhotonTargets.Others);
    }

    public void SendRep()
    {
        // The receiving client credits rep to its own player through GameState.AddRep.
        photonView.RPC("ReceiveRep", PhotonTargets.Others);
    }

    public void SendRPM(int rpm)
    {
        photonView.RPC("ReceiveRPM", PhotonTargets.Others, rpm);
    }

    public void SendBurnoutState(int state)
    {
        photonView.RPC("ReceiveBurnoutState", PhotonTargets.Others, state);
    }

    public void SendThrottle(bool full)
    {
        photonView.RPC("ReceiveThrottle", PhotonTargets.Others, full);
    }

    public void SendRedlighted(int laneIndex)
    {
        photonView.RPC("ReceiveRedlighted", PhotonTargets.Others, laneIndex);
    }

    public void SendVehicle(string vehicle)
    {
        photonView.RPC("ReceiveVehicle", PhotonTargets.OthersBuffered, vehicle);
    }
    #endregion

    #region RPC Receivers
    [PunRPC]
    private void ReceiveVehicle(string vehicle)
    {
        // Only stored here; HaveNetworkCar parses and applies it.
        networkCarStyle = vehicle;
    }

    [PunRPC]
    private void ReceiveRep()
    {
        GameState.AddRep();
    }

    [PunRPC]
    private void ReceivePullParachutes()
    {
        networkCar.PullParachutes();
    }

    [PunRPC]
    private void ReceivePurgeOn()
    {
        networkCar.Purge(true);
    }

    [PunRPC]
    private void ReceivePurgeOff()
    {
        networkCar.Purge(false);
    }

    [PunRPC]
    private void ReceiveLeaveRace()
    {
        // opponent left
    }

    [PunRPC]
    private void ReceiveThrottle(bool full)
    {
        if (networkCar != null)
        {
            networkCar.SetThrottle(full);
        }
    }

    [PunRPC]
    private void ReceiveRPM(int rpm)
    {
        if (networkCar != null)
        {
            networkCar.SetRPM(rpm);
        }
    }

    [PunRPC]
    private void ReceiveOpponentPlayerId(int opponentPlayerId)
    {
        // Ignored unless the current race is a MultiplayerRace.
        if (GameState.currentRace is MultiplayerRace)
        {
            MultiplayerRace race = GameState.currentRace as MultiplayerRace;
            race.opponentPlayerId = opponentPlayerId;
        }
    }

    [PunRPC]
    private void ReceiveBurnoutState(int state)
    {
        if (networkCar != null)
        {
            networkCar.SetBurnout(state);
        }
    }

    [PunRPC]
    private void ReceiveRunComplete(int laneIndex, string timeslip)
    {
        // Hands the opponent's finished run, for the given lane, to race timing.
        RaceTiming.Instance.MultiplayerRunComplete(laneIndex, new Timeslip(timeslip));
    }

    [PunRPC]
    private void ReceiveBaseDelay(float baseDelay)
    {
        // Sets the start delay the host sent with SetBaseDelay.
        RaceTiming.Instance.baseDelay = baseDelay;
    }

    [PunRPC]
    private void ReceiveDialIn(float dialIn)
    {
        RaceTiming.Instance.SetOpponentDialIn(dialIn);
    }

    [PunRPC]
    private void ReceiveRedlighted(int laneIndex)
    {
        RaceTiming.Instance.MultiplayerRedlight(laneIndex);
    }

    [PunRPC]
    private void ReceiveUpdate(int treeStatus, int runStage, string timeslip, int laneIndex)
    {
        RaceTiming.Instance.MultiplayerUpdate((TreeStatus)treeStatus, (RunStage)runStage, new Timeslip(timeslip), laneIndex);
        // When the received stage value is 1, purge is forced off on the opponent car and flagged
        // as disabled.
        if (runStage == 1)
        {
            this.networkCar.Purge(false);
            this.networkCar.disablePurge = true;
        }
    }
    #endregion
}
