/*
 * Plays footstep audio matched to the ground texture named by the footstep system. When the
 * texture changes, the volume fades out at one unit per second. A clip is then chosen, and the
 * volume fades back up to MaxVolume. A clip that ends is replaced the same way, at the current
 * volume.
 */
using UnityEngine;
public class SoundByStep : MonoBehaviour {
	
	public SoundStep[] SoundStep;
	public AudioSource PlayHere;
	public AdvFootstepSystem FootSteper;
	public AudioClip DefaultClip;
	private Inventory inv;
	private string LastTexture;
	private string CurTexture;
	private float curVolume;
	private float Timer;
	public float MaxVolume = 1f;
	void Update () {
		// Nothing plays until Virtual.inv exists. FootSteper is taken from the inventory when it
		// has one.
		if(!inv){
			if (Virtual.Player != null) {
				inv = Virtual.inv;
				if (inv && inv.FootSteper) {
					FootSteper = inv.FootSteper;
				}
			}
		}
		else{
			CurTexture = FootSteper.NameCurTexture;
			if(CurTexture != LastTexture && curVolume > 0 ){
				curVolume -= Time.deltaTime;
			}
			else if ((CurTexture != LastTexture && curVolume <= 0) || Timer<Time.timeSinceLevelLoad)
			{
				if(CurTexture != LastTexture){curVolume = 0f;}
				LastTexture = CurTexture;
				PlayHere.Stop();
				bool found = false;
				// The first SoundStep holding a texture with this name wins, and a random clip is
				// taken from its Audio. If nothing matches, DefaultClip is used.
				foreach(SoundStep step in SoundStep){
					foreach(Texture2D texture in step.Textures){
						if(texture.name == CurTexture){
							PlayHere.clip = step.Audio[Random.Range(0,step.Audio.Length)];
							found=  true;
							break;
						}
					}
					if(found){break;}
				}
				if(!found){
					PlayHere.clip = DefaultClip;
				}
				// Timer marks when the clip ends, so a new clip is picked at that point even on
				// the same texture.
				Timer = PlayHere.clip.length+Time.timeSinceLevelLoad;
				PlayHere.Play();
			}
			else if(CurTexture == LastTexture){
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
