/*
 * Relays hits on a soldier's body part to its Soldier_Main, calling ApplyDamage directly offline
 * or sending an ApplyDamage RPC to all clients online; FlamethrowerDMG also marks burning.
 */
using UnityEngine;

public class ToAI : MonoBehaviour {

    public Soldier_Main AI;
    bool InNetwork = false;

    public void ApplyDamage(float dmg) {
        if (!InNetwork)
        {
            AI.ApplyDamage(dmg, false);
        } else {
            AI.View.RPC("ApplyDamage", PhotonTargets.All, false);
        }
    }
    public void FlamethrowerDMG(float dmg)
    {
        if (!InNetwork)
        {
            AI.ApplyDamage(dmg, true);
        }
        else
        {
            AI.View.RPC("ApplyDamage", PhotonTargets.All, true);
        }
    }
}
