using UnityEngine;

/// <summary>
/// Hands is 0 and the default.
/// </summary>
public enum WeaponType
{
	Hands,
	Axe,
	PickAxe,
	Sword,
	Spear,
	Grenade,
	Weapon,
	Pistol
}
