using UnityEngine;

public class ToPlayer : MonoBehaviour {
    public Inventory inv;
    public GameObject Player;
    public Weapons Weapons;
    public PhotonView View;
    public string Name;
    public TextMesh Text;

    public void Start()
    {
        // Only the owner sends its name, buffered via the server so players joining later also
        // receive it.
        if (View.isMine)
            View.RPC("SYNCName", PhotonTargets.AllBufferedViaServer, Virtual.NetworkManager.advancedSettings.username);
    }

    [PunRPC]
    void SYNCName(string Name)
    {
        this.Name = Name;
        name = Name;
        Text.text = Name;
    }
}
