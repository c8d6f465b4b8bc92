/*
 * At startup picks one backdrop at random, activates only its object, applies its sky and ground
 * materials, and plays a random clip on a loop.
 */
using UnityEngine;

public class MenuStarter : MonoBehaviour {

	public MenuSType[] Menu;
	public Renderer Ground;
	public AudioSource Audio;
	public AudioClip[] Clips;
	void Start () {
		MenuSType Selected = null;
		// The integer Random.Range excludes its upper bound, so chosen is always a valid index
		// from 0 to Length-1.
		int chosen = UnityEngine.Random.Range(0,Menu.Length);
		for (int i = 0; i < Menu.Length;i++){
			Selected = Menu[i];
			if (i != chosen){
				Selected.Background.SetActive(false);
			}else{
				Selected.Background.SetActive(true);
				RenderSettings.skybox = Selected.SkyMaterial;
				Ground.material = Selected.GroundMaterial;
				Audio.clip = Clips[UnityEngine.Random.Range(0,Clips.Length)];
				Audio.Play();
			}
		}
		Audio.loop = true;
	}
	
}
