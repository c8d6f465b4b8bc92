/*
 * Each frame while the player's melee flag is on and the selected weapon has no bullet type and
 * has a melee start point, traces a line between the weapon's two melee points and reports the
 * first hit to the player controller.
 */
using UnityEngine;

public class TPSA_MeleeWeapon : MonoBehaviour {

	public TPSA_PlayerController Pc;
	public Transform Player;
	public GameObject Teste;
	public LayerMask hitLayer;
	Transform RaycastStartPosition;
	Transform RaycastEndPosition;

	void Update () {
		if (Pc.UseMelee && Pc.PWController.CurrentSelectedWeapon != null && (Pc.PWController.CurrentSelectedWeapon.BulletType == TPSA_BulletType.Type.None) && Pc.PWController.CurrentSelectedWeapon.MeleeRayStartPoint != null)
		{
			RaycastStartPosition = Pc.PWController.CurrentSelectedWeapon.MeleeRayStartPoint;
			RaycastEndPosition = Pc.PWController.CurrentSelectedWeapon.MeleeRayEndPoint;
			
			RaycastHit hit = new RaycastHit();			
			// Only colliders on hitLayer count, and the same target is reported again on every
			// frame the line still crosses it.
			if (Physics.Linecast(RaycastStartPosition.position, RaycastEndPosition.position, out hit, hitLayer))
			{
				Pc.HitEnemyWithMelee(hit.collider.gameObject, hit);
			}
		}
		else
		{
			RaycastStartPosition = null;
			RaycastEndPosition = null;
		}
	}
}
