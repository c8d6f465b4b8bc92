/*
 * Inspector data for weapon models and types, the clips for lowering and raising, and on-screen
 * controls tied to weapon type and platform.
 */
using UnityEngine;
using System;

[Serializable]
public class WeaponInList
{
	public string Name;
	public GameObject AllThird;
	public GameObject AllFirst;
	public WeaponType Type;
	public string AmmoName;
	public bool NeedReloading;
	public int MaxAmmo;
	public bool NeedAmmoShow = true;
}

[Serializable]
public class AnimPack
{
	public AnimationClip DownAxe;
	public AnimationClip DownWeapon;
	public AnimationClip DownPistol;
	public AnimationClip UpAxe;
	public AnimationClip UpWeapon;
	public AnimationClip UpPistol;
}

[Serializable]
public class InputInterface
{
	public string Name;
	public string WeaponName;
	public GameObject Main;
	public RunOn Platform;
	public WeaponType ForWeaponType;
	public bool NeedName;
	/// <summary>
	/// Level-time deadlines set by Weapons.ButtonOverride and checked by Weapons.UpdateInterface.
	/// </summary>
	public float DisableByTime;
	public float EnableByTime;
}
