/*
 * Hub for the multiplayer menu. It keeps a static Instance, switches between the main panel, six
 * lobby panels and the host screen, and refreshes race data. LoadRaces pulls races from
 * MultiplayerManager into GameState.MultiplayerRaces and raises RacesLoaded so subscribed lobbies
 * rebuild their lists. It then writes per-type counts of races without a password to the summary
 * labels. Each Show method hides every lobby and the main panel before enabling one.
 */
using UnityEngine;

public class MultiplayerScreen : Photon.MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to be enabled and not replaced afterwards.
    /// </summary>
    public static MultiplayerScreen Instance;


    public GameObject grudgeLobby;
    public GameObject bracketLobby;
    public GameObject headsupLobby;

    public GameObject index1050Lobby;
    public GameObject index890Lobby;
    public GameObject index590Lobby;

    public HostScreen hostScreen;

    public UILabel grudgeCount;
    public UILabel bracketCount;
    public UILabel headsupCount;
    public UILabel index1050Count;
    public UILabel index890Count;
    public UILabel index590Count;
    private int laneIndex;
    public GameObject main;
    public event RacesLoadedHandler RacesLoaded;
    private bool racesLoaded = false;

    public void HostRace(MultiplayerRaceType type, string recipientPlayerId = null)
    {
        HideLobbys();
        main.SetActive(false);
        // The host screen is configured before it is enabled; a null recipientPlayerId is passed
        // through as is.
        hostScreen.raceType = type;
        hostScreen.recipientPlayerId = recipientPlayerId;
        hostScreen.gameObject.SetActive(true);
    }


    void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
            Debug.Log("Set MultiplayerScreen Instance");
        }

        // racesLoaded stays false within this class, so each enable hides the host screen and
        // lobbies and reloads races.
        if (!racesLoaded)
        {

            HideHostScreen();
            HideLobbys();
            LoadRaces();
            
        }
    }

    public void HideHostScreen()
    {
        hostScreen.gameObject.SetActive(false);
    }

    public void HideLobbys()
    {
        grudgeLobby.SetActive(false);
        bracketLobby.SetActive(false);
        headsupLobby.SetActive(false);
        index1050Lobby.SetActive(false);
        index890Lobby.SetActive(false);
        index590Lobby.SetActive(false);
    }

    public void Show1050Lobby()
    {
        HideLobbys();
        main.SetActive(false);
        index1050Lobby.SetActive(true);
    }

    public void Show890Lobby()
    {
        HideLobbys();
        main.SetActive(false);
        index890Lobby.SetActive(true);
    }

    public void Show590Lobby()
    {
        HideLobbys();
        main.SetActive(false);
        index590Lobby.SetActive(true);
    }



    public void ShowGrudgeLobby()
    {
        HideLobbys();
        main.SetActive(false);
        
        grudgeLobby.SetActive(true);
    }

    public void ShowBracketLobby()
    {
        HideLobbys();
        main.SetActive(false);
        bracketLobby.SetActive(true);
    }

    public void ShowHeadsupLobby()
    {
        HideLobbys();
        main.SetActive(false);
        headsupLobby.SetActive(true);
    }

    public void SetupRaceRequest() {
        // Hosts a heads-up race addressed to player id "2" through the shared Instance.
        Instance.HostRace(MultiplayerRaceType.HEADS_UP, "2");
    }

    public void LoadRaces()
    {
        Debug.Log("Loaded Races");
        GameState.MultiplayerRaces = MultiplayerManager.Instance.GetRaces(false);
        // Raised before the count labels update, and only when a lobby has subscribed.
        if (RacesLoaded != null)
        {
            RacesLoaded();
        } 
        Debug.Log("Races: " + GameState.MultiplayerRaces.Length);

        bracketCount.text = RaceCount(MultiplayerRaceType.BRACKET) + " races";
        grudgeCount.text = RaceCount(MultiplayerRaceType.GRUDGE) + " races";
        headsupCount.text = RaceCount(MultiplayerRaceType.HEADS_UP) + " races";


        index1050Count.text = RaceCount(MultiplayerRaceType.INDEX1050) + " races";
        index590Count.text = RaceCount(MultiplayerRaceType.INDEX590) + " races";
        index890Count.text = RaceCount(MultiplayerRaceType.INDEX890) + " races";
    }

    public string RaceCount(MultiplayerRaceType type) {
        int count = 0;
        // The foreach casts every element to MultiplayerRace. Password-protected races are not
        // counted, matching the lobby lists.
        foreach (MultiplayerRace race in GameState.MultiplayerRaces) {
            if (race.multiplayerRaceType == type) {
                if (race.password == null || race.password == string.Empty) {
                    count++;
                }
            }
        }
        // A zero count shows as "--"; for example, no open BRACKET races gives "-- races".
        return count == 0 ? "--" : count.ToString();
    }
}
