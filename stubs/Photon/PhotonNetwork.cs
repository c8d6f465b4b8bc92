// Stand-in for PUN's PhotonNetwork: one in-process peer on an in-process server.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>Connecting, joining and leaving complete a frame later, driven by a hidden DontDestroyOnLoad "PhotonMono"
/// object; the callbacks go to every running behaviour.</summary>
public static class PhotonNetwork
{
    public const int MAX_VIEW_IDS = 1000;

    static PeerState state = PeerState.PeerCreated;
    static Room currentRoom;
    static PhotonPlayer localPlayer = new PhotonPlayer(-1, "");
    static readonly List<Room> rooms = new List<Room>();
    static readonly List<KeyValuePair<int, Action>> pending = new List<KeyValuePair<int, Action>>();
    static readonly List<GameObject> instantiated = new List<GameObject>();
    static int lastViewNumber;
    static PhotonDriver driver;
    internal static int ping = 50;

    /// <summary>
    /// Nothing in this stub reads this flag, and LoadLevel only loads the scene locally. In PUN,
    /// when a master client calls LoadLevel with the flag set, the other clients in the room load
    /// the same scene.
    /// </summary>
    public static bool automaticallySyncScene;

    internal static void HostReset()
    {
        state = PeerState.PeerCreated;
        currentRoom = null;
        localPlayer = new PhotonPlayer(-1, "");
        rooms.Clear(); pending.Clear(); instantiated.Clear();
        lastViewNumber = 0;
        driver = null;
        ping = 50;
        automaticallySyncScene = false;
    }

    // ---- state ----
    public static PeerState connectionStateDetailed { get { return state; } }
    public static ConnectionState connectionState
    {
        get
        {
            switch (state)
            {
                case PeerState.PeerCreated:
                case PeerState.Disconnected: return ConnectionState.Disconnected;
                case PeerState.ConnectingToMasterserver: return ConnectionState.Connecting;
                case PeerState.Disconnecting: return ConnectionState.Disconnecting;
                default: return ConnectionState.Connected;
            }
        }
    }
    public static bool connected { get { return connectionState == ConnectionState.Connected; } }
    /// <summary>Connected and not between two servers (not connecting, joining or leaving).</summary>
    public static bool connectedAndReady { get { return connected && state != PeerState.Joining && state != PeerState.Leaving; } }
    public static bool inRoom { get { return state == PeerState.Joined; } }
    public static Room room { get { return inRoom ? currentRoom : null; } }
    public static PhotonPlayer player { get { return localPlayer; } }
    public static string playerName { get { return localPlayer.name; } set { localPlayer.name = value; } }
    public static bool isMasterClient { get { return inRoom && currentRoom.masterClientId == localPlayer.ID; } }
    public static bool isNonMasterClientInRoom { get { return inRoom && !isMasterClient; } }
    public static PhotonPlayer[] playerList { get { return inRoom ? currentRoom.players.ToArray() : new PhotonPlayer[0]; } }
    /// <summary>
    /// This stub gives a fixed value, 50 unless changed inside the stub, whereas PUN reports the
    /// measured round-trip time to the server.
    /// </summary>
    public static int GetPing() { return ping; }

    internal static PhotonPlayer FindPlayer(int id) { return inRoom ? currentRoom.players.FirstOrDefault(p => p.ID == id) : null; }

    // ---- the frame driver ----
    internal sealed class PhotonDriver : UnityEngine.MonoBehaviour
    {
        void Update() { RunPending(); }
    }

    static void Later(Action action)
    {
        if (driver == null)
        {
            GameObject go = new GameObject("PhotonMono");
            go.hideFlags = HideFlags.HideInHierarchy;
            UnityEngine.Object.DontDestroyOnLoad(go);
            driver = go.AddComponent<PhotonDriver>();
        }
        pending.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
    }

    /// <summary>Runs what was queued in an earlier frame, in order.</summary>
    static void RunPending()
    {
        foreach (KeyValuePair<int, Action> item in pending.ToArray())
        {
            if (item.Key >= Time.frameCount) continue;
            pending.Remove(item);
            try { item.Value(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    static void Send(string callback) { Engine.Broadcast(callback); }
    static void Send(string callback, object arg) { Engine.Broadcast(callback, arg, true); }

    // ---- connecting ----
    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (state != PeerState.PeerCreated && state != PeerState.Disconnected)
        {
            Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'. Current state: " + state);
            return false;
        }
        // No server is contacted and gameVersion is ignored here, whereas PUN uses the game
        // version to keep clients of different versions apart. The stub also always goes on into
        // the lobby and never sends OnConnectedToMaster, which PUN does only when autoJoinLobby is
        // set.
        state = PeerState.ConnectingToMasterserver;
        Later(() =>
        {
            if (state != PeerState.ConnectingToMasterserver) return;
            Send("OnConnectedToPhoton");
            EnterLobby();
        });
        return true;
    }

    static void EnterLobby()
    {
        state = PeerState.JoinedLobby;
        Send("OnJoinedLobby");
        Send("OnReceivedRoomListUpdate");
    }

    // ---- rooms ----
    /// <summary>The visible rooms of the lobby, once connected.</summary>
    public static RoomInfo[] GetRoomList()
    {
        if (!connected) return new RoomInfo[0];
        return rooms.Where(r => r.visibleField).Cast<RoomInfo>().ToArray();
    }

    internal static Room FindRoom(string name) { return rooms.FirstOrDefault(r => r.nameField == name); }

    internal static Room AddRoom(string name, int playerCount, int maxPlayers, bool open, bool visible)
    {
        Room r = new Room { nameField = name, playerCountField = playerCount, maxPlayersField = maxPlayers, openField = open, visibleField = visible, nextActorId = playerCount + 1 };
        rooms.Add(r);
        return r;
    }

    internal static void RemoveRoom(Room r)
    {
        rooms.Remove(r);
        r.removedFromList = true;
    }

    static bool ReadyForOperation(string operation)
    {
        if (state == PeerState.JoinedLobby || state == PeerState.ConnectedToMaster) return true;
        Debug.LogError(operation + " failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster.");
        return false;
    }

    public static bool JoinRoom(string roomName)
    {
        if (!ReadyForOperation("JoinRoom")) return false;
        if (string.IsNullOrEmpty(roomName))
        {
            Debug.LogError("JoinRoom failed. A roomname is required. If you don't know one, how will you join?");
            return false;
        }
        state = PeerState.Joining;
        Later(() =>
        {
            if (state != PeerState.Joining) return;
            Room r = FindRoom(roomName);
            if (r == null) JoinFailed("OnPhotonJoinRoomFailed", 32758, "Game does not exist");
            else TryJoin(r, "OnPhotonJoinRoomFailed");
        });
        return true;
    }

    public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!ReadyForOperation("JoinOrCreateRoom")) return false;
        if (string.IsNullOrEmpty(roomName))
        {
            Debug.LogError("JoinOrCreateRoom failed. A roomname is required. If you don't know one, how will you join?");
            return false;
        }
        state = PeerState.Joining;
        Later(() =>
        {
            if (state != PeerState.Joining) return;
            Room r = FindRoom(roomName);
            if (r == null) Create(roomName, roomOptions);
            else TryJoin(r, "OnPhotonJoinRoomFailed");
        });
        return true;
    }

    static void Create(string roomName, RoomOptions options)
    {
        RoomOptions o = options ?? new RoomOptions();
        Room r = AddRoom(roomName, 0, o.maxPlayers, o.isOpen, true);
        Enter(r);
        Send("OnCreatedRoom");
        Send("OnJoinedRoom");
    }

    static void TryJoin(Room r, string failCallback)
    {
        if (!r.openField) { JoinFailed(failCallback, 32764, "Game closed"); return; }
        if (r.IsFull) { JoinFailed(failCallback, 32765, "Game full"); return; }
        Enter(r);
        Send("OnJoinedRoom");
    }

    /// <summary>The peer joins as master client; the players a room lists are counted, not simulated.</summary>
    static void Enter(Room r)
    {
        currentRoom = r;
        localPlayer.actorId = r.nextActorId++;
        r.playerCountField++;
        r.masterClientId = localPlayer.actorId;
        r.players.Clear();
        r.players.Add(localPlayer);
        state = PeerState.Joined;
    }

    /// <summary>Another player joins the room this peer is in: the event reaches the peer a frame later.</summary>
    internal static void AddPlayer(string name)
    {
        Later(() =>
        {
            PhotonPlayer p = new PhotonPlayer(currentRoom.nextActorId++, name);
            currentRoom.players.Add(p);
            currentRoom.playerCountField++;
            Send("OnPhotonPlayerConnected", p);
        });
    }

    /// <summary>That player leaves the room: taken off the players, then the event goes out, a frame later.</summary>
    internal static void RemovePlayer(string name)
    {
        Later(() =>
        {
            PhotonPlayer p = currentRoom.players.First(x => x.name == name);
            currentRoom.players.Remove(p);
            currentRoom.playerCountField--;
            Send("OnPhotonPlayerDisconnected", p);
        });
    }

    static void JoinFailed(string callback, short code, string message)
    {
        state = PeerState.JoinedLobby;
        Send(callback, new object[] { code, message });
    }

    public static bool LeaveRoom()
    {
        if (state != PeerState.Joined)
        {
            Debug.LogWarning("PhotonNetwork.room is null. You don't have to call LeaveRoom() when you're not in one. State: " + state);
            return false;
        }
        state = PeerState.Leaving;
        Later(() =>
        {
            if (state != PeerState.Leaving) return;
            LeftRoomCleanup();
            Send("OnLeftRoom");
            EnterLobby();
        });
        return true;
    }

    /// <summary>Leaves the room's list of players (an empty room closes) and removes what PhotonNetwork instantiated.</summary>
    static void LeftRoomCleanup()
    {
        Room r = currentRoom;
        currentRoom = null;
        r.players.Clear();
        r.playerCountField = Math.Max(0, r.playerCountField - 1);
        if (r.playerCountField == 0) RemoveRoom(r);
        localPlayer.actorId = -1;
        foreach (GameObject go in instantiated) if (go != null) UnityEngine.Object.Destroy(go);
        instantiated.Clear();
    }

    // ---- scenes ----
    public static void LoadLevel(string levelName) { SceneManager.LoadScene(levelName); }

    // ---- networked objects ----
    /// <summary>Clones the registered prefab; its PhotonViews get new view ids owned by this player.</summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
    {
        // This stub ignores the group argument and looks the prefab up with Host.FindPrefab. PUN
        // loads the prefab from Resources and uses group as the interest group the instantiation
        // is sent in.
        if (!inRoom)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room. Current connectionStateDetailed: " + state);
            return null;
        }
        GameObject prefab = Host.FindPrefab(prefabName);
        if (prefab == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder (and not in a subfolder)");
            return null;
        }
        if (prefab.GetComponent<PhotonView>() == null)
        {
            Debug.LogError("Failed to Instantiate prefab:" + prefabName + ". Prefab must have a PhotonView component.");
            return null;
        }
        PhotonView[] views = prefab.GetComponentsInChildren<PhotonView>(true);
        int[] ids = new int[views.Length];
        for (int i = 0; i < ids.Length; i++) ids[i] = AllocateViewID();

        // The ids are set on the prefab while it is cloned, so the clone's Awake already sees them.
        var saved = views.Select(v => new { v.viewIdField, v.ownerId, v.instantiationId }).ToArray();
        GameObject clone;
        try
        {
            for (int i = 0; i < views.Length; i++)
            {
                views[i].viewIdField = ids[i];
                views[i].ownerId = localPlayer.ID;
                views[i].instantiationId = ids[0];
            }
            clone = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
        }
        finally
        {
            for (int i = 0; i < views.Length; i++)
            {
                views[i].viewIdField = saved[i].viewIdField;
                views[i].ownerId = saved[i].ownerId;
                views[i].instantiationId = saved[i].instantiationId;
            }
        }
        foreach (PhotonView v in clone.GetComponentsInChildren<PhotonView>(true)) PhotonView.Register(v);
        instantiated.Add(clone);
        return clone;
    }

    static int AllocateViewID()
    {
        int owner = localPlayer.ID;
        for (int n = 1; n < MAX_VIEW_IDS; n++)
        {
            lastViewNumber = lastViewNumber % (MAX_VIEW_IDS - 1) + 1;
            int id = owner * MAX_VIEW_IDS + lastViewNumber;
            if (PhotonView.Find(id) == null) return id;
        }
        throw new Exception("AllocateViewID() failed. User " + owner + " is out of view IDs. It seems all available are in use.");
    }

    public static void Destroy(GameObject targetGo) { RemoveInstantiatedGO(targetGo, !inRoom); }

    static void RemoveInstantiatedGO(GameObject go, bool localOnly)
    {
        if (go == null) { Debug.LogError("Failed to 'network-remove' GameObject because it's null."); return; }
        PhotonView[] views = go.GetComponentsInChildren<PhotonView>(true);
        if (views.Length == 0) { Debug.LogError("Failed to 'network-remove' GameObject because has no PhotonView components: " + go); return; }
        PhotonView first = views[0];
        if (!localOnly)
        {
            if (!first.isMine) { Debug.LogError("Failed to 'network-remove' GameObject. Client is neither owner nor masterClient taking over for owner who left: " + first); return; }
            if (first.instantiationId < 1) { Debug.LogError("Failed to 'network-remove' GameObject because it is missing a valid InstantiationId on view: " + first + ". Not Destroying GameObject or PhotonViews!"); return; }
        }
        foreach (PhotonView v in views) PhotonView.Unregister(v);
        instantiated.Remove(go);
        UnityEngine.Object.Destroy(go);
    }

    // ---- RPCs ----
    internal static void RPC(PhotonView view, string methodName, PhotonTargets target, object[] parameters)
    {
        if (!CanSend()) return;
        object[] args = parameters ?? new object[0];
        if (view.viewID < 1) Debug.LogError("Illegal view ID:" + view.viewID + " method: " + methodName + " GO:" + view.gameObject.name);
        // Nothing is kept for players who join later here, unlike PUN, whose server buffers
        // AllBuffered and AllBufferedViaServer calls and replays them to newcomers.
        switch (target)
        {
            case PhotonTargets.All:
            case PhotonTargets.AllBuffered:
                PhotonView.ExecuteRpc(view, methodName, args);
                break;
            case PhotonTargets.MasterClient:
                if (isMasterClient) PhotonView.ExecuteRpc(view, methodName, args);
                break;
            case PhotonTargets.AllViaServer:
            case PhotonTargets.AllBufferedViaServer:
                // The server sends it back to every client in the room, this one included.
                int viewId = view.viewID;
                Later(() => ReceiveRpc(viewId, methodName, args));
                break;
            // Others and OthersBuffered: no other peer runs here.
        }
    }

    static bool CanSend()
    {
        if (!connected) { Debug.LogError("Cannot send messages when not connected. Either connect to Photon OR use offline mode!"); return false; }
        if (!inRoom) { Debug.LogWarning("Cannot send RPCs in Lobby! RPC dropped."); return false; }
        return true;
    }

    static void ReceiveRpc(int viewId, string methodName, object[] args)
    {
        if (!inRoom) return;
        PhotonView view = PhotonView.Find(viewId);
        if (view == null)
        {
            Debug.LogWarning("Received RPC \"" + methodName + "\" for viewID " + viewId + " but this PhotonView does not exist! View was/is ours. Owner called. By: " + localPlayer.ID);
            return;
        }
        PhotonView.ExecuteRpc(view, methodName, args);
    }
}
