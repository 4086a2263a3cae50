// Stand-in for the Photon Chat client (ExitGames.Client.Photon.Chat). It talks to the in-process
// ChatServer; results and incoming messages reach the listener only when the game calls Service().
using System;
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public enum DebugLevel { ERROR }
}

namespace ExitGames.Client.Photon.Chat
{
    public enum ChatState { Uninitialized, ConnectingToFrontEnd, ConnectedToFrontEnd, Disconnected }

    public static class ChatUserStatus
    {
        /// <summary>
        /// Only three of Photon Chat's status values are defined here; the real class also has
        /// Invisible, Away, DND and LFG.
        /// </summary>
        public const int Offline = 0;
        public const int Online = 2;
        public const int Playing = 6;
    }

    public class AuthenticationValues
    {
        public string UserId;

        public AuthenticationValues(string userId) { UserId = userId; }
    }

    public interface IChatClientListener
    {
        void DebugReturn(DebugLevel level, string message);
        void OnDisconnected();
        void OnConnected();
        void OnChatStateChange(ChatState state);
        void OnGetMessages(string channelName, string[] senders, object[] messages);
        void OnPrivateMessage(string sender, object message, string channelName);
        void OnSubscribed(string[] channels, bool[] results);
        void OnUnsubscribed(string[] channels);
        void OnStatusUpdate(string user, int status, bool gotMessage, object message);
    }

    public class ChatClient
    {
        internal readonly IChatClientListener listener;
        internal string userId;
        readonly Queue<Action> pending = new Queue<Action>();

        public ChatState State { get; private set; }

        public ChatClient(IChatClientListener listener) { this.listener = listener; }

        internal void Deliver(Action callback) { pending.Enqueue(callback); }

        public void Service()
        {
            for (int n = pending.Count; n > 0; n--) pending.Dequeue()();
        }

        /// <summary>
        /// appId and appVersion are ignored and any user id is accepted, while Photon Chat sends
        /// them to its servers to authenticate.
        /// </summary>
        public bool Connect(string appId, string appVersion, AuthenticationValues authValues)
        {
            userId = authValues.UserId;
            State = ChatState.ConnectingToFrontEnd;
            Deliver(() =>
            {
                listener.OnChatStateChange(ChatState.ConnectingToFrontEnd);
                if (State != ChatState.ConnectingToFrontEnd) return;
                ChatServer.Join(this);
                State = ChatState.ConnectedToFrontEnd;
                listener.OnChatStateChange(State);
                listener.OnConnected();
            });
            return true;
        }

        public void Disconnect()
        {
            if (State == ChatState.ConnectedToFrontEnd) ChatServer.Leave(this);
            State = ChatState.Disconnected;
            Deliver(() =>
            {
                listener.OnChatStateChange(ChatState.Disconnected);
                listener.OnDisconnected();
            });
        }

        bool Ready(string operation)
        {
            if (State == ChatState.ConnectedToFrontEnd) return true;
            listener.DebugReturn(DebugLevel.ERROR, operation + " needs a chat connection; state: " + State);
            return false;
        }

        public bool Subscribe(string[] channels)
        {
            if (!Ready("Subscribe")) return false;
            // Every channel is reported as subscribed; in Photon Chat each result comes from the
            // server and can be false.
            Deliver(() => listener.OnSubscribed(channels, Array.ConvertAll(channels, c => true)));
            return true;
        }

        public bool Unsubscribe(string[] channels)
        {
            if (!Ready("Unsubscribe")) return false;
            Deliver(() => listener.OnUnsubscribed(channels));
            return true;
        }

        public bool SetOnlineStatus(int status)
        {
            if (!Ready("SetOnlineStatus")) return false;
            ChatServer.SetStatus(userId, status);
            return true;
        }

        public bool AddFriends(string[] friends)
        {
            if (!Ready("AddFriends")) return false;
            ChatServer.AddFriends(this, friends);
            return true;
        }

        public bool SendPrivateMessage(string target, object message)
        {
            if (!Ready("SendPrivateMessage")) return false;
            ChatServer.SendPrivate(userId, target, message);
            return true;
        }
    }
}
