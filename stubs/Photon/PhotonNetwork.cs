// Stand-in for the PUN client (PhotonNetwork): it talks to the in-process PhotonServer. Answers come
// on a later frame (Engine.BeforeUpdate) and reach the game by calling its callbacks by name on every
// active MonoBehaviour, as PUN does; observed views are serialized ten times a second.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;
using UnityEngine;

public enum ConnectionState { Disconnected, Connecting, Connected }

/// <summary>
/// No causes are defined here, so no DisconnectCause value can be named, while PUN's enum lists the
/// causes of a disconnect.
/// </summary>
public enum DisconnectCause { }

public class RoomOptions
{
    public Hashtable customRoomProperties;
    public string[] customRoomPropertiesForLobby;
    public int maxPlayers;
}

public static class PhotonNetwork
{
    public static bool autoJoinLobby = true;
    internal static readonly PhotonPlayer player = new PhotonPlayer();
    internal static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
    static List<Action> pending = new List<Action>();
    static RoomInfo[] roomList = new RoomInfo[0];
    static int lastViewId;

    static PhotonNetwork() { Engine.BeforeUpdate += Tick; }

    public static ConnectionState connectionState { get; private set; }
    public static bool connected { get { return connectionState == ConnectionState.Connected; } }
    public static bool insideLobby { get; private set; }
    public static Room room { get; private set; }
    public static bool inRoom { get { return room != null; } }
    public static string playerName { get { return player.name; } set { player.name = value; } }

    public static PhotonPlayer[] otherPlayers
    {
        get { return room == null ? new PhotonPlayer[0] : room.players.Where(p => p != player).ToArray(); }
    }

    public static RoomInfo[] GetRoomList() { return roomList; }

    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (connectionState != ConnectionState.Disconnected) return false;
        connectionState = ConnectionState.Connecting;
        Later(() =>
        {
            connectionState = ConnectionState.Connected;
            Call("OnConnectedToPhoton");
            BackOnMaster();
        });
        return true;
    }

    public static bool JoinLobby()
    {
        if (!connected) return false;
        Later(() =>
        {
            if (connected && !insideLobby && room == null) EnterLobby();
        });
        return true;
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, object typedLobby)
    {
        if (!connected) return false;
        roomOptions = roomOptions ?? new RoomOptions();
        Later(() =>
        {
            Room created = PhotonServer.Create(roomName ?? Guid.NewGuid().ToString(), roomOptions.customRoomProperties,
                roomOptions.customRoomPropertiesForLobby, roomOptions.maxPlayers, true);
            if (created == null)
            {
                Call("OnPhotonCreateRoomFailed", new object[] { new object[] { (short)32766, "A room named " + roomName + " already exists" } });
                return;
            }
            Enter(created);
            PhotonServer.Record("CreateRoom", created.name);
            Call("OnCreatedRoom");
            Call("OnJoinedRoom");
        });
        return true;
    }

    public static bool JoinRoom(string roomName)
    {
        if (!connected) return false;
        Later(() =>
        {
            Room found = PhotonServer.Find(roomName);
            string refusal = found == null ? "does not exist" : !found.open ? "is closed" : found.IsFull() ? "is full" : null;
            if (refusal != null)
            {
                Call("OnPhotonJoinRoomFailed", new object[] { new object[] { (short)(found == null ? 32758 : 32765), "Room " + roomName + " " + refusal } });
                return;
            }
            Enter(found);
            PhotonServer.Record("JoinRoom", found.name);
            PhotonServer.Buffered[] cached = found.buffer.Where(b => b.sender != player.ID).ToArray();
            Call("OnJoinedRoom");
            Later(() =>
            {
                if (room != found) return;
                foreach (PhotonServer.Buffered b in cached)
                {
                    if (b.prefab != null) Spawn(b.prefab, b.position, Quaternion.identity, b.viewId, b.sender);
                    else DeliverRpc(b.method, b.args);
                }
            });
        });
        return true;
    }

    public static bool LeaveRoom()
    {
        if (room == null) return false;
        Room left = room;
        room = null;
        PhotonServer.Leave(left, player);
        PhotonServer.Record("LeaveRoom", left.name);
        Later(() =>
        {
            foreach (PhotonView view in views.Values.ToArray())
            {
                if (view != null) UnityEngine.Object.Destroy(view.gameObject);
            }
            views.Clear();
            Call("OnLeftRoom");
            if (connected) BackOnMaster();
        });
        return true;
    }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
    {
        if (room == null)
        {
            Debug.LogError("PhotonNetwork.Instantiate of " + prefabName + " outside a room");
            return null;
        }
        int id = player.ID * 1000 + ++lastViewId;
        room.buffer.Add(new PhotonServer.Buffered { sender = player.ID, prefab = prefabName, position = position, viewId = id });
        PhotonServer.Record("Instantiate", prefabName, id);
        return Spawn(prefabName, position, rotation, id, player.ID);
    }

    public static void Destroy(PhotonView targetView)
    {
        views.Remove(targetView.viewID);
        if (room != null && targetView.viewID != 0 && targetView.ownerId == player.ID)
        {
            room.buffer.RemoveAll(b => b.viewId == targetView.viewID);
            PhotonServer.Record("Destroy", targetView.viewID);
        }
        // The object is destroyed locally whoever owns it; PUN refuses, with an error, to
        // network-destroy a view that is neither this client's nor taken over as master client.
        UnityEngine.Object.Destroy(targetView.gameObject);
    }

    internal static void SendRpc(PhotonView view, string methodName, PhotonTargets target, object[] parameters)
    {
        if (room == null) return;
        if (target == PhotonTargets.OthersBuffered)
        {
            room.buffer.Add(new PhotonServer.Buffered { sender = player.ID, viewId = view.viewID, method = methodName, args = parameters });
        }
        PhotonServer.Record(methodName, parameters);
    }

    // An RPC from the other device reaches the view that has a [PunRPC] method of that name.
    internal static void DeliverRpc(string methodName, object[] args)
    {
        // Unlike PUN, which routes an RPC to the view with the sender's view id, this ignores any
        // id and runs the first view that has a [PunRPC] method of that name. Instantiated views
        // are tried before scene views, so with two matching views only one runs.
        foreach (PhotonView view in views.Values.Concat(UnityEngine.Object.FindObjectsOfType<PhotonView>()).ToArray())
        {
            if (view != null && InvokeRpc(view, methodName, args)) return;
        }
        Debug.LogError("No PhotonView has a [PunRPC] method " + methodName);
    }

    static bool InvokeRpc(PhotonView view, string methodName, object[] args)
    {
        foreach (UnityEngine.MonoBehaviour b in view.GetComponents<UnityEngine.MonoBehaviour>())
        {
            if (CallMethod(b, methodName, true, args)) return true;
        }
        return false;
    }

    internal static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, int viewId, int ownerId)
    {
        GameObject made = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(prefabName), position, rotation);
        PhotonView view = made.GetComponent<PhotonView>();
        view.viewID = viewId;
        view.ownerId = ownerId;
        views[viewId] = view;
        return made;
    }

    internal static void Serialize(PhotonView view, PhotonStream stream)
    {
        foreach (UnityEngine.MonoBehaviour b in view.GetComponents<UnityEngine.MonoBehaviour>())
        {
            CallMethod(b, "OnPhotonSerializeView", false, new object[] { stream, new PhotonMessageInfo() });
        }
    }

    internal static void Later(Action action) { pending.Add(action); }

    static void Enter(Room joined)
    {
        insideLobby = false;
        room = joined;
        PhotonServer.Enter(joined, player);
    }

    static void BackOnMaster()
    {
        if (autoJoinLobby) EnterLobby();
        else Call("OnConnectedToMaster");
    }

    static void EnterLobby()
    {
        insideLobby = true;
        roomList = PhotonServer.ListRooms();
        Call("OnJoinedLobby");
        Call("OnReceivedRoomListUpdate");
    }

    static void Tick()
    {
        List<Action> now = pending;
        pending = new List<Action>();
        foreach (Action action in now) action();

        if (insideLobby) roomList = PhotonServer.ListRooms();
        // Serialization runs on every sixth frame, which is ten times a second only at 60 frames
        // per second; PUN times it by sendRateOnSerialize instead. Each pass overwrites the view's
        // previous entry in PhotonServer.Streams.
        if (room == null || Time.frameCount % 6 != 0) return;
        foreach (PhotonView view in views.Values.ToArray())
        {
            if (view == null || view.ownerId != player.ID || !view.gameObject.activeInHierarchy) continue;
            PhotonStream stream = new PhotonStream(true, null);
            Serialize(view, stream);
            PhotonServer.Streams[view.viewID] = stream.ToArray();
        }
    }

    // The game's callback on every active script, with the arguments when it takes them, else without.
    internal static void Call(string name, params object[] args)
    {
        foreach (UnityEngine.MonoBehaviour b in UnityEngine.Object.FindObjectsOfType<UnityEngine.MonoBehaviour>())
        {
            CallMethod(b, name, false, args);
        }
    }

    static bool CallMethod(UnityEngine.MonoBehaviour target, string name, bool rpc, object[] args)
    {
        for (Type t = target.GetType(); t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (m.Name != name || (rpc && m.GetCustomAttribute<PunRPC>() == null)) continue;
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length != args.Length && (rpc || ps.Length != 0)) continue;
                try
                {
                    m.Invoke(target, ps.Select((p, i) => ArgAs(args[i], p.ParameterType)).ToArray());
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
                return true;
            }
        }
        return false;
    }

    static object ArgAs(object value, Type type)
    {
        // Unlike PUN, which calls an RPC only when the argument types match its parameters, this
        // converts them: an enum is parsed from the value's text, anything else goes through
        // Convert.ChangeType in the invariant culture.
        if (value == null || type.IsInstanceOfType(value)) return value;
        if (type.IsEnum) return Enum.Parse(type, value.ToString());
        return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }
}
