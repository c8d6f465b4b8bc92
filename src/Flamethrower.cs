/*
 * Drives a flamethrower for the local player. A tick, NoUpdate, re-schedules itself about once a
 * second; it reads the fire input, plays the effects, damages colliders in an oriented box in
 * front of the active view, and spends ammo and item durability. Update starts a reload coroutine
 * when R is pressed. Remote copies only receive the StartFire and StopFire RPCs, which toggle the
 * third-person flames. LastFire records whether the flames were on at the previous tick, so
 * effects and RPCs run only when firing starts or stops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Flamethrower : MonoBehaviour 
{
	public string Name;
	public string AmmoName;
	public Switcher Switcher;
	public Mobile Mobile;
	public Inventory inv;
	public Weapons Weapons;
	public Animator FirstPerson;
	public Animator ThirdPerson;
	WeaponInList MyInfo;
	public AudioSource Source;
	public AudioClip Fire;
	public AudioClip Reload;
	bool InNetwork;
	public ParticleSystem FireSystemFirst;
	public ParticleSystem FireSystemThird;
	bool LastFire;
	public int AmmoIn;
	public PhotonView View;
	bool Mine;
	public Transform FirePointFirst, FirePointThird;
	public Vector3 FirstBox, ThirdBox;
	/// <summary>
	/// Counts this ammo item in the inventory, read on every use for the HUD and for the reload
	/// check.
	/// </summary>
	int CountedAmmo { get { return inv.CountItem(AmmoName); } }
	void SetAmmo(int count)
	{
		AmmoIn = count;
	}

	public LayerMask Layers;
	public float DMG;
	bool ReloadingNaw;
	float LastReloading;
	
	public AnimationClip ReloadClip;
	// Use this for initialization
	void Start () 
	{
		InNetwork = Virtual.inNetwork;
		Mine = View.isMine;
		// Online, only the owning instance sets up the weapon and starts the tick; offline, every
		// instance does. Remote copies stay passive.
		if ((Mine && InNetwork) || (!InNetwork)) 
		{
			go = gameObject;
			MyInfo = Weapons.MyInfo(Name);

			// NawNoUpdate is true while an Invoke chain is running, so Start and End never start a
			// second chain.
			if (!NawNoUpdate)
			NoUpdate();
		}
	}

	public float DMGPerUse;
	bool NawNoUpdate;
	GameObject go;
	/// <summary>
	/// Runs once per second instead of per frame, so each tick spends one ammo and deals DMG, the
	/// damage of that second.
	/// </summary>
	void NoUpdate()
	{
		NawNoUpdate = true;
		Weapons.AmmoInfo.text = string.Empty + AmmoIn + "/" + CountedAmmo;
		if (Mobile.GetKey(KeyCode.Mouse0) && AmmoIn > 0) 
		{
			Source.PlayOneShot(Fire);
			// The particles and the StartFire RPC run only on the tick where firing begins, not on
			// every tick while the trigger is held.
			if (!LastFire) 
			{
				FireSystemFirst.Play();
				FireSystemThird.Play();
				if (InNetwork)
				View.RPC ("StartFire", PhotonTargets.Others);
			}
			FirstPerson.SetBool("Fire", true);
			// Each view uses its own box, FirstBox or ThirdBox, as the half-extents.
			Collider[] cols = new Collider[0];
			if (Switcher.See == SeePack.First) {
				cols = Physics.OverlapBox (FirePointFirst.position, FirstBox, FirePointFirst.rotation, Layers);
			}
			else {
				cols = Physics.OverlapBox (FirePointThird.position, ThirdBox, FirePointThird.rotation, Layers);
			}
			MainHealth health = null;
			DamageRegion dmgReg = null;
			ToAI ai = null;
			// Each collider takes damage through the first of MainHealth, DamageRegion or ToAI
			// that it carries. A collider with none of them is skipped.
			foreach (var col in cols) {
				health = col.GetComponent<MainHealth> ();
				dmgReg = col.GetComponent<DamageRegion> ();
				ai = col.GetComponent<ToAI>();
				if (health) {
					health.ApplyDamage (DMG, true);
				} else if (dmgReg) {
					dmgReg.FlamethrowerDMG (DMG);
				}
				else if (ai)
				{
					ai.FlamethrowerDMG(DMG);
				}
			}
			LastFire = true;
			AmmoIn--;
			inv.curSelectItem.Health -= DMGPerUse;
		} 
		else 
		{
			// Effects stop and StopFire is sent only on the tick where firing ends.
			if (LastFire) 
			{
				FirstPerson.SetBool("Fire", false);
				FireSystemFirst.Stop();
				FireSystemThird.Stop();
				Source.Stop();
				if (InNetwork)
				View.RPC ("StopFire", PhotonTargets.Others);
				LastFire = false;
			}

		}
		// The chain continues only while the GameObject is active. Once it stops, NawNoUpdate is
		// cleared so that End can start it again.
		if (go.activeSelf) 
		{
			Invoke ("NoUpdate", 1f);
		}
		else 
		{
			NawNoUpdate = false;
		}
	}


	public float ReloadSpeed = 0.75f;
	void End()
	{
		if (!NawNoUpdate)
		NoUpdate();
	}

	// Update is called once per frame
	void Update ()
	{
		if (Mobile.GetKeyDown(KeyCode.R)) 
		{
			// A reload needs all of these: no reload in progress, no firing at the last tick, a
			// weapon that needs reloading, at least one ammo item, and a load below MaxAmmo.
			if ((!ReloadingNaw) && (!LastFire) && (MyInfo.NeedReloading) && CountedAmmo > 0 && AmmoIn < MyInfo.MaxAmmo) 
			{
				ReloadingNaw = true;
				Source.PlayOneShot(Reload);
				LastReloading = Time.timeSinceLevelLoad + ReloadClip.length + 1f;
				StartCoroutine("Reloading");
			}
		}
	}

	IEnumerator Reloading()
	{
		FirstPerson.SetBool("Fire", false);
		FireSystemFirst.Stop();
		FireSystemThird.Stop();
		if (LastFire) 
		{
			FireSystemFirst.Stop();
			FireSystemThird.Stop();
			Source.Stop();
			if (InNetwork)
			View.RPC ("StopFire", PhotonTargets.Others);
			LastFire = false;
		}
		FirstPerson.SetTrigger("Reload");
		ThirdPerson.SetTrigger("Reload");
		Source.PlayOneShot(Reload);
		yield return new WaitForSeconds(Reload.length);
		// Each inventory ammo item counts as a full load. For example, 2 items with MaxAmmo 100
		// give a total of 200, so AmmoIn is capped at 100. One item is then removed.
		int total = CountedAmmo * MyInfo.MaxAmmo;
		if (total >= MyInfo.MaxAmmo) 
		{
			AmmoIn = MyInfo.MaxAmmo;
		}
		else 
		{
			AmmoIn = total;
		}
		inv.Minus(AmmoName, 1);
		// ReloadingNaw stays true for another half second after the ammo is set, which blocks a
		// new reload during that time.
		yield return new WaitForSeconds(0.5f);
		ReloadingNaw = false;
	}

	void LateUpdate()
	{
		// The walk input drives the first-person animator only when the input type is mobile.
		if (Mobile.InputNaw == InputType.Mobile) {
			float X = Mobile.Walk.x;
			float Y = Mobile.Walk.y;

			FirstPerson.SetFloat ("SpeedX", X);
			FirstPerson.SetFloat ("SpeedY", Y);
		}
	}

	/// <summary>
	/// Remote copies show only the third-person flames.
	/// </summary>
	[PunRPC]
	void StartFire()
	{
		FireSystemThird.Play();
	}

	[PunRPC]
	void StopFire()
	{
		FireSystemThird.Stop();
	}
	
	void OnDrawGizmos()
	{
		Gizmos.DrawWireCube(FirePointFirst.position, FirstBox);
		Gizmos.DrawWireCube(FirePointThird.position, ThirdBox);
	}
}
