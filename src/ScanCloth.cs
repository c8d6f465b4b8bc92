/*
 * Turns clothing found in the inventory into indexes into the cloth base and passes them to
 * ClothSync. Start must run first: it fills static fields shared by every instance and hides all
 * cloth objects. Scan marks cloth cells and sends changed index lists by RPC or locally.
 * LocalSwitch reuses the last scanned items to re-bake for a given view.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


[Serializable]
public class ScanCloth
{
	static Item nullItem;
	static ClothBase[] _Base;
	static Cell[] Cells;
	static PhotonView View;
	static bool inNetwork;
	static ClothSync Sync;
	static int[] LastIds;
	static float LastSyncTime;
	static Item[] items;
	static string[] PlayerCustoms;
	static Inventory inv;

	public void Start(ref Item NullItem, ref ClothBase[] Base, ref Cell[] cells, PhotonView view, ClothSync sync, string[] playerCustoms, Inventory Inv)
	{
		LastIds = new int[0];

		inNetwork = Virtual.InNetwork();
		nullItem = NullItem;
		_Base = Base;
		Cells = cells;
		View = view;
		Sync = sync;
		PlayerCustoms = playerCustoms;
		inv = Inv;

		foreach (var cloth in _Base)
		{
			cloth.AllObject.SetActive(false);
		}
	}





	public void Scan(Item[] Items)
	{
		items = Items;
		Item item = null;
		List<int> worn = new List<int>(0);

		int clothId; ClothBase cloth; int i;

		// The outer loop runs over cloth entries and adds each index at most once, so the list
		// holds distinct IDs in base order.
		for (clothId = 0; clothId < _Base.Length; clothId++)
		{
			cloth = _Base[clothId];

			for (i = 0; i < Items.Length; i++)
			{
				item = Items[i];

				// Only the first non-empty slot with the cloth's name is marked; the break skips
				// later slots with the same name.
				if (!item.Nulled && item.Name == cloth.Name)
				{
					Cells[i].Image.sprite = cloth.Icon;
					Cells[i].Image.enabled = true;

					worn.Add(clothId);
					break;
				}
			}
		}


		int[] clothIds = worn.ToArray();

		// Empty slots are reset to the default sprite after the cloth pass.
		for (int m = 0; m < Items.Length; m++)
		{
			item = Items[m];

			if (item.Nulled)
			{
				Cells[m].Image.enabled = true;
				Cells[m].Image.sprite = Cells[m].StandartSprite;
			}
		}


		// Sends when the set changed or, online, as a periodic refresh. After a sync at t=10,
		// LastSyncTime is 35, and the test passes again once level time exceeds 34.
		if (!FastCompare(LastIds, clothIds) || (inNetwork && LastSyncTime - 1f < Time.timeSinceLevelLoad))
		{
			LastSyncTime = Time.timeSinceLevelLoad + 25f;

			if (inNetwork)
			{
				View.RPC("SyncCloth", PhotonTargets.All, clothIds, PlayerCustoms);
			}
			else
			{
				Sync.SetLastClothAndBake(clothIds, PlayerCustoms);
			}

			LastIds = clothIds;
		}
	}

	public void LocalSwitch(SeePack see, InputType input)
	{
		if (input == InputType.Up)
		{
			if (see == SeePack.First)
			{
				Item item = null;
				List<int> toSync = new List<int>(0);
				List<int> worn = new List<int>(0);
				int clothId; ClothBase cloth; int i;

				for (clothId = 0; clothId < _Base.Length; clothId++)
				{
					cloth = _Base[clothId];

					for (i = 0; i < items.Length; i++)
					{
						item = items[i];
						if (!item.Nulled && item.Name == cloth.Name)
						{
							// In the First view only Plant and Shoe clothes get icons and are
							// baked, but every worn index still goes to inv.LastCloth.
							if(item.ItemType == ItemType.Plant || item.ItemType == ItemType.Shoe)
							{
								Cells[i].Image.sprite = cloth.Icon;
								Cells[i].Image.enabled = true;

								toSync.Add(clothId);
								worn.Add(clothId);
							}else
							{
								worn.Add(clothId);
							}

							break;
						}
					}
				}

				int[] syncIds = toSync.ToArray();

				for (int m = 0; m < items.Length; m++)
				{
					item = items[m];

					if (item.Nulled)
					{
						Cells[m].Image.enabled = true;
						Cells[m].Image.sprite = Cells[m].StandartSprite;
					}
				}
				inv.LastCloth = worn.ToArray();
				// This path bakes locally only and sends no RPC.
				Sync.SetLastClothAndBake(syncIds, PlayerCustoms);
			}
			else
			{
				Item item = null;
				List<int> worn = new List<int>(0);

				int clothId; ClothBase cloth; int i;

				for (clothId = 0; clothId < _Base.Length; clothId++)
				{
					cloth = _Base[clothId];

					for (i = 0; i < items.Length; i++)
					{
						item = items[i];

						if (!item.Nulled && item.Name == cloth.Name)
						{
							Cells[i].Image.sprite = cloth.Icon;
							Cells[i].Image.enabled = true;

							worn.Add(clothId);
							break;
						}
					}
				}

				int[] clothIds = worn.ToArray();

				for (int m = 0; m < items.Length; m++)
				{
					item = items[m];

					if (item.Nulled)
					{
						Cells[m].Image.enabled = true;
						Cells[m].Image.sprite = Cells[m].StandartSprite;
					}
				}
				inv.LastCloth = clothIds;
				Sync.SetLastClothAndBake(clothIds, PlayerCustoms);
			}
		}
	}


	/// <summary>
	/// Order-insensitive check: the lengths must match and each value of one must be found in two.
	/// [2,5] vs [5,2] is true, and [2,5] vs [2] fails on length. Scan's lists hold distinct IDs, so
	/// counting matches is enough.
	/// </summary>
	private static bool FastCompare(int[] one, int[] two)
	{
		int matched = 0;
		int count = one.Length;
		if (count == two.Length)
		{
			foreach (var a in one)
			{
				foreach (var b in two)
				{
					if (a == b)
					{
						matched++;
						break;
					}
				}
			}
		}
		else
		{
			return false;
		}


		if (matched == count)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
}
