/*
 * Serializable per-weapon settings edited in the Inspector and read by the HUD, inventory and
 * melee code in this project.
 */
using UnityEngine;

[System.Serializable]
public class TPSA_WeaponConfig {
	public int WeaponId;
	public string Name = "9mm";
	public int MaxBullets = 7;
	public int BulletPerShot = 1;
	/// <summary>
	/// Hidden from the Inspector; the HUD treats it as spare magazines, showing BulletBoxCount ×
	/// MaxBullets as reserve.
	/// </summary>
	[HideInInspector]
	public int BulletBoxCount = 1;
	public float ShootTimeout = 0.25f;
	public TPSA_BulletType.Type BulletType;
	public TPSA_FireType.Type FireType;
	public Transform Weapon;
	public GameObject WeaponGM;
	public bool HasWeapon = false;
	public bool IsSelected = false;
	public bool UseScope = false;
	public float FovWhileInScope = 10.0f;
	public int BulletsLeft;
	public float Power;
	public float Damage;
	public float Accuracy;
	public float ShootRange;
	public float CapsuleForce = 0f;

	public AudioClip ShootSound;
	public AudioClip ReloadSound;
	public AudioClip NoBulletsSound;

	public Transform LeftHandIK;
	public Quaternion RightHandRotationAdjust;

	public GameObject Capsule;
	public Transform CapsulePosition;

	public GameObject MuzzleFlash;
	public Transform MuzzleFlashPosition;

	public GameObject PhysicsFireObject;
	public Transform PhysicsFireObjectPosition;

	/// <summary>
	/// Ends of the melee linecast, used only while BulletType is None; a null start point turns off
	/// melee hits.
	/// </summary>
	public Transform MeleeRayStartPoint;
	public Transform MeleeRayEndPoint;

	public Texture Crosshair;
	public Texture Scope;
	public Texture WeaponGUI;
}
