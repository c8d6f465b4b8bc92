using UnityEngine;

/// <summary>
/// Turns the right hand toward the aim while the player aims.
/// </summary>
public class TPSA_AimController : MonoBehaviour
{
	public Transform Character; // The character root; the weapon measures the target distance from it
	public Transform RightHand; // The right hand bone holding the weapon
	public Transform AimTransform; // Gives the aim direction (the camera)
	public Quaternion RightHandRotationAdjust = Quaternion.identity; // Set by the selected weapon to fix the hand rotation while aiming
	public bool IsAiming; // Set by the player controller

	void LateUpdate ()
	{
		if(!IsAiming || RightHand == null || AimTransform == null)
			return;

		// Runs after the animation so the hand points along the aim
		RightHand.rotation = Quaternion.LookRotation(AimTransform.forward) * RightHandRotationAdjust;
	}
}
