// Stand-in for the Photon Chat cloud: one in-process server with users, their online status, friends
// and private messages. The host plays other chat users through the Remote methods and reads Sent.
using System.Collections.Generic;

namespace ExitGames.Client.Photon.Chat
{
    public static class ChatServer
    {
        public class Message
        {
            public string Sender, Target;
            public object Content;
        }

        class User
        {
            public int Status;
            public ChatClient Client;
            public HashSet<string> Friends = new HashSet<string>();
        }

        static readonly Dictionary<string, User> users = new Dictionary<string, User>();

        // What the game's clients sent, oldest first.
        public static readonly List<Message> Sent = new List<Message>();

        static User Get(string userId)
        {
            User user;
            if (!users.TryGetValue(userId, out user)) users[userId] = user = new User();
            return user;
        }

        internal static void Join(ChatClient client)
        {
            User user = Get(client.userId);
            user.Client = client;
            user.Friends.Clear();
        }

        internal static void Leave(ChatClient client)
        {
            User user = Get(client.userId);
            if (user.Client != client) return;
            user.Client = null;
            SetStatus(client.userId, ChatUserStatus.Offline);
        }

        internal static void SetStatus(string userId, int status)
        {
            Get(userId).Status = status;
            foreach (User user in users.Values)
            {
                if (user.Client != null && user.Friends.Contains(userId)) Notify(user.Client, userId, status);
            }
        }

        internal static void AddFriends(ChatClient client, string[] friends)
        {
            User user = Get(client.userId);
            foreach (string friend in friends)
            {
                int status = Get(friend).Status;
                if (user.Friends.Add(friend) && status != ChatUserStatus.Offline) Notify(client, friend, status);
            }
        }

        static void Notify(ChatClient client, string userId, int status)
        {
            client.Deliver(() => client.listener.OnStatusUpdate(userId, status, false, null));
        }

        internal static void SendPrivate(string sender, string target, object message)
        {
            Sent.Add(new Message { Sender = sender, Target = target, Content = message });
            Post(sender, sender, target, message);
            Post(target, sender, target, message);
        }

        // A private message reaches the target and, as in Photon Chat, comes back to its sender too.
        static void Post(string to, string sender, string target, object message)
        {
            User user;
            if (!users.TryGetValue(to, out user) || user.Client == null) return;
            ChatClient client = user.Client;
            client.Deliver(() => client.listener.OnPrivateMessage(sender, message, sender + ":" + target));
        }

        // Another chat user comes online, changes status or goes offline (ChatUserStatus values).
        public static void RemoteSetStatus(string userId, int status)
        {
            SetStatus(userId, status);
        }

        // Another chat user sends a private message; the game's client gets it on its next Service().
        public static void RemoteSendPrivate(string fromUserId, string toUserId, object message)
        {
            Post(toUserId, fromUserId, toUserId, message);
        }
    }
}
