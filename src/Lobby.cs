/*
 * Fills a scrollable grid with one line per race. Multiplayer lobbies list
 * GameState.MultiplayerRaces, keep only races of the configured raceType that have no password,
 * and re-list whenever MultiplayerScreen raises RacesLoaded. Quick lobbies list ten random races
 * instead. Each enable sets the header, shows or hides the host and refresh buttons and rebuilds
 * the list. Unless the lobby is quick, it asks MultiplayerScreen to reload first.
 */
using UnityEngine;

public class Lobby : MonoBehaviour 
{
    public enum LobbyType {
        MULTIPLAYER,
        QUICK
    }

    public MultiplayerRaceType raceType;
    public GameObject raceLineTemplate;
    public GameObject[] currentRaces = new GameObject[0];
    public GameObject hostButton;
    public GameObject refreshButton;
    public string nameValue;
    public UIGrid grid;
    public UILabel name;
    public UILabel raceCount;
    public UIDraggablePanel scrollPanel;
    public LobbyType lobbyType;
    public bool showHostRace = true;
    public bool showRefresh = true;

    private void Start() {
        if (lobbyType == LobbyType.MULTIPLAYER) {
            // MultiplayerScreen.Instance must already be set here; that screen assigns it in its
            // own OnEnable.
            MultiplayerScreen.Instance.RacesLoaded += HandleRacesLoaded;
        }
    }

    private void HandleRacesLoaded() {
        LoadRaces();
    }

    void OnEnable () 
    {
        name.text = nameValue;
        hostButton.SetActive(showHostRace);
        refreshButton.SetActive(showRefresh);
		if(lobbyType != LobbyType.QUICK) {
        	// For a multiplayer lobby this reload raises RacesLoaded, which also calls LoadRaces
        	// once Start has subscribed, so the list can be rebuilt twice. Each rebuild clears the
        	// old lines first, so lines are not duplicated.
        	MultiplayerScreen.Instance.LoadRaces();
		}
        LoadRaces();
    }

    private void LoadRaces() {
        Debug.Log("Looks like the races were loaded");
        ClearOldRaces();
        // Grid and panel stay hidden while lines are built, then are re-shown and repositioned
        // below.
        scrollPanel.gameObject.SetActive(false);
        grid.gameObject.SetActive(false);
        Race[] produceRaces = Race.RandomRaces(10);
        if (lobbyType == LobbyType.MULTIPLAYER) {
            produceRaces = GameState.MultiplayerRaces;
        }

        foreach (Race race in produceRaces) {
            if (race != null) {
                // Non-multiplayer races always pass. A multiplayer race passes only when its type
                // matches raceType, and then only if its password is null or empty.
                if (race.GetType() != typeof(MultiplayerRace) || (race is MultiplayerRace && ((MultiplayerRace)race).multiplayerRaceType == raceType))
                {
                    if (race is MultiplayerRace) {
                        MultiplayerRace multiplayerRace = (MultiplayerRace)race;
                        bool addMultiplayerRace = true;

                        if (multiplayerRace.password == null || multiplayerRace.password == string.Empty) {
                            if (addMultiplayerRace)
                                AddRace(race);
                        }
                    } else {
                        AddRace(race);
                    }
                }
            }
        }

        grid.gameObject.SetActive(true);
        scrollPanel.gameObject.SetActive(true);
        grid.repositionNow = true;
        grid.Reposition();
        scrollPanel.ResetPosition();
        // The count reflects the lines actually added after filtering.
        raceCount.text = currentRaces.Length.ToString() + " races";
    }

    public void JoinPrivate() {
        UIController.Instance.EnterPIN();
    }

    public void HostRace() {
        Debug.Log("Getting hosting details: " + raceType);
        MultiplayerScreen.Instance.HostRace(raceType);
    }

    /// <summary>
    /// Destroys every previously created line and resets the tracking array to empty.
    /// </summary>
    private void ClearOldRaces() {
        foreach (GameObject go in currentRaces) {
            Destroy(go);
        }
        currentRaces = new GameObject[]{};
    }

    private void AddRace(Race race) {

        GameObject raceLine = (GameObject)Instantiate(raceLineTemplate);
        MultiplayerRaceLine multiplayerLineScript = raceLine.GetComponent<MultiplayerRaceLine>();
        multiplayerLineScript.Populate(race);
        raceLine.transform.parent = grid.transform;
        raceLine.transform.localScale = new Vector3(1, 1, 1);
        raceLine.transform.localPosition = Vector3.zero;
        currentRaces = Utility.AddToGameObjectArray(raceLine, currentRaces);
    }
}
