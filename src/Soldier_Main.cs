/*
 * Runs an enemy soldier that patrols a waypoint loop, attacks a given target in bursts, reloads,
 * moves to hide zones, burns and dies into a ragdoll, offline or over Photon. Only the owner, or
 * any copy offline, runs the AI: NoUpdate is a state machine over AI_Target and State_Target that
 * reschedules itself with Invoke, and AutoSync ticks burn damage every 2 s. Coroutines ease the
 * walk and fire animation values and, when owned online, mirror them to peers by RPC. Other copies
 * only apply SyncWalk, SyncFire, SpawnBullet and DestroyAll.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class Soldier_Main : MonoBehaviour {

    public NavMeshAgent Agent;
    public Animator animator;
    public string EnemyTag = "Player";
    /// <summary>
    /// Resolves the live target: a Mobile whose InputNaw is Mobile yields its MyCurTargetPosition,
    /// any other Mobile yields the stored head transform, and when the setter found no Mobile the
    /// result is null.
    /// </summary>
    Transform TargetEnemy {
        get {
            if (TargetMobile)
            {
                if (TargetMobile.InputNaw == InputType.Mobile)
                {
                    return TargetMobile.MyCurTargetPosition;
                }
                else
                {
                    return EnemyHead;
                }
            }
            else
            {
                return null;
            }
        }
        set
        {
            EnemyHead = value;
            TargetMobile = value.GetComponentInParent<Mobile>();
        }
    }
    Mobile TargetMobile;
    Transform EnemyHead;
    public Soldier_Weapon Weapon;
    public Soldier_Waypoints WaypointManager;
    public PhotonView View;

    public Soldier_AI AI_Target;
    public Soldier_State State_Target;
    public Soldier_WalkState Walk_Target;
    
	public float StopDistance = 1.5f;
    public float RandomTime = 10f;
	public float Health = 100f;

    Vector2 Walk;
    int NextWaypoint = 0;
    bool InNetwork = false;
    bool isMine = false;
    Transform tr;
    Vector3 RandomPos;
    /// <summary>
    /// LastRandom gates relocation rolls during attack and IdleTime ends a patrol pause; both are
    /// compared with Time.time.
    /// </summary>
    float LastRandom;
    float IdleTime;
    float LastDist = 0f;
    float FireLayer = 0f;
    int AmmoFired = 0;

    private RagdollState Ragdoll = RagdollState.Animated;
    public AudioSource Audio;

    void DrawPath(UnityEngine.NavMeshPath path)
    {
        if (path.corners.Length < 2)
            return;

        switch (path.status)
        {
            case NavMeshPathStatus.PathComplete:
                c = Color.white;
                break;
            case NavMeshPathStatus.PathInvalid:
                c = Color.red;
                break;
            case NavMeshPathStatus.PathPartial:
                c = Color.yellow;
                break;
        }
    }

	void Start () {
        SetBlood();
        tr = transform;
        InNetwork = Virtual.inNetwork;
        // Only copies that run the AI, the owner or any offline copy, convert the waypoint
        // transforms into positions for NoUpdate.
        if ((Virtual.inNetwork && View.isMine) || !InNetwork)
        {
            List<Vector3> positions = new List<Vector3>(0);
            foreach (Transform point in WaypointManager.Waypoints)
            {
                positions.Add(point.position);
            }
            WaypointManager.WayPoints = positions.ToArray();
        }
        isMine = View.isMine;
        // Animated makes the bodies kinematic and enables the animator; Die asks for Ragdolled.
        SetRagdoll(RagdollState.Animated);
        // Starts the two self-rescheduling loops; each NoUpdate or AutoSync call queues its next
        // run with Invoke.
        if (isMine || !InNetwork)
        {
            NoUpdate();
            AutoSync(); 
        }
        // Remote copies switch off their NavMeshAgent so it does not move them; they only apply
        // RPCs.
        if (!isMine && InNetwork)
            Agent.enabled = false;
	}

    public void SetEnemy(Transform target)
    {
        TargetEnemy = target;
        AI_Target = Soldier_AI.Attack;
    }
    
    /// <summary>
    /// StopWalk and StartWalk loop only while Walk_Target holds their value, so setting it first
    /// makes a newly started coroutine end the other's loop on its next frame.
    /// </summary>
    void StopAI()
    {
        Walk_Target = Soldier_WalkState.Stop;
        StartCoroutine(StopWalk());
    }

    void StartAI()
    {
        Walk_Target = Soldier_WalkState.Start;
        StartCoroutine(StartWalk());
    }

    /// <summary>
    /// Adds 0.1 per frame, so the fire pose reaches full weight in about ten frames; StopFire
    /// lowers it the same way.
    /// </summary>
    IEnumerator StartFire()
    {
        while (FireLayer < 1f)
        {
            FireLayer += 0.1f;
            animator.SetLayerWeight(1, FireLayer);
            yield return new WaitForEndOfFrame();
        }
    }

    IEnumerator StopFire()
    {
        while (FireLayer > 0f)
        {
            FireLayer -= 0.1f;
            animator.SetLayerWeight(1, FireLayer);
            yield return new WaitForEndOfFrame();
        }
    }

    IEnumerator StopWalk()
    {
        // Walk.y falls at 5 per second, so from 1 it reaches 0 in about 0.2 s; then Walk_Target is
        // cleared and the loop ends after one more frame.
        while (Walk_Target == Soldier_WalkState.Stop)
        {
            if (Walk.y > 0)
            {
                Walk.y -= Time.deltaTime * 5f;
            }
            else
            {
                Walk.y = 0f;
                Walk_Target = Soldier_WalkState.None;
            }
            
            animator.SetFloat("Vertical", Walk.y);
            if (InNetwork && isMine)
            {
                View.RPC("SyncWalk", PhotonTargets.Others, Walk);
            }
            yield return new WaitForEndOfFrame();
        }
        animator.SetFloat("Vertical", Walk.y);
        if (InNetwork && isMine)
        {
            View.RPC("SyncWalk", PhotonTargets.Others, Walk);
        }
    }

    IEnumerator StartWalk()
    {
        while (Walk_Target == Soldier_WalkState.Start)
        {
            if (Walk.y < 1)
            {
                Walk.y += Time.deltaTime * 5f;
            }
            else
            {
                Walk.y = 1f;
                Walk_Target = Soldier_WalkState.None;
            }
            animator.SetFloat("Vertical", Walk.y);
            if (InNetwork && isMine)
            {
                View.RPC("SyncWalk", PhotonTargets.Others, Walk);
            }
            yield return new WaitForEndOfFrame();
        }
        animator.SetFloat("Vertical", Walk.y);
        if (InNetwork && isMine)
        {
            View.RPC("SyncWalk", PhotonTargets.Others, Walk);
        }
    }
    private void AutoSync()
    {
        // Burning lasts until LastFire: before then each 2 s tick deals 10 damage, so a fresh 20 s
        // burn from ApplyDamage deals up to about 100.
        if (FireNaw && LastFire < Time.timeSinceLevelLoad)
        {
            FireNaw = false;
        }
        else if (FireNaw)
        {
            ApplyDamage(10f, false);
        }
        // LastFireNaw is the state last applied, so FireObject and SyncFire change only when
        // burning starts or stops.
        if (FireNaw != LastFireNaw)
        {
            LastFireNaw = FireNaw;
            FireObject.SetActive(FireNaw);
            if (InNetwork)
            {
                View.RPC("SyncFire", PhotonTargets.Others, FireNaw);
            }
        }
        Invoke("AutoSync", 2f);
    }

    [PunRPC]
    void SyncFire(bool fireNaw)
    {
        FireObject.SetActive(fireNaw);
    }
    [PunRPC]
    void SyncWalk(Vector2 walk)
    {
        animator.SetFloat("Vertical", walk.y);
        animator.SetFloat("Horizontal", walk.x);
    }
    void LateUpdate()
    {
        // Turns only the yaw toward the target each frame and keeps pitch and roll; at 60 fps the
        // blend factor 15 * deltaTime is 0.25.
        if (!Dead && AI_Target == Soldier_AI.Attack && TargetEnemy != null)
        {
            enemy = TargetEnemy.position;
            myPos = tr.position;
            Vector3 turned = Quaternion.Lerp(tr.rotation, Quaternion.LookRotation(enemy - myPos), 15 * Time.deltaTime).eulerAngles;
            Vector3 current = tr.eulerAngles;
            tr.rotation = Quaternion.Euler(current.x, turned.y, current.z);
        }
    }

    /// <summary>
    /// Replays on this copy a shot fired by the owner: a bullet at pos aimed at the cached enemy
    /// position, pushed along forward with 100 * Weapon.Force, plus a random fire clip.
    /// </summary>
    void SpawnBullet(Vector3 pos, Vector3 forward)
    {
        GameObject bullet;
        if (!InNetwork)
        {
            bullet = (GameObject)(Instantiate(Weapon.Bullet, pos, Quaternion.identity));
        } else {
            bullet = PhotonNetwork.Instantiate(Weapon.Bullet.name, pos, Quaternion.identity, 0);
        }
        bullet.transform.LookAt(enemy);
        bullet.GetComponent<Rigidbody>().AddForce(forward * 100f * Weapon.Force);
        Audio.PlayOneShot(Weapon.FireSound[Random.Range(0, Weapon.FireSound.Length)]);
    }
    private void NoUpdate()
	{
		if(!Dead)
		{
			if(TargetEnemy==null)
			{
				AI_Target=Soldier_AI.Patrul;
				State_Target=Soldier_State.Go;
			}
			if(AI_Target==Soldier_AI.Patrul)
			{
				if(State_Target==Soldier_State.Go)
				{
                    // A waypoint counts as reached when the end of the agent's current path lies
                    // within StopDistance, 1.5 by default, of HitPosition.
                    float dist = Vector3.Distance(Agent.path.corners[Agent.path.corners.Length - 1], HitPosition.position);
					if(dist<=StopDistance)
					{
						// The idle branch resumes once Time.time passes IdleTime; with the 3 s
						// reschedule and then 1 s ticks the pause lasts about 5 to 6 s.
						IdleTime=Time.time+5f;
                        // After the last waypoint, patrol wraps back to WayPoints[0].
                        if (NextWaypoint == WaypointManager.WayPoints.Length - 1)
						{
							NextWaypoint=0;
							Agent.destination=WaypointManager.WayPoints[NextWaypoint];
						}
						else
						{
							NextWaypoint++;
							Agent.destination=WaypointManager.WayPoints[NextWaypoint];
						}
                        // The next destination is already set; the agent halts, walking eases out,
                        // and the early return skips the 1 s reschedule below.
                        Agent.Stop();
                        StopAI();
                        State_Target = Soldier_State.Idle;
                        Invoke("NoUpdate", 3f);
                        return;
					} else {
                        Agent.destination = WaypointManager.WayPoints[NextWaypoint];
                        Agent.Resume();
                        StartAI();
                        if (FireLayer > 0f)
                        {
                            StartCoroutine("StopFire");
                        }
                    }
				}
				else
				{
					if(IdleTime<Time.time)
					{
                        State_Target = Soldier_State.Go;
                        StartAI();
                        if (FireLayer > 0f)
                        {
                            StartCoroutine("StopFire");
                        }
                        Agent.Resume();
                    }
				}
                Invoke("NoUpdate", 1f);
            } else if(AI_Target==Soldier_AI.Attack)
			{
				// Attack measures from HitPosition and fires only between MinFireDistance and
				// MaxFireDistance and when the Mask linecast hits nothing or a collider tagged
				// EnemyTag.
				enemy = TargetEnemy.position;
                myPos = HitPosition.position;
				float dist = Vector3.Distance(enemy,myPos);
				if(Weapon.AmmoIn > 0)
				{
					RaycastHit hit;
                    bool see = false;
                    if (Physics.Linecast(HitPosition.position, enemy, out hit, Mask))
                        see = true;
                    if (!see)
                        see = true;
                    bool fired = false;
					if(Weapon.MinFireDistance<dist
						&& Weapon.MaxFireDistance>dist)
					{
						if(see) {
							if((hit.collider!=null && hit.collider.tag==EnemyTag) || !hit.collider)
							{
                                Debug.Log("Bad Start");
								Agent.Stop();
								StopAI();
                                if(FireLayer<1f)
                                {
                                    StartCoroutine("StartFire");
                                }
                                // Each shot halts the agent, spends AmmoOneFire rounds, spawns a
                                // bullet here and, when owned online, has peers spawn theirs
                                // through SpawnBullet.
                                AmmoFired++;
								Weapon.AmmoIn-=Weapon.AmmoOneFire;
								GameObject bullet;
                                if (!InNetwork)
                                {
                                    bullet = (GameObject)(Instantiate(Weapon.Bullet, Weapon.BulletSpawnPos.position, Quaternion.identity));
                                } else {
                                    bullet = PhotonNetwork.Instantiate(Weapon.Bullet.name, Weapon.BulletSpawnPos.position, Quaternion.identity, 0);
                                }
								bullet.transform.LookAt(enemy);
								bullet.GetComponent<Rigidbody>().AddForce(bullet.transform.forward*100f*Weapon.Force);
                                Audio.PlayOneShot(Weapon.FireSound[Random.Range(0, Weapon.FireSound.Length)]);
                                if(InNetwork && isMine)
                                {
                                    View.RPC("SpawnBullet", PhotonTargets.Others, Weapon.BulletSpawnPos.position, bullet.transform.forward);
                                }
                                fired = true;
							}
						} 
					}
                    if (!fired)
                    {
                        // No shot: past max range or blocked by a non-enemy collider means chasing
                        // the target; otherwise, once LastRandom has passed, a roll may send it to
                        // a hide zone.
                        if(Weapon.MaxFireDistance<dist || !see || (hit.collider && hit.collider.tag!=EnemyTag)) {
                            StartAI();
                            if (FireLayer > 0f)
                            {
                                StartCoroutine("StopFire");
                            }
                            Agent.destination = enemy;
                            Agent.Resume();
                        } else if(LastRandom<Time.time) {
                            // Integer Random.Range excludes the max, so rnd is in -1000..999 and
                            // -249..249 holds 499 of 2000 values, about a 25% chance per eligible
                            // tick.
                            int rnd = Random.Range(-1000,1000);
                            if(rnd>-250 && rnd<250)
                            {
                                AI_Target=Soldier_AI.ChangePos;
                                float zoneDistance;
                                // The destination comes from the HideZoneControl on the object
                                // tagged System, queried with HitPosition and the enemy position.
                                RandomPos = GameObject.FindWithTag("System").GetComponent<HideZoneControl>().GetNearZone(HitPosition.position, enemy, out zoneDistance);
                                Agent.destination = RandomPos;
                                // Infinity keeps the stall test from stopping the agent on the
                                // first ChangePos tick, before a real remainingDistance is
                                // recorded.
                                LastDist = Mathf.Infinity;
                            }
                        }
                    }
				} else {
                    // Empty magazine: the loop is not rescheduled here; Reload restarts NoUpdate
                    // after the reload clip.
                    if (FireLayer > 0f)
                    {
                        StartCoroutine("StopFire");
                    }
					StartCoroutine("Reload");
					return;
				}
                // Attack ticks every 0.2 s until three shots have been fired, then AmmoFired
                // resets and the next tick waits 1 s, giving bursts of three.
                if (AmmoFired < 3)
                {
                    Invoke("NoUpdate", 0.2f);
                }
                else
                {
                    AmmoFired = 0;
                    Invoke("NoUpdate", 1f);
                }
            } else {
				float dist = Vector3.Distance(RandomPos,HitPosition.position);
                // Also stops when remainingDistance has not shrunk by 1 m or more since the last
                // tick, so a stalled agent gives up.
                if (dist < StopDistance || (LastDist - Agent.remainingDistance)<1f) {
					Agent.Stop();
					// Leaving ChangePos goes back to Attack while a target exists, and LastRandom
					// blocks another relocation roll for RandomTime, 10 s by default.
					if(TargetEnemy!=null)
					{
						AI_Target=Soldier_AI.Attack;
					} else {
						AI_Target=Soldier_AI.Patrul;
					}
					LastRandom=Time.time+RandomTime;   
                } else {
                    LastDist = Agent.remainingDistance;
                    Agent.destination = RandomPos;
                    Agent.Resume();
				}
                Invoke("NoUpdate", 1f);
			}
            if (Health <= 0f)
            {
                Die();
            }
        }
	}

    /// <summary>
    /// Tags every child rigidbody Blood and gives it a ToAI relay pointing back here, so a hit on
    /// any limb reaches this soldier.
    /// </summary>
    void SetBlood()
    {
        Rigidbody[] bodies = GetComponentsInChildren<Rigidbody>();
        for (int i = 0; i < bodies.Length; i++)
        {
            bodies[i].tag = "Blood";
            ToAI relay = bodies[i].gameObject.AddComponent<ToAI>();
            relay.AI = this;
        }
    }
    /// <summary>
    /// Refills AmmoIn at once, then waits the reload clip length before resuming Attack and
    /// restarting the NoUpdate loop.
    /// </summary>
    IEnumerator Reload()
    {
        animator.SetTrigger("Reload");
        Audio.PlayOneShot(Weapon.ReloadSound);
        Weapon.AmmoIn = Weapon.AmmoMax;
        yield return new WaitForSeconds(Weapon.Anim.Reload.length);
        AI_Target=Soldier_AI.Attack;
        NoUpdate();
    }
	/// <summary>
	/// Health drops on whichever copy this runs, but only the owner or an offline copy turns Health
	/// &lt;= 0 into Die, and Dead stops a second call.
	/// </summary>
	public void ApplyDamage(float dmg, bool flamethrower)
	{
		Health-=dmg;
        if (Health <= 0f && !Dead)
        {
            if(!InNetwork || isMine)
            {
                Dead = true;
                Die();
            }
        }
        if (flamethrower)
        {
            LastFire = Time.timeSinceLevelLoad + 20f;
            FireNaw = true;
        }
	}
	/// <summary>
	/// Reports the kill to mission control; offline the body ragdolls, the object goes after 30 s
	/// and this component at once; online DestroyAll is sent buffered so late joiners get it too.
	/// </summary>
	void Die()
	{
        FireNaw = false;
        FireObject.SetActive(FireNaw);
        if (InNetwork)
        {
            View.RPC("SyncFire", PhotonTargets.Others, FireNaw);
        }
        Dead = true;
        Virtual.inv.MissionControl.MissionEndByEnemy("Soldier");
        if (!InNetwork)
        {
            SetRagdoll(RagdollState.Ragdolled);
            Destroy(gameObject, 30f);
            Destroy(this);
        } else {
            View.RPC("DestroyAll", PhotonTargets.AllBufferedViaServer);
        }
	}
    [PunRPC]
    void DestroyAll()
    {
        // Every copy ragdolls and disables this component, stopping LateUpdate; only the owner
        // removes the networked object, 30 s later through Destroyer.
        SetRagdoll(RagdollState.Ragdolled);
        if (isMine)
        {
            StartCoroutine(Destroyer());
        }
        Dead = true;
        enabled = false;
    }
    IEnumerator Destroyer()
    {
        yield return new WaitForSeconds(30f);
        PhotonNetwork.Destroy(gameObject);
    }
    Color c;

    public LayerMask Mask;

    void SetRagdoll(RagdollState state)
    {
        if (state == RagdollState.Ragdolled)
        {
            Rigidbody[] body = GetComponentsInChildren<Rigidbody>();
            foreach (Rigidbody bd in body)
            {
                bd.isKinematic = false;
            }
            animator.enabled = false;
        }
        else
        {
            Rigidbody[] body = GetComponentsInChildren<Rigidbody>();
            foreach (Rigidbody bd in body)
            {
                bd.isKinematic = true;
            }
            animator.enabled = true;
        }
    }
    private Vector3 enemy;
    private Vector3 myPos;
    private bool Dead = false;

    public Transform HitPosition;
    private float LastFire = 0f;
    private bool FireNaw = false;
    private bool LastFireNaw = false;
    public GameObject FireObject;
}
