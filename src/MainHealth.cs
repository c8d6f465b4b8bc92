/*
 * Tracks a player's survival stats and ends the run on death. On the owning client, Update drains
 * food and water and turns empty stats, radiation, bleeding and burning into damage via
 * ApplyDamageLocal, while LateUpdate maps each 0–100 stat onto an image fill. Hits from others
 * arrive through the ApplyDamage RPC, which may also start bleeding, a broken bone or burning.
 * AutoSync sends the bleeding and burning flags to other clients every 2 seconds. Whichever damage
 * path first takes Health to zero sets Death, announces it in chat and calls StopPlay.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainHealth : MonoBehaviour
{
	//Values
	//Easy setup
	public Inventory inv;
	public float Health;
	public float Food;
	public float Water;
	public float Radiation;
	public float O2;

	Rigidbody[] rg;

	public PhotonView View;
	bool InNetwork;
	bool Mine;
	public Image HealthIMG;
	public Image FoodIMG;
	public Image WaterIMG;
	public Image RadiationIMG;
	public GameObject Ragdolled;
	public GameObject Main;
	public Transform RagdollPoint;
	public ClothSync Cloths;
	public bool InWater = false;
	public Switcher Switch;
	public bool Death = false;
	public Image HitBack;
	float hitTime;
	public Image BloodBad;
	public Image BoneBad;
	public GameObject BloodOut;
	public GameObject CrouchKey;
	public bool BloodState;
	bool LastBlood = false;
	Color BloodColor = new Color (1, 1, 1, 0);
	public Image BloodImage;
	public bool BoneState;
	float lastPositionY;
	Transform tr;
	float fallDistance;
	public Controller Controller;
	public float FallSpeed;
	public float DamagePerSecondFly;
	public AdvFootstepSystem Footsteper;
	public Texture WaterTexture;
	string WaterTName;
	string LastTexture;
	public WaterCheck WaterChecker;
	public GameObject FireObject;
	public float LastFire;
	public bool InFire;
	bool LastInFire;

	public AntiDot[] Antidots;
	public AntiDot LastAntidot;
	public ReadyAntidot AntidotShow;
	int sec;
	int min;

	// Use this for initialization
	void Start ()
	{
		tr = transform;
		//Check local
		InNetwork = Virtual.InNetwork ();
		View = GetComponent<PhotonView> ();
		// When offline, Mine is forced true below, so all owner-only logic still runs.
		Mine = View.isMine;
		WaterTName = WaterTexture.name;
		if (!InNetwork) {
			Mine = true;
		}
		//Synchronize with RPC how player has sickness
		if (Mine) {
			AutoSync ();
		}
	}

	void AutoSync ()
	{
		// Sends only when a flag changed since the last send; offline the effects are applied
		// locally instead.
		if (LastBlood != BloodState || InFire != LastInFire) {
			if (InNetwork) {
				View.RPC ("SyncSick", PhotonTargets.Others, BloodState, InFire);
			} else {
				SyncSick (BloodState, InFire);
			}
			LastBlood = BloodState;
			LastInFire = InFire;
		}
		// Re-queues itself every 2 seconds; it is started only on the owner.
		Invoke ("AutoSync", 2);
	}
	[PunRPC]
	void SyncSick (bool Blood, bool inFire)
	{
		BloodOut.SetActive (Blood);
		FireObject.SetActive (inFire);
	}

	void OnCollisionEnter (Collision col)
	{
		// Only an upward relative speed above FallSpeed hurts, scaled by that speed, e.g. y of 12
		// with DamagePerSecondFly 2 costs 24 health.
		if (col.relativeVelocity.y > FallSpeed) {
			Health -= col.relativeVelocity.y * DamagePerSecondFly;
		}
	}
	// Update is called once per frame
	void Update ()
	{
		if (Mine) {
			//Antidot
			if (LastAntidot.TimeEnd > Time.timeSinceLevelLoad) {
				AntidotShow.All.SetActive (true);
				AntidotShow.Show.sprite = LastAntidot.ShowSprite;
				var timeLeft = LastAntidot.TimeEnd - Time.timeSinceLevelLoad;
				// Splits the remaining time for display, e.g. 125.7 seconds gives min 2 and sec 5,
				// shown unpadded as "2:5".
				sec = (int)(timeLeft % 60);
				min = (int)(timeLeft / 60);
				AntidotShow.ShowText.text = "" + min + ":" + sec;
			} else {
				AntidotShow.All.SetActive (false);
			}

			//Check fire
			if (InFire && LastFire > Time.timeSinceLevelLoad && !InWater) {
				FireObject.SetActive (true);
				ApplyDamageLocal (5 * Time.deltaTime);
			} else {
				InFire = false;
				FireObject.SetActive (false);
			}
			LastTexture = Footsteper.NameCurTexture;
			BloodImage.color = BloodColor;
			// The blood overlay alpha, raised by ApplyDamage, fades at 3 per second back to zero.
			if (BloodColor.a > 0) {
				BloodColor.a -= Time.deltaTime * 3;
			} else {
				BloodColor.a = 0;
			}
			//Check hit
			if (hitTime < Time.timeSinceLevelLoad) {
				HitBack.enabled = false;
			}
			//Check blood and bone to show
			BloodBad.enabled = BloodState;
			BoneBad.enabled = BoneState;
			CrouchKey.SetActive (!BoneState);
			// Food drops 1 point per 23 seconds; only when it is exactly zero does it cost 0.1
			// health per second, so a negative value is first clamped and damage starts the next
			// frame.
			if (Food > 0) {
				Food -= Time.deltaTime / 23;
			} else if (Food < 0) {
				Food = 0;
			} else {
				ApplyDamageLocal (Time.deltaTime / 10);
			}
			// Water follows the same rules but drains 1 point per 15 seconds.
			if (Water > 0) {
				Water -= Time.deltaTime / 15;
			} else if (Water < 0) {
				Water = 0;
			} else {
				ApplyDamageLocal (Time.deltaTime / 10);
			}
			if (Radiation > 0) {
				// Costs Radiation/9 health per second, e.g. 30 radiation costs about 3.3 per
				// second, while radiation itself decays 0.5 per second.
				ApplyDamageLocal (Time.deltaTime / 3 * (Radiation / 3));
				Radiation -= Time.deltaTime / 2;
			} else if (Radiation < 0) {
				Radiation = 0;
			}
			// Health at or below zero without Death, for instance after a fall hit, is pushed
			// through ApplyDamageLocal so the death path runs.
			if (Health <= 0 && !Death) {
				ApplyDamageLocal (1);
			} else if (Health > 100) {
				Health = 100;
			}

			if (BloodState) {
				ApplyDamageLocal (Time.deltaTime / 5);
			}
		}
	}

	[PunRPC]
	void Hited ()
	{
		if (Mine) {
			// The hit flash stays on for half a second; Update hides it afterwards.
			hitTime = Time.timeSinceLevelLoad + 0.5f;
			HitBack.enabled = true;

		}
	}
	// Update is called once per frame
	void LateUpdate ()
	{
		if (Mine) {
			//Fill images
			HealthIMG.fillAmount = Health / 100;
			FoodIMG.fillAmount = Food / 100;
			WaterIMG.fillAmount = Water / 100;
			RadiationIMG.fillAmount = Radiation / 100;
		}
	}
	[PunRPC]
	public void ApplyDamage (float DMG, bool flamethrower)
	{
		BloodColor.a += DMG;
		Health -= DMG;
		//Setting sick
		if (Random.Range (0, 101) > 90) {
			BloodState = true;
		}
		if (Health < 20 || Random.Range (0, 101) > 99) {
			BoneState = true;
		}

		if (Health <= 0 && !Death) {
			Death = true;
			var Chat = GameObject.FindObjectOfType<ChatSystem> ();
			Chat.View.RPC ("Killed", PhotonTargets.AllViaServer, Virtual.NetworkManager.advancedSettings.username);
			//Call StopPlay
			StopPlay ();
		}
		// Flamethrower hits set burning for 20 seconds from now.
		if (flamethrower) {
			LastFire = Time.timeSinceLevelLoad + 20;
			InFire = true;
		}
	}

	/// <summary>
	/// Used for self-inflicted ticks: no sickness rolls or blood flash, and the chat RPC is Death
	/// rather than Killed.
	/// </summary>
	public void ApplyDamageLocal (float DMG)
	{
		Health -= DMG;
		if (Health <= 0 && !Death) {
			Death = true;
			var Chat = GameObject.FindObjectOfType<ChatSystem> ();
			Chat.View.RPC ("Death", PhotonTargets.AllViaServer, Virtual.NetworkManager.advancedSettings.username);
			//Call StopPlay
			StopPlay ();
		}
	}
	void StopPlay ()
	{
		//Checking are we main play now

		if (InNetwork && View.isMine || !InNetwork) {

			Virtual.Switcher.DisableAllCams ();
			//Call Achivement
			Virtual.GController.OpenAchivement ("ACHIEVEMENT_ID_PLACEHOLDER");

			if (Virtual.SaveSystem) {
				//Delete save
				Virtual.SaveSystem.DeleteSave ();
				//Tell to SaveSystem that you must not save anymore
				Virtual.SaveSystem.HasLastSave = false;
			}



			if (inv.mobile.InputNaw != InputType.COMP) {
				inv.mobile.DoExit ();
			}



			//Last look
			Switch.See = SeePack.Third;
			Switch.Locker = Lock.Third;


       
			//Spawn Items
			foreach (Item item in inv.Items) {
				// Nulled slots are skipped; items whose item base is not found are passed to
				// SpawnItem with a null object.
				if (!item.Nulled) {
					//Spawn item
                
					//Finding
					//Getting item base, need to spawn and name
					var itemBase = inv.FindItemBase (item.Name);
					if (itemBase != null) {
						inv.SpawnItem (inv.FindItemBase (item.Name).SpawnObject, item);
					} else {
						inv.SpawnItem (null, item);
					}
				}
			}

			GameObject Spawn = null;
			if (InNetwork) {
				// Online, the ragdoll is created by prefab name and clothed on all clients by RPC;
				// offline it is instantiated and clothed directly.
				Spawn = PhotonNetwork.Instantiate (Ragdolled.name, RagdollPoint.position, RagdollPoint.rotation, 0);
				Spawn.GetComponent<PhotonView> ().RPC ("SetCloth", PhotonTargets.All, Cloths.LastCloth, inv.PlayerCustoms);
			} else {
				Spawn = Instantiate (Ragdolled, RagdollPoint.position, RagdollPoint.rotation);
				Spawn.GetComponent<ClothSync> ().SetCloth (Cloths.LastCloth, inv.PlayerCustoms);
			}

			// Pointing LastModel at itself marks this ragdoll for the ReSpawner countdown.
			Spawn.GetComponent<ReSpawner> ().LastModel = Spawn;

			//Destroy player
			PhotonNetwork.Destroy (Main);
		}
	}
}
/// <summary>
/// Pairs a zone with an end time on the level-load clock; Update shows a countdown while TimeEnd is
/// still ahead.
/// </summary>
[System.Serializable]
public class AntiDot
{
	public ZoneState Zone;
	public float TimeEnd;
	public Sprite ShowSprite;
	public AntiDot(){}
	public AntiDot(ZoneState zone, float timeEnd)
	{
		Zone = zone;
		TimeEnd = timeEnd;
	}
}
[System.Serializable]
public class ReadyAntidot
{
	public Image Show;
	public Text ShowText;
	public GameObject All;
	public ReadyAntidot(){}
}
