/*
 * Explodes a grenade on its first collision with anything outside layer 5. The owner, or every
 * copy when offline, spawns the effect locally, damages every collider within Radius and destroys
 * the grenade, and the explosied flag keeps later collisions from repeating this.
 */
using UnityEngine;

public class GrenadeExploser : MonoBehaviour 
{
    public GameObject Explosion;
    public PhotonView View;


    public float Radius = 7f;

    private bool explosied = false;
    private bool inNetwork;
    public float DMG = 50;
    private Transform tr;
	void Start () 
    {
        inNetwork = Virtual.inNetwork;
        tr = transform;
	}
	void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.layer != 5 && !explosied)
        {
            if ((View.isMine) || (!inNetwork))
            {
                explosied = true;
                Virtual.Instantiate(Explosion, tr.position, Quaternion.identity, Where.Local);
                // There is no layer mask and each collider in range is handled separately, so a
                // body with several colliders inside takes damage once per collider.
                Collider[] cols = Physics.OverlapSphere(tr.position, Radius);
                MainHealth MH = null;
                DamageRegion DR = null;
                ToAI AI = null;
                foreach (Collider c in cols)
                {
                    MH = c.GetComponent<MainHealth>();
                    DR = c.GetComponent<DamageRegion>();
                    AI = c.GetComponent<ToAI>();

                    // Each collider uses only one component: MainHealth first, then DamageRegion,
                    // then ToAI.
                    if (MH)
                    {
                        if (!inNetwork)
                        {
                            MH.ApplyDamage(50, false);
                        }
                        else
                        {
                            MH.View.RPC("ApplyDamage", PhotonTargets.All, 50 + 0.01f, false);
                        }
                    }
                    else if (DR)
                    {
                        DR.ApplyDamage(DMG);
                    }
                    else if (AI)
                    {
                        AI.ApplyDamage(DMG);
                    }
                }
                Virtual.Destroy(gameObject);
            }
        }
    }
    void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, Radius);
    }
}
