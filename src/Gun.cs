/*
 * Runs a projectile gun for the local player. Update reads the input, toggles aiming, and starts
 * the fire or reload coroutines. A shot spends durability, plays a sound and the muzzle flash,
 * spawns a rigidbody bullet from the active view's fire point, applies recoil, and then spends
 * ammo. FireNaw and ReloadingNaw stop shots and reloads from overlapping. CanDo, set by End and
 * cleared by Stop, gates all weapon input. RPCs replay the reload and fire animations on other
 * clients.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Gun : MonoBehaviour 
{
	public float BulletForce = 60f;
	public Animator Animator, firstAnimator;
	public Weapons Weapons;


	bool FireNaw;
	bool ReloadingNaw;
	public float ReloadSpeed = 0.75f;
	public float ShakeForce = 0.2f;
	public float RecoilForce = 1f;
	bool Aiming;
	float aimWeight;

	public Animations Anim;
	public string Name;
	public string AmmoName;
	public GameObject Muzzle, FirstMuzzle;
	public Transform FirePoint, FirstFirePoint;
	public GameObject Bullet;
	public float DMGPerUse = 0.3f;
	Transform ThirdCamera, FirstCamera;
	float lastFiring;
	public AudioClip[] Clips;
	public AudioClip ReloadClip, Empty;
	public AudioSource Source;
	public int readyAmmo;
	WeaponInList MyInfo;
	public Inventory inv;
	public RootMotion.FinalIK.Recoil Recoil;
	public Mobile Mobile;
	public Switcher Switch;
	bool CanDo;
	public float FireSpawnTime = 1f;
	float ReloadEnds;
	public FireType FType;
	public AddForceMode ForceMode;
	PhotonView View;
	bool InNetwork;
	public GameObject FirstObjectActive;
	bool FirstObject;
	void SetAmmo(int count)
	{
		readyAmmo = count;
	}

	void Start()
	{
		// Unity's object-to-bool conversion makes this true only when an object is assigned, so
		// the first-person object is toggled only if one is set.
		FirstObject = FirstObjectActive;
		View = GetComponent<PhotonView>();
		InNetwork = Virtual.InNetwork();
		if (InNetwork)
		{
			// Online, only the owner runs Update and the coroutines; remote copies are driven by
			// the RPCs below.
			enabled = View.isMine;
		}
		Muzzle.SetActive(false);
		FirstMuzzle.SetActive(false);
		FirstCamera = Switch.FirstCam;
		ThirdCamera = Switch.ThirdCam;

		MyInfo = Weapons.MyInfo(Name);
		// Weapons without reloading fire straight from the inventory count, refreshed after each
		// shot and every 2 seconds by AddAmmo.
		if (!MyInfo.NeedReloading) 
		{
			// Weapons that need no reloading fire straight from the inventory count.
			AddAmmo();
		}
	}

	void End()
	{
		CanDo = true;
	}

	void Stop()
	{
		CanDo = false;
	}
	void AddAmmo()
	{
		readyAmmo = inv.CountItem(AmmoName);
		// Re-schedules itself every 2 seconds, so readyAmmo follows inventory changes that happen
		// outside of firing.
		Invoke("AddAmmo", 2f);
	}

	float EndFire;
	int CountedAmmo;
	// Update is called once per frame
	void Update () 
	{
		if (Mobile.InputNaw == InputType.Mobile) 
		{
			CountedAmmo = inv.CountItem(AmmoName);
			// Auto weapons show loaded rounds and the inventory count; other weapons show only
			// readyAmmo.
			if (FType == FireType.Auto) 
			{
				Weapons.AmmoInfo.text = string.Empty + readyAmmo + "/" + CountedAmmo;
			}
			else 
			{
				Weapons.AmmoInfo.text = string.Empty + readyAmmo;
			}
			// Fallback deadline: once EndFire has passed, Update clears FireNaw and the muzzle
			// flashes itself.
			if (FireNaw && (EndFire < Time.time)) 
			{
				FireNaw = false;
				Muzzle.SetActive(false);
				FirstMuzzle.SetActive(false);
			}
			if (FirstObject) 
			{
				if (Switch.See == SeePack.First) 
				{
					FirstObjectActive.SetActive(true);
				}
				else 
				{
					FirstObjectActive.SetActive(false);
				}

			}
			// ReloadEnds works the same way for ReloadingNaw, as a reload fallback.
			if (ReloadingNaw && (ReloadEnds < Time.timeSinceLevelLoad)) 
			{
				ReloadingNaw = false;
			}
			if (CanDo && (inv.curMenu == "Game")) 
			{
				if (Mobile.GetKeyDown (KeyCode.Mouse1)) 
				{
					Aiming = !Aiming;
				}
				// aimWeight moves toward 0 or 1 at one unit per second, so a full aim transition
				// takes about one second. It is clamped once it passes either bound.
				if (Aiming) 
				{
					if (aimWeight < 1f) 
					{
						aimWeight += Time.deltaTime;
					}
					else 
					{
						aimWeight = 1f;
					}
				}
				else 
				{
					if (aimWeight > 0f) 
					{
						aimWeight -= Time.deltaTime;
					}
					else 
					{
						aimWeight = 0f;
					}
				}
				firstAnimator.SetFloat ("Aim", aimWeight);
				// Semi-automatic weapons fire on a press and automatic weapons on a hold. Both
				// need no shot in progress, no reload, and at least one loaded round.
				if (((Mobile.GetKeyDown (KeyCode.Mouse0) && FType == FireType.Semi) || (Mobile.GetKey (KeyCode.Mouse0) && FType == FireType.Auto)) && !FireNaw && !ReloadingNaw && readyAmmo > 0) 
				{
					Fire ();
				} 
				else 
				{
					// The empty click plays only on a fresh press while the source is silent, so
					// repeated clicks do not overlap.
					if (Mobile.GetKeyDown (KeyCode.Mouse0) && !Source.isPlaying && !FireNaw && !ReloadingNaw && readyAmmo == 0) 
					{
						Source.PlayOneShot (Empty);
					}
				}
				if (Mobile.GetKeyDown (KeyCode.R)) 
				{
					if ((!ReloadingNaw) && (!FireNaw) && MyInfo.NeedReloading && CountedAmmo > 0 && readyAmmo < MyInfo.MaxAmmo) 
					{
						Reload ();
						ReloadEnds = Time.timeSinceLevelLoad + Anim.Reload.length;
						ReloadingNaw = true;
					}
				}
			}
		}
		else 
		{
			if (FirstObject) 
			{
				FirstObjectActive.SetActive(false);
			}

		}
	}

	void LateUpdate()
	{
		if (Mobile.InputNaw == InputType.Mobile) {
			float X = Mobile.Walk.x;
			float Y = Mobile.Walk.y;

			firstAnimator.SetFloat ("SpeedX", X);
			firstAnimator.SetFloat ("SpeedY", Y);
		}
	}

	void Reload ()
	{
		StartCoroutine(Reloading());
	}

	IEnumerator Reloading ()
	{
			ReloadEnds = Time.timeSinceLevelLoad + Anim.Reload.length;
			ReloadingNaw = true;
			Source.PlayOneShot (ReloadClip);
		if (InNetwork)
		View.RPC("StartReload", PhotonTargets.All);
			Animator.SetTrigger ("Reload");
			firstAnimator.SetTrigger ("Reload");
			// The ammo arrives after the reload clip length scaled by ReloadSpeed. For a 2 s clip
			// at 0.75, the ammo is set at 1.5 s, and ReloadingNaw clears at 2 s, either here or
			// through Update's ReloadEnds check.
			yield return new WaitForSeconds (Anim.Reload.length * ReloadSpeed);
			// Each ammo item counts as a full magazine. One item with MaxAmmo 30 gives 30, zero
			// items give 0, and one item is then removed.
			int total = inv.CountItem (AmmoName) * MyInfo.MaxAmmo;
			if (total >= MyInfo.MaxAmmo) {
				readyAmmo = MyInfo.MaxAmmo;
			} else {
				readyAmmo = total;
			}
			inv.Minus (AmmoName, 1);
			yield return new WaitForSeconds (0.5f);
			ReloadingNaw = false;

	}

	[PunRPC]
	void StartReload()
	{
		Animator.SetTrigger ("Reload");
	}
	void Fire()
	{
		StartCoroutine("fire");
	}

	IEnumerator fire()
	{

		// Sets the deadline that Update uses to clear a shot that is still marked as active.
		EndFire = Time.time + 1f + Anim.Fire.length;
		FireNaw = true;
		yield return new WaitForEndOfFrame();
		inv.curSelectItem.Health -= DMGPerUse;
		Animator.SetTrigger("Fire");
		firstAnimator.SetTrigger("Fire");
		int clipId = Random.Range(0, Clips.Length);
		Source.PlayOneShot(Clips[clipId]);
		FirstMuzzle.SetActive(true);
		Muzzle.SetActive(true);
		if (View.isMine && InNetwork)
		View.RPC("SyncStartFire", PhotonTargets.Others, clipId);
		// The muzzle flash shows for the fire clip length divided by FireSpawnTime. For example, a
		// 0.4 s clip with FireSpawnTime 2 waits 0.2 s before the bullet spawns.
		yield return new WaitForSeconds(Anim.Fire.length / FireSpawnTime);
		yield return new WaitForEndOfFrame();
		Muzzle.SetActive(false);
		FirstMuzzle.SetActive(false);
		yield return new WaitForEndOfFrame();
		GameObject bullet;
		Transform fromForce;
		
		// Offline, the bullet is a local Instantiate; online, PhotonNetwork.Instantiate creates it
		// by prefab name. The spawn position is the active view's fire point and the direction is
		// its camera's forward.
		if (!InNetwork)
		{
			if (Switch.See == SeePack.Third) {
				bullet = Instantiate (Bullet, FirePoint.position, ThirdCamera.rotation);
				fromForce = ThirdCamera;
			} else {
				bullet = Instantiate (Bullet, FirstFirePoint.position, FirstCamera.rotation);
				fromForce = FirstCamera;
			}
			// The force is BulletForce times 50, so the default of 60 pushes with 3000 in
			// Rigidbody's default Force mode.
			bullet.GetComponent<Rigidbody> ().AddForce (fromForce.forward * (BulletForce * 50));
		}
		else
		{
			if (Switch.See == SeePack.Third) {
				bullet = PhotonNetwork.Instantiate (Bullet.name, FirePoint.position, ThirdCamera.rotation, 0);
				fromForce = ThirdCamera;
			}
			else
			{
				bullet = PhotonNetwork.Instantiate (Bullet.name, FirstFirePoint.position, FirstCamera.rotation, 0);
				fromForce = FirstCamera;
			}
			bullet.GetComponent<Rigidbody>().AddForce(fromForce.forward * (BulletForce * 50));
		}
		if (FireSpawnTime != 1f)
		{
			// This second wait applies only when FireSpawnTime is not 1.
			yield return new WaitForSeconds(Anim.Fire.length / FireSpawnTime);
		}
		yield return new WaitForEndOfFrame();
			Recoil.Fire(RecoilForce);
			FireNaw = false;
			Muzzle.SetActive(false);
			FirstMuzzle.SetActive(false);
			// Magazine weapons take one loaded round. Other weapons remove one inventory item and
			// read the count again.
			if (MyInfo.NeedReloading) 
			readyAmmo --;
			else
			{
			inv.Minus(AmmoName, 1);
			readyAmmo = inv.CountItem(AmmoName);
			}

	}

	/// <summary>
	/// Plays the fire trigger and a randomly chosen shot sound on remote copies.
	/// </summary>
	[PunRPC]
	void SyncStartFire(int clipId)
	{
		Animator.SetTrigger("Fire");
		Source.PlayOneShot(Clips[Random.Range(0, Clips.Length)]);
	}

	[PunRPC]
	void SyncStopFire()
	{
		Muzzle.SetActive(false);
		FirstMuzzle.SetActive(false);
	}
}
/// <summary>
/// Holds the fire and reload clips; their lengths set the timing of the Gun coroutines.
/// </summary>
[System.Serializable]
public class Animations
{
	public AnimationClip Fire, Reload;
}
