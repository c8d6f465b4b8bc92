/*
 * Swings a melee tool for the local player. Left mouse starts one Fire coroutine at a time, which
 * triggers both animators and picks an attack clip that other clients play by the same index. It
 * then waits half the clip, resolves the hit and waits out the other half. In third-person view a
 * ray from the orbit camera can harvest wood or stone, and if nothing was harvested a sphere
 * around the player damages the first valid target. In first-person view a single ray from the
 * first camera does both the harvesting and the damage, and every swing wears down the selected
 * inventory item.
 */
using UnityEngine;
using System.Collections;

public class Axe : MonoBehaviour
{
    public Animator anim;
    public Animator firstAnim;
    public Mobile mobile;
    public AnimationClip fire;

    /// <summary>
    /// Stays set for the whole swing, so Update cannot start a second Fire until the first one
    /// clears it at the end.
    /// </summary>
    private bool FireNaw;

    public WeaponType Type;

    public float Radius = 1.5f;
    Collider[] colliders;
    Transform tr;
    public LayerMask mask;
    Vector3 myPos;
    Vector3 forward;
	private float angle;
    public float Damage;
    public AudioClip[] AttackClips;
    public AudioSource Source;
    public Inventory inv;
    Rock rock;

    PhotonView View;
    private bool InNetwork;
    public float WeaponDamageByUse = 4;
    private Terrain terrain;
    private Harvest harvest;
    public bool NeedWood;
    public Weapons weapons;
    [HideInInspector]
    public Switcher switcher;
    public Transform FirstCam;
    public Transform ThirdCam;
    public MouseOrbit Mouse;
    public GameObject[] Blood;
    public AudioSource Tree;
    public AudioClip[] TreeHitClips;
    public GameObject Wood;
    public GameObject Rock;



    void Start()
    {
        InNetwork = Virtual.InNetwork();
		View = GetComponent<PhotonView>();
        if (InNetwork)
        {
            // Online, only the owning client runs Update and LateUpdate, so only the owner starts
            // swings and drives the first-person animator.
            enabled = View.isMine;
        }
		tr = transform;
        // Found once here and used by both Axe branches to turn terrain hits into wood.
        harvest = FindObjectOfType(typeof(Harvest)) as Harvest;
    }

    void Update()
    {
        if ((FireNaw == false) && (mobile.GetKey(KeyCode.Mouse0)))
        {
            FireNaw = true;
            StartCoroutine("Fire");
        }
    }
    void LateUpdate()
    {
        float h = mobile.Walk.x;
        float v = mobile.Walk.y;
        if (mobile.GetKey(KeyCode.LeftShift))
        {
            // Sprinting adds one to the speed parameter, so a full forward walk of 1 becomes 2.
            v++;
        }
        firstAnim.SetFloat("SpeedY", v);
    }
    IEnumerator Fire()
    {
        FireNaw = true;

        anim.SetTrigger("Fire");
        
        // The index is chosen once and sent to the other clients so every copy plays the same
        // clip; with no clips it is 0 and playback below is skipped.
        int clip = Random.Range(0, AttackClips.Length);
		if(InNetwork)
        View.RPC("StartFire", PhotonTargets.Others,clip);

		firstAnim.SetTrigger("Fire");

        if (AttackClips.Length > 0)
        {
            Source.PlayOneShot(AttackClips[clip]);
        }

		// The hit is resolved mid-swing and the other half is waited out at the end, so a swing
		// lasts fire.length in total.
		yield return new WaitForSeconds(fire.length / 2);

		myPos = tr.position;
		forward = tr.forward;
        bool hited = false;
        Collider col = null;
        RaycastHit hit;
		if (switcher.See == SeePack.Third)
		{
            // Reach grows with the orbit distance because the ray starts at the camera, e.g.
            // Radius 1.5 with distance 4 gives 7.5.
            if (Physics.Raycast(ThirdCam.position, ThirdCam.forward, out hit, Radius * (Mouse.distance+1), mask))
		{
            col = hit.collider;
            
            // Axes harvest only when NeedWood is set: terrain hits go to Harvest and Tree-tagged
            // colliders receive a TreeHit message.
            if ((Type == WeaponType.Axe) && (NeedWood))
            {
                terrain = col.GetComponent<Terrain>();
                if(terrain)
                {
                    harvest.TryWood(hit.point,terrain);
                    hited = true;
                }
                else if (col.CompareTag("Tree"))
                {
                    col.SendMessage("TreeHit", hit.point);
                    hited = true;
                }
            }
            else if (Type == WeaponType.PickAxe)
            {
                rock = col.GetComponent<Rock>();
                if (rock)
                {
                    // Stone yield uses triple damage, e.g. Damage 10 gives 30.
                    rock.GetMe(inv, Damage * 3);
                    hited = true;
                }
            }
		}
        // Runs both when the ray missed and when it hit something that was not harvested, so a
        // harvest replaces combat for that swing.
        if (!hited)
        {
            colliders = Physics.OverlapSphere(myPos, Radius, mask);
            foreach(Collider nearCol in colliders)
            {
                string tag = nearCol.tag;
                DamageRegion DR = nearCol.GetComponent<DamageRegion>();
                MainHealth MH = nearCol.GetComponent<MainHealth>();
                ToAI AI =  nearCol.GetComponent<ToAI>();
                // Colliders named Head are skipped. The first other match takes damage from
                // DamageRegion, else MainHealth, else ToAI, and the break limits a swing to one
                // target even with several in range.
                if((tag == "Blood")||(tag == "Enemy")||(tag == "Player")||(DR))
                {
                    if (nearCol.name != "Head")
                    {
                        if (DR)
                        {
                            DR.ApplyDamage(Damage);
                        }
                        else if (MH)
                        {
                            if (Virtual.inNetwork)
                            {
                            MH.View.RPC("ApplyDamage",PhotonTargets.All,Damage,false);
                            }
                            else
                            {
                                MH.ApplyDamage(Damage, false);
                            }
                        }
                        else if (AI)
                        {
                            if (Virtual.inNetwork)
                            {
                                AI.AI.View.RPC("ApplyDamage", PhotonTargets.All, Damage, false);
                            }
                            else
                            {
                                AI.AI.ApplyDamage(Damage, false);
                            }
                        }
                        weapons.Hited();
                        break;
                    }
                }
            }
		}
		}
		else
        {
            // This ray uses no layer mask and only Radius as its length.
            if (Physics.Raycast(FirstCam.position, FirstCam.forward, out hit, Radius))
            {


                col = hit.collider;

                if ((Type == WeaponType.Axe) && (NeedWood))
                {
                    terrain = col.GetComponent<Terrain>();
                    if (terrain)
                    {
                        harvest.TryWood(hit.point, terrain);
                        hited = true;
                    }
                    else if (col.CompareTag("Tree"))
                    {
                        col.SendMessage("TreeHit", hit.point);
                        Virtual.Instantiate(Wood, hit.point, Quaternion.FromToRotation(Vector3.up, hit.normal), Where.OnServer);
                        Tree.PlayOneShot(TreeHitClips[Random.Range(0, TreeHitClips.Length)]);
                        hited = true;
                    }
                }
                else if (Type == WeaponType.PickAxe)
                {
                    rock = col.GetComponent<Rock>();
                    if (rock)
                    {
                        rock.GetMe(inv, Damage * 3);
                        hited = true;
                    }
                    // A rock effect is spawned at any pickaxe hit, whether or not the collider has
                    // a Rock.
                    Virtual.Instantiate(this.Rock, hit.point, Quaternion.FromToRotation(Vector3.up, hit.normal), Where.OnServer);
                }

			// Combat is checked after harvesting on the same ray, so a harvested collider can also
			// take damage if its tag or DamageRegion qualifies.
			if((hit.collider.tag == "Blood")||(hit.collider.tag == "Enemy")||(hit.collider.tag == "Player")||(
                (col.GetComponent<Collider>()).GetComponent<DamageRegion>()))
			{
                DamageRegion DR = hit.collider.GetComponent<DamageRegion>();
				if (!InNetwork)
				{
                    MeshRenderer  mr = hit.collider.GetComponent<MeshRenderer>();
					MainHealth MH =  hit.collider.GetComponent<MainHealth>();
                    ToAI AI = hit.collider.GetComponent<ToAI>();
                    if (DR)
                    {
                        DR.ApplyDamage(Damage);
                    }
                    else if (MH)
                    {
                        MH.View.RPC("ApplyDamage", PhotonTargets.All, Damage, false);
                    }
                    else if (AI)
                    {
                        AI.AI.ApplyDamage(Damage, false);
                    }
				}
			else
				{
					// Online, a PhotonView on the hit collider gets the ApplyDamage RPC on all
					// clients, and DamageRegion is the fallback.
					if(col.GetComponent<PhotonView>())
					{
						col.GetComponent<PhotonView>().RPC("ApplyDamage", PhotonTargets.All, Damage, false);
					}
                    else if (DR)
                    {
                        DR.ApplyDamage(Damage);
                    }
				}
                        // Blood and the weapon's hit notice follow any qualifying hit, even one
                        // with no damage component.
                        Virtual.Instantiate(Blood[Random.Range(0, Blood.Length)], hit.point, Quaternion.FromToRotation(Vector3.up, hit.normal), Where.OnServer);
                        weapons.Hited();
                    }
                }
		}
        
        // Each swing costs WeaponDamageByUse/10 durability, 0.4 with the default 4, whether or not
        // anything was hit.
        inv.curSelectItem.Health -= WeaponDamageByUse/10;
        yield return new WaitForSeconds(fire.length / 2);
        FireNaw = false;
    }
    [PunRPC]
    void StartFire(int id)
    {
        anim.SetTrigger("Fire");
        if (AttackClips.Length > 0)
        {
			Source.PlayOneShot(AttackClips[id]);
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, Radius);
    }
}
