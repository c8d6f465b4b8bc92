/*
 * Drives a NavMesh-and-Animator zombie. Each frame while Life is above zero, Update blends the
 * locomotion speed and runs StatusUpdate, which picks a target from the eyes, the ears or a forced
 * chase. Update then reacts to the animator's current state tags to play sounds and clear one-shot
 * bools. Damage arrives through ReceiveDamage, which lowers Life, sets wounded, block or hit
 * parameters, and can arm the scream-and-follow chain that Update completes on the hit layer.
 * Attack deals damage only while the attack clip is past its start. Start must run first, because
 * every other method uses the agent, animator, eyes and ears it fetches.
 */
using UnityEngine;
using System.Collections;

public class TPSA_AI_ZombieBehaviour : MonoBehaviour
{
	
	/// <summary>
	/// Idle walks at WalkSpeed and plays idle sounds; Following runs at RunSpeed and steers toward
	/// targetPosition, attacking within AttackDistance.
	/// </summary>
	public enum Status
	{
		Idle,
		Following
	}
	
	#region Zombie Variables
	
	public bool IsDead;
	public Transform SelfTransform;
	public Status status;
	public AudioSource Mounth;
    public Rigidbody AIRigidBody;
    public Transform AttackTarget;
    public float CurrentSpeed;
    public bool SawOrHeardTarget;
    /// <summary>
    /// ReceiveDamage subtracts the Damage of each hit that is not on Metal, and Update switches to
    /// the death branch once Life is zero or less.
    /// </summary>
    public float Life = 60f;
    public float RunSpeed = 3.5f;
    public float WalkSpeed = 1f;
    public float AttackDistance = 3f;
    public float GravityForce = 70f;	
	/// <summary>
	/// Seconds, counted down in FixedUpdate, during which a zombie that has just attacked stands
	/// still instead of attacking again.
	/// </summary>
	public float idleTimeAfterAttack = 10;
	public float Damage = 20;
	/// <summary>
	/// Die disables each of these.
	/// </summary>
	public Collider[] Colliders;  
	
	[System.NonSerialized]
	public float lookWeight; 
	[System.NonSerialized]
    public Transform targetInSight; 
	[System.NonSerialized]
    public HeadLookController HeadLook; 
		
	public AudioClip HitAudio;
	public AudioClip DieAudio;
	public AudioClip AttackAudio;
	public AudioClip ScreamAudio;
	public AudioClip[] IdleAudio;
	
	private TPSA_AI_Eyes Eyes;
	private TPSA_AI_Ears Ears;
	private Vector3 targetPosition;
	private NavMeshAgent agent;
	private Animator animator;	
	private float idleAfterAttackTimeCounter = 0;

	/// <summary>
	/// Set by Attack or by the weapon collision script on contact with the player, and cleared in
	/// Update whenever the attack state is not playing.
	/// </summary>
	[HideInInspector]
	public bool hitPlayer = false;
	
	/// <summary>
	/// Set when a hit sound plays; the random-scream step in Update consumes it once.
	/// </summary>
	private bool checkScream = false;
	/// <summary>
	/// Once the scream state has played, random screams are skipped.
	/// </summary>
	private bool screamed = false;
	/// <summary>
	/// Counts ReceiveDamage calls while alive; only the first, if the zombie was unaware, arms
	/// activateScreamAndFollow.
	/// </summary>
	private int howManyDamages = 0;
	private bool activateScreamAndFollow = false;
	/// <summary>
	/// Once true, StatusUpdate chases the Player-tagged object every frame and TargetIsInSight
	/// returns true at once; this private field is never set back to false.
	/// </summary>
	private bool goFindPlayer = false;	
	
	/// <summary>
	/// Zombie Animation Hash tags name
	/// </summary>	
	private static int AttackHashTag = Animator.StringToHash("Attack");
	/// <summary>
	/// These hashes are compared with the tagHash of the current state, so they must match the tags
	/// on Animator states, not the state names.
	/// </summary>
	private static int ScreamHashTag = Animator.StringToHash("Scream");
	private static int HitHashTag = Animator.StringToHash("Hit");
	private static int DieHashTag = Animator.StringToHash("Die");
	private static int WoundedHash = Animator.StringToHash("Wounded");
	
	private float idleAudioTime = 0f;
	/// <summary>
	/// True only while the attack-tagged state is past 1% of its clip; Attack ignores calls
	/// otherwise.
	/// </summary>
	private bool isAttacking = false;	
    /// <summary>
    /// While true, damage is ignored and movement toward the target is skipped, until the Recovered
    /// flag is seen in the wounded state.
    /// </summary>
    private bool isWounded = false;
    /// <summary>
    /// Makes the wounded reaction happen at most once per zombie.
    /// </summary>
    private bool wasWounded = false;
	
	#endregion
	
	
	#region Main Methods
	
	void Start () 
	{
		SelfTransform = this.transform;
        AIRigidBody = gameObject.GetComponent<Rigidbody>();
		Eyes = GetComponentInChildren<TPSA_AI_Eyes>();
		Ears = GetComponentInChildren<TPSA_AI_Ears>();
		Mounth = GetComponentInChildren<AudioSource>();
		// The target starts at the spawn point, so the distance and rotation code has a value
		// before anything is seen.
		targetPosition = this.transform.position;
		
		agent = GetComponent<NavMeshAgent>();
		agent.updateRotation = true;
		// With updatePosition off, the agent plans paths but does not move the transform;
		// StatusUpdate turns it on when chasing and off again while resting after an attack.
		agent.updatePosition = false;
		
		animator = GetComponent<Animator>();
		
		// Get Head LookController From Zombie Character.
		HeadLook = gameObject.GetComponent<HeadLookController>();
	}
	

	void Update ()
	{
		
		// Life, not IsDead, picks the branch, so after death Update keeps clearing animator bools
		// every frame.
		if(this.Life > 0)
		{
			// Update Zombie Locomotion Blends
			SetupAgentLocomotion();
			
			/// <summary>
			/// Update Status, search for enemies around
			/// </summary>
			StatusUpdate();
			

            /// <summary>
            /// When attack animation clip is playing.			
            /// </summary>			
			if(this.currentStateInfoTag(0) == AttackHashTag)
			{
				// normalizedTime runs from 0 at the clip start to 1 at its end, so damage turns on
				// just after the attack clip begins.
				float t = this.currentAnimationTime(0);
				if(t > 0.01f)
				{
					// Activate Attack for this frame
					isAttacking = true;	
				}
				else
				{
					isAttacking = false;
				}								
				
				if(this.HitAudio != null)
				{
					// Attack is still true only on the first frame of the state, since it is
					// cleared just below, so the sound plays once per attack.
					if(animator.GetBool("Attack"))
					{
						Mounth.PlayOneShot(AttackAudio);
					}
				}
				
				this.animator.SetBool("Attack",false);
			}
			else
			{
                // disable hit damage
				this.hitPlayer = false;	
				// do not allow zombie to hit you
				this.isAttacking = false;	
			}
			
            /// <summary>
            /// When scream animation clip is playing			
            /// </summary>
			if(currentStateInfoTag(0) == ScreamHashTag)
			{				
				if(this.HitAudio != null)
				{
					// As with Attack, Scream is true only on the state's first frame, so the
					// scream sound plays once.
					if(animator.GetBool("Scream"))
					{
						Mounth.PlayOneShot(this.ScreamAudio);
					}
				}
				this.animator.SetBool("Scream",false);
				this.screamed = true;
				this.activateScreamAndFollow = false;
			}
			
            /// <summary>
            /// When hit animation clip is playing			
            /// </summary>
			if(currentStateInfoTag(2) == HitHashTag)
			{
				if(this.HitAudio != null)
				{
					// Hit reactions are read from animator layer 2, not the base layer. GetHit is
					// true only on the hit state's first frame, so the sound and the scream check
					// fire once per hit.
					if(animator.GetBool("GetHit"))
					{
						this.checkScream = true;
						Mounth.PlayOneShot(this.HitAudio);
					}
				}
				this.animator.SetBool("GetHit",false);
				
				// Set by the first hit on an unaware zombie; it turns that hit into a scream and a
				// permanent chase.
				if(activateScreamAndFollow == true)
				{
					this.checkScream = false;
					animator.SetBool("Scream",true);
					SawOrHeardTarget = true;
					status = Status.Following;
					goFindPlayer = true;										
				}
			}
			
            /// <summary>
            /// If zombie is wounded			
            /// </summary>
            if(this.isWounded == true && this.currentStateInfoTag(0) == WoundedHash)
            {
                // Wounded is cleared once its state is entered. The zombie stays wounded until
                // WaitRecoverTime sets Recovered, 15 seconds after the wound.
                if(animator.GetBool("Wounded") == true)
                {
                    animator.SetBool("Wounded", false);
                }
                if(animator.GetBool("Recovered") == true)
                {
                    this.isWounded = false;
                }
            }
			
            /// <summary>
            /// Do some random scream stuff			
            /// </summary>
			if(this.screamed == false && this.checkScream == true  )
			{
				// The integer Random.Range excludes 9, so it yields 0 to 8; three of these nine
				// values scream, a one-in-three chance per hit.
				int rand = Random.Range(0,9);
				if(rand == 0 || rand == 4 || rand == 8)
				{
					this.animator.SetBool("Scream", true);
				}
				// Cleared whether or not a scream was chosen, so each hit rolls only once.
				checkScream = false;
			}
			
		}
		// zombie is dead, animate death and do some stuff
		else
		{
			// The dead branch clears each action bool every frame, so a hit arriving after death
			// cannot leave Block, Wounded, GetHit, Scream or Attack set.
			if(this.animator.GetBool("Block"))
				this.animator.SetBool("Block", false);
			
			if(this.animator.GetBool("Wounded"))
            {
                this.animator.SetBool("Wounded", false);
            }
			
			
			if(this.animator.GetBool("GetHit"))
				this.animator.SetBool("GetHit",false);

			if(this.animator.GetBool("Scream"))
				this.animator.SetBool("Scream",false);
			
			if(this.animator.GetBool("Attack"))
				this.animator.SetBool("Attack",false);
			
			this.Eyes.Active = false;
			this.Ears.Active = false;
			
			// Die stays true until the death-tagged state is current, then it is cleared.
			if(currentStateInfoTag(0) == DieHashTag)
			{
				if (animator.GetBool("Die")) 							
					this.animator.SetBool("Die",false);			
			}			
		}
	}
	
	/// <summary>
	/// Count down the idle time after an attack and apply gravity.
	/// </summary>	
	void FixedUpdate ()
	{		
		// The counter runs in fixed time steps, so with idleTimeAfterAttack at 10 a zombie waits
		// about 10 seconds between attacks, whatever the frame rate.
		if(this.idleAfterAttackTimeCounter > 0)
		{
			this.idleAfterAttackTimeCounter -= Time.fixedDeltaTime;
		}
		this.ApplyGravity();
		
	}
	
    /// <summary>
    /// Setup Zombie Speed And Locomotion
    /// </summary>	
	void SetupAgentLocomotion ()
	{
		// At the destination the Speed blend eases to 0 with 1.1 s damping; while moving, 0.2 s
		// damping follows the agent closely.
		if (AgentDone())
		{
			this.CurrentSpeed = 0;
			this.animator.SetFloat("Speed", this.CurrentSpeed, 1.1f, Time.deltaTime);
		}
		else
		{
			// This is the speed the agent wants to travel, and it is used as the blend value even
			// while updatePosition is off.
			var SpeedTarget = agent.desiredVelocity.magnitude;
			this.CurrentSpeed = SpeedTarget;
			this.animator.SetFloat("Speed", this.CurrentSpeed, 0.2f, Time.deltaTime);					
		}		
	}
	
    /// <summary>
    /// Access zomie state animation layer
    /// </summary>	
    /// <returns>
    /// The state animation layer
    /// </returns>
    /// <param name='layer'>
    /// Layer to access
    /// </param>
	int currentStateInfoTag(int layer)
	{
		return this.animator.GetCurrentAnimatorStateInfo(layer).tagHash;
	}
	
	// Get animation Time.
	float currentAnimationTime(int layer)
	{
		return this.animator.GetCurrentAnimatorStateInfo(layer).normalizedTime;
	}	
	
	
    /// <summary>
    /// Check if Zombie is done moving
    /// </summary>	
    /// <returns>
    /// returns true if zombie stopped
    /// </returns>
	bool AgentDone ()
	{
		// While a path is still being computed, the zombie is not treated as finished moving.
		return !agent.pathPending && AgentStopping();
	}
	
	bool AgentStopping ()
	{
		return agent.remainingDistance <= agent.stoppingDistance;
	}

	#endregion
	
	/// <summary>
	/// Reads the eyes' player hits and chooses the target, then sets agent speed and movement from
	/// status, distance and facing. Attack, scream, and death while Idle force the speed to zero at
	/// the end.
	/// </summary>
	void StatusUpdate()
	{		
		int numHitsInPerson = 0;		
		
		// Cleared every frame; it stays null unless the eyes see the player this frame or a forced
		// chase sets it.
		this.targetInSight = null;
		if(Eyes != null)
		{
			if(Eyes.frontHits.Count > 0)
			{
				foreach(var hit in Eyes.frontHits)
				{
					if(hit.collider)
					{
						// Every front hit tagged Player counts, and the last one becomes the
						// target.
						if(hit.collider.tag == "Player")
						{						
							numHitsInPerson++;
							this.targetInSight = hit.transform;
							this.targetPosition = this.targetInSight.position;						
						}
					}
				}
			}
		}
		
		if(this.SawOrHeardTarget == true)
		{
			// Once the zombie is aware, the eyes switch off and tracking relies on goFindPlayer
			// finding the Player object.
			this.Eyes.Active = false;
		}
		
		if(goFindPlayer == true)
		{
			this.agent.speed = this.RunSpeed;
			this.SawOrHeardTarget = true;
			this.targetInSight = GameObject.FindGameObjectWithTag("Player").transform;
			this.targetPosition = this.targetInSight.position;
			this.status = Status.Following;	
		}
		
		// Called for its effects: it sets goFindPlayer and targetPosition from sight or hearing,
		// or clears SawOrHeardTarget.
		this.TargetIsInSight(numHitsInPerson);
		
		if(this.status == Status.Idle)
		{
			this.agent.speed = this.WalkSpeed;
			// Play Idle audio sound
			if(IdleAudio.Length > 0 && idleAudioTime < Time.time)
			{
				idleAudioTime = Time.time + 2.5f;
				var randomIdleAudio = Random.Range(0,this.IdleAudio.Length);
				Mounth.PlayOneShot(IdleAudio[randomIdleAudio]);
			}
		}
		else if(this.status == Status.Following)
		{
            agent.speed = RunSpeed;
			
			float dist = Vector3.Distance(targetPosition, SelfTransform.position);
	        // The dot product of forward and the unit direction to the target is the cosine of the
	        // angle between them; above 0.9 means within about 26 degrees.
	        float dot = Vector3.Dot(SelfTransform.forward, (targetPosition - SelfTransform.position).normalized);
				
			if(dist <= this.AttackDistance)
			{
                if(this.isWounded == false)
                {
                    this.RotateTowards();
                }
                if (dot > 0.9f && this.idleAfterAttackTimeCounter <= 0) {
						
					this.animator.SetBool("Block", false);
					this.animator.SetBool("Attack", true);
					// Status drops to Idle for this frame; while goFindPlayer is set, the next
					// StatusUpdate puts it back to Following.
					this.status = Status.Idle;
					
					idleAfterAttackTimeCounter = idleTimeAfterAttack;
				}
				else if(this.SawOrHeardTarget)
				{
					if(idleAfterAttackTimeCounter > 0)
					{
						// While resting after an attack, the agent is frozen and CurrentSpeed
						// decays.
						agent.updateRotation = false;
						agent.updatePosition = false;
						agent.speed = 0;
						agent.Stop();
						this.SpeedDown();							
					}
					else
					{
						// In range but not yet facing the target: walk to it.
						agent.updateRotation = true;
						agent.updatePosition = true;
						agent.speed = this.WalkSpeed;
						if(this.isWounded == false)
						{
							this.MoveToTarget();
						}
					}							
				}				
			}
			else
			{
				// Out of range: run at the target once the rest time is over.
				if(idleAfterAttackTimeCounter <= 0)
				{
					if(this.SawOrHeardTarget)
					{
						agent.updateRotation = true;
						agent.updatePosition = true;
						agent.speed = this.RunSpeed;
                        if (this.isWounded == false)
                        {
                            this.MoveToTarget();
                        }
					}
				}
				else
				{
					agent.updateRotation = false;
					agent.updatePosition = false;
					agent.speed = 0;
					agent.Stop();
					this.SpeedDown();							
				}
			}
		}	
		
		// Overrides the speeds set above, pinning the zombie in place.
		if(this.currentStateInfoTag(0) == AttackHashTag || this.currentStateInfoTag(0) == ScreamHashTag ||  
		   (this.currentStateInfoTag(0) == DieHashTag &&  this.status == Status.Idle) )
		{
			agent.speed = 0;
			CurrentSpeed = 0;	
		}		
	}
	
	void SpeedDown()
	{
		// Lerp with t = 0.5 × deltaTime; at 60 fps t is about 0.0083, so a speed of 3.5 falls to
		// about 3.47 per frame.
		this.CurrentSpeed = Mathf.Lerp(this.CurrentSpeed,0, 0.5f * Time.deltaTime);
	}
	
	bool TargetIsInSight(int hitsInPerson)
	{
		// Go Find Player
		if(goFindPlayer)
		{
			return true;
		}
		
		// Sight takes priority over hearing for the target position.
		if(hitsInPerson > 0 || this.Ears.HearSteps)
		{
			if(hitsInPerson > 0)
			{
				this.targetPosition = this.targetInSight.position;
			}
			else if(this.Ears.HearSteps)
			{
				this.targetPosition = this.Ears.SoundSourcePosition;
			}
			goFindPlayer = true;
			return true;		
		}
		
		if(this.status == Status.Following)
		{			
			// Reached only while goFindPlayer is false: losing the target clears awareness, which
			// stops the chase branches from moving the agent.
			this.SawOrHeardTarget = false;			
		}		
		
		return false;		
	}

    /// <summary>
    /// Move zombie towards the attack target.
    /// </summary>	
	void MoveToTarget()
	{
        // The destination is AttackTarget, not targetPosition; with no AttackTarget set, no new
        // destination is given.
        if (this.AttackTarget != null)
        {
            this.agent.SetDestination(this.AttackTarget.position);
        }
    }
	
	void ApplyGravity()
	{		
		if(this.IsDead)
			return;
		
		// Pushes down with GravityForce along -Y each physics step, only while moving and alive.
		if(this.CurrentSpeed > 0)
		{
			var AntiBump = new Vector3(0,-1,0);
			this.AIRigidBody.AddForce(AntiBump * GravityForce);			
		}		
	}
	
    /// <summary>
    /// Rotate Zombie towards the enemy.
    /// </summary>			
	void RotateTowards()
	{			
        // Slerp with t = 2 × deltaTime turns a fraction of the remaining angle each frame, about
        // 3% at 60 fps, so the turn eases in.
        Vector3 targetDir = (targetPosition - SelfTransform.position).normalized;
        Quaternion rot = Quaternion.LookRotation(targetDir);
        SelfTransform.rotation = Quaternion.Slerp(SelfTransform.rotation,
                                                  rot, 2.0f * Time.deltaTime);
		
	}
	
    /// <summary>
    /// Attack player.
    /// </summary>
    /// <param name='pl'>
    /// Player Parameters.
    /// </param>
	public void Attack(GameObject pl)
	{
        // Outside the active attack window, contact deals nothing.
        if (!isAttacking)
        {				
			return;
		}
		
		TPSA_PlayerController pc = pl.GetComponent<TPSA_PlayerController>();
		
		if(pc != null)
		{
			// The ray runs from the zombie along its forward direction, so the receiver can work
			// out the hit direction; Power is 0.
			TPSA_Damage dmg = new TPSA_Damage(); 
			dmg.hit = new RaycastHit();
			dmg.collider = pl.GetComponent<Collider>();
            dmg.ray = new Ray(SelfTransform.position, 

                              SelfTransform.forward);
			dmg.Damage = Damage;
			dmg.Power = 0;		
			
			// Sent to the player's object and its parents, with no error if nothing handles it.
			pc.SendMessageUpwards("ReceiveDamage",dmg, SendMessageOptions.DontRequireReceiver);
			hitPlayer = true;
		}
	}
	
    /// <summary>
    /// Animate Project head.
    /// </summary>	
	public void ProtectHead()
	{
        // Blocks only while aware, alive and not wounded, and WaitProtectHead drops the block
        // after 10 seconds. Otherwise an active block is cleared.
        if (this.animator.GetBool("Block") == false && this.SawOrHeardTarget &&

            this.IsDead == false && this.isWounded == false)
        {
            this.animator.SetBool("Block", true);
            StartCoroutine(this.WaitProtectHead());
        }
        // If the enemy doesnt see or hear you, disable this action
        else if (this.animator.GetBool("Block"))
        {
            this.animator.SetBool("Block", false);
        }
	}	
	
		
    /// <summary>
    /// Method to receive damage.
    /// </summary>
    /// <param name='dmg'>
    /// TPSA_Damage parameters.
    /// </param>
	public void ReceiveDamage(TPSA_Damage dmg)
	{
        // A wounded zombie takes no damage until it recovers.
        if (this.IsDead || this.isWounded)
        {
            return;
        }
		if(Life > 0)
		{
			// Counts every call while alive, including hits on Metal.
			this.howManyDamages++;
			
			if(dmg.collider)
			{
				// If you hit metal, zombie dont take damage
				if(dmg.collider.tag != "Metal")
				{
                    if (this.isWounded == false)
                    {
                        Life -= dmg.Damage;
                    }
				}
			}

            // The wound reaction happens once: at Life 100 or less the zombie goes down, otherwise
            // it blocks. With the default Life of 60, any first hit meets this.
            if (this.wasWounded == false)
            {
                if (Life <= 100f)
                {
                    this.animator.SetBool("Wounded", true);
                    this.animator.SetBool("Recovered", false);
                    this.wasWounded = true;
                    this.isWounded = true;
                    StartCoroutine(this.WaitRecoverTime());
                }
                else
                {
                    this.ProtectHead();
                }
            }
			
            // Reversing the ray points back toward the shooter; it is then made local, jittered by
            // up to 0.2, flattened and normalized. A shot into the face comes in along the
            // zombie's -forward, so reversed it is local (0,0,1), giving Hit_x ≈ 1 and Hit_y ≈ 0.
            Vector3 dir = -dmg.ray.direction;
            dir = SelfTransform.InverseTransformDirection(dir);
            dir += Random.insideUnitSphere * 0.2f;
            dir.y = 0;
            dir = dir.normalized;

            var animX = dir.z;
            var animY = dir.x;
			
			this.animator.SetFloat("Hit_y",animY);
			this.animator.SetFloat("Hit_x",animX);
			
			this.animator.SetBool("GetHit",true);
			
			// Only the first hit on an unaware zombie arms the scream-and-follow path that Update
			// completes.
			if(this.howManyDamages == 1 && this.SawOrHeardTarget == false)
			{				
				this.activateScreamAndFollow = true;
			}			
			
			if(this.Life <= 0)
			{
                this.animator.SetBool("GetHit", false);
				this.Die();
			}
		}
		else
		{
			this.animator.SetBool("GetHit",false);
			this.Die();
		}
	}

    private IEnumerator WaitRecoverTime()
    {
        // Recovered lets Update clear isWounded once the wounded state is current.
        yield return new WaitForSeconds(15.0f);
        this.animator.SetBool("Recovered", true);
    }
	IEnumerator WaitProtectHead()
	{
		// Ends the block that ProtectHead started, after 10 seconds.
		yield return new WaitForSeconds(10.0f);
		this.animator.SetBool("Block",false);		
	}
	
	public void Die()
	{		
		// The guard makes the death sequence run only once.
		if(this.IsDead == false)
		{			
			animator.SetBool("Block", false);
            animator.SetBool("Wounded", false);
			agent.Stop();
			this.IsDead = true;
			// A kinematic body ignores forces; ApplyGravity also returns early once IsDead is set.
			GetComponent<Rigidbody>().isKinematic = true;			
			animator.SetBool("Die",true);
			if(this.Colliders.Length > 0)
			{
				foreach(Collider coll in this.Colliders)
				{
					coll.enabled = false;
				}
			}			
			// Play Die Sounds
			if(this.HitAudio != null)
			{					
				Mounth.PlayOneShot(DieAudio);
			}
			
			// The 13 second delay leaves time for the death animation and sound.
			Destroy(this.gameObject,13);
		}
    }
	

}
