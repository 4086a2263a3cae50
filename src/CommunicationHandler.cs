/*
 * Sends and receives player-to-player messages over a Photon Chat client, which is created in
 * Start and polled from Update. Each message is a colon-separated string,
 * "messageId:operation:sourcePlayerId:racerName" plus an optional data part, and SendCommunication
 * and MessageToPacket build and parse that same layout. Incoming private messages go through
 * ProcessMessage, which drops the player's own messages and repeated ids. Blocked senders are
 * answered with BUSY, and so are race requests that arrive while this player is busy. Everything
 * else raises one event per operation name. Connect must be called after login, and OnConnected
 * then subscribes to "backend", announces Online and registers friend ids, so that OnStatusUpdate
 * can raise FriendStatus.
 */
using UnityEngine;
using System.Collections.Generic;
using ExitGames.Client.Photon.Chat;
using ExitGames.Client.Photon;
using System;

public delegate void PrivateRaceRequestHandler(CommunicationPacket packet);
/// <summary>
/// Unlike the other packet events, this one also receives the first '|'-separated data field, which
/// the sender fills with the pin.
/// </summary>
public delegate void PrivateRaceReadyHandler(CommunicationPacket packet, string pin);
public delegate void PrivateRaceDeniedHandler(CommunicationPacket packet);
public delegate void PrivateRaceAcceptedHandler(CommunicationPacket packet);
public delegate void PrivateRaceCancelledHandler(CommunicationPacket packet);
public delegate void FriendAddedHandler(CommunicationPacket packet);
public delegate void RepPointAddedHandler(CommunicationPacket packet);
public delegate void RepPointRemovedHandler(CommunicationPacket packet);
public delegate void GoodRaceHandler(CommunicationPacket packet);
/// <summary>
/// Receives the raw Photon status number together with an online flag that OnStatusUpdate derives
/// from it.
/// </summary>
public delegate void FriendStatusHandler(string playerId, int status, bool isOnline);
public delegate void BusyHandler(CommunicationPacket packet);
public delegate void IncorrectComboHandler(CommunicationPacket packet);
public delegate void PrivateChatReceivedHandler(CommunicationPacket packet);
public delegate void NotAFriendHandler(CommunicationPacket packet);

public class CommunicationHandler : MonoBehaviour, IChatClientListener
{

    /// <summary>
    /// Set by Start, so it stays null until this component has started; if several instances start,
    /// the last one wins.
    /// </summary>
    public static CommunicationHandler Instance;
    public ChatClient communicationClient;

    public event PrivateRaceRequestHandler PrivateRaceRequest;
    public event PrivateRaceReadyHandler PrivateRaceReady;
    public event PrivateRaceDeniedHandler PrivateRaceDenied;
    public event PrivateRaceAcceptedHandler PrivateRaceAccepted;
    public event PrivateRaceCancelledHandler PrivateRaceCancelled;
    public event FriendAddedHandler FriendAdded;
    public event RepPointAddedHandler RepPointAdded;
    public event RepPointRemovedHandler RepPointRemoved;
    public event GoodRaceHandler GoodRace;
    public event FriendStatusHandler FriendStatus;
    public event BusyHandler Busy;
    public event IncorrectComboHandler IncorrectCombo;
    public event PrivateChatReceivedHandler PrivateChatReceived;
    public event NotAFriendHandler NotAFriendReceived;


    public bool debug = true;
    public int refreshDelay = 10;
    /// <summary>
    /// Counts unpaused fixed steps since the last Service call, and Update resets it to 0 after
    /// each call.
    /// </summary>
    private int frameCount = 1;
    public bool paused;
    public MultiplayerRace currentPrivateRace;

    public bool connected;

    /// <summary>
    /// Every accepted message id stays here for the component's lifetime, and ProcessMessage checks
    /// new packets against it.
    /// </summary>
    List<string> receivedMessageIds = new List<string>();



    // Use this for initialization
    public void Start()
    {

        Instance = this;
        // The client reports back through this object's IChatClientListener methods, so those
        // callbacks only run while Service is being pumped from Update.
        communicationClient = new ChatClient(this);
        if (debug) Debug.Log("Chat instance set!");
        
    }
    

    void Update()
    {
        if (communicationClient == null) return;
        if (!paused)
        {
            // Service is called when the counter is a multiple of 3 while not busy, or a multiple
            // of 180 while busy. Being busy therefore slows message and status traffic a great
            // deal.
            if ((frameCount % 3 == 0 && !GameState.IsBusy()) || (frameCount % 180 == 0 && GameState.IsBusy()))
            {

                communicationClient.Service();
                frameCount = 0;
            }
        }
    }

    void FixedUpdate()
    {
        // Pausing stops the counter as well as the Update check, so no Service calls happen while
        // paused.
        if (!paused) frameCount++;
    }

    public void Connect() {

        // Nothing happens when not logged in. The auth user id is the player id string, which is
        // also the name that other clients pass as the recipient of a private message.
        if (GameState.LoggedIn)
        {
            communicationClient.Connect(MultiplayerManager.chatAppID, MultiplayerManager.multiplayerVersion, new AuthenticationValues(GameState.PlayerId.ToString()));
            if (debug) Debug.Log("Connecting to chat...");
        }
        
    }

    public void DebugReturn(DebugLevel level, string message)
    {
        if (debug) Debug.Log("CHAT DEBUG: " + message);
    }


    public void OnDisconnected()
    {
        connected = false;
        Debug.Log("DISCONNECTED FROM CHAT!");
    }

    void OnApplicationQuit()
    {
        Debug.Log("Quitting app");
        if (communicationClient != null)
        {
            // Unsubscribing and going Offline are queued before Disconnect, so friends can see the
            // status change before the connection closes.
            communicationClient.Unsubscribe(new string[] { "backend" });
            communicationClient.SetOnlineStatus(ChatUserStatus.Offline);
            communicationClient.Disconnect();
        }
    }

    public void OnConnected()
    {
        Debug.Log("CONNECTED TO CHAT!");
        connected = true;
        // Registering GameState.FriendIds is what makes OnStatusUpdate fire for those players.
        communicationClient.Subscribe(new string[] { "backend" });
        communicationClient.SetOnlineStatus(ChatUserStatus.Online);
        communicationClient.AddFriends(GameState.FriendIds);
    }




    

    public void OnChatStateChange(ChatState state)
    {

    }

    public void OnGetMessages(string channelName, string[] senders, object[] messages)
    {
        
    }

    public void OnPrivateMessage(string sender, object message, string channelName)
    {
        // Only private messages are processed, and OnGetMessages ignores traffic on subscribed
        // channels.
        ProcessMessage(sender, message, channelName, true);
    }

    public CommunicationPacket MessageToPacket(string message) {
        // The split stops at five parts, so any colons in the data stay inside results[4]. For
        // example, "42-aB3xYz:PRIVATE_RACE_READY:42:Racer:1234" gives id "42-aB3xYz", source "42",
        // name "Racer" and Data {"1234"}.
        string[] results = message.Split(new char[] { ':' }, 5);
        // With fewer than four fields the returned packet has every property null. Its null
        // Operation then matches no case in ProcessMessage.
        if (results.Length < 4)
        {
            Debug.Log("Message length doesn't match: " + message.ToString());
            return new CommunicationPacket();
        }
        CommunicationPacket packet = null;
        if (results.Length > 4)
        {
             packet = new CommunicationPacket(results[0],results[1], results[2], results[3], results[4].Split(new char[]{'|'}));
        }
        else
        {
            // With exactly four fields there is no data part, and the constructor turns the null
            // into an empty Data array.
            packet = new CommunicationPacket(results[0], results[1], results[2], results[3], null);
        }

        return packet;
    }

    public void ProcessMessage(string sender, object message, string channelName, bool wasPrivate)
    {

        // A message whose sender is this player is never dispatched to this player's own events.
        if (sender == GameState.PlayerId.ToString() && wasPrivate) {
            return;
        }

        // The cast assumes a string payload, and any other object type throws
        // InvalidCastException.
        CommunicationPacket packet = MessageToPacket((string)message);

        if (receivedMessageIds.Contains(packet.MessageId))
        {
            //discard the message, as we've already received it
            Debug.Log("Duplicate message discarded");
            return;
        }

        // The id is recorded before the block and busy checks, so a repeat of a refused message is
        // dropped without a second BUSY reply.
        receivedMessageIds.Add(packet.MessageId);

        // A blocked sender gets a BUSY reply whatever the operation is, and no event is raised.
        if (GameState.BlockedUsers.Contains(packet.SourcePlayerId)) {
            SendBusy(packet.SourcePlayerId);
            return;
        }


        //if I'm busy, don't show a request for a private race
        if (packet.Operation == "PRIVATE_RACE_REQUEST" && GameState.IsBusy()) {

            SendBusy(packet.SourcePlayerId);
            return;
        }


        //handle the message contents
        switch (packet.Operation)
        {
            case "PRIVATE_RACE_REQUEST":
                
                if (PrivateRaceRequest != null) {
                   PrivateRaceRequest(packet);
                }
                break;
            case "PRIVATE_RACE_READY":
                if (PrivateRaceReady != null) {
                    PrivateRaceReady(packet, packet.Data[0]);
                }
                break;
            case "PRIVATE_RACE_DENIED":
                if (PrivateRaceDenied != null)
                {
                    PrivateRaceDenied(packet);
                }
                break;
            case "PRIVATE_RACE_ACCEPTED":
                if (PrivateRaceAccepted != null)
                {
                    PrivateRaceAccepted(packet);
                }
                break;
            case "PRIVATE_RACE_CANCELLED":
                if (PrivateRaceCancelled != null)
                {
                    PrivateRaceCancelled(packet);
                }
                break;
            case "FRIEND_ADDED":
                if (FriendAdded != null)
                {
                    FriendAdded(packet);
                }
                break;
            case "GOOD_RACE":
                if (GoodRace != null)
                {
                    GoodRace(packet);
                }
                break;
            case "REP_POINT_ADDED":
                if (RepPointAdded != null)
                {
                    RepPointAdded(packet);
                }
                break;
            case "REP_POINT_REMOVED":
                if (RepPointRemoved != null)
                {
                    RepPointRemoved(packet);
                }
                break;
            case "BUSY":
                if (Busy != null)
                {
                    Busy(packet);
                }
                break;
            case "INCORRECT_COMBO":
                if (IncorrectCombo != null)
                {
                    IncorrectCombo(packet);
                }
                break;
            case "PRIVATE_CHAT":
                if (PrivateChatReceived != null)
                {
                    PrivateChatReceived(packet);
                }
                break;
            case "NOT_A_FRIEND":
                if (NotAFriendReceived != null)
                {
                    NotAFriendReceived(packet);
                }
                break;
            
        }

    }

    public void OnSubscribed(string[] channels, bool[] results)
    {

        if (!debug) return;
        for (int i = 0; i < channels.Length; i++)
        {
            Debug.Log("Subscribed: " + channels[i] + " : " + results[i]);
        }
    }

    public void OnUnsubscribed(string[] channels)
    {
        if (!debug) return;
        for (int i = 0; i < channels.Length; i++)
        {
            Debug.Log("Unsubscribed: " + channels[i]);
        }
    }

    public void RemoveFriend(string playerId)
    {

        // This only updates GameState, and the chat client's friend registrations are left
        // unchanged.
        GameState.RemoveFriend(playerId, true);
    }

    public void OnStatusUpdate(string user, int status, bool gotMessage, object message)
    {
        if (debug) Debug.Log("Status change for: " + user + " to: " + status);
        if (FriendStatus != null) {
            bool isOnline = false;
            // Only Online and Playing count as online, so statuses such as Away or Invisible
            // report false.
            if (status == ExitGames.Client.Photon.Chat.ChatUserStatus.Online || status == ExitGames.Client.Photon.Chat.ChatUserStatus.Playing)
            {
                isOnline = true;
            }
            FriendStatus(user, status, isOnline);
        }
    }

    public void SendPrivateRaceRequest(string recipientPlayerId, string raceDetails)
    {
        SendCommunication(recipientPlayerId, "PRIVATE_RACE_REQUEST", raceDetails);
        // CommunicationUIHandler.Instance must already exist, because the sender's wait box is
        // shown right after the request goes out.
        CommunicationUIHandler.Instance.WaitForPrivateRaceRequest(recipientPlayerId);
    }


    public void SendPrivateRaceReady(string recipientPlayerId, string pin)
    {
        SendCommunication(recipientPlayerId, "PRIVATE_RACE_READY", pin);
    }

    public void SendPrivateRaceDenied(string recipientPlayerId)
    {
        SendCommunication(recipientPlayerId, "PRIVATE_RACE_DENIED", string.Empty);
    }
    
    public void SendNotAFriend(string recipientPlayerId)
    {
        SendCommunication(recipientPlayerId, "NOT_A_FRIEND", string.Empty);
    }

    public void SendPrivateRaceAccepted(string recipientPlayerId)
    {
        SendCommunication(recipientPlayerId, "PRIVATE_RACE_ACCEPTED", string.Empty);
    }

    public void SendPrivateRaceCancelled(string recipientPlayerId)
    {
        SendCommunication(recipientPlayerId, "PRIVATE_RACE_CANCELLED", string.Empty);
    }

    public void SendFriendAdded(string recipientPlayerId)
    {
        SendCommunication(recipientPlayerId, "FRIEND_ADDED", string.Empty);
    }

    public void SendGoodRace(string recipientPlayerId)
    {
        SendCommunication(recipientPlayerId, "GOOD_RACE", string.Empty);
    }

    public void SendRepPointAdded(string recipientPlayerId)
    {
        SendCommunication(recipientPlayerId, "REP_POINT_ADDED", string.Empty);
    }

    public void SendRepPointRemoved(string recipientPlayerId)
    {
        SendCommunication(recipientPlayerId, "REP_POINT_REMOVED", string.Empty);
    }
    
    public void SendIncorrectCombo(string recipientPlayerId)
    {
        SendCommunication(recipientPlayerId, "INCORRECT_COMBO", string.Empty);
    }

    public void SendBusy(string recipientPlayerId)
    {
        if (debug) Debug.Log("I AM BUSY");
        SendCommunication(recipientPlayerId, "BUSY", string.Empty);
    }

    public CommunicationPacket SendChat(string recipientPlayerId, string chatMessage)
    {
        return SendCommunication(recipientPlayerId, "PRIVATE_CHAT", chatMessage);
    }

    CommunicationPacket SendCommunication(string recipientPlayerId, string operation, string data = "")
    {

        // The message id is the player id, a dash and six random characters, and receivers
        // deduplicate on it.
        string messageId = GameState.PlayerId + "-" + Utility.RandomString(6);

        string message = messageId + ":" + operation + ":" + GameState.PlayerId.ToString() + ":" + GameState.RacerName;
        // Data is appended only when non-empty, so operations without data produce exactly four
        // fields.
        if (data != null && data != string.Empty)
        {
            message = message + ":" + data;
        }

        communicationClient.SendPrivateMessage(recipientPlayerId, message);

        // The returned packet is parsed from the same string the recipient gets, so callers such
        // as SendChat can store the sent message in the received format.
        return MessageToPacket(message);
    }
}

/// <summary>
/// Holds one parsed message. The parameterless constructor leaves every property null, while the
/// full constructor always sets Data to an array.
/// </summary>
public class CommunicationPacket
{
    public CommunicationPacket() { }

    public CommunicationPacket(string messageId, string operation, string sourcePlayerId, string sourcePlayerName, string[] data = null)
    {
        if (data == null) data = new string[0];

        this.Operation = operation;
        this.SourcePlayerId = sourcePlayerId;
        this.SourcePlayerName = sourcePlayerName;
        this.Data = data;
        this.MessageId = messageId;
    }

    public string Operation { get; set; }
    public string SourcePlayerId { get; set; }
    public string SourcePlayerName { get; set; }
    public string MessageId { get; set; }

    public string[] Data { get; set; }
    
}
