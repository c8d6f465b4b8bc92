/*
 * Lets the player preview and place buildings. Each frame it watches the inventory's selected
 * item. When that item's name matches a BuildType, it shows that type's preview, snaps it to the
 * ground under DownCast with a raycast, and tints it red or green from the CollisionTry flag.
 * Pressing E spawns the real object and records it in the save system: directly when offline or on
 * the server, otherwise through the SaveBuild RPC to the master client.
 */
using UnityEngine;

public class Building : MonoBehaviour
{
	public Transform DownCast;
	public BuildType[] Buildings;
	//After
	public CraftBook CBook;
	public Mobile mobile;
	BuildType CurBuild;
	int curBuild;
	bool building;
	Vector3 down;
	public LayerMask Mask;
	Vector3 axis;
	float rotate;
	PhotonView View;
	bool InNetwork;
	Item curItem;
	public Inventory inv;

	// Use this for initialization
	void Start ()
	{
		for (int i = 0; i < Buildings.Length; i++) {
			var B = Buildings [i];
			B.AllHere.SetActive (false);
		}
		// Seeds curItem with slot 0, so StartCreate first runs only once the selected item's name
		// differs from that slot.
		curItem = inv.Items[0];
		InNetwork = Virtual.InNetwork ();
		View = GetComponent<PhotonView> ();
		// Only the owning client drives placement; remote copies of this component stop updating.
		if (InNetwork && !View.isMine) {
			this.enabled = false;
		}
		down = Vector3.down;
		NoUpdate ();
	}
	void Update ()
	{
		if (inv.curSelectItem.Name != curItem.Name) {
			curItem = inv.curSelectItem;
			StartCreate (curItem.Name);
		}
		//Work on building
		if (building) {
			//Check try collision
			if (CurBuild.TryCollision.Collised) {
				CurBuild.Red.SetActive (true);
				CurBuild.Green.SetActive (false);
			} else {
				CurBuild.Red.SetActive (false);
				CurBuild.Green.SetActive (true);
			}
			//Draws
			RaycastHit hit;
			// Casts at most 15 units down through Mask; if nothing is hit, the preview keeps last
			// frame's pose.
			if (Physics.Raycast (DownCast.position, down, out hit, 15, Mask)) {
				var HitPoint = hit.point;
				var rot = Quaternion.FromToRotation (Vector3.up, hit.normal);


				CurBuild.PositionObject.position = HitPoint;
				// Aligns the preview's up with the surface normal, then spins it around its own up
				// axis by the accumulated rotate angle.
				CurBuild.PositionObject.rotation = rot*Quaternion.AngleAxis(rotate,Vector3.up);
			}
			//Rotate button
			if(mobile.GetKey(KeyCode.T))
			{
				// Adds about 10 degrees per second while T is held; the value is never wrapped.
				rotate += Time.deltaTime*10;
			}
			//Create
			if (!CurBuild.TryCollision.Collised && mobile.GetKeyDown (KeyCode.E)) {
				Virtual.Instantiate (CurBuild.SpawnObject, CurBuild.SpawnPos.position, CurBuild.SpawnPos.rotation,Where.OnServer);
				if (!Virtual.inNetwork || Network.isServer) {
					Virtual.SaveSystem.SI.Build.AddBuild (CurBuild.SpawnObject.name, CurBuild.SpawnPos.position, CurBuild.SpawnPos.rotation);
				} else {
					View.RPC ("SaveBuild", PhotonTargets.MasterClient, CurBuild.SpawnObject.name, CurBuild.SpawnPos.position, CurBuild.SpawnPos.rotation);
				}

				StopBuilding ();
			}
		}
	}
		
	[PunRPC]
	void SaveBuild(string n, Vector3 pos, Quaternion rot)
	{
		Virtual.SaveSystem.SI.Build.AddBuild(n,pos,rot);
	}

	void NoUpdate ()
	{
		//Done for mobile joystick override
		if (building) {
			mobile.ShowButton ("BuildButton");
		}
		// Reschedules itself every 2 seconds for the component's lifetime.
		Invoke ("NoUpdate", 2);
	}


	/// <summary>
	/// Shows only the preview whose Name matches. With duplicate names the last match wins, and
	/// with no match all previews are hidden through StopBuilding.
	/// </summary>
	void StartCreate (string Name)
	{
		int found = -1;
    
		for (int i = 0; i < Buildings.Length; i++) {
			BuildType B = Buildings [i];
			if (B.Name == Name) {
				B.AllHere.SetActive (true);
				found = i;
			} else {
				B.AllHere.SetActive (false);
			}
		}
		if (found > -1) {
			curBuild = found;
			CurBuild = Buildings [found];
			building = true;
		} else {
			StopBuilding ();
		}
	}

	public void StopBuilding ()
	{
		foreach (BuildType BT in Buildings) {
			BT.AllHere.SetActive (false);
		}
		building = false;
		if (CurBuild != null && CurBuild.AllHere != null) {
			CurBuild.AllHere.SetActive (false);
		}
	}
}
[System.Serializable]
public class BuildType
{
	public string Name;
	public GameObject SpawnObject;
	public GameObject AllHere;
	public GameObject Red;
	public GameObject Green;
	public Transform SpawnPos;
	public Transform PositionObject;
	public CollisionTry TryCollision;
}
