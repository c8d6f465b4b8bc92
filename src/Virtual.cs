/*
 * Static registry through which scripts find the local player, managers and singletons, plus
 * helpers that spawn or destroy objects either locally or over the network depending on whether a
 * Photon room is joined.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Virtual
{
	private static GameObject MyPlayer;
	private static GameObject MyMainPlayer;
	private static GameObject MySystem;
	private static NetworkManager GM;
	public static GameObject PreSpawn;
	private static Mobile Mobile;
	private static Switcher switcher;
	private static Inventory Inv;
	private static ZoneController Zone;
	private static SaveSystem save;
	private static GoogleControler GC;
	#region Game Reference
	public static GameObject MainPlayer;
	public static GameObject Player;
	public static GameObject System;
	public static NetworkManager NetworkManager;
	public static Mobile mobile;
	public static Switcher Switcher;
	public static Inventory inv;
	public static ZoneController zone;
	public static SaveSystem SaveSystem;
	public static GoogleControler GController;
	public static Weapons Weapons;
	public static MissionBanker bank;
	public static SpearHeadSync SpearHeadSyncer;
	public static AdvFootstepSystem FootSteper;
	public static CaveControl Cave;
	#endregion
	public static object Instantiate (string goName, Vector3 pos,  Quaternion rot){
		object spawned = null;
		GameObject go = null;
		// Looks up the prefab by name in PreSpawn's SpawnThe list; the first match is used, and an
		// unknown name leaves go null.
		GameObject[] prefabs = PreSpawn.GetComponent<SpawnThe> ().ObjectsBase;
		for(int i = 0; i < prefabs.Length; i++){
			if(prefabs[i].name == goName){
				go = prefabs[i];
				break;
			}
		}
		if (inNetwork) {
			// Online, this spawn goes through Unity's legacy Network API with a random group from
			// 0 to 7.
			spawned = Network.Instantiate (go, pos, rot, Random.Range (0, 8));
		} else {
			spawned = GameObject.Instantiate (go, pos, rot);
		}
		return spawned;
	}
	public static object Instantiate (GameObject go, Vector3 pos, Quaternion rot, Where place, Transform parent){
		object spawned = null;
		// && binds tighter than ||, so the spawn is local when the caller asks for Local, or when
		// the game is neither a legacy network client nor the Photon master client.
		if(!Network.isClient && !PhotonNetwork.isMasterClient || place == Where.Local){
			spawned = GameObject.Instantiate(go, pos, rot);
		}else{
			if(place == Where.Network){
				// The shared PreSpawn prefab is spawned over Photon and then told by a buffered
				// RPC which object to become, along with the parent's view ID when the parent has
				// a PhotonView.
				GameObject preSpawned = PhotonNetwork.Instantiate(PreSpawn.name,pos,rot,Random.Range(0, 8));
				if(parent.GetComponent<PhotonView>()){
					preSpawned.GetComponent<PhotonView>().RPC("Spawn2",PhotonTargets.AllBufferedViaServer,go.name,parent.GetComponent<PhotonView>().viewID);
				}else{
					preSpawned.GetComponent<PhotonView>().RPC("Spawn",PhotonTargets.AllBufferedViaServer,go.name);
				}
				spawned = preSpawned;
			}
		}
		return spawned;
	}
	public static object Instantiate (GameObject go, Vector3 pos, Quaternion rot, Where place){
		object spawned = null;
		if(!Network.isClient && !PhotonNetwork.isMasterClient || place == Where.Local){
			if(go != null){
				spawned = GameObject.Instantiate(go, pos, rot);
			}
		}else{
			if(place == Where.Network){
				// This networked branch leaves spawned null, so the caller gets an object only
				// from the local branch.
				PhotonNetwork.Instantiate(go.name, pos,rot,0);
			}
		}
		return spawned;
	}
	public static bool InNetwork(){
		bool nw = true;
		// True when this client is in a room, either as master or as another client; the inNetwork
		// property below gives the same answer.
		if(!PhotonNetwork.isMasterClient && !PhotonNetwork.isNonMasterClientInRoom){
			nw = false;
		}
		return nw;
	}
	public static bool inNetwork{
		get{
			bool nw = true;
			if(!PhotonNetwork.isMasterClient && !PhotonNetwork.isNonMasterClientInRoom){
				nw = false;
			}
			return nw;
		}
	}

	public static void Destroy(GameObject go){
		if(!InNetwork()){
			GameObject.Destroy(go);
		}else{
			PhotonNetwork.Destroy(go);
		}
	}

}
public enum Where{
	Local,
	Network,
	OnServer = Network
}
