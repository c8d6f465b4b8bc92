/*
 * Forwards collisions of a zombie's weapon collider to its behaviour: touching a Player-tagged
 * object on a hitLayer layer flags hitPlayer and calls Attack, and leaving that contact clears the
 * flag.
 */
using UnityEngine;

public class TPSA_AI_ZombieWeaponAttack : MonoBehaviour 
{
	
	public TPSA_AI_ZombieBehaviour TZmb;
	public LayerMask hitLayer;
	
	void OnCollisionEnter (Collision collision) 
	{
		int layer = collision.collider.gameObject.layer;
		
		// The shift makes the layer's bit, for example 256 for layer 8, and the test passes only
		// if the mask contains it.
		if ((hitLayer.value & (1 << layer)) == (1 << layer)) 
		{			
			if (collision.collider.gameObject.tag == "Player") 
			{
				TZmb.hitPlayer = true;
				TZmb.Attack(collision.gameObject);
			}
		}
	}
	
	
	void OnCollisionExit (Collision collision) 
	{
		int layer = collision.collider.gameObject.layer;
		
		if ((hitLayer.value & (1 << layer)) == (1 << layer)) 
		{			
			if (collision.collider.gameObject.tag == "Player") 
			{
				TZmb.hitPlayer = false;
			}
		}
	}
	
}
