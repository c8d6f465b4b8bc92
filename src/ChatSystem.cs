using UnityEngine;

/// <summary>
/// Keeps the shared chat log; every line arrives through an RPC so all clients show it, except the
/// disconnect notice, which each client adds from its own callback.
/// </summary>
public class ChatSystem : MonoBehaviour
{
    public UnityEngine.UI.Text chatBox;

    [SerializeField] private UnityEngine.UI.InputField inputBox;

    private Mobile mobile;
    private bool chatOpened;
    public bool chatting;
    private bool SendIt;
    private string chatString = string.Empty;
    public string username = string.Empty;
    public GameObject ChatObject;

    public Translator ConnectedTR;
    public Translator DisconectTR;
    public Translator PlayerKilled;
    public Translator PlayerWasDeath;

    GameObject Player;
    public PhotonView View;

    void Start()
    {
        chatBox.text = chatString;
        username = Virtual.NetworkManager.advancedSettings.username;
    }

    void Update()
    {
        // if the player is offline, disable chat :D
        if(!Virtual.inNetwork)
        {
            // While offline the chat stays hidden and nothing else below runs.
            ChatObject.SetActive(false);

            return;
        }

        // if the player reference is empty, get it :D
        if(!Player || Player && !Player.activeSelf)
        {
            // Player and mobile are fetched again each frame while the player is missing or
            // inactive, and the chat stays hidden meanwhile.
            Player = Virtual.Player;

            mobile = Virtual.mobile;

            ChatObject.SetActive(false);

            return;
        }

        if(Player && Player.activeSelf)
        {
            // Visibility is applied before the Y toggle, so opening or closing shows on the next
            // frame.
            ChatObject.SetActive(chatOpened);

            // open/close the chat
            if(mobile.GetKeyDown(KeyCode.Y))
            {
                chatOpened = !chatOpened;
            }

            // send the text! ;)
            if (SendIt)
            {
                // A send queued by SendIT waits here until the player is active.
                SendText();
                SendIt = false;
            }
        }
    }

    void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        // Every remaining client gets this callback, so each shows the line only to itself.
        DelCon(player.name);
    }

    void SendText()
    {
        // AllViaServer sends the line back to the sender too, so every client gets lines in the
        // server's order.
        View.RPC("GetText", PhotonTargets.AllViaServer, "[" + username + "]: " + inputBox.text);
    }

    public void SendSystemText(string txt)
    {
        View.RPC("GetText", PhotonTargets.AllViaServer, txt);
    }

    public void Connected(string Name)
    {
        View.RPC("AddCon", PhotonTargets.AllViaServer, Name);
    }

    public void Disconect(string Name)
    {
        View.RPC("DelCon", PhotonTargets.AllViaServer, Name);
    }

    [PunRPC]
    private void Death(string name)
    {
        // Lines are prepended, so the newest is on top; each line adds 16 units to the box height.
        chatBox.text = PlayerWasDeath.LastText + " " + name + "\n" + chatBox.text;
        Vector2 size = chatBox.rectTransform.sizeDelta;
        size.y = size.y + 16f;
        chatBox.rectTransform.sizeDelta = size;
    }

    [PunRPC]
    private void Killed(string name)
    {
        chatBox.text = PlayerKilled.LastText + " " + name + "\n" + chatBox.text;
        Vector2 size = chatBox.rectTransform.sizeDelta;
        size.y = size.y + 16f;
        chatBox.rectTransform.sizeDelta = size;
    }

    [PunRPC]
    private void AddCon(string name)
    {
        chatBox.text = ConnectedTR.LastText + " " + name + "\n" + chatBox.text;
        Vector2 size = chatBox.rectTransform.sizeDelta;
        size.y = size.y + 16f;
        chatBox.rectTransform.sizeDelta = size;
    }

    [PunRPC]
    private void DelCon(string name)
    {
        chatBox.text = DisconectTR.LastText + " " + name + "\n" + chatBox.text;
        Vector2 size = chatBox.rectTransform.sizeDelta;
        size.y = size.y + 16f;
        chatBox.rectTransform.sizeDelta = size;
    }

    public void SendIT()
    {
        // Called from the UI; the RPC itself is sent from Update.
        SendIt = true;
    }

    [PunRPC]
    private void GetText(string newText)
    {
        chatBox.text = newText + "\n" + chatBox.text;
        Vector2 size = chatBox.rectTransform.sizeDelta;
        size.y = size.y + 16f;
        chatBox.rectTransform.sizeDelta = size;
        // Only this player's own line, as sent, clears the input; others' lines keep what is typed.
        if (newText == "[" + username + "]: " + inputBox.text)
        {
            inputBox.text = string.Empty;
            chatString = string.Empty;
            chatting = false;
        }
    }
}
