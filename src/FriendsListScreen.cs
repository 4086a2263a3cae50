/*
 * Runs a sliding friends panel with two views, a friend list and a chat with one friend. Update
 * eases the panel toward the open or closed position every frame and hides it once it is within
 * one unit of closed, so CloseScreen only starts the slide while CloseImmediate snaps it shut.
 * currentChatPlayerId links the views: ShowChat sets it, ShowFriends and CloseScreen clear it, and
 * the chat, race and remove actions use it.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendsListScreen : MonoBehaviour
{
    public static FriendsListScreen Instance;

    public UILabel title;
    public GameObject panel;
    public GameObject friendsView;
    public GameObject chatView;
    public UIGrid grid;
    public GameObject friendLineTemplate;
    public UILabel noFriends;
    public UILabel chatLines;
    public UIInput chatInput;
    public Vector3 openPosition;
    public Vector3 closedPosition;
    public float slideSpeed = 10f;

    public bool open;
    public string currentChatPlayerId;
    public string currentChatPlayerName;

    /// <summary>
    /// Holds the rows made by LoadFriends so the next load can destroy them first; without it, old
    /// rows would pile up in the grid.
    /// </summary>
    GameObject[] friendLines = new GameObject[0];

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        Vector3 target = open ? openPosition : closedPosition;
        // Lerp by slideSpeed times deltaTime covers a fixed share of the remaining gap, e.g. 10 at
        // 60 fps closes about a sixth per frame.
        panel.transform.localPosition = Vector3.Lerp(panel.transform.localPosition, target, slideSpeed * Time.deltaTime);

        if (!open && panel.activeSelf && Vector3.Distance(panel.transform.localPosition, closedPosition) < 1f)
        {
            panel.SetActive(false);
        }
    }

    public void OpenScreen()
    {
        open = true;
        panel.SetActive(true);
        ShowFriends();
    }

    public void CloseScreen()
    {
        open = false;
        currentChatPlayerId = null;
    }

    public void CloseImmediate()
    {
        CloseScreen();
        panel.transform.localPosition = closedPosition;
        panel.SetActive(false);
    }

    public void ShowFriends()
    {
        currentChatPlayerId = null;
        title.text = "Friends List";
        chatView.SetActive(false);
        friendsView.SetActive(true);
        LoadFriends();
    }

    public void LoadFriends()
    {
        foreach (GameObject line in friendLines)
        {
            Destroy(line);
        }
        friendLines = new GameObject[0];

        // Each entry's key is an id and name pair, and its value is the online flag.
        List<KeyValuePair<KeyValuePair<string, string>, bool>> friends = GameState.FriendsWithStatus;

        foreach (KeyValuePair<KeyValuePair<string, string>, bool> friend in friends)
        {
            GameObject friendLine = (GameObject)Instantiate(friendLineTemplate);
            friendLine.name = friend.Key.Key;
            friendLine.SetActive(true);
            friendLine.GetComponent<FriendLine>().Populate(friend.Key.Key, friend.Key.Value, friend.Value);
            // Parenting keeps world values, so scale and position are reset below so the row sits
            // as a normal child before the grid lays it out.
            friendLine.transform.parent = grid.transform;
            friendLine.transform.localScale = new Vector3(1, 1, 1);
            friendLine.transform.localPosition = Vector3.zero;
            friendLines = Utility.AddToGameObjectArray(friendLine, friendLines);
        }

        noFriends.gameObject.SetActive(friends.Count == 0);
        grid.Reposition();
    }

    public void ShowChat(string playerId, string playerName)
    {
        currentChatPlayerId = playerId;
        currentChatPlayerName = playerName;
        title.text = playerName;
        friendsView.SetActive(false);
        chatView.SetActive(true);
        RepopulateChat();
    }

    public void RepopulateChat()
    {
        string text = string.Empty;

        foreach (KeyValuePair<string, CommunicationPacket> entry in GameState.GetChat(currentChatPlayerId))
        {
            // Message parts are joined with |, one line per message; the final newline is trimmed
            // below.
            text += entry.Value.SourcePlayerName + ": " + string.Join("|", entry.Value.Data) + "\n";
        }

        chatLines.text = text.TrimEnd('\n');
    }

    public void SendChat()
    {
        if (chatInput.value.Trim() == string.Empty)
        {
            return;
        }

        // The sent packet is also stored locally, so RepopulateChat shows it right away.
        CommunicationPacket packet = CommunicationHandler.Instance.SendChat(currentChatPlayerId, chatInput.value);
        GameState.AddChatMessage(currentChatPlayerId, packet);
        chatInput.value = string.Empty;
        RepopulateChat();
    }

    public void RaceFriend()
    {
        // Copied first because CloseScreen clears currentChatPlayerId.
        string playerId = currentChatPlayerId;
        CloseScreen();
        UIController.Instance.ShowScreen("Race");
        // Without a current vehicle the race screen is shown but no race is hosted.
        if (GameState.CurrentVehicle == null)
        {
            return;
        }
        UIController.Instance.raceScreen.ShowScreen("Multiplayer");
        MultiplayerScreen.Instance.hostScreen.showRaceTypeOptions = true;
        MultiplayerScreen.Instance.HostRace(MultiplayerRaceType.HEADS_UP, playerId);
    }

    public void RemoveFriend()
    {
        CommunicationHandler.Instance.RemoveFriend(currentChatPlayerId);
        ShowFriends();
    }
}
