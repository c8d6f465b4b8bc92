using UnityEngine;
/// <summary>
/// Picks a footstep clip by the name of the ground texture under the player and fades the volume
/// across surface changes.
/// </summary>
public class SoundByStep : MonoBehaviour {
	
	public SoundStep[] SoundStep;
	public AudioSource PlayHere;
	public AdvFootstepSystem FootSteper;
	public AudioClip DefaultClip;
	private Inventory inv;
	private string Last;
	private string Naw;
	private float curVolume;
	private float Timer;
	public float MaxVolume = 1f;
	void Update () {
		if(!inv){
			if (Virtual.Player != null) {
				inv = Virtual.inv;
				if (inv && inv.FootSteper) {
					FootSteper = inv.FootSteper;
				}
			}
		}
		else{
			Naw = FootSteper.NameCurTexture;
			// On a surface change the current clip fades out first; the new clip only starts once
			// volume reaches zero.
			if(Naw != Last && curVolume > 0 ){
				curVolume -= Time.deltaTime;
			}
			else if ((Naw != Last && curVolume <= 0) || Timer<Time.timeSinceLevelLoad)
			{
				if(Naw != Last){curVolume = 0f;}
				Last = Naw;
				PlayHere.Stop();
				bool Did = false;
				foreach(SoundStep See in SoundStep){
					foreach(Texture2D tt2 in See.Textures){
						if(tt2.name == Naw){
							PlayHere.clip = See.Audio[Random.Range(0,See.Audio.Length)];
							Did=  true;
							break;
						}
					}
					if(Did){break;}
				}
				// Textures not listed in any SoundStep fall back to DefaultClip.
				if(!Did){
					PlayHere.clip = DefaultClip;
				}
				Timer = PlayHere.clip.length+Time.timeSinceLevelLoad;
				PlayHere.Play();
			}
			else if(Naw == Last){
				if(curVolume < MaxVolume){
					curVolume += Time.deltaTime;
				}
				else{
				curVolume=MaxVolume;}
			}
			PlayHere.volume = curVolume;
		}
	}
}
[System.Serializable]
public class SoundStep{
	public string Name;
	public Texture2D[] Textures;
	public AudioClip[] Audio;
}
