/*
 * Drives a networked walking enemy. On the owning client, or offline, it patrols ground-snapped
 * waypoints and every GetEnemyTime picks the nearest MSpawn player within Agr. It then chases that
 * player, attacks at melee reach and broadcasts death when Health reaches zero. AiState is set to
 * GoTo by GetMoreEnemy and dropped back to Patrol by ChangeState or Update. Damage arrives through
 * DamageRegion components on the model's colliders and, online, is applied on the master client.
 * Animation, fire, ragdoll and death are mirrored to other clients by RPCs.
 */
using UnityEngine;
using System.Collections.Generic;

namespace WalkAI
{
    public class AIMain : Photon.MonoBehaviour
    {
        private NavMeshAgent agent;
        public Transform Model;
        private Mobile myEnemy;
        public AIState AiState;
        private GameObject[] MyEnemys;
        private Transform myTransform;
        private Vector3[] wayPoints;
        private float lastAttack;
        private int lastWayPoint;
        public Animator anim;
        private float nawWait;
        public GameObject Meat;
        public string EnemyName = "Player";
        public Transform HeadSpawnPoint;
        public GameObject HeadDisable;
        public GameObject SpawnBloodHead;
        public Transform BloodHeadPos;
        public GameObject Head;
        private bool Dead;
        private PhotonView View;
        private AudioSource AttackSound;
        public AudioClip[] AttackClips;
        private RandomTex RT;
        private bool InNetwork;
        private float speed;
        /// <summary>
        /// Stores the target's Mobile component and returns its MyCurTargetPosition. Assigning a
        /// transform without a Mobile component therefore makes the getter return null.
        /// </summary>
        public Transform curEnemy
        {
            get
            {
                if (myEnemy != null)
                    return myEnemy.MyCurTargetPosition;
                else
                    return null;
            }
            set
            {
                myEnemy = value.GetComponent<Mobile>();
            }
        }
        public float Health = 5;

        private RagdollState Ragdoll = RagdollState.Ragdolled;
        /// <summary>
        /// Update sets this to request an agent stop, then compares it with lastStop and calls
        /// agent.Stop or Resume only on the frame it changes.
        /// </summary>
        public bool stops;
        private bool lastStop;
        //================================================
        //ПЕРЕМЕННАЯ ДЛЯ НАТРОЙКИ ПОИСК ЦЕЛИ ВКЛ/ОТКЛ
        public bool FindEnemy = true;
        MSpawn MSpawn;
        /// <summary>
        /// Время обновления целей
        /// </summary>
        public float GetEnemyTime = 1.0f;
        /// <summary>
        /// Максимальная дистанция преследование врага
        /// </summary>
        public float MaxGo = 30.0f;
        /// <summary>
        /// Дистанция которую видит ИИ
        /// </summary>
        public float Agr = 10.0f;
        /// <summary>
        /// Attack uses this as the cooldown in seconds between hits, not as a distance; melee reach
        /// is StopDistance.
        /// </summary>
        public float AttackRange = 1f;
        /// <summary>
        /// ////Дамаг от атаки
        /// </summary>
        public float DMG = 1000;
        /// <summary>
        /// Время на точке
        /// </summary>
        public float WaypointWait = 2;
        /// <summary>
        /// Дистанция от точки при которой считается что бот дошел
        /// </summary>
        public float StopDistance = 2;
        /// <summary>
        ///  Скорость хотьбы AI
        /// </summary>
        public float Speed = 2;
        Vector3 curWp;
        float wayDist;
        float time;
        Vector3 enemyPos;
        float enemyDist;

        public bool DeathAnimation;
        /// <summary>
        /// Имя скрипта на котором висит проверка ХП
        /// </summary>
        public string DamageName = "ApplyDamage";
        //==============================================

        void Start()
        {
            // Requires an object tagged System carrying an MSpawn, whose players array
            // GetMoreEnemy scans.
            MSpawn = GameObject.FindWithTag("System").GetComponent<MSpawn>();
            RT = (RandomTex)GetComponentInChildren(typeof(RandomTex));
            InNetwork = Virtual.InNetwork();
            View = GetComponent<PhotonView>();
            AttackSound = GetComponent<AudioSource>();
            // Every copy needs its agent: Die stops it on the copies that only follow RPCs as well.
            agent = GetComponent<NavMeshAgent>();
            // Runs on every copy, before the ownership check, so each client has hit regions that
            // can forward damage.
            AddHealth();
            // Health is scaled only here and only once: 5 becomes 50.
            if ((View.isMine && InNetwork) || (!InNetwork))
            {
                Health *= 10;
                myTransform = transform;
                agent = GetComponent<NavMeshAgent>();
                if (!DeathAnimation)
                    SetRagdoll(0);
                // GetMoreEnemy and ChangeState each re-arm themselves with Invoke every
                // GetEnemyTime while alive, so one call here starts each loop.
                if (FindEnemy)
                {
                    if (View.isMine || !InNetwork)
                        GetMoreEnemy();
                    ChangeState();
                }
                agent.speed = Speed;
                Vector3 rayDown = Vector3.down;
                List<Vector3> points = new List<Vector3>(0);

                // Each waypoint is jittered by whole-number offsets from -10 to 9 on x and z, then
                // dropped onto the ground with a 20-unit ray from 10 units above. For example,
                // (5,0,5) with offsets 3 and -7 casts from (8,10,-2) down to y=-10. Waypoints
                // whose ray misses are not added, so wayPoints can be shorter than waypointList.
                // Update reads index 0, so it needs at least one entry.
                foreach (var wp in GetComponentInChildren<WaypointManager>().waypointList)
                {
                    var origin = wp.transform.position;
                    origin.y = origin.y + 10;
                    origin.x = origin.x + Random.Range(-10, 10);
                    origin.z = origin.z + Random.Range(-10, 10);
                    RaycastHit hit;
                    if (Physics.Raycast(origin, rayDown, out hit, 20))
                    {
                        points.Add(hit.point);
                        wp.transform.position = hit.point;
                    }
                }
                wayPoints = points.ToArray();
                AutoSync();
            }
        }

        /// <summary>
        /// Full 3D length of v, height included.
        /// </summary>
        private float Distance(Vector3 v)
        { return Mathf.Sqrt(v.x * v.x + v.z * v.z + v.y * v.y); }

        private bool FireNaw = false;
        private bool LastFireNaw;
        public GameObject FireObject;
        private float LastFire;
        /// <summary>
        /// Runs every 2 s on the copy that started it. While burning, it deals 10 damage per tick
        /// until LastFire passes, so one flamethrower hit lasting 20 s costs about 10 ticks,
        /// roughly 100 Health against the scaled 50. FireObject and the other clients are updated
        /// only when the burning flag changes, and not after death.
        /// </summary>
        void AutoSync()
        {
            if (FireNaw == true && LastFire < Time.timeSinceLevelLoad)
                FireNaw = false;
            else if (FireNaw == true)
                ApplyDamage(10f, false, false);
            if ((LastFireNaw != FireNaw) && !Dead)
            {
                LastFireNaw = FireNaw;
                FireObject.SetActive(FireNaw);
                if (InNetwork) View.RPC("SyncFire", PhotonTargets.Others, FireNaw);
            }
            Invoke("AutoSync", 2.0f);
        }

        [PunRPC]
        void SyncFire(bool fireNaw)
        {
            FireObject.SetActive(fireNaw);
        }

        /// <summary>
        /// Re-arms itself while alive, then falls back to Patrol when the target is gone or, while
        /// chasing, is farther than MaxGo. Patrol is the state in which GetMoreEnemy may choose a
        /// new target.
        /// </summary>
        void ChangeState()
        {
            if (View.isMine && InNetwork || !InNetwork)
            {
                if (!Dead)
                {
                    Invoke("ChangeState", GetEnemyTime);
                    Transform enemy = curEnemy;
                    if (enemy == null || (AiState == AIState.GoTo && ((Distance(curEnemy.position - myTransform.position) > MaxGo))))
                        AiState = AIState.Patrol;
                }
            }
        }

        /// <summary>
        /// Refreshes MyEnemys from MSpawn.players on each run but only picks a target while in
        /// Patrol. It takes the nearest non-null player and accepts it only if closer than Agr. For
        /// example, players at 8 and 12 with Agr 10 give the one at 8, while players at 11 and 12
        /// give none.
        /// </summary>
        void GetMoreEnemy()
        {
            if (!Dead)
            {
                Invoke("GetMoreEnemy", GetEnemyTime);
                MyEnemys = MSpawn.players;
                if (AiState != AIState.Patrol)
                {
                    return;
                }
                float Dist = Mathf.Infinity;
                Transform NewTarget = null;
                foreach (GameObject candidate in MyEnemys)
                {
                    if (candidate != null)
                    {
                        Transform t = candidate.transform;
                        float d = Distance(t.position - myTransform.position);
                        if ((d < Dist))
                        {
                            Dist = d;
                            NewTarget = t;
                        }
                    }
                }
                if (NewTarget && MyEnemys.Length > 0)
                {
                    if (Dist < Agr)
                    {
                        curEnemy = NewTarget;
                        AiState = AIState.GoTo;
                    }
                }
            }
        }

        /// <summary>
        /// True when the target is strictly within 1 unit above or below; own y 0 passes target y
        /// 0.9 but fails 1.0. Reads the enemyPos that Update sets just before.
        /// </summary>
        bool EnemyInHeight()
        {
            float my = myTransform.position.y;
            float enemy = enemyPos.y;
            if (my + 1 > enemy && my - 1 < enemy)
                return true;
            else
                return false;
        }

        void Update()
        {
            if ((View.isMine && InNetwork) || (!InNetwork))
            {
                if (!Dead)
                {

                    // Edge-triggered, so the agent is stopped or resumed once per change rather
                    // than every frame.
                    if (lastStop != stops)
                    {
                        if (stops)
                            agent.Stop();
                        else
                            agent.Resume();

                        lastStop = stops;
                    }
                    // Holds the model child at the root's local origin each frame, overwriting its
                    // local position and rotation.
                    Model.localPosition = new Vector3(0, 0, 0);
                    Model.localRotation = new Quaternion(0, 0, 0, 0);
                    time = Time.timeSinceLevelLoad;
                    if (AiState == AIState.Patrol)
                    {
                        curWp = wayPoints[lastWayPoint];
                        wayDist = Distance(myTransform.position - curWp);
                        // Arrival is measured to the last corner of the agent's current path, not
                        // to curWp itself.
                        float Dist = Distance(myTransform.position - (agent.path.corners[agent.path.corners.Length - 1]));
                        // On arrival, advance to the next waypoint with wraparound and flag a
                        // stop, which the stops check applies next frame. Then start a
                        // WaypointWait pause; !stops keeps this from firing again during the
                        // pause.
                        if ((Dist < StopDistance) && !stops)
                        {
                            lastWayPoint++;
                            if (lastWayPoint == wayPoints.Length)
                            {
                                lastWayPoint = 0;
                            }
                            stops = true;
                            // speed is an animation blend value clamped to 0..1 and moved by
                            // Time.fixedDeltaTime per rendered frame, so with the default 0.02 a
                            // full ramp takes 50 frames. Online, each change goes to all clients
                            // by RPC every frame.
                            speed -= Time.fixedDeltaTime; if (speed < 0)
                            {
                                speed = 0;
                            } if (!InNetwork)
                                AnimSpeed(speed, true);
                            else
                                View.RPC("AnimSpeed", PhotonTargets.All, speed, true);
                            nawWait = time + WaypointWait;
                        }
                        else if (nawWait < time)
                        {
                            speed += Time.fixedDeltaTime; if (speed > 1)
                            {
                                speed = 1;
                            }
                            agent.SetDestination(curWp);
                            stops = false;
                            if (!InNetwork)
                                AnimSpeed(speed, true);
                            else
                                View.RPC("AnimSpeed", PhotonTargets.All, speed, true);
                        }
                        else
                        {
                            // Still waiting, so keep easing the animation speed toward 0.
                            speed -= Time.fixedDeltaTime; if (speed < 0)
                            {
                                speed = 0;
                            } if (!InNetwork)
                                AnimSpeed(speed, true);
                            else
                                View.RPC("AnimSpeed", PhotonTargets.All, speed, true);
                        }
                    }
                    else if (AiState == AIState.GoTo)
                    {
                        // Target lost: return to patrol and skip the rest of this frame, including
                        // the Health check.
                        if (curEnemy == null)
                        {
                            AiState = AIState.Patrol;
                            return;
                        }
                        enemyPos = curEnemy.position;
                        enemyDist = Distance(myTransform.position - enemyPos);
                        // Within StopDistance counts as melee reach: attack once the cooldown has
                        // passed and heights match, otherwise ease down in place.
                        if (enemyDist < StopDistance)
                        {
                            stops = false;
                            if (lastAttack < time && EnemyInHeight())
                            {
                                Attack();
                 }
                            else
                            {
                                speed -= Time.fixedDeltaTime; if (speed < 0)
                                {
                                    speed = 0;
                                } if (!InNetwork)
                                    AnimSpeed(speed, true);
                                else
                                    View.RPC("AnimSpeed", PhotonTargets.All, speed, true);
                                stops = false;
                            }
                        }
                        else
                        {
                            // Out of reach: chase the target's current position and ramp the
                            // animation speed up.
                            stops = false;
                            agent.destination = enemyPos;
                            speed += Time.fixedDeltaTime; if (speed > 1)
                            {
                                speed = 1;
                            } if (!InNetwork)
                                AnimSpeed(speed, true);
                            else
                                View.RPC("AnimSpeed", PhotonTargets.All, speed, true);
                        }
                    }

                    // Death is detected here on the owner. Online, Die is broadcast only when the
                    // owner is also the master client.
                    if (Health <= 0)
                    {
                        if (!DeathAnimation)
                        {
                            if (!InNetwork)
                                SetRagdoll(1);
                            else
                                View.RPC("SetRagdoll", PhotonTargets.All, 1);
                        }
                        if (!InNetwork) Die();
                        else { if (PhotonNetwork.isMasterClient) View.RPC("Die", PhotonTargets.All); }
                    }
                }
            }
        }

        [PunRPC]
        void Die()
        {
            // Dead makes each client run the body once per enemy.
            if (!Dead)
            {
                FireNaw = false;
                FireObject.SetActive(false);
                if (InNetwork)
                    View.RPC("SyncFire", PhotonTargets.Others, FireNaw);
                Virtual.GController.OpenAchivement("ACHIEVEMENT_ID_1");
                Virtual.GController.IncrementAchivement("ACHIEVEMENT_ID_2", 1);
                Virtual.GController.IncrementAchivement("ACHIEVEMENT_ID_3", 1);
                Virtual.GController.IncrementAchivement("ACHIEVEMENT_ID_4", 1);
                Virtual.GController.IncrementAchivement("ACHIEVEMENT_ID_5", 1);
                Virtual.GController.IncrementAchivement("ACHIEVEMENT_ID_6", 1);
                Virtual.inv.MissionControl.MissionEndByEnemy("Zombie");
                // Stops and disables the agent so it no longer moves the body.
                agent.Stop();
                agent.enabled = false;
                if (!InNetwork)
                    AnimSpeed(0, false);
                else
                    View.RPC("AnimSpeed", PhotonTargets.All, 0f, false);
                // Only the master client, or an offline game, spawns the drop, so one copy exists.
                if ((Meat != null && !InNetwork) || (PhotonNetwork.isMasterClient && Meat != null))

                    Virtual.Instantiate(Meat, myTransform.position, myTransform.rotation, Where.OnServer);
                // Only the owner, or an offline game, removes the body, 10 seconds later, through
                // Virtual.Destroy.
                if ((View.isMine || !InNetwork))
                    Invoke("DestroyMe", 10.0f);

                Dead = true;
            }
        }

        /// <summary>
        /// Sets the Speed blend. Without a death animation, enabl switches the whole animator on or
        /// off. With one, a false enabl instead plays the death through the Die bool and Death
        /// trigger.
        /// </summary>
        [PunRPC]
        void AnimSpeed(float spd, bool enabl)
        {
            anim.SetFloat("Speed", spd);
            if (!DeathAnimation)
            {
                anim.enabled = enabl;
            }
            else if (!enabl)
            {
                anim.SetBool("Die", true);
                anim.SetTrigger("Death");
            }
        }
        [PunRPC]
        void SetMelee()
        { anim.SetTrigger("DoMelee"); }

        void DestroyMe()
        { Virtual.Destroy(gameObject); }

        /// <summary>
        /// Update calls this only within StopDistance. For example, an attack at t=12 with
        /// AttackRange 1 blocks the next until t passes 13. The hit goes to MainHealth offline or,
        /// online, to the RPC named by DamageName on the target's PhotonView for all clients.
        /// </summary>
        void Attack()
        {
            if (!InNetwork || View.isMine)
            {
                lastAttack = Time.timeSinceLevelLoad + AttackRange;
                if (AttackSound && AttackClips.Length > 0)
                    AttackSound.PlayOneShot(AttackClips[Random.Range(0, AttackClips.Length)]);
                if (!InNetwork)
                {
                    SetMelee();
                    curEnemy.GetComponent<MainHealth>().ApplyDamage(DMG, false);
                }
                else
                {
                    View.RPC("SetMelee", PhotonTargets.All);
                    curEnemy.GetComponent<PhotonView>().RPC(DamageName, PhotonTargets.All, DMG, false);
                }
            }
        }

        /// <summary>
        /// Online this runs on the master client, where DamageRegion sends it. A head hit sets
        /// Health to 0 outright. If Head is assigned, the head mesh is hidden, and the master or an
        /// offline game spawns blood and a loose head textured from RT.Texture2 at the index
        /// RandomTex chose. Update then acts on Health at or below 0.
        /// </summary>
        [PunRPC]
        public void ApplyDamage(float dmg, bool head, bool flamethrower)
        { Health -= dmg; if (head) { Health = 0; if (Head != null) { HeadDisable.SetActive(false); if (PhotonNetwork.isMasterClient || !InNetwork) { Virtual.Instantiate(SpawnBloodHead, BloodHeadPos.position, BloodHeadPos.rotation, Where.OnServer); GameObject headProp; if (!InNetwork) { headProp = (GameObject)Instantiate(Head, HeadSpawnPoint.position, HeadSpawnPoint.rotation); } else { headProp = PhotonNetwork.Instantiate(Head.name, HeadSpawnPoint.position, HeadSpawnPoint.rotation, 0); } headProp.GetComponent<Renderer>().material.mainTexture = RT.Texture2[RT.RandomT]; } } }
            // A flamethrower hit starts or extends 20 seconds of burning, which AutoSync turns
            // into damage ticks.
            if (flamethrower)
            {
                LastFire = Time.timeSinceLevelLoad + 20.0f;
                FireNaw = true;
            }
        }
        /// <summary>
        /// Red shows reach (StopDistance), green the chase limit (MaxGo), yellow sight (Agr).
        /// </summary>
        void OnDrawGizmos()
        {
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(transform.position, StopDistance);
            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(transform.position, MaxGo);
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(transform.position, Agr);
        }
        [PunRPC]
        void SetRagdoll(int stateIndex)
        {
            // The Ragdolled state makes every rigidbody under Model kinematic; any other state
            // makes them all non-kinematic.
            RagdollState state = (RagdollState)stateIndex;
            if ((RagdollState.Ragdolled) == state)
            {
                foreach (Rigidbody t in Model.GetComponentsInChildren<Rigidbody>())
                {
                    t.isKinematic = true;
                }
            }
            else
            {
                foreach (Rigidbody t in Model.GetComponentsInChildren<Rigidbody>())
                {
                    t.isKinematic = false;
                }
            }
            Ragdoll = state;
        }

        /// <summary>
        /// Adds a DamageRegion to each collider under Model, marks the collider named Head as a
        /// head region, and points each region at this AIMain.
        /// </summary>
        private void AddHealth()
        {
            Collider[] cols = Model.GetComponentsInChildren<Collider>();
            foreach (Collider col in cols)
            {
                DamageRegion region = col.gameObject.AddComponent<DamageRegion>();
                if (col.name == "Head")
                    region.head = true;
                region.healthManager = this;
            }
        }
    }
}
