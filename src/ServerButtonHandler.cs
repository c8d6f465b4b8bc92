/*
 * Row button logic: JoinServer forwards the stored hostList index to the NetworkManager fetched in
 * Start.
 */
using UnityEngine;

public class ServerButtonHandler : MonoBehaviour
{
    public int ServerVersion;
    private NetworkManager nm;
    public int serverNumber = -1; // set at creation time

    void Start()
    {
        nm = Virtual.NetworkManager;
    }

    public void JoinServer()
    {
        nm.JoinServer(serverNumber);
    }
}
