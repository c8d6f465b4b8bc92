// Stand-in for the Photon server's other peers, as the host or a test sets them (not part of PUN's API): their rooms,
// and other players joining and leaving the room this peer is in.
namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>Lists a room another peer made (playerCount players in it; maxPlayers 0 means no limit).</summary>
        public static RoomInfo AddRoom(string name, int playerCount, int maxPlayers, bool open = true, bool visible = true)
        {
            RoomInfo existing = PhotonNetwork.FindRoom(name);
            if (existing != null) return existing;
            return PhotonNetwork.AddRoom(name, playerCount, maxPlayers, open, visible);
        }

        /// <summary>Takes a room off the list, as when its players have all left; handed-out entries read removedFromList.</summary>
        public static void RemoveRoom(string name)
        {
            Room r = PhotonNetwork.FindRoom(name);
            if (r != null && r != PhotonNetwork.room) PhotonNetwork.RemoveRoom(r);
        }

        /// <summary>Another player with this name joins the room this peer is in (OnPhotonPlayerConnected, playerList).</summary>
        public static void AddPlayer(string name) { PhotonNetwork.AddPlayer(name); }

        /// <summary>That player leaves the room this peer is in (OnPhotonPlayerDisconnected, playerList).</summary>
        public static void RemovePlayer(string name) { PhotonNetwork.RemovePlayer(name); }

        /// <summary>The round-trip time PhotonNetwork.GetPing reports, in milliseconds (default 50).</summary>
        public static void SetPing(int milliseconds) { PhotonNetwork.ping = milliseconds; }
    }
}
