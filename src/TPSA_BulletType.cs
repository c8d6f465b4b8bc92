/*
 * Serializable holder for an enum of ammunition kinds; other files treat None as a melee weapon.
 */
using UnityEngine;

[System.Serializable]
public class TPSA_BulletType
{
	public enum Type
	{
		None,
		Pistol,
		AK47,
		UMP45,
		M4A1,
		Sniper,
		Shotgun,
		RocketLauncher,
		Grenade
	};
}
