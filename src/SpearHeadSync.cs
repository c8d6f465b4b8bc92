/*
 * Keeps a fixed-length list of items shown as heads on a spear. About once a second, it activates
 * the matching first- and third-person objects, sends the shown head indices to other clients, and
 * writes the list into the save. At Start it registers itself in Virtual and loads any saved
 * items.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpearHeadSync : MonoBehaviour 
{
	public Item[] Items;
	public HeadOnSpear[] HeadOnSpear;
	SaveSystem Save;
	GameObject go;
	bool InNetwork;
	public PhotonView View;
	void Start () 
	{
		go = gameObject;
		Virtual.SpearHeadSyncer = this;
		Save = Virtual.SaveSystem;
		if (Save.HasLastSave && Save.SI.infoSaved) 
		{
			Items = Save.SI.SpearHeads;
		}
		InNetwork = Virtual.inNetwork;
	}

	public void AddItem(Item item)
	{
		List<Item> newItems = new List<Item>(0);
		newItems.AddRange(Items);
		// Keeps the length fixed by dropping the first entry and appending the new item, so
		// [a,b,c] plus d becomes [b,c,d].
		newItems.RemoveAt(0);
		newItems.Add(item);
		Items = newItems.ToArray();
	}

	void End()
	{
		// Reloads the saved items and starts the refresh.
		Start();
		NoUpdate();
	}
	void NoUpdate()
	{
		HeadOnSpear head = null;
		for (int i = 0; i < HeadOnSpear.Length; ++i) 
		{
			head = HeadOnSpear[i];
			head.ThirdObj.SetActive(false);
			head.FirstObj.SetActive(false);
		}
		List<int> shownHeads = new List<int>(0);

		Item item = null;
		for (int i = 0; i < Items.Length; ++i) 
		{
			item = Items[i];
			if (item.Nulled)
			{
				continue;
			}
			if (item.Name == string.Empty) 
			{
				continue;
			}
			for (int j = 0; j < HeadOnSpear.Length; ++j) 
			{
				head = HeadOnSpear[j];
				// A head shows only when its ItemName matches the item and its id equals the
				// item's slot index.
				if (head.ItemName == item.Name && head.id == i) 
				{
					shownHeads.Add(j);
					head.ThirdObj.SetActive(true);
					head.FirstObj.SetActive(true);
					break;
				}
			}
		}
		if (InNetwork)
		View.RPC("SyncOnNetwork", PhotonTargets.Others, shownHeads.ToArray());
		Save.SI.SpearHeads = Items;
		Invoke("NoUpdate", 1f);
	}

	[PunRPC]
	void SyncOnNetwork(int[] shownHeads)
	{
		foreach (var head in HeadOnSpear) 
		{
			head.ThirdObj.SetActive(false);
		}
		for (int i = 0; i < shownHeads.Length; ++i) 
		{
			HeadOnSpear[shownHeads[i]].ThirdObj.SetActive(true);
		}
	}
}
[System.Serializable]
public class HeadOnSpear
{
	public string ItemName;
	public GameObject FirstObj, ThirdObj;
	public int id;
}
