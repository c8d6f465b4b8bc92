/*
 * Flies a helicopter as a Rigidbody driven by one throttle value, rotor_Velocity, kept between 0
 * and 1. Update reads input to move that throttle and the tail-rotor balance, burns fuel, spins
 * the rotor models and shares their pose online. FixedUpdate turns throttle and stick into lift
 * and torque. Activate and Deactivate hand control to and from a player, and until a Mobile input
 * is found both loops only look for Virtual.mobile.
 */
using UnityEngine;

public class HelicopterController : MonoBehaviour {

	public Transform main_Rotor_GameObject;
	public Transform tail_Rotor_GameObject;

	public GameObject noFuelSoundGO;
	public AudioClip rotatorSound;

	public float rotor_Velocity;
	private float rotor_Rotation;
	private float tail_Rotor_Velocity;
	private float tail_Rotor_Rotation;
	public float max_Rotor_Force = 22241.107f;
	public float max_tail_Rotor_Force = 15000f;
	public float max_Tail_Rotor_Velocity = 2200f;
	public float forward_Rotor_Torque_Multiplier = 0.5f;
	public float sideways_Rotor_Torque_Multiplier = 0.5f;

	public float fuel = 100f;

	public float alpha;
	public GUISkin mySkin;

	public Transform CMass;
	public bool grounded;
	public bool damaged;
    public bool controlsEnabled;
	public float rayDistance = 3f;
	public RaycastHit hit;
	public GameObject PlayerInCar;
	private GameObject myPlayer;
	public Transform SpawnPoint;
	Vector3 up = Vector3.up;
	Vector3 down = Vector3.down;
	public float MaxAlt = 150;//Max Altitude

    public Rigidbody rg;
    public AudioSource AS;
	public Mobile mobile;
	private Transform tr;
    public VInfo Inf;
    private bool InNetwork;
    private NetworkView View;
    private Quaternion mainR;
    private Quaternion tailR;

	/// <summary>
	/// Static, so it is shared by every helicopter: degrees of rotor angle per second at full
	/// throttle, of which the main rotor shows half, 3600 degrees or ten turns a second.
	/// </summary>
	public static float max_Rotor_Velocity = 7200f;

    public void Activate(GameObject myPlayer)
    {
        AS.mute = false;
        controlsEnabled = true;
        this.myPlayer = myPlayer;
    }

    /// <summary>
    /// Must follow Activate, since it moves the player stored there to SpawnPoint.
    /// </summary>
    public void Deactivate()
    {
        AS.mute = true;
        controlsEnabled = false;
        myPlayer.transform.position = SpawnPoint.position;
    }

	void Awake () 
	{
        View = GetComponent<NetworkView>();
        InNetwork = Virtual.InNetwork();
		tr = transform;
        // The helicopter starts muted and uncontrolled until Activate.
        AS.mute = true;
        controlsEnabled = false;
	}


	void Start () 
	{
		rg.centerOfMass = CMass.localPosition; // Sets the Center of gravity
		AS.clip = rotatorSound;
		AS.loop = true;
		AS.Play();
	}




	void FixedUpdate () 
	{
        if (mobile)
        {
            var force = Vector3.zero;
            var torque = Vector3.zero;

            if (controlsEnabled)
            {

                // Pitch comes from forward input, the yaw axis is a constant 1 and roll comes from
                // the second horizontal axis; with controls off the torque stays zero.
                torque = new Vector3(mobile.Walk.y * forward_Rotor_Torque_Multiplier, 1, -mobile.GetAxis("Horizontal2") * sideways_Rotor_Torque_Multiplier);
            }
            force += torque * max_Rotor_Force * rotor_Velocity;

            Vector3 rgv;


            Vector3 mapPos = tr.position;
            // Below MaxAlt lift is a third of the full rotor force, e.g. throttle 0.8 gives about
            // 5931. At or above MaxAlt the vertical speed is zeroed each step instead.
            if (mapPos.y < MaxAlt)
            {
                rg.AddRelativeForce(up * max_Rotor_Force * rotor_Velocity / 3, ForceMode.Force);
            }
            else
            {
                rgv = rg.velocity;
                rgv.y = 0;
                rg.velocity = rgv;
            }
            // Under 80 degrees of tilt the body is eased back upright around its current heading,
            // faster at higher throttle.
            if (Vector3.Angle(up, tr.up) < 80)
            {
                tr.rotation = Quaternion.Slerp(tr.rotation, Quaternion.Euler(0, tr.rotation.eulerAngles.y, 0), Time.deltaTime * rotor_Velocity * 2);
            }


            // Cancels the yaw part of force: tail speed is max_Rotor_Force times throttle divided
            // by max_tail_Rotor_Force, so with no turn input the two terms are equal, and Walk.x
            // of 1 leaves 15000 of yaw torque.
            force -= up * max_tail_Rotor_Force * tail_Rotor_Velocity;
            rg.AddRelativeTorque(force);

            // Cleared every physics step; OnCollisionStay runs after the step and sets it again
            // while ground lies within rayDistance below.
            grounded = false;
        }
        else if (Virtual.mobile)
        {
            mobile = Virtual.mobile;
        }
	}

	void OnCollisionStay(Collision col)
	{
		if(Physics.Raycast(tr.position, down, out hit, rayDistance))
		{
			grounded = true;
		}
	}
    [PunRPC]
    void RotateRotor(Quaternion mainR, Quaternion tailR)
    {
        main_Rotor_GameObject.rotation = mainR;
        tail_Rotor_GameObject.rotation = tailR;
    }
	
	void Update () 
	{
        
        if (mobile)
        {
	

		AS.pitch =  rotor_Velocity;
		alpha = rotor_Velocity;

		if (fuel > 0 && rotor_Velocity > 0.2f) 
		{
			// Burns throttle/3 fuel per second above 0.2 throttle, so at 0.8 a full 100 lasts
			// about 375 seconds.
			fuel -= (rotor_Velocity / 3) * Time.deltaTime;
		}

            if (!InNetwork)
            {
                main_Rotor_GameObject.rotation = tr.rotation * Quaternion.Euler(0, rotor_Rotation/2, 0);
                tail_Rotor_GameObject.rotation = tr.rotation * Quaternion.Euler(tail_Rotor_Rotation, 0, 0);
            }
            else
            {
                // Online, the occupant's client, or the server when nobody is inside, computes the
                // rotor pose and sends it to everyone, and the others only apply RotateRotor.
                if ((Inf.MinePlayer) || ((!Inf.PlayerIn)&&(Network.isServer)))
                {
                    mainR = tr.rotation * Quaternion.Euler(0, rotor_Rotation / 2, 0);
                    tailR = tr.rotation * Quaternion.Euler(tail_Rotor_Rotation, 0, 0);
                    main_Rotor_GameObject.rotation = mainR;
                    tail_Rotor_GameObject.rotation = tailR;
                    View.RPC("RotateRotor",RPCMode.All,mainR,tailR);
                }
                
            }

            rotor_Rotation += (max_Rotor_Velocity * rotor_Velocity * Time.deltaTime);
            tail_Rotor_Rotation += (max_Tail_Rotor_Velocity * rotor_Velocity * Time.deltaTime);


            // Throttle whose lift balances the weight, e.g. mass 1000 under gravity 9.81 gives
            // about 0.44; it is the target while descending.
            float gravMultiplier = (rg.mass * Mathf.Abs(Physics.gravity.y / max_Rotor_Force));
            float rotor_to_Tail_Matcher = ((max_Rotor_Force * rotor_Velocity) / max_tail_Rotor_Force);

            // While damaged is set, controls are switched off every frame, including right after
            // Activate.
            if (damaged)
            {
                controlsEnabled = false;
            }

            if (controlsEnabled == true) 
            {

                    // Input above 0.2 raises throttle each frame, exactly 0 drifts it toward about
                    // 0.796 and below -0.2 drifts it toward gravMultiplier. Other small values
                    // leave it unchanged, and rising or holding needs fuel above 0.3.
                    if (mobile.GetAxis("Vertical2") > 0.2f && fuel > 0.3f)
                    {
                        rotor_Velocity += mobile.GetAxis("Vertical2") * 0.001f;
                    }
                        else if (mobile.GetAxis("Vertical2") == 0 && fuel > 0.3f)
                            {
                                rotor_Velocity = Mathf.Lerp (rotor_Velocity, Random.Range(0.796f, 0.797f), Time.deltaTime / 6);
                            }

                if (mobile.GetAxis("Vertical2") < -0.2f) 
                    {
                        rotor_Velocity = Mathf.Lerp (rotor_Velocity, gravMultiplier , Time.deltaTime / 3);
                    }

                // Yaw input acts only above 0.4 throttle.
                if (rotor_Velocity > 0.4f)
                {
                    tail_Rotor_Velocity = (rotor_to_Tail_Matcher - mobile.Walk.x);
                }
                else
                {
                    tail_Rotor_Velocity = (rotor_to_Tail_Matcher);
                }


            }

            if (fuel < 0.3f) // No fuel shutdown
            {
                // The decay is slow: Time.deltaTime/15 of the gap per frame.
                rotor_Velocity = Mathf.Lerp (rotor_Velocity, 0 , Time.deltaTime / 15);
            }


            if (grounded == true && rotor_Velocity < 0.1f && fuel <= 0)
            {
                noFuelSoundGO.GetComponent<AudioSource>().enabled = false;
            }

            // Clamped after every change, so pitch, lift and fuel use always see a throttle from 0
            // to 1.
            if (rotor_Velocity > 1)
            {
                rotor_Velocity = 1;
            }
            else if (rotor_Velocity < 0)
            {
                rotor_Velocity = 0;
            }

            // Snapping to 0 lets the grounded no-fuel check above, which needs fuel at or below 0,
            // pass on a later frame.
            if (fuel < 0.1f)
            {
                fuel = 0;
            }

            // The pilot model shows only while someone is flying.
            if (controlsEnabled == true)
            {
                PlayerInCar.SetActive(true);
            }
            else
            {
                PlayerInCar.SetActive(false);
            }
        }
        else if (Virtual.mobile)
        {
            mobile = Virtual.mobile;
        }
	}
}
