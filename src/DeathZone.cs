/*
 * Kills any Player-tagged collider that enters the trigger, either through a buffered network RPC
 * or a local message.
 */
using UnityEngine;

public class DeathZone : MonoBehaviour {
	void OnTriggerEnter (Collider col)
	{
		if (col.CompareTag("Player")) 
		{
			if (Virtual.inNetwork) 
			{
				col.GetComponent<PhotonView>().RPC("ApplyDamage", PhotonTargets.AllBuffered, 1000f, false);
			}
			else 
			{
				col.SendMessage("ApplyDamage", 10000f);
			}
		}
	}
}
