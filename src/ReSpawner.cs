/*
 * Runs on the dead body spawned by StopPlay. The copy whose LastModel is itself deletes the save
 * and, after 10 seconds, spawns a new player and destroys the body.
 */
using UnityEngine;

public class ReSpawner : Photon.MonoBehaviour
{
	public GameObject LastModel;
	bool InNetwork;
	bool Mine;
	public GameObject Player;

	// Use this for initialization
	void Start ()
	{
		InNetwork = Virtual.InNetwork ();
		//Checking
		if (LastModel == gameObject) {
			//Make time faster and delete save
			Time.fixedDeltaTime = 0.05f;
			Virtual.SaveSystem.DeleteSave ();
			Invoke ("Delete", 10);
		}
	}
	//Remove the dead body and spawn a new player
	void Delete ()
	{
		if (!InNetwork) {
			// Needs at least one object tagged SpawnPoint; the exclusive integer upper bound makes
			// any index possible.
			var Spawns = GameObject.FindGameObjectsWithTag ("SpawnPoint");
			var newPlayer = Instantiate (Player, Spawns [Random.Range (0, Spawns.Length)].transform.position, Quaternion.identity);
			Virtual.MainPlayer = newPlayer;
			Virtual.Player = newPlayer.GetComponent<ToPlayer>().Player;
			Destroy (gameObject);
		} else if (LastModel == gameObject) {
			Virtual.NetworkManager.SpawnPlayer ();
			PhotonNetwork.Destroy (gameObject);
		}
	}
}
