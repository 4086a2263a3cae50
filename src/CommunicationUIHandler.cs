/*
 * Turns the events from CommunicationHandler into UI: popups, yes/no dialogs, a timed notification
 * queue, the list of online friends and the private-race join retry loop. Update subscribes to the
 * handler's events on the first frame in which CommunicationHandler.Instance is set, and then
 * starts a repeating friend-count check. Queued notifications are shown one at a time, each for at
 * least notificationDelay seconds. A race request marks the player busy, and denying, blocking or
 * a cancellation clears that state again. A ready message stores the pin, and Update then keeps
 * scheduling JoinPrivate one second apart until a join succeeds or 15 attempts fail.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Timers;

public delegate void NotificationDoneHandler();

public class CommunicationUIHandler : MonoBehaviour
{

    CommunicationHandler handler;
    /// <summary>
    /// Holds the last online-friend count that was announced. It starts at 0, so having no friends
    /// online at the first check produces no notice.
    /// </summary>
    int previousFriendCount;
    /// <summary>
    /// Works as a first-in, first-out queue: AddNotification appends and NextNotification takes
    /// index 0.
    /// </summary>
    List<string> notificationQueue = new List<string>();
    public float notificationDelay = 3f;
    /// <summary>
    /// Holds the Time.time at which the current notification appeared. Starting at 0 means the
    /// first one can show once Time.time passes notificationDelay.
    /// </summary>
    float notificationShownTime = 0f;

    /// <summary>
    /// The last race request received, which PrivateRaceAccepted uses to address its reply.
    /// </summary>
    CommunicationPacket currentPacket;
    


    void Start()
    {
        // The first instance to start keeps the static reference.
        if (Instance == null)
        {
            Instance = this;
        }
       
    }


    void Update()
    {

        
        // Once handler is set this block never runs again, so events are subscribed only once and
        // ShowFriendCount starts only once.
        if (handler == null && CommunicationHandler.Instance != null) {
            handler = CommunicationHandler.Instance;
            handler.PrivateRaceAccepted += new PrivateRaceAcceptedHandler(Handler_PrivateRaceAccepted);
            handler.PrivateRaceCancelled += new PrivateRaceCancelledHandler(Handler_PrivateRaceCancelled);
            handler.PrivateRaceDenied += new PrivateRaceDeniedHandler(Handler_PrivateRaceDenied);
            handler.PrivateRaceReady += new PrivateRaceReadyHandler(Handler_PrivateRaceReady);
            handler.PrivateRaceRequest += new PrivateRaceRequestHandler(Handler_PrivateRaceRequest);
            handler.RepPointAdded += new RepPointAddedHandler(Handler_RepPointAdded);
            handler.GoodRace += new GoodRaceHandler(Handler_GoodRace);
            handler.RepPointRemoved += new RepPointRemovedHandler(Handler_RepPointRemoved);
            handler.FriendStatus += new FriendStatusHandler(Handler_FriendStatus);
            handler.Busy += new BusyHandler(Handler_Busy);
            handler.IncorrectCombo += new IncorrectComboHandler(Handler_IncorrectCombo);
            handler.PrivateChatReceived += new PrivateChatReceivedHandler(Handler_PrivateChatReceived);
            handler.NotAFriendReceived += new NotAFriendHandler(Handler_NotAFriendReceived);
            Invoke("ShowFriendCount", 5f);
        }

        // With a delay of 3 and a notice shown at t=10, the next one appears after t=13. If the
        // queue is empty by then, the header is hidden.
        if (Time.time - notificationShownTime > notificationDelay)
        {
            if (notificationQueue.Count > 0)
            {
                UIController.Instance.notificationHeader.SetActive(true);
                UIController.Instance.notificationLabel.text = NextNotification();
                notificationShownTime = Time.time;
            }
            else if (UIController.Instance.notificationHeader.activeInHierarchy)
            {
                UIController.Instance.notificationHeader.SetActive(false);
            }

        }

        //check for join attempts
        if (tryJoining && tryCount < 15 && !joinSuccessful) {
            Invoke("JoinPrivate", 1);
            tryJoining = false;
        }
        else if (!joinSuccessful && tryCount >= 15)
        {
            // After 15 failed attempts the state is reset and the message appears once, because
            // tryCount is back at 0 on the next frame.
            tryJoining = false;
            tryCount = 0;
            UIController.Instance.PopMessage("Could not join race.");
        }
        else if (joinSuccessful)
        {
            tryJoining = false;
            tryCount = 0;
            joinSuccessful = false;
        }
    }

    void Handler_NotAFriendReceived(CommunicationPacket packet)
    {
        UIController.Instance.PopMessage(packet.SourcePlayerName + "[FFFFFF] does not have you as a friend, so they can't receive a chat from you.");
    }

    void Handler_PrivateChatReceived(CommunicationPacket packet)
    {
            
        // A chat from a non-friend is held behind a dialog. "Add Them" adds the sender and opens
        // the chat, while "No Thanks" sends NOT_A_FRIEND and drops the message.
        if (!GameState.HasFriend(packet.SourcePlayerId)) {

            string message = packet.SourcePlayerName + "[FFFFFF] wants to chat. Do you want to add them to your friends list so they can chat with you?";

            EventDelegate noCallback = new EventDelegate();
            noCallback.Set(this.GetComponent<CommunicationUIHandler>(), delegate() { SendNotFriend(packet); });

            EventDelegate yesCallback = new EventDelegate();
            yesCallback.Set(this.GetComponent<CommunicationUIHandler>(), delegate() { AddFriendAndChat(packet); });

            UIController.Instance.ShowYesNoBox("Add Them", "No Thanks", yesCallback, noCallback, null, message);
            
        }
        else
        {
            AddChat(packet);
            
        }
        
    }

    void AddFriendAndChat(CommunicationPacket packet) {
        UIController.Instance.yesNoBox.SetActive(false);
        GameState.AddFriend(packet.SourcePlayerId, packet.SourcePlayerName, true);
        // Registering the new friend with the chat client makes status updates arrive for them as
        // well.
        CommunicationHandler.Instance.communicationClient.AddFriends(new string[]{ packet.SourcePlayerId.ToString()});
        AddChat(packet);
        FriendsListScreen.Instance.OpenScreen();
        FriendsListScreen.Instance.ShowChat(packet.SourcePlayerId, packet.SourcePlayerName);

    }

    void SendNotFriend(CommunicationPacket packet) {
        CommunicationHandler.Instance.SendNotAFriend(packet.SourcePlayerId);
        UIController.Instance.yesNoBox.SetActive(false);
    }

    void AddChat(CommunicationPacket packet)
    {
        GameState.AddChatMessage(packet.SourcePlayerId, packet);
        // The open chat view is refreshed only when it shows this sender, and a notification is
        // queued only while the friends screen is closed.
        if (FriendsListScreen.Instance.currentChatPlayerId == packet.SourcePlayerId)
        {
            FriendsListScreen.Instance.RepopulateChat();
        }

        if (!FriendsListScreen.Instance.open)
        {
            AddNotification(packet.SourcePlayerName + "[FFFFFF] has sent you a message.");
        }
    }

    void Handler_FriendStatus(string playerId, int status, bool isOnline)
    {
        // An id is added only when it turns online and removed only when it turns offline, so the
        // list never holds duplicates.
        if(!GameState.FriendsOnline.Contains(playerId) && isOnline)
        {
            GameState.FriendsOnline.Add(playerId);
        }
        else if(GameState.FriendsOnline.Contains(playerId) && !isOnline){
            GameState.FriendsOnline.Remove(playerId);
        }
        
        FriendsListScreen.Instance.LoadFriends();
    }

    public void AddNotification(string notification) {
        Debug.Log("Adding notification");
        notificationQueue.Add(notification);
    }

    public string NextNotification()
    {
        if (notificationQueue.Count == 0) return string.Empty;

        string output = notificationQueue[0];
        // Remove takes out the first matching item, which is index 0 here, even if the same text
        // is queued more than once.
        notificationQueue.Remove(output);
        return output;

    }

    private void Handler_RepPointRemoved(CommunicationPacket packet)
    {
        GameState.RemoveRep();
        AddNotification(packet.SourcePlayerName + " has taken away 1 rep point!");
    }

    private void Handler_GoodRace(CommunicationPacket packet)
    {
        AddNotification(packet.SourcePlayerName + " says good race!");
    }

    private void Handler_RepPointAdded(CommunicationPacket packet)
    {
        GameState.AddRep();
        AddNotification(packet.SourcePlayerName + " has given you 1 rep point!");
    }

    private void Handler_Busy(CommunicationPacket packet)
    {
        UIController.Instance.PopMessage(packet.SourcePlayerName + " [FFFFFF] is currently busy.");
        // A busy reply from the other player ends this player's own busy state.
        GameState.NotBusy();
    }

    private void Handler_IncorrectCombo(CommunicationPacket packet)
    {
        UIController.Instance.PopMessage(packet.SourcePlayerName + " doesn't have the right combo for this race.");
    }

    void Handler_PrivateRaceRequest(CommunicationPacket packet)
    {

        // While busy, further requests are refused with BUSY by CommunicationHandler until a deny,
        // block or cancellation calls NotBusy.
        GameState.Busy();
            
        currentPacket = packet;

        string transmission = string.Empty;
        Debug.Log(packet.Data.Length);
        // Needs at least seven '|'-separated data fields. The text uses them in the order 0, 1, 2,
        // 4, 3, 6 and 5, with field 6 passed through Utility.FriendlyRaceType.
        transmission =  packet.SourcePlayerName + "[FFFFFF] wants to race for " + packet.Data[0] + "!\n";
        transmission = transmission + "They are running " + packet.Data[1] + " on " + packet.Data[2] + ".\n\n Race Details: " + packet.Data[4] + " mile / " + packet.Data[3] + " tree / " + Utility.FriendlyRaceType(packet.Data[6]) + " race / " + packet.Data[5];
        Debug.Log(transmission);

        EventDelegate noCallback = new EventDelegate();
        noCallback.Set(this.GetComponent<CommunicationUIHandler>(), delegate() { PrivateRaceDenied(packet); });

        EventDelegate yesCallback = new EventDelegate();
        yesCallback.Set(this.GetComponent<CommunicationUIHandler>(), delegate() { PrivateRaceAccepted(packet); });

        EventDelegate blockCallback = new EventDelegate();
        blockCallback.Set(this.GetComponent<CommunicationUIHandler>(), delegate() { BlockUser(packet); });

        // The dialog has three buttons: accept, deny, and block through the extra callback.
        UIController.Instance.ShowYesNoBox("Race!", "No Thanks", yesCallback, noCallback, blockCallback, transmission);

        
    }

    void Handler_PrivateRaceReady(CommunicationPacket packet, string pin)
    {
        Debug.Log("Private race is ready! Join with password: " + pin);
        // The pin is stored where JoinRaceByPIN reads it, before the retry loop in Update starts.
        MultiplayerManager.Instance.raceToJoinPIN = pin;
        /* Wait for the new race to appear in the cloud... this process can take a few seconds, so we force the phone to join again automatically until the race appears 
         * or until we timeout. */
        tryJoining = true;
        tryCount = 0;
        joinSuccessful = false;
        

    }

    /// <summary>
    /// These fields are shared by Handler_PrivateRaceReady, Update and JoinPrivate to drive the
    /// join retries.
    /// </summary>
    public bool joinSuccessful;
    public bool tryJoining;
    public int tryCount;

    void JoinPrivate()
    {

        // Each call counts as one attempt whether or not it succeeds, and a failure asks Update to
        // schedule another.
        joinSuccessful = MultiplayerManager.Instance.JoinRaceByPIN();
        tryJoining = !joinSuccessful;
        tryCount++;
    }

    void Handler_PrivateRaceDenied(CommunicationPacket packet)
    {

        if (CommunicationHandler.Instance.debug) Debug.Log("Private race request was denied.");
        UIController.Instance.waitBox.SetActive(false);
        UIController.Instance.PopMessage(packet.SourcePlayerName + " doesn't want to race right now.");
        GameState.NotBusy();

    }

    void Handler_PrivateRaceCancelled(CommunicationPacket packet)
    {
        UIController.Instance.HideYesNoBox();
        UIController.Instance.PopMessage(packet.SourcePlayerName + "[FFFFFF] cancelled the request");
        GameState.NotBusy();
    }

    void Handler_PrivateRaceAccepted(CommunicationPacket packet)
    {
        // The side that sent the request becomes the host and passes the accepting player's id.
        UIController.Instance.hostScreen.HostNow(packet.SourcePlayerId);
    }

    public void WaitForPrivateRaceRequest(string recipientPlayerId)
    {
        EventDelegate cancelCallback = new EventDelegate();
        // The wait box's cancel button tells the other player the request is cancelled and clears
        // the busy state.
        cancelCallback.Set(this.GetComponent<CommunicationUIHandler>(), delegate() { CancelCurrentRaceRequest(recipientPlayerId); });
        UIController.Instance.ShowWaitBox(cancelCallback);
    }

    public void CancelCurrentRaceRequest(string recipientPlayerId)
    {
        UIController.Instance.waitBox.SetActive(false);
        CommunicationHandler.Instance.SendPrivateRaceCancelled(recipientPlayerId);
        GameState.NotBusy();
    }

    void ShowFriendCount()
    {
        // A notice is queued only when the count has changed since the last one, and the method
        // reschedules itself every 5 seconds.
        if (GameState.FriendsOnline.Count != previousFriendCount)
        {
            if (GameState.FriendsOnline.Count == 1)
            {
                AddNotification("You have " + GameState.FriendsOnline.Count.ToString() + " friend online.");
            }
            else if (GameState.FriendsOnline.Count > 1)
            {
                AddNotification("You have " + GameState.FriendsOnline.Count.ToString() + " friends online.");
            }
            else
            {
                AddNotification("No friends are online.");
            }
            previousFriendCount = GameState.FriendsOnline.Count;
        }
        
        Invoke("ShowFriendCount", 5f);
    }

    void PrivateRaceAccepted(CommunicationPacket packet)
    {

        if (CommunicationHandler.Instance.debug) Debug.Log("I accepted the race.");
        // Replies to the sender stored in currentPacket and leaves the busy state set.
        CommunicationHandler.Instance.SendPrivateRaceAccepted(currentPacket.SourcePlayerId);
        UIController.Instance.yesNoBox.SetActive(false);
        UIController.Instance.PopInfo("Waiting for other racer...");
        

    }

    public void BlockUser(CommunicationPacket packet)
    {
        // ProcessMessage checks BlockedUsers for every incoming message. The sender gets DENIED
        // now and a BUSY reply to anything they send later.
        GameState.BlockedUsers.Add(packet.SourcePlayerId);
        CommunicationHandler.Instance.SendPrivateRaceDenied(packet.SourcePlayerId);
        UIController.Instance.yesNoBox.SetActive(false);
        UIController.Instance.PopMessage("User blocked for this game session. They will receive a message that you are busy if they contact you again.");
        GameState.NotBusy();
    }

    public void PrivateRaceDenied(CommunicationPacket packet)
    {

        if (CommunicationHandler.Instance.debug)
        {
            Debug.Log("I denied the race.");
            Debug.Log("Player I denied: " + packet.SourcePlayerId);
            
            
        }


        CommunicationHandler.Instance.SendPrivateRaceDenied(packet.SourcePlayerId);
        UIController.Instance.yesNoBox.SetActive(false);
        GameState.NotBusy();
        
    }

    public static CommunicationUIHandler Instance;
}
