/*
 * Drives the race setup screen: each setter lights one button of its group and stores lane, ghost,
 * tree type, location or distance in a public field. StartTuningRace copies those fields into a
 * new test-and-tune race in GameState and hands the lane to UIController. ShowScreen switches
 * child panels by GameObject name, and entering a panel can trigger work: career shows race
 * groups, quick race raises QuickRacesLoaded with ten random races, and multiplayer brings Photon
 * to a connected, in-lobby state.
 */
using UnityEngine;

public delegate void QuickRacesLoadedHandler(Race[] races);

public class RaceScreen : ScreenController
{
    /// <summary>
    /// Assigned in Start, so it is null until this component's first Start has run.
    /// </summary>
    public static RaceScreen Instance;
    public GameObject[] screens;
    public UIButton leftLane;
    public UIButton rightLane;
    public UIButton ghostYes;
    public UIButton ghostNo;
    public UIButton fullTree;
    public UIButton proTree;
    public UIButton streetLocation;
    public UIButton stripLocation;
    public UIButton airportLocation;
    public UIButton distance1320;
    public UIButton distance660;
    public GameObject distanceBox;
    public GameObject halfMileLabel;
    public Transform joinArea;
    public GameObject raceLine;
    public MultiplayerScreen multiplayerScreen;
    public GameObject careerRaces;
    public GameObject careerRaceGroups;
    private GameObject[] raceLines = new GameObject[5];

    public bool ghostOn = true;
    public int playerLaneIndex = 0;
    public TreeType treeType;
    /// <summary>
    /// Read by StartTuningRace: street picks 7 or 8, strip 1 to 6, airport 9, and 9 forces a
    /// half-mile race.
    /// </summary>
    public int location = 1;
    public int distance = 1320;

    /// <summary>
    /// Raised by SetupRaces; without subscribers the generated races are discarded after a log
    /// line.
    /// </summary>
    public event QuickRacesLoadedHandler QuickRacesLoaded;

    public void ShowCareerRaces()
    {
        careerRaces.SetActive(true);
        careerRaceGroups.SetActive(false);
    }
    
    public void ShowRaceGroups()
    {
        careerRaces.SetActive(false);
        careerRaceGroups.SetActive(true);
    }

    public void SetRightLane()
    {
        UIUtility.SetState(leftLane, false);
        UIUtility.SetState(rightLane, true);
        playerLaneIndex = 1;
    }

    public void SetLeftLane()
    {
        UIUtility.SetState(leftLane, true);
        UIUtility.SetState(rightLane, false);
        playerLaneIndex = 0;
    }

    public void SetGhostOn()
    {
        UIUtility.SetState(ghostYes, true);
        UIUtility.SetState(ghostNo, false);
        ghostOn = true;
    }

    public void SetGhostOff()
    {
        UIUtility.SetState(ghostYes, false);
        UIUtility.SetState(ghostNo, true);
        ghostOn = false;
    }

    public void SetLocationStreet()
    {
        UIUtility.SetState(streetLocation, true);
        UIUtility.SetState(stripLocation, false);
        UIUtility.SetState(airportLocation, false);
        halfMileLabel.SetActive(false);
        distanceBox.SetActive(true);
        // Integer Random.Range excludes its upper bound, so each press yields 7 or 8.
        location = UnityEngine.Random.Range(7, 9);
    }

    public void SetLocationAirport()
    {
        UIUtility.SetState(airportLocation, true);
        UIUtility.SetState(stripLocation, false);
        UIUtility.SetState(streetLocation, false);
        // Airport races have a fixed half-mile length, so the distance picker is swapped for the
        // half-mile label.
        distanceBox.SetActive(false);
        halfMileLabel.SetActive(true);
        location = 9;
    }

    public void SetDistance1320()
    {
        UIUtility.SetState(distance1320, true);
        UIUtility.SetState(distance660, false);
        distance = 1320;
    }

    public void SetDistance660()
    {
        UIUtility.SetState(distance1320, false);
        UIUtility.SetState(distance660, true);
        distance = 660;
    }

    public void SetTreePro()
    {
        UIUtility.SetState(fullTree, false);
        UIUtility.SetState(proTree, true);
        treeType = TreeType.PRO;
    }

    public void SetTreeFull()
    {
        UIUtility.SetState(fullTree, true);
        UIUtility.SetState(proTree, false);
        treeType = TreeType.FULL;
    }

    public void SetLocationStrip()
    {
        UIUtility.SetState(streetLocation, false);
        UIUtility.SetState(stripLocation, true);
        UIUtility.SetState(airportLocation, false);
        distanceBox.SetActive(true);
        halfMileLabel.SetActive(false);
        // Yields 1 to 6; the upper bound 7 is excluded.
        location = UnityEngine.Random.Range(1, 7);
    }

    /// <summary>
    /// Uses whatever the setters last stored; if none were pressed, that is location 1, 1320 feet,
    /// lane 0 and the default TreeType.
    /// </summary>
    public void StartTuningRace()
    {
        GameState.currentRace = new Race(RaceType.TESTNTUNE);
        GameState.currentRace.locationID = location;
        GameState.currentRace.treeType = treeType;
        // 2640 feet is half a mile and overrides the picker's 1320 or 660.
        if (GameState.currentRace.locationID == 9)
        {
            GameState.currentRace.SetDistanceInFeet(2640);
        }
        else
        {
            GameState.currentRace.SetDistanceInFeet(distance);
        }
        UIController.Instance.StartRace(playerLaneIndex, false);
    }

    public void StartMultiplayerRace()
    {
    }

    public void StartCareerRace()
    {

    }

    public void ModifyTune()
    {
        UIController.Instance.ShowScreen("Tune");
    }

    void Start()
    {
        RaceScreen.Instance = this;
    }

    /// <summary>
    /// Each enable resets to the career panel, which also shows the race groups.
    /// </summary>
    void OnEnable()
    {
        ShowScreen("Career");
    }

    public void SetupRaces()
    {
        Debug.Log("SETTING UP RACES");
        Race[] races = Race.RandomRaces(10);
        if (QuickRacesLoaded != null)
        {
            QuickRacesLoaded(races);
        }
        else
        {
            Debug.Log("Nothing subscribed");
        }
    }

    /// <summary>
    /// Activates every panel whose name equals the argument and deactivates the rest; a name
    /// matching no panel hides them all.
    /// </summary>
    public override void ShowScreen(string name)
    {

        foreach(GameObject screen in screens)
        {
            if (screen.name == name)
            {
                screen.SetActive(true);
                if (screen.name == "Career")
                {
                    ShowRaceGroups();
                }

                if (screen.name == "QuickRace")
                {
                    SetupRaces();
                }

                // Connects when Photon is not connected or reports Disconnected; otherwise joins
                // the lobby if connected but outside it.
                if (screen.name == "Multiplayer")
                {
                    // Check connection
                    if (PhotonNetwork.connected == false || PhotonNetwork.connectionState == ConnectionState.Disconnected)
                    {
                        Debug.Log("Photon wasn't connected, connecting...");
                        MultiplayerManager.Instance.Connect();
                    }
                    else
                    {
                        if (PhotonNetwork.connected && PhotonNetwork.insideLobby == false) // connected but not in lobby
                        {
                            Debug.Log("Not in lobby, joining...");
                            PhotonNetwork.JoinLobby();
                        }
                    }

                    // Runs on every entry whatever the connection outcome, resetting to the main
                    // view.
                    multiplayerScreen.HideHostScreen();
                    multiplayerScreen.HideLobbys();
                    multiplayerScreen.main.SetActive(true);
                }
            }
            else
            {
                screen.SetActive(false);
            }
        }
    }
}
