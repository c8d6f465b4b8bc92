/*
 * Runs the Photon lobby side of the game and stays alive across scene loads. Awake registers the
 * instance in Virtual.NetworkManager, connects, and starts AutoRefresh, which every 1.5 seconds
 * reconnects and rebuilds the room list while not in a network. UI setters fill advancedSettings,
 * and StartServer validates them before joining or creating a room whose name carries any
 * password. refreshHostList stores the room snapshot in hostList, and row buttons hold indexes
 * into it for JoinServer. After a join, OnJoinedRoom loads the level and OnLevelWasLoaded spawns
 * the player and announces it in chat.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class NetworkManager : Photon.MonoBehaviour
{
    /// <summary>
    /// Every field stays a string as typed in the menu; StartServer parses and checks the port and
    /// player count only when a room is requested.
    /// </summary>
    [System.Serializable]
    public class ServerSettings
    {
        public bool passwordProtected, privateServer, showAdminMenu;
        public string gameName = "AlmeDor", serverName = "AlmeDor", serverPort = "25000", username = string.Empty, password = string.Empty;
        public string maxPlayers = "4";
    }
    [SerializeField]
    public ServerSettings advancedSettings;

    /// <summary>
    /// Room snapshot from the last refresh; JoinServer indexes it with a row's serverNumber, and it
    /// is replaced each time the rows are rebuilt.
    /// </summary>
    RoomInfo[] hostList;
    [SerializeField]
    Transform[] spawnZones;
    [SerializeField]
    GameObject playerObject;
    /// <summary>
    /// refreshHostList writes each room's hostList index into this handler just before cloning
    /// buttonPrefab.
    /// </summary>
    [SerializeField]
    ServerButtonHandler Handle;
    [SerializeField]
    GameObject buttonPrefab;
    [SerializeField]
    Transform buttonListHolder;
    [SerializeField]
    Text errorText;
    public MainMenu menu;
    [SerializeField]
    Text testMessage;
    string shouldEnableNatMessage = string.Empty;
    bool probingPublicIP;
    short lastLevelPrefix;

    public GameObject ReadyButton;
    public Image[] Connection;
    public Text SName;
    public Text HPlayer;
    public Image password;
    public MultiPlayer MP;

    public string level = "Test";
    /// <summary>
    /// Static, so one flag governs every instance; UpdateConnectionState does nothing until it is
    /// true.
    /// </summary>
    public static bool StayConnected;
    protected PeerState m_LastPeerState;
    Vector3 zero = Vector3.zero;
    public int Version = 1;
    Vector3 one = Vector3.one;

    /// <summary>
    /// AutoRefresh starts first, then the instance registers itself, at most one other
    /// GameManager-tagged object is destroyed, the object is kept across loads, and finally it
    /// connects.
    /// </summary>
    void Awake()
    {
        AutoRefresh();
        Virtual.NetworkManager = this;
        foreach (GameObject go in GameObject.FindGameObjectsWithTag("GameManager"))
        {
            if (go != this.gameObject)
            {
                Destroy(go);

                // The break stops after the first duplicate, so with two other GameManager objects
                // one of them remains.
                break;
            }
        }

        // Kept alive so the settings and the join and level-load callbacks survive the switch to
        // the level scene.
        DontDestroyOnLoad(this.gameObject);

        // With Version 1 the game version string is "v1"; Photon only matches clients that use the
        // same string.
        PhotonNetwork.ConnectUsingSettings("v" + Version);
    }

    /// <summary>
    /// Compares the detailed peer state with the one stored on the last call and formats it,
    /// wrapping Joined as "--- Joined ---", then stores the current state.
    /// </summary>
    protected virtual void UpdateConnectionState()
    {
        if (!StayConnected)
            return;

        if (PhotonNetwork.connectionStateDetailed != this.m_LastPeerState)
        {
            string progressText = PhotonNetwork.connectionStateDetailed.ToString();
            progressText = PhotonNetwork.connectionStateDetailed == PeerState.Joined ? "--- " + progressText + " ---" : progressText;
        }

        this.m_LastPeerState = PhotonNetwork.connectionStateDetailed;
    }

    /// <summary>
    /// Reschedules itself through Invoke, so it fires every 1.5 seconds for the object's whole life
    /// and skips its work while Virtual.inNetwork is true.
    /// </summary>
    void AutoRefresh()
    {
        if (!Virtual.inNetwork)
        {
            PhotonNetwork.ConnectUsingSettings("v" + Version);
            RefrestHostList();
        }

        Invoke("AutoRefresh", 1.5f);
    }

    /// <summary>
    /// Does nothing unless connected and ready. Checks the port, player count, server name,
    /// username and then the password, in that order; the first failure prepends one message to
    /// errorText and no room is requested.
    /// </summary>
    public void StartServer()
    {
        if (PhotonNetwork.connectionState == ConnectionState.Connected && PhotonNetwork.connectedAndReady)
        {
            RoomOptions tmpOption = new RoomOptions();
            // setting properties of the room //
            tmpOption.isOpen = !advancedSettings.passwordProtected;
            int maxPlayersCount;
            // A failed parse leaves 0, which the player count check below rejects.
            int.TryParse(advancedSettings.maxPlayers, out maxPlayersCount);
            // Clamping keeps the byte cast in range before the cap of 8 applies: "300" becomes 255
            // and then 8, while "5" stays 5.
            tmpOption.maxPlayers = (byte)Mathf.Clamp(maxPlayersCount, 0, 255);
            // limit the maximum players for a room
            tmpOption.maxPlayers = tmpOption.maxPlayers > 8 ? (byte)8 : tmpOption.maxPlayers;

            int port;
            // prepare to join or create room with name
            if (advancedSettings.serverPort == string.Empty || !int.TryParse(advancedSettings.serverPort, out port) || port <= 0 || port > 65535)
            {
                // Messages are prepended, so the newest error shows first.
                errorText.text = "Error: Invalid Port Number" + "\n" + errorText.text;
            }
            else if (advancedSettings.maxPlayers == string.Empty || maxPlayersCount <= 0)
            {
                errorText.text = "Error: Invalid Max Players Number" + "\n" + errorText.text;
            }
            else if (advancedSettings.serverName == string.Empty)
            {
                errorText.text = "Error: Invalid Server Name" + "\n" + errorText.text;
            }
            else if (advancedSettings.username == string.Empty)
            {
                errorText.text = "Error: Invalid Userame" + "\n" + errorText.text;
            }
            else if (advancedSettings.passwordProtected && advancedSettings.password == string.Empty)
            {
                errorText.text = "Error: Invalid Password" + "\n" + errorText.text;
            }
            else if (advancedSettings.serverName != string.Empty)
            {
                // The room is opened here whatever isOpen was set to earlier; password status
                // travels in the room name instead.
                tmpOption.isOpen = true;

                // if there's password and password is support
                if (advancedSettings.password != string.Empty && advancedSettings.passwordProtected == true)
                {
                    // Password "abc" and server "Arena" give "PASSWORD_abc<>Parm<>Arena", which
                    // ConvertName turns back into "Arena" and refreshHostList marks with the lock
                    // image.
                    PhotonNetwork.JoinOrCreateRoom("PASSWORD_" + advancedSettings.password + "<>Parm<>" + advancedSettings.serverName, tmpOption, TypedLobby.Default);
                }
                // or if there no password
                else if (advancedSettings.password == string.Empty || advancedSettings.passwordProtected == false)
                {
                    PhotonNetwork.JoinOrCreateRoom(advancedSettings.serverName, tmpOption, TypedLobby.Default);
                }

                // Lets clients follow the master client's PhotonNetwork.LoadLevel to the same
                // scene.
                PhotonNetwork.automaticallySyncScene = true;
            }
        }
    }
    void OnPhotonRandomJoinFailed()
    {
    }

    /// <summary>
    /// Passes the snapshot RoomInfo at that index to MultiPlayer.Connect, so the index must come
    /// from the current hostList.
    /// </summary>
    public void JoinServer(int serverNumber)
    {
        MP.Connect(hostList[serverNumber]);
    }

    /// <summary>
    /// Picks a random SpawnPoint-tagged object; Random.Range excludes the upper bound, so 3 points
    /// give index 0, 1 or 2. ChatSystem.Update waits for the Virtual.Player set here.
    /// </summary>
    public void SpawnPlayer()
    {
        GameObject[] spawnPoints = GameObject.FindGameObjectsWithTag("SpawnPoint");
        int spawnIndex = Random.Range(0, spawnPoints.Length);
        GameObject player = PhotonNetwork.Instantiate(playerObject.name, spawnPoints[spawnIndex].transform.position, Quaternion.identity, 0);
        Virtual.MainPlayer = player;
        Virtual.Player = player.GetComponent<ToPlayer>().Player;
    }

    public void RefrestHostList()
    {
        StartCoroutine("refreshHostList");
    }

    /// <summary>
    /// Splitting "PASSWORD_abc&lt;&gt;Parm&lt;&gt;Arena" on both markers gives "", "abc" and
    /// "Arena"; the empty first part selects index 2. A plain "Arena" yields a single part, which
    /// is returned as is.
    /// </summary>
    string ConvertName(string roomName)
    {
        string[] parts = roomName.Split(new string[] { "<>Parm<>", "PASSWORD_" }, System.StringSplitOptions.None);
        if (parts[0] != string.Empty)
            return parts[0];

        return parts[2];
    }

    /// <summary>
    /// Skipped in the TheWorld scene. Otherwise it waits one fixed update, clears the old rows, and
    /// for each room still listed fills the template fields and clones one row.
    /// </summary>
    public IEnumerator refreshHostList()
    {
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "TheWorld")
        {
            hostList = PhotonNetwork.GetRoomList();
            if (hostList != null)
            {
                yield return new WaitForFixedUpdate();

                DestroyCurrentButtons();
                int shownRows = 0;
                // This is the client's own ping, read once, so every row gets the same signal
                // icon.
                int Ping = PhotonNetwork.GetPing();
                for (int i = 0; i < hostList.Length; i++)
                {
                    RoomInfo data = hostList[i];

                    // dont show removed servers
                    if (!data.removedFromList)
                    {
                        SName.text = ConvertName(data.name);
                        HPlayer.text = data.playerCount + "/" + data.maxPlayers;
                        password.enabled = data.name.Contains("PASSWORD_");
                        // Below 100 ms lights icon 0, 100 to 149 ms lights icon 1, and 150 ms or
                        // more lights icon 2; a ping of 120 ms shows icon 1.
                        if (Ping < 100)
                        {
                            Connection[0].enabled = true;
                            Connection[1].enabled = false;
                            Connection[2].enabled = false;
                        }
                        else if (Ping < 150)
                        {
                            Connection[0].enabled = false;
                            Connection[1].enabled = true;
                            Connection[2].enabled = false;
                        }
                        else
                        {
                            Connection[0].enabled = false;
                            Connection[1].enabled = false;
                            Connection[2].enabled = true;
                        }
                        // serverNumber keeps the hostList index i, not the shownRows count, because
                        // removed rooms are skipped.
                        Handle.serverNumber = i;
                        GameObject button = Instantiate(buttonPrefab);
                        Transform tr = button.transform;
                        tr.SetParent(buttonListHolder);
                        tr.localScale = one;
                        tr.rotation = buttonListHolder.rotation;
                        // Visible rows stack 50 units apart starting at -25: -25, -75, -125.
                        tr.rectTransform().anchoredPosition = new Vector2(0, -25 + shownRows * -50);
                        shownRows++;
                    }
                }

                Vector3 holderSize = buttonListHolder.rectTransform().sizeDelta;
                // The height counts every room in hostList, removed ones too, so 3 rooms give a
                // height of 150.
                holderSize.y = 50 * hostList.Length;
                buttonListHolder.rectTransform().sizeDelta = holderSize;
            }
        }
    }

    void DestroyCurrentButtons()
    {
        // Every row under buttonListHolder is destroyed, hidden ones too, so rows built while the
        // list page is closed do not pile up.
        ServerButtonHandler[] toDestroy = buttonListHolder.gameObject.GetComponentsInChildren<ServerButtonHandler>(true);
        foreach (ServerButtonHandler destroy in toDestroy)
            Destroy(destroy.gameObject);
    }

    /// <summary>
    /// Photon callback after joining; shows the Loading menu and loads level, which is "Test"
    /// unless set otherwise.
    /// </summary>
    void OnJoinedRoom()
    {
        Debug.Log("Joined to Room");
        menu.ChangeMenu("Loading");
        PhotonNetwork.LoadLevel(level);
    }

    public void Disconnect()
    {
        // Only the room is left here; this method does not close the Photon connection.
        PhotonNetwork.LeaveRoom();
    }

    // update some string info //
    public void Username(string sUser)
    {
        advancedSettings.username = sUser;
    }

    public void Password(string sPass)
    {
        advancedSettings.password = sPass;
    }

    public void ServerName(string sName)
    {
        advancedSettings.serverName = sName;
    }

    public void ServerPort(string sPort)
    {
        advancedSettings.serverPort = sPort;
    }

    public void PasswordProtected(bool sPassProt)
    {
        advancedSettings.passwordProtected = sPassProt;
    }

    /// <summary>
    /// Stored raw; parsing, clamping and the cap of 8 happen only in StartServer.
    /// </summary>
    public void MaxPlayers(string sMax)
    {
        advancedSettings.maxPlayers = sMax;
    }

    /// <summary>
    /// Reads the number before the first "&lt;&gt;Parm&lt;&gt;", so "3&lt;&gt;Parm&lt;&gt;Arena"
    /// gives 3; int.Parse throws FormatException when that part is not an integer.
    /// </summary>
    int GetVersion(string comment)
    {
        string[] parts = comment.Split(new string[] { "<>Parm<>" }, System.StringSplitOptions.None);
        return int.Parse(parts[0]);
    }

    /// <summary>
    /// Unity message after each scene load. When online it spawns the player, names it for Photon,
    /// then sends AddCon to all clients through the scene's ChatSystem, so the loaded scene must
    /// contain a ChatSystem.
    /// </summary>
    void OnLevelWasLoaded()
    {
        if (Virtual.inNetwork)
        {
            SpawnPlayer();
            PhotonNetwork.playerName = advancedSettings.username;
            FindObjectOfType<ChatSystem>().View.RPC("AddCon", PhotonTargets.AllViaServer, advancedSettings.username);
        }
    }
}
