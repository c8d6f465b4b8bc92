/*
 * Forwards an ApplyDamage RPC received on this object to the linked MainHealth as non-flamethrower
 * damage.
 */
using UnityEngine;

[RequireComponent (typeof (PhotonView))]
public class ReDamage : MonoBehaviour
{
	public MainHealth health;
	public float Multi = 1f;
	[PunRPC]
	void ApplyDamage (float dmg)
	{
		health.ApplyDamage (dmg,false);
	}


}
