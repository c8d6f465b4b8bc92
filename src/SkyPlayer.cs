/*
 * Follows the local player's position every late frame, looking the player up through
 * Virtual.Player until it is found.
 */
using UnityEngine;

public class SkyPlayer : MonoBehaviour {

	private Transform Player;
	private Transform tr;
	void Start(){
		tr = transform;
	}
	void LateUpdate(){
		if(Player){
			tr.position = Player.position;
		}
	    else if(Virtual.Player){
			Player = Virtual.Player.transform;
		}
	}
}
