/*
 * Every three seconds, while the player is below the cave entrance height and not standing on the
 * water texture, both lights switch off, ambient light turns black and Entered is set; otherwise
 * the lights come back and Entered clears.
 */
using UnityEngine;

public class CaveControl : MonoBehaviour {
	public GameObject Light1,Light2;
	Transform Player;
	public Transform CaveIn;
	public bool Entered;
	float EnterY;
	public Texture2D WaterTexture;
	string wTex;

	Color black = Color.black;

	void Start(){
		Virtual.Cave = this;
		wTex = WaterTexture.name;
		EnterY = CaveIn.position.y;
		NoUpdate();
	}

	void NoUpdate(){
		if(Player){
			if(Player.position.y < EnterY && Virtual.FootSteper.NameCurTexture != wTex){
				Light1.SetActive(false);
				Light2.SetActive(false);
				RenderSettings.ambientLight = black;
				Entered = true;
			}else{
				Light1.SetActive(true);
				Light2.SetActive(true);
				Entered = false;
			}
		}
		else if(Virtual.Player){
			Player = Virtual.Player.transform;
		}
		Invoke("NoUpdate",3);
	}

}
