// Stand-in for the Photon cloud the game's PUN client talks to: one in-process server holding the
// lobby's rooms with their custom properties, players and buffered events; plus RoomInfo/Room,
// PhotonPlayer and ExitGames' Hashtable. Other racers' devices, each known by its player's name and
// each in a room of its own, are played through the Remote methods (the host's `remote` commands);
// Sent and Streams show what the player sent to others.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get { object value; return TryGetValue(key, out value) ? value : null; }
            set { base[key] = value; }
        }
    }
}

public class PhotonPlayer
{
    public int ID = -1;
    public string name = string.Empty;
}

public class RoomInfo
{
    public string name;
    public Hashtable customProperties = new Hashtable();
    public bool open = true;
    public bool visible = true;
    public int playerCount;
    public int maxPlayers;
}

public class Room : RoomInfo
{
    internal string[] lobbyProperties;
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal readonly List<PhotonServer.Buffered> buffer = new List<PhotonServer.Buffered>();
    internal int lastActor;

    internal bool IsFull() { return maxPlayers > 0 && playerCount >= maxPlayers; }
}

public static class PhotonServer
{
    public class Message
    {
        public string Name;
        public object[] Args;

        public override string ToString()
        {
            return Name + string.Concat(Args.Select(a => " " + Convert.ToString(a, CultureInfo.InvariantCulture)));
        }
    }

    // An instantiation (prefab set) or an RPC kept in a room for players who join later.
    internal class Buffered
    {
        public int sender, viewId;
        public string prefab, method;
        public Vector3 position;
        public object[] args;
    }

    static readonly List<Room> rooms = new List<Room>();
    static readonly Dictionary<string, PhotonPlayer> remotes = new Dictionary<string, PhotonPlayer>();
    static int remoteViews;

    // What the player's device sent to the others (RPCs and room operations), oldest first.
    public static readonly List<Message> Sent = new List<Message>();

    // The last values each of the player's views wrote in OnPhotonSerializeView, by view id.
    public static readonly Dictionary<int, object[]> Streams = new Dictionary<int, object[]>();

    // The other device of that player's name: a new name is a new device.
    static PhotonPlayer Remote(string playerName)
    {
        PhotonPlayer device;
        if (!remotes.TryGetValue(playerName, out device)) remotes[playerName] = device = new PhotonPlayer { name = playerName };
        return device;
    }

    // The room the device is in, or null.
    static Room RoomOf(PhotonPlayer device) { return rooms.FirstOrDefault(r => r.players.Contains(device)); }

    // The named device hosts a room, leaving the one it was in; returns its name, or null when the name is taken.
    public static string RemoteCreateRoom(string playerName, Hashtable customProperties, bool visible = true, string roomName = null)
    {
        RemoteLeave(playerName);
        Room created = Create(roomName ?? Guid.NewGuid().ToString(), customProperties,
            customProperties.Keys.Select(k => k.ToString()).ToArray(), 2, visible);
        if (created == null) return null;
        Enter(created, Remote(playerName));
        return created.name;
    }

    // The named device joins a room by name, by default the one the player is in.
    public static bool RemoteJoin(string playerName, string roomName = null)
    {
        Room found = roomName == null ? PhotonNetwork.room : Find(roomName);
        if (found == null || !found.open || found.IsFull()) return false;
        RemoteLeave(playerName);
        PhotonPlayer device = Remote(playerName);
        Enter(found, device);
        if (PhotonNetwork.room == found) PhotonNetwork.Later(() => Notify(found, "OnPhotonPlayerConnected", device));
        return true;
    }

    public static void RemoteLeave(string playerName)
    {
        PhotonPlayer device = Remote(playerName);
        Room left = RoomOf(device);
        if (left == null) return;
        int id = device.ID;
        Leave(left, device);
        if (PhotonNetwork.room != left) return;
        PhotonNetwork.Later(() =>
        {
            foreach (PhotonView view in PhotonNetwork.views.Values.Where(v => v != null && v.ownerId == id).ToArray())
            {
                PhotonNetwork.views.Remove(view.viewID);
                UnityEngine.Object.Destroy(view.gameObject);
            }
            Notify(left, "OnPhotonPlayerDisconnected", device);
        });
    }

    // The named device instantiates a prefab from Resources; returns the view id of its copy here.
    public static int RemoteInstantiate(string playerName, string prefabName, Vector3 position)
    {
        PhotonPlayer device = Remote(playerName);
        Room inside = RoomOf(device);
        if (inside == null) return 0;
        int id = device.ID * 1000 + ++remoteViews, owner = device.ID;
        inside.buffer.Add(new Buffered { sender = owner, prefab = prefabName, position = position, viewId = id });
        if (PhotonNetwork.room == inside) PhotonNetwork.Later(() =>
        {
            if (PhotonNetwork.room == inside) PhotonNetwork.Spawn(prefabName, position, Quaternion.identity, id, owner);
        });
        return id;
    }

    // What another device's view wrote in OnPhotonSerializeView; read by its copy here.
    public static void RemoteStream(int viewId, params object[] values)
    {
        PhotonNetwork.Later(() =>
        {
            PhotonView view;
            if (PhotonNetwork.views.TryGetValue(viewId, out view) && view != null && view.ownerId != PhotonNetwork.player.ID)
            {
                PhotonNetwork.Serialize(view, new PhotonStream(false, values));
            }
        });
    }

    // An RPC from the named device to the view here that has a [PunRPC] method of that name.
    public static void RemoteRpc(string playerName, PhotonTargets target, string method, params object[] args)
    {
        PhotonPlayer device = Remote(playerName);
        Room inside = RoomOf(device);
        if (inside == null) return;
        // Only OthersBuffered is stored for players who join later here; PUN caches AllBuffered
        // and AllBufferedViaServer RPCs as well.
        if (target == PhotonTargets.OthersBuffered)
        {
            inside.buffer.Add(new Buffered { sender = device.ID, method = method, args = args });
        }
        if (PhotonNetwork.room == inside) PhotonNetwork.Later(() =>
        {
            if (PhotonNetwork.room == inside) PhotonNetwork.DeliverRpc(method, args);
        });
    }

    internal static void Record(string name, params object[] args)
    {
        Sent.Add(new Message { Name = name, Args = args });
    }

    internal static Room Find(string name)
    {
        return rooms.FirstOrDefault(r => r.name == name);
    }

    internal static Room Create(string name, Hashtable properties, string[] lobbyProperties, int maxPlayers, bool visible)
    {
        if (Find(name) != null) return null;
        Room created = new Room { name = name, maxPlayers = maxPlayers, visible = visible, lobbyProperties = lobbyProperties };
        if (properties != null)
        {
            foreach (KeyValuePair<object, object> pair in properties) created.customProperties[pair.Key] = pair.Value;
        }
        rooms.Add(created);
        return created;
    }

    internal static void Enter(Room room, PhotonPlayer player)
    {
        player.ID = ++room.lastActor;
        room.players.Add(player);
        room.playerCount = room.players.Count;
    }

    internal static void Leave(Room room, PhotonPlayer player)
    {
        room.players.Remove(player);
        room.playerCount = room.players.Count;
        room.buffer.RemoveAll(b => b.sender == player.ID);
        if (room.playerCount == 0) rooms.Remove(room);
    }

    // The lobby's list: the visible rooms with only their lobby properties.
    internal static RoomInfo[] ListRooms()
    {
        return rooms.Where(r => r.visible).Select(r =>
        {
            RoomInfo info = new RoomInfo { name = r.name, open = r.open, visible = true, playerCount = r.playerCount, maxPlayers = r.maxPlayers };
            foreach (string key in r.lobbyProperties ?? new string[0])
            {
                if (r.customProperties.ContainsKey(key)) info.customProperties[key] = r.customProperties[key];
            }
            return info;
        }).ToArray();
    }

    static void Notify(Room room, string callback, PhotonPlayer device)
    {
        if (PhotonNetwork.room == room) PhotonNetwork.Call(callback, device);
    }
}
