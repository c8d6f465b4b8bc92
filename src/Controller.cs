/*
 * Drives a rigidbody character and its animator, and replicates the animation state through
 * Photon. On the owning client or offline, FixedUpdate steers the rigidbody toward the velocity
 * read from mobile.Walk and applies its own gravity force. LateUpdate feeds the same input into
 * animator floats, sends them to other clients through SyncDo, and runs the jump and crouch
 * checks. Crouching, standing and swimming are blended by coroutines that ramp the animator's
 * Crouch float and mirror each step through NewCrouch. The ControlState field lets only one of
 * them run at a time, and remote copies simulate no physics, only applying values received over
 * RPC.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ru.lorlania.itut;

public class Controller : MonoBehaviour
{
    public MouseOrbit Mouse;
    public Mobile mobile;
    public Animator __animator;
    public float SwimSpeed = 1f;
    private float __speed;
    private float __Direction;
    private bool __att;
    bool LastCrouch, LastSwim;
    public bool curCrouch;
    PhotonView View;
    bool InNetwork;
    bool Mine;
    public MainHealth hp;
    /// <summary>
    /// None while no posture coroutine is running. ToCrouch, ToStand and ToSwim each set their own
    /// value on entry and return it to None at the end, and Crouching starts new transitions only
    /// while it is None.
    /// </summary>
    public ControlState ControlState;
    Vector3 MoveVector;
    Transform tr;
    public GameObject All;
    public float speed = 10f;
    float crouchSpeed;
    float curSpeed;
    public LayerMask Layer;
    public Rigidbody rg;
    /// <summary>
    /// Copied from the rigidbody in Start on the driving side only; it scales the gravity force.
    /// </summary>
    private float mass;
    public float gravity = 10;
    public float maxVelocityChange = 10;
    public float jumpHeight = 2;
    public float distToGround = 2;
    /// <summary>
    /// Set by DoJump and cleared only when a grounded physics step performs the jump, so a request
    /// made in the air waits until the character lands.
    /// </summary>
    private bool jump = false;
    public Transform headPosition;
    Vector3 down = Vector3.down;
    public bool grounded
    {
        get
        {
            // Only colliders on Layer count as ground, and the ray reaches 0.1 beyond
            // distToGround.
            if (Physics.Raycast(headPosition.position, down, distToGround + 0.1f, Layer))
            {
                return true;
            }
            return false;
        }
    }
    void Start()
    {
        crouchSpeed = speed / 2;
        View = GetComponent<PhotonView>();
        InNetwork = Virtual.InNetwork();
        if (InNetwork)
        {
            // Offline, Mine stays false, which is why the driving checks test Mine || !InNetwork.
            Mine = View.isMine;
        }
        rg.freezeRotation = true;
        // Built-in gravity is off; FixedUpdate adds its own downward force instead.
        rg.useGravity = false;
        if (!Mine && Virtual.inNetwork)
        {
            // Remote copies are moved to the default layer.
            All.layer = 0;
        }
        else
        {
            mass = rg.mass;
        }
        tr = transform;
    }
    public void DoJump()
    {
        jump = true;
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawLine(headPosition.position, headPosition.position + new Vector3(0, -distToGround, 0));
    }

    void FixedUpdate()
    {
        if (Mine || !InNetwork)
        {
            if (curCrouch)
            {
                curSpeed = crouchSpeed;
            }
            else
            {
                curSpeed = speed;
            }

            if (grounded)
            {
                // Walk.x is sideways input and Walk.y forward input. TransformDirection turns them
                // into world space relative to the character's facing.
                Vector3 targetVelocity = new Vector3(mobile.Walk.x, 0, mobile.Walk.y);
                targetVelocity = tr.TransformDirection(targetVelocity);
                targetVelocity *= curSpeed;

                Vector3 velocity = rg.velocity;
                // Asking for 10 forward from rest gives a change of 10, clamped per horizontal
                // axis to maxVelocityChange. The vertical part is zeroed so falling and jumping
                // are left to the gravity force and the jump branch.
                Vector3 velocityChange = (targetVelocity - velocity);
                velocityChange.x = Mathf.Clamp(velocityChange.x, -maxVelocityChange, maxVelocityChange);
                velocityChange.z = Mathf.Clamp(velocityChange.z, -maxVelocityChange, maxVelocityChange);
                velocityChange.y = 0;
                rg.AddForce(velocityChange, ForceMode.VelocityChange);

                if (jump)
                {
                    Debug.Log("Bad");
                    // With jumpHeight 2 and gravity 10, the vertical speed is sqrt(40), about 6.3.
                    // Horizontal speed is kept.
                    rg.velocity = new Vector3(velocity.x, CalculateJumpVerticalSpeed(), velocity.z);
                    jump = false;
                }

            }
            else
            {
                Vector3 targetVelocity = new Vector3(mobile.Walk.x, 0, mobile.Walk.y);
                targetVelocity = tr.TransformDirection(targetVelocity);
                // In the air the same steering uses a quarter of the current speed, which limits
                // control while falling.
                targetVelocity *= curSpeed / 4;

                Vector3 velocity = rg.velocity;
                Vector3 velocityChange = (targetVelocity - velocity);
                velocityChange.x = Mathf.Clamp(velocityChange.x, -maxVelocityChange, maxVelocityChange);
                velocityChange.z = Mathf.Clamp(velocityChange.z, -maxVelocityChange, maxVelocityChange);
                velocityChange.y = 0;
                rg.AddForce(velocityChange, ForceMode.VelocityChange);
            }

            // Gravity times mass gives an acceleration of gravity units per second squared
            // whatever the mass. It is applied on every driving step, grounded or not.
            rg.AddForce(new Vector3(0, -gravity * mass, 0));

        }
    }
    public void LateUpdate()
    {
        if (Mine || !InNetwork)
        {
            __speed = mobile.Walk.y;
            __Direction = mobile.Walk.x;
            if (InNetwork)
            {
                // Other clients receive forward input, sideways input and the input type. The enum
                // is sent as an int and cast back in SyncDo.
                View.RPC("SyncDo", PhotonTargets.Others, new object[]
{
                __speed,
                __Direction,
                (int)mobile.InputNaw});
            }
            // While any input type other than None is active, the movement parameters are held at
            // zero.
            if (mobile.InputNaw == InputType.None)
            {

                __animator.SetFloat("PlayerSpeed", __speed);
                __animator.SetFloat("Speed", __speed);
                __animator.SetFloat("Direction", __Direction);

            }
            else
            {
                __animator.SetFloat("PlayerSpeed", 0f);
                __animator.SetFloat("Speed", 0f);
                __animator.SetFloat("Direction", 0f);
            }
            Jumping();
            Crouching();
            if (hp.InWater)
            {
                MoveVector.x = __Direction;
                MoveVector.z = __speed;
            }
        }
    }
    [PunRPC]
    public void SyncDo(float speed, float dir, int inp)
    {

        // Mirrors LateUpdate's animator logic on remote copies.
        InputType inputType = (InputType)inp;
        
        if (inputType == InputType.None)
        {
            __animator.SetFloat("PlayerSpeed", speed);
            __animator.SetFloat("Speed", speed);
            __animator.SetFloat("Direction", dir);
        }
        else
        {
            __animator.SetFloat("PlayerSpeed", 0f);
            __animator.SetFloat("Speed", 0f);
            __animator.SetFloat("Direction", 0f);
        }
    }
    public void Jumping()
    {
        // Space only triggers the jump animation, here and on other clients; the physical jump
        // comes from DoJump.
        if (mobile.GetKeyDown(KeyCode.Space))
        {
            __animator.SetTrigger("Jump");
            if (InNetwork)
                View.RPC("Jump", PhotonTargets.Others);
        }
    }
    float CalculateJumpVerticalSpeed()
    {
        // From v² = 2gh, this is the launch speed that peaks at jumpHeight under the custom
        // gravity.
        return Mathf.Sqrt(2 * jumpHeight * gravity);
    }
    [PunRPC]
    void Jump()
    {
        __animator.SetTrigger("Jump");
    }
    public void Crouching()
    {
        if (!hp.InWater)
        {
            // Runs only while no transition is active. Otherwise LastSwim stays set and the check
            // repeats next frame.
            if (LastSwim && ControlState == ControlState.None)
            {
                curCrouch = false;
                LastCrouch = false;
                StartCoroutine("ToStand");
                LastSwim = false;
            }
            // BoneState forces a crouch once and blocks the C toggle until it clears.
            if (!hp.BoneState)
            {
                if (ControlState == ControlState.None) if (mobile.GetKeyDown(KeyCode.C))
                    {
                        curCrouch = !curCrouch;
                    }
                // A toggle made during a running transition is applied once ControlState is back
                // to None, because LastCrouch still differs then.
                if (ControlState == ControlState.None) if (LastCrouch != curCrouch)
                    {
                        if (curCrouch)
                        {
                            StartCoroutine("ToCrouch");

                        }
                        else
                        {
                            StartCoroutine("ToStand");
                        }
                        LastCrouch = curCrouch;
                    }
            }
            else
            {
                if (!LastCrouch)
                {
                    StartCoroutine("ToCrouch");
                    LastCrouch = true;
                }
            }
        }
        else
        {
            if (LastSwim != hp.InWater)
            {
                StartCoroutine("ToSwim");
                LastSwim = hp.InWater;
            }
        }
    }
    [PunRPC]
    void NewCrouch(float n)
    {
        __animator.SetFloat("Crouch", n);
    }
    /// <summary>
    /// Starts at 0 whatever the current Crouch value and ramps up at 5 per second, about 0.2 s. A
    /// step may overshoot: 0.98 plus 0.05 gives 1.03, which is sent once before the next pass snaps
    /// it to 1, sends that and ends the loop.
    /// </summary>
    IEnumerator ToCrouch()
    {
        if (ControlState == ControlState.None)
        {
            ControlState = ControlState.ToCrouch;
            float crouch = 0;
            while (crouch != 1)
            {
                if (crouch < 1f)
                {
                    crouch += Time.deltaTime * 5;
                }
                else
                {
                    crouch = 1;
                }
                __animator.SetFloat("Crouch", crouch);
                if (InNetwork)
                    View.RPC("NewCrouch", PhotonTargets.Others, crouch);
                yield return waitEnd;
            }
            ControlState = ControlState.None;
        }
    }
    /// <summary>
    /// Blends Crouch from its current value, a crouch above 0 or a swim below, to 0 at the same rate.
    /// </summary>
    IEnumerator ToStand()
    {
        if (ControlState == ControlState.None)
        {
            ControlState = ControlState.ToStand;
            float crouch = __animator.GetFloat("Crouch");
            // Each branch may pass 0 by one step, then snaps to exactly 0 on the following pass,
            // as in ToCrouch.
            if (crouch > 0)
            {
                while (crouch != 0)
                {
                    if (crouch > 0f)
                    {
                        crouch -= Time.deltaTime * 5;
                    }
                    else
                    {
                        crouch = 0;
                    }
                    __animator.SetFloat("Crouch", crouch);
                    if (InNetwork)
                        View.RPC("NewCrouch", PhotonTargets.Others, crouch);
                    yield return waitEnd;
                }
            }
            else
            {
                while (crouch != 0)
                {
                    if (crouch < 0f)
                    {
                        crouch += Time.deltaTime * 5;
                    }
                    else
                    {
                        crouch = 0;
                    }
                    __animator.SetFloat("Crouch", crouch);
                    if (InNetwork)
                        View.RPC("NewCrouch", PhotonTargets.Others, crouch);
                    yield return waitEnd;
                }
            }
            ControlState = ControlState.None;
        }
    }
    /// <summary>
    /// Starts at 1 whatever the current Crouch value and ramps down to -1 at the same rate, about
    /// 0.4 s, with the same overshoot-then-snap ending.
    /// </summary>
    IEnumerator ToSwim()
    {
        if (ControlState == ControlState.None)
        {
            ControlState = ControlState.ToSwim;
            float crouch = 1;
            while (crouch != -1)
            {
                if (crouch > -1f)
                {
                    crouch -= Time.deltaTime * 5;
                }
                else
                {
                    crouch = -1;
                }
                __animator.SetFloat("Crouch", crouch);
                if (InNetwork)
                    View.RPC("NewCrouch", PhotonTargets.Others, crouch);
                yield return waitEnd;
            }
            ControlState = ControlState.None;
        }
    }
    /// <summary>
    /// Yielded once per ramp step, so each step waits for the next frame.
    /// </summary>
    WaitForEndOfFrame waitEnd;
}
/// <summary>
/// Which posture coroutine, if any, currently owns the animator's Crouch float.
/// </summary>
public enum ControlState
{
    None,
    ToStand,
    ToCrouch,
    ToSwim,
}
