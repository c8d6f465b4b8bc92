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
		// Registers itself as the single spear-head syncer; restored save data replaces the
		// inspector items.
		Virtual.SpearHeadSyncer = this;
		Save = Virtual.SaveSystem;
		if (Save.HasLastSave && Save.SI.infoSaved) 
		{
			Items = Save.SI.SpearHeads;
		}
		InNetwork = Virtual.inNetwork;
	}

	/// <summary>
	/// Keeps the array length fixed by dropping the oldest item before appending; an empty array
	/// throws.
	/// </summary>
	public void AddItem(Item item)
	{
		List<Item> lg = new List<Item>(0);
		lg.AddRange(Items);
		lg.RemoveAt(0);
		lg.Add(item);
		Items = lg.ToArray();
	}

	/// <summary>
	/// End runs Start again then begins the loop; each call adds another repeating NoUpdate.
	/// </summary>
	void End()
	{
		Start();
		NoUpdate();
	}
	/// <summary>
	/// Each second shows only heads whose name and slot index both match, sends those indices to
	/// others and writes the list to the save.
	/// </summary>
	void NoUpdate()
	{
		HeadOnSpear hp = null;
		for (int i = 0; i < HeadOnSpear.Length; ++i) 
		{
			hp = HeadOnSpear[i];
			hp.ThirdObj.SetActive(false);
			hp.FirstObj.SetActive(false);
		}
		List<int> ints = new List<int>(0);

		Item I = null;
		for (int i = 0; i < Items.Length; ++i) 
		{
			I = Items[i];
			if (I.Nulled)
			{
				continue;
			}
			if (I.Name == string.Empty) 
			{
				continue;
			}
			for (int j = 0; j < HeadOnSpear.Length; ++j) 
			{
				hp = HeadOnSpear[j];
				if (hp.ItemName == I.Name && hp.id == i) 
				{
					ints.Add(j);
					hp.ThirdObj.SetActive(true);
					hp.FirstObj.SetActive(true);
					break;
				}
			}
		}
		if (InNetwork)
		View.RPC("SyncOnNetwork", PhotonTargets.Others, ints.ToArray());
		Save.SI.SpearHeads = Items;
		Invoke("NoUpdate", 1f);
	}

	[PunRPC]
	void SyncOnNetwork(int[] ints)
	{
		foreach (var t in HeadOnSpear) 
		{
			t.ThirdObj.SetActive(false);
		}
		for (int i = 0; i < ints.Length; ++i) 
		{
			// Indices refer to the sender's HeadOnSpear array, so all clients need the same order.
			HeadOnSpear[ints[i]].ThirdObj.SetActive(true);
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
