// Stand-in for Photon Unity Networking's (PUN) data types: PhotonTargets, PeerState, ConnectionState, TypedLobby, RoomOptions, RoomInfo, Room, PhotonPlayer, PunRPC.
using System;
using System.Collections.Generic;

/// <summary>Marks a method that RPC may call by name.</summary>
[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

/// <summary>The detailed client state (connectionStateDetailed).</summary>
public enum PeerState
{
    PeerCreated, ConnectingToMasterserver, ConnectedToMaster, JoinedLobby, Joining, Joined, Leaving, Disconnecting, Disconnected
}

public enum ConnectionState { Disconnected, Connecting, Connected, Disconnecting, InitializingApplication }

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}

public class RoomOptions
{
    public bool isOpen = true;
    /// <summary>0 means no limit.</summary>
    public byte maxPlayers;
}

/// <summary>A room as the lobby lists it.</summary>
public class RoomInfo
{
    internal string nameField;
    internal int playerCountField;
    internal int maxPlayersField;
    internal bool openField = true, visibleField = true;
    internal int nextActorId = 1;

    /// <summary>Set when the room left the list after this entry was handed out.</summary>
    public bool removedFromList;
    public string name { get { return nameField; } }
    public int playerCount { get { return playerCountField; } }
    public int maxPlayers { get { return maxPlayersField; } }

    internal bool IsFull { get { return maxPlayersField > 0 && playerCountField >= maxPlayersField; } }

    public override string ToString()
    {
        return string.Format("Room: '{0}' {1},{2} {4}/{3} players.", nameField, visibleField ? "visible" : "hidden", openField ? "open" : "closed", maxPlayersField, playerCountField);
    }
}

/// <summary>The room this client is in (PhotonNetwork.room).</summary>
public class Room : RoomInfo
{
    internal int masterClientId;
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
}

public class PhotonPlayer
{
    internal int actorId;
    string nameField;

    internal PhotonPlayer(int actorId, string name)
    {
        this.actorId = actorId;
        nameField = name;
    }

    public int ID { get { return actorId; } }

    public string name
    {
        get { return nameField; }
        set { nameField = value; }
    }

    public override string ToString()
    {
        return string.IsNullOrEmpty(nameField) ? "#" + actorId.ToString("00") : "'" + nameField + "'";
    }
}
