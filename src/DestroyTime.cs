/*
 * Removes its object destroyTime seconds after Start: directly when offline, and online only from
 * the owning client, through the network.
 */
using UnityEngine;

[RequireComponent(typeof(PhotonView))]
public class DestroyTime : MonoBehaviour {
	public float destroyTime = 5f;
	// Use this for initialization
	void Start () {
		Invoke("DestroyAfter",destroyTime);
	}
	void DestroyAfter(){
		if(!Virtual.inNetwork){
			Destroy(this.gameObject);
		}else{
			if(GetComponent<PhotonView>().isMine){
				PhotonNetwork.Destroy(this.gameObject);
			}
		}
	}
}
