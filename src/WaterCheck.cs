/*
 * Once a second on the owning client or offline, sets MainHealth.InWater, which Controller reads
 * to switch between crouching and swimming. The character counts as in water only when
 * ControlPoint is below the water surface height and the footstep system reports a texture with
 * the same name as WaterTexture.
 */
using UnityEngine;
using ru.lorlania.itut;
using UnityStandardAssets.Water;
public class WaterCheck : MonoBehaviour
{
    public PhotonView View;
    bool isMine;
    bool InNetwork;
    CaveControl CaveControl;
    public Transform ControlPoint;
    public float Water;
    public MainHealth HP;
    public Texture2D WaterTexture;
    public AdvFootstepSystem FootSteper;
    // Use this for initialization
    void Start()
    {
        isMine = View.isMine;
        InNetwork = Virtual.inNetwork;
        if (!isMine && InNetwork)
        {
            this.enabled = false;
            return;
        }
        CaveControl = FindObjectOfType<CaveControl>();
        // The surface height is read once, so a water plane that moves later is not tracked.
        Water = FindObjectOfType<Water>().WaterPoint.position.y;
        NoUpdate();
    }

    void NoUpdate()
    {
        if (ControlPoint.position.y < Water && FootSteper.NameCurTexture == WaterTexture.name)
        {
            HP.InWater = true;
        }
        else
        {
            HP.InWater = false;
        }
        Invoke("NoUpdate", 1f);
    }
}
