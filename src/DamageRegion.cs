 /*
  * Forwards a hit on one collider to its AIMain. Offline it calls ApplyDamage directly; online it
  * sends it as an RPC to the master client. ApplyDamage passes the head flag, while
  * FlamethrowerDMG marks the hit as fire.
  */
 using UnityEngine;
using WalkAI;

public class DamageRegion : MonoBehaviour
{
    public AIMain healthManager;
    public bool head;
    public void ApplyDamage(float amount)
    {
        if (!Virtual.InNetwork())
        {
            healthManager.ApplyDamage(amount, head, false);
        }
        else
        {
            healthManager.GetComponent<PhotonView>().RPC("ApplyDamage", PhotonTargets.MasterClient, amount, head, false);
        }
    }
    public void FlamethrowerDMG(float amount)
    {
        if (!Virtual.InNetwork())
        {
            healthManager.ApplyDamage(amount, false, true);
        }
        else
        {
            healthManager.GetComponent<PhotonView>().RPC("ApplyDamage", PhotonTargets.MasterClient, amount, false, true);
        }
    }
}
