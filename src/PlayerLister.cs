using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PlayerLister : MonoBehaviour
{
	public ReadyServerPlayer ReadyPlayerTable;
	public List<PlayerInServerList> PlayerOnServer;
	public Inventory inv;
	public GameObject All;

	//Counters
	int length;
	Vector3 one = Vector3.one;

	// Use this for initialization
	void Start ()
	{

	}

	// Update is called once per frame
	void Update ()
	{
		// Runs every frame while the menu is open; each pass destroys the last pass's rows, then
		// instantiates one row per player and appends it to PlayerOnServer.
		if (inv.curMenu == "PlayerList") {
			All.SetActive (true);
			foreach (PlayerInServerList row in PlayerOnServer) {
				Destroy (row.All);
			}
			PlayerOnServer.Clear ();
			length = PhotonNetwork.playerList.Length;
			if (length > 0) {
				int i = 0;
				foreach (PhotonPlayer photonPlayer in PhotonNetwork.playerList) {
										// The template's Name is set before cloning, so each clone
										// carries this player's name.
										ReadyPlayerTable.Name.text = photonPlayer.name;
										GameObject readyPlayerTable = Instantiate (ReadyPlayerTable.All);
					readyPlayerTable.transform.SetParent (ReadyPlayerTable.ChildHere);
					readyPlayerTable.transform.localScale = one;
					readyPlayerTable.transform.localRotation = Quaternion.identity;
					// Rows step down 35 units from -20: row 0 sits at y = -20, row 2 at y = -90.
					readyPlayerTable.transform.rectTransform ().anchoredPosition3D = new Vector3 (0, -20 + -35 * i, 0);
										PlayerOnServer.Add (new PlayerInServerList (readyPlayerTable));
										i++;
								}
				Vector2 size = ReadyPlayerTable.ChildRect.sizeDelta;
				// Content height is 36 per player, e.g. 4 players give 144.
				size.y = 36 * length;
				ReadyPlayerTable.ChildRect.sizeDelta = size;
				Vector2 pos = ReadyPlayerTable.ChildRect.anchoredPosition;
						}
				} else {
						All.SetActive (false);
				}
		}
}

[System.Serializable]
public class PlayerInServerList
{
	public GameObject All;
	public PlayerInServerList(GameObject all)
	{
		All = all;
	}
}

[System.Serializable]
public class ReadyServerPlayer
{
	public GameObject All;
	public RectTransform ChildRect;
	public Transform ChildHere;
	public Text Name;
}
