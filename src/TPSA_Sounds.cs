/*
 * Scene-wide audio bank. Awake stores the component in the static Instance, so the last one
 * awakened is the one that footsteps and other scripts read. Its helpers pick a random clip from
 * an array, or return null when the array is empty.
 */
using UnityEngine;

public class TPSA_Sounds : MonoBehaviour
{
	public static TPSA_Sounds Instance;	
	
	// Footsteps Sounds
	public AudioClip[] FootstepsConcrete;
	public AudioClip[] FootstepsDirty;
	public AudioClip[] FootstepsForest;
	public AudioClip[] FootstepsGravel;
	public AudioClip[] FootstepsMetal;
	public AudioClip[] FootstepsWood;
	
	// Weapon Sounds
	public AudioClip[] WeaponKnifeWhoosh;
	public AudioClip[] WeaponShootFX;
	
	// Hit Sounds
	public AudioClip[] HitConcrete;
	public AudioClip[] HitWood;
	public AudioClip[] HitGravel;
	public AudioClip[] HitMetal;
	public AudioClip[] HitBody;
	
	// Player Sounds
	public AudioClip[] PlayerPainSound;
	public AudioClip PlayerDodge;
	
	void Awake()
	{
		Instance = this;		
	}
	
	public AudioClip SelectRandomFxAudio()
	{
		AudioClip audioRsc = null;
		
		if(WeaponShootFX.Length > 0)
		{
			// The integer Random.Range excludes the upper bound, so every index is valid.
			audioRsc = WeaponShootFX[Random.Range(0, WeaponShootFX.Length)];
		}		
		return audioRsc;
	}
	
	public AudioClip SelectHitAudio(string HitTag)
	{
		AudioClip audioRsc = null;
		
		// Body and Enemy share the HitBody clips; any other tag returns null.
		switch(HitTag)
		{
		case "Concrete":			
			if(HitConcrete.Length > 0)
			{
				audioRsc = HitConcrete[Random.Range(0, HitConcrete.Length)];
			}
			break;
		case "Wood":
			if(HitWood.Length > 0)
			{
				audioRsc = HitWood[Random.Range(0, HitWood.Length)];
			}
			break;
		case "Metal":	
			if(HitMetal.Length > 0)
			{
				audioRsc = HitMetal[Random.Range(0, HitMetal.Length)];
			}
			break;
		case "Gravel":
			if(HitGravel.Length > 0)
			{
				audioRsc = HitGravel[Random.Range(0, HitGravel.Length)];
			}
			break;
		case "Body":
			if(HitBody.Length > 0)
			{
				audioRsc = HitBody[Random.Range(0, HitBody.Length)];
			}
			break;
		case "Enemy":
			if(HitBody.Length > 0)
			{
				audioRsc = HitBody[Random.Range(0, HitBody.Length)];
			}			
			break;			
		}		
		return audioRsc;
	}
}
