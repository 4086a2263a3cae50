/*
 * One friend row: Populate stores the id and name and shows Online or Offline, and Chat hands the
 * stored pair to the friends screen to open a conversation.
 */
using UnityEngine;

public class FriendLine : MonoBehaviour
{
    public UILabel name;
    public UILabel status;
    public string playerId;
    public string playerName;

    public void Populate(string playerId, string playerName, bool isOnline)
    {
        this.playerId = playerId;
        this.playerName = playerName;
        name.text = playerName;
        status.text = isOnline ? "Online" : "Offline";
    }

    public void Chat()
    {
        FriendsListScreen.Instance.ShowChat(playerId, playerName);
    }
}
