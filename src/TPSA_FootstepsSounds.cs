/*
 * Plays footstep sounds when a foot trigger touches a surface on hitLayer, once per contact and at
 * most every half second. Update copies the player's CurrentSpeed each frame, FootStrike turns it
 * into volume and pitch, and SelectFootSound picks a random clip from the shared TPSA_Sounds
 * arrays by surface tag.
 */
using UnityEngine;

public class TPSA_FootstepsSounds : MonoBehaviour
{
	
	public TPSA_PlayerController PController;
	public float MovementSpeed = 0;
	public AudioSource FootAudioSource;
	public bool CanPlay = true;
	public LayerMask hitLayer;
	
	private float lastTime;
	
	void Start ()
	{
		if(FootAudioSource == null)
			FootAudioSource = gameObject.GetComponent<AudioSource>();
	}
	
	void Update ()
	{
		if(PController == null)
			return;
		
		this.MovementSpeed = PController.CurrentSpeed;
	}	
	
	void OnTriggerEnter(Collider col)
	{
		if(this.CanPlay == true)
        {
			// Play Sound Each 0.5 seconds.
			if(Time.time > lastTime)
			{
       	     	int layer = col.gameObject.layer;
			    if((hitLayer.value & (1 << layer)) == (1 << layer))
				{
					lastTime = Time.time + 0.5f;
					this.FootStrike(col.tag);
					// CanPlay stays false until the trigger is left, so a foot resting on the
					// ground plays only once.
					CanPlay = false;
				}
			}
		}		
	}
	
	void OnTriggerExit(Collider col)
	{
	 	this.CanPlay = true;
	}
		
	/// <summary>
	/// Play Sound.
	/// </summary>	
	public void FootStrike(string tag)
	{		
		// Initialize FX Strength
		float fxStrength = 1.0f;
		// Initialize Speed Variation
		float speedVariation = 1.0f;
				
        // At speed 2 the volume is 0.1 + 0.7 = 0.8, reaching 1 from about 2.6; below 0.1 the sign
        // flip gives 0.1 at rest.
        if(this.MovementSpeed < 0.1f)
        {
        	// Reduce Sound Strength on Slow Speed
		    fxStrength = Mathf.Clamp01(0.1f +(this.MovementSpeed * -1.0f) * 0.35f);
        }
		else
		{
			// Increase Sound Strength on High Speed
			fxStrength = Mathf.Clamp01(0.1f +(this.MovementSpeed) * 0.35f);
		}
				
		
		if(this.MovementSpeed < 0.1f)
		{
       	     speedVariation = Mathf.Clamp01(0.77f);
		}
		else
		{
			// Pitch is 0.77 at rest and rises 0.3 per unit of speed, capped at 1; speed 0.5 gives
			// 0.92.
			speedVariation = Mathf.Clamp01(0.77f + this.MovementSpeed *0.3f);
		}
		
		FootAudioSource.pitch = speedVariation;
		FootAudioSource.PlayOneShot(this.SelectFootSound(tag), fxStrength);	
	}

	AudioClip SelectFootSound(string cTag)
	{
		AudioClip audioRsc = null;
		
		AudioClip[] sounds = new AudioClip[]{};

		// Any other tag keeps the empty array, so the method returns null.
		switch(cTag)
		{
		case "Concrete":
			sounds = TPSA_Sounds.Instance.FootstepsConcrete; 	
			break;		
		case "Dirty":
			sounds = TPSA_Sounds.Instance.FootstepsDirty;	
			break;					
		case "Forest":
			sounds = TPSA_Sounds.Instance.FootstepsForest;	
			break;		
		case "Gravel":
			sounds = TPSA_Sounds.Instance.FootstepsGravel;	
			break;	
		case "Metal":
			sounds = TPSA_Sounds.Instance.FootstepsMetal; 	
			break;
		case "Wood":
			sounds = TPSA_Sounds.Instance.FootstepsWood;	
			break;
		}
		
		if(sounds.Length > 0)
		{
			audioRsc = sounds[Random.Range(0, sounds.Length)];
		}
		
		return audioRsc;		
	}	
}
