/*
 * About once a second, checks whether the local player, or the first-person camera under
 * non-mobile input, is within MaxDistance of MyPos. If it is, reports this zone type and its
 * damage to the ZoneController.
 */
using UnityEngine;

public class Zone : MonoBehaviour
{
	ZoneController ZC;
	public Transform MyPos;
	Transform Player;
	float Dist;
	public float MaxDistance = 50f;
	public float DMG = 5f;
	public ZoneState MyZone;
	PhotonView View;
	Mobile mobile;
	InputType LastInput;
	void Start ()
	{
		// Squared once so it can be compared with sqrMagnitude; the default 50 becomes 2500.
		MaxDistance *= MaxDistance;
		NoUpdate();
		View = GetComponent<PhotonView>();
		if (Virtual.InNetwork())
		{
			enabled = View.isMine;
		}
	}

	void NoUpdate()
	{
		if (!Player && Virtual.Player)
		{
			ZC = Virtual.zone;
			Player = Virtual.Player.transform;
			mobile = Virtual.mobile;
		}
		if (ZC)
		{
			if (mobile.InputNaw != LastInput)
			{
				if (mobile.InputNaw != InputType.Mobile)
				{
					Player = mobile.FirstCam.transform;
				}
				else
				{
					Player = Virtual.Player.transform;
				}
				LastInput = mobile.InputNaw;
			}
			Dist = (Player.position - MyPos.position).sqrMagnitude;
			if (Dist < MaxDistance)
			{
				ZC.ChangeZone(MyZone, DMG);
			}
		}
		Invoke("NoUpdate", 1f);
	}
}
