using UnityEngine;

/// <summary>
/// Places a hand on its target, e.g. the left hand on the weapon's LeftHandIK point.
/// </summary>
public class TPSA_IKArmSolver : MonoBehaviour
{
	public Transform Hand; // The hand bone to place
	public Transform Target; // Where the hand goes; set by the selected weapon

	void LateUpdate ()
	{
		if(Hand == null || Target == null)
			return;

		// Runs after the animation so the hand stays on the target
		Hand.position = Target.position;
		Hand.rotation = Target.rotation;
	}
}
