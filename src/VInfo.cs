/*
 * Tracks who occupies a vehicle. The local occupant sets MinePlayer and, online, refreshes an
 * UpdateLock RPC on the other clients every four seconds. Those clients treat the vehicle as
 * occupied for five seconds after each refresh, so a departed or silent driver clears PlayerIn
 * there. While the local player is inside, the vehicle Model is shown only in third-person view.
 */
using UnityEngine;
using System.Collections;

public class VInfo : MonoBehaviour {
    public bool PlayerIn;
    public bool MinePlayer;
    public InputType Input;
    public GameObject SendHere;
    public GameObject FirstCamera;
    public GameObject ThirdCamera;
    public PhotonView View;
    public GameObject Model;
    private Switcher switcher;
    private float LastUpdateLock;
    private bool InNetwork;
    public bool LastMinePlayer;

	void Start () {
        InNetwork = Virtual.InNetwork();
        if (Model)
        { Model.SetActive(false); }
        
	}
    void NoUpdate()
    {
        StartCoroutine("noUpdate");
    }

    IEnumerator noUpdate()
    {
        if (!switcher)
        {
            switcher = Virtual.Switcher;
        }
        // Re-checked at the end of every frame; Deactivate ends the loop by clearing MinePlayer.
        while (MinePlayer)
        {
            if (switcher.See == SeePack.First)
            {
                Model.SetActive(false);
            }
            else
            {
                Model.SetActive(true);
            }
            yield return new WaitForEndOfFrame();
        }
    }
    public void Activate()
    {
        MinePlayer = true;
        if (Model)
        {
            NoUpdate();
        }
        if (InNetwork)
        {
            StartUpdateLock();
        }
    }
    public void Deactivate()
    {
        MinePlayer = false;
        // LastMinePlayer stays true until another client's UpdateLock arrives.
        LastMinePlayer = true;
    }
	void Update () {
        if (InNetwork)
        {
            if ((PlayerIn)&&(!MinePlayer))
            {
                // The lock outlasts the refresh interval by one second, e.g. a refresh at 10 s
                // holds until 15 s, and the next one is due at 14 s.
                if (LastUpdateLock < Time.timeSinceLevelLoad)
                {
                    PlayerIn = false;
                }
            }
        }
	}
    [PunRPC]
    void UpdateLock()
    {
        PlayerIn = true;
        LastMinePlayer = false;
        LastUpdateLock = Time.timeSinceLevelLoad + 5;
    }
    void StartUpdateLock()
    {
        
        if (MinePlayer)
        {
            View.RPC("UpdateLock", PhotonTargets.Others);
            Invoke("StartUpdateLock", 4);
        }
    }
}
public enum SeePack
{
    First, Third,
    // Only Switcher's starting LastSee, so the first frame always sets up the view.
    None
}
/// <summary>
/// OnScreen (0) is on foot; ForStandart is a vehicle's input, which VInfo.Input hands to
/// Mobile.InputNaw on entering. The other names are the on-foot value as its callers call it.
/// </summary>
public enum InputType
{
    OnScreen, ForStandart,
    Normal = OnScreen, None = OnScreen, Mobile = OnScreen, Touch = OnScreen, Up = OnScreen,
    Metallic = OnScreen, COMP = OnScreen
}
