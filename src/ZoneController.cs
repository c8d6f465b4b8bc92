/*
 * Tracks the hazard zone the player is in. Zone objects call ChangeZone, which keeps that zone
 * active for 2 s. NoUpdate blinks the icon every 0.3 s, toggles the noise effect, unlocks an
 * achievement the first time some zone types are entered, and resets everything once the time runs
 * out. Update applies radiation or damage every frame unless the matching antidote is still
 * active.
 */
using UnityEngine;
using UnityEngine.UI;

public class ZoneController : MonoBehaviour
{
	public ZoneType[] Zones;
	public Image IMG;
	ZoneState curZone;
	public MainHealth hp;
	bool LastEnable;
	public MonoBehaviour NoiseAndGrain;
	public AudioSource Source;
	void Awake ()
	{
		Virtual.zone = this;
		NoUpdate();
		// NoUpdate first runs with lastId at -1 and schedules itself. Setting lastId to 0
		// afterwards lets the next tick check zone 0's timeout and reset the state.
		lastId = 0;
		IMG.enabled = false;
	}

	void NoUpdate()
	{
		if ((lastId > -1) && (Zones[lastId].LastTime < Time.timeSinceLevelLoad))
		{
			IMG.enabled = false;
			lastId = -1;
			curZone = ZoneState.None;
			Source.Stop();
			NoiseAndGrain.enabled = false;
			Invoke("NoUpdate", 1f);
		}
		else
		{
			if (curZone != ZoneState.None)
			{
				// Flips the icon on every 0.3 s tick, so it blinks while the player is in a zone.
				IMG.enabled = LastEnable;
				LastEnable = !LastEnable;
				if (curZone == ZoneState.Radiation)
				{
					NoiseAndGrain.enabled = true;
					if (!RadOnce)
					{
						Virtual.GController.OpenAchivement("ACHIEVEMENT_RADIATION_ID");
						RadOnce = true;
					}
				}
				else if (curZone == ZoneState.Poison || curZone == ZoneState.Bio)
				{
					NoiseAndGrain.enabled = false;
					if (curZone == ZoneState.Poison && !PoisonOnce)
					{
						Virtual.GController.OpenAchivement("ACHIEVEMENT_POISON_ID");
						PoisonOnce = true;
					}
					else if (curZone == ZoneState.Bio && !BioOnce)
					{
						Virtual.GController.OpenAchivement("ACHIEVEMENT_BIO_ID");
						BioOnce = true;
					}
				}
				else if (curZone == ZoneState.Electro)
				{
					NoiseAndGrain.enabled = false;
				}
				else
				{
					NoiseAndGrain.enabled = false;
				}
				Invoke("NoUpdate", 0.3f);
			}
			else
			{
				Invoke("NoUpdate", 1f);
			}
		}
	}

	int PrevId;

	AntiDot GetAntidot(ZoneState zone)
	{
		foreach (var t in hp.Antidots) 
		{
			if (t.Zone == zone)
			{
				return t;
			}
		}
		return null;
	}
	float dmg;
	void Update()
	{

		// Nothing is applied while the antidote for the current zone has a TimeEnd later than now.
		if ((curZone != ZoneState.None) && (GetAntidot(curZone).TimeEnd < Time.timeSinceLevelLoad))
		{
			if (curZone == ZoneState.Radiation)
			{
				// Radiation rises by 2 per second.
				hp.Radiation += Time.deltaTime * 2;
			}
			else
			{
				if (dmg > 0f) 
				{
					// Damage is dmg/3 per second, so a Zone with DMG 5 removes about 1.67 health
					// per second.
					hp.ApplyDamageLocal(Time.deltaTime / 3 * dmg);
				}
			}
		}
	}
	int lastId = -1;
	bool RadOnce;
	bool PoisonOnce;
	bool BioOnce;
	public void ChangeZone(ZoneState zone, float dmg)
	{
		if (lastId > -1)
		{
			Zones[lastId].LastTime = 0f;
		}
		IMG.enabled = true;
		PrevId = lastId;
		// FindID returns 0 when no entry matches, so an unknown state uses the first zone. The
		// sound restarts only when the zone entry changes.
		lastId = FindID(zone);
		if (lastId != PrevId)
		{
			Source.clip = Zones[lastId].Clip;
			Source.Play();
		}
		this.dmg = dmg;
		curZone = Zones[lastId].State;
		// Each report keeps the zone active for 2 s. Because Zones report once a second, leaving a
		// zone lets it expire within about 2 s.
		Zones[lastId].LastTime = Time.timeSinceLevelLoad + 2f;
		IMG.sprite = Zones[lastId].Icon;
	}
	ZoneType FindZone(ZoneState zone)
	{
		foreach (var t in Zones)
		{
			if (t.State == zone)
			{
				return t;
			}
		}
		return null;
	}
	int FindID (ZoneState zone)
	{
		for (int i = 0; i < Zones.Length; ++i)
		{
			if (Zones[i].State == zone)
			{
				return i;
			}
		}
		return 0;
	}
}
[System.Serializable]
public class ZoneType
{
	public string Name;
	public ZoneState State;
	public Sprite Icon;
	public float LastTime;
	public AudioClip Clip;
}
