/*
 * Serializable holder for the enum that TPSA_WeaponConfig uses to pick a weapon's fire mode.
 */
using UnityEngine;

[System.Serializable]
public class TPSA_FireType
{
	public enum Type
	{
		None,
		Raycast,
		Physics,
		Trajectory
	};
}
