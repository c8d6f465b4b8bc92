/*
 * Plays random zombie clips, fading them in while a live mob is near the player and out when none
 * is. AutoUpdate, started from Start and rerun every two seconds, finds the player through
 * Virtual. It also finds the nearest mob in the MSpawn on this object by squared horizontal
 * distance. Update reads that result every frame.
 */
using UnityEngine;

public class ZombieSound : MonoBehaviour {
	
	public AudioSource PlayHere;
	public AudioClip[] PlayThe;
	private MSpawn Spawn;
	private Transform myPlayer;
	private float Nearest;
	private Transform NearestMob;
	private bool PlayNaw;
	private float NawVolume;
	private float dst = 10000;
	private void Start(){
		Spawn = GetComponent<MSpawn>();
		Nearest = dst;
		AutoUpdate();
	}
	private void Update (){
		// 400 squared is 20 units on the ground plane. The volume rises at one unit per second up
		// to 1.
		if(Nearest < 400 && NearestMob)
		{
			if(!PlayHere.isPlaying){
				PlayHere.clip = PlayThe[Random.Range(0,PlayThe.Length)];
				PlayHere.Play();
			}
			if(NawVolume > 1 ){
				NawVolume = 1f;
			}
			else if(NawVolume < 1){
				NawVolume += Time.deltaTime;
			}
			PlayHere.volume = NawVolume;
		}
		else
		{
			// The source stops only once the fade has reached exactly zero.
			if(NawVolume == 0f && PlayHere.isPlaying){
				PlayHere.clip = PlayThe[Random.Range(0,PlayThe.Length)];
				PlayHere.Stop();
			}
			if(NawVolume > 0f )
			{
				NawVolume -= Time.deltaTime;
			}
			else{
				NawVolume = 0f;
			}
			PlayHere.volume = NawVolume;
		}
}

    private void AutoUpdate()
    {
        if(!myPlayer){
        	if(Virtual.Player){
        		myPlayer = Virtual.Player.transform;
        	}
        }
        else{
			Nearest = dst;
       		foreach(GameObject mob in Spawn.mobs)
			{
				if(mob){
					// Takes the closest live mob closer than dst; with dst at 10000 that is within
					// 100 units, and with none that near Nearest stays at dst.
					float d = Distance(mob.transform.position-myPlayer.position);
					if(d < Nearest)
					{
						Nearest = d;
						NearestMob = mob.transform;
					}
				}
				
			}
			if(Spawn.mobs.Count == 0)
			{
				// With no mobs listed, Nearest becomes 1000, which is above the 400 threshold, so
				// the sound fades out.
				Nearest = 1000;
			}
		}
		this.Invoke("AutoUpdate",2f);
    }
	float Distance(Vector3 v)
	{
		return (v.x*v.x+v.z*v.z);
	}	
}
