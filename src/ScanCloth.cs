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

	public void Start(ref Item NullItem, ref ClothBase[] Base, ref Cell[] _Cells, PhotonView view, ClothSync s, string[] PlayerCustom, Inventory Inv)
	{
		LastIds = new int[0];

		inNetwork = Virtual.InNetwork();
		nullItem = NullItem;
		_Base = Base;
		Cells = _Cells;
		View = view;
		Sync = s;
		PlayerCustoms = PlayerCustom;
		inv = Inv;

		foreach (var i in _Base)
		{
			i.AllObject.SetActive(false);
		}
	}





	public void Scan(Item[] Items)
	{
		items = Items;
		Item curItem1 = null;
		List<int> q = new List<int>(0);

		int c; ClothBase bas; int i;

		for (c = 0; c < _Base.Length; c++)
		{
			bas = _Base[c];

			for (i = 0; i < Items.Length; i++)
			{
				curItem1 = Items[i];

				if (!curItem1.Nulled && curItem1.Name == bas.Name)
				{
					Cells[i].Image.sprite = bas.Icon;
					Cells[i].Image.enabled = true;

					q.Add(c);
					break;
				}
			}
		}


		int[] mq = q.ToArray();

		for (int m = 0; m < Items.Length; m++)
		{
			curItem1 = Items[m];

			if (curItem1.Nulled)
			{
				Cells[m].Image.enabled = true;
				Cells[m].Image.sprite = Cells[m].StandartSprite;
			}
		}


		if (!FastCompare(LastIds, mq) || (inNetwork && LastSyncTime - 1f < Time.timeSinceLevelLoad))
		{
			LastSyncTime = Time.timeSinceLevelLoad + 25f;

			if (inNetwork)
			{
				View.RPC("SyncCloth", PhotonTargets.All, mq, PlayerCustoms);
			}
			else
			{
				Sync.SetLastClothAndBake(mq, PlayerCustoms);
			}

			LastIds = mq;
		}
	}

	public void LocalSwitch(SeePack spack, InputType input)
	{
		if (input == InputType.Up)
		{
			if (spack == SeePack.First)
			{
				Item curItem1 = null;
				List<int> toSync = new List<int>(0);
				List<int> q = new List<int>(0);
				int c; ClothBase bas; int i;

				for (c = 0; c < _Base.Length; c++)
				{
					bas = _Base[c];

					for (i = 0; i < items.Length; i++)
					{
						curItem1 = items[i];
						if (!curItem1.Nulled && curItem1.Name == bas.Name)
						{
							if(curItem1.ItemType == ItemType.Plant || curItem1.ItemType == ItemType.Shoe)
							{
								Cells[i].Image.sprite = bas.Icon;
								Cells[i].Image.enabled = true;

								toSync.Add(c);
								q.Add(c);
							}else
							{
								q.Add(c);
							}

							break;
						}
					}
				}

				int[] mq = toSync.ToArray();

				for (int m = 0; m < items.Length; m++)
				{
					curItem1 = items[m];

					if (curItem1.Nulled)
					{
						Cells[m].Image.enabled = true;
						Cells[m].Image.sprite = Cells[m].StandartSprite;
					}
				}
				inv.LastCloth = q.ToArray();
				Sync.SetLastClothAndBake(mq, PlayerCustoms);
			}
			else
			{
				Item curItem1 = null;
				List<int> q = new List<int>(0);

				int c; ClothBase bas; int i;

				for (c = 0; c < _Base.Length; c++)
				{
					bas = _Base[c];

					for (i = 0; i < items.Length; i++)
					{
						curItem1 = items[i];

						if (!curItem1.Nulled && curItem1.Name == bas.Name)
						{
							Cells[i].Image.sprite = bas.Icon;
							Cells[i].Image.enabled = true;

							q.Add(c);
							break;
						}
					}
				}

				int[] mq = q.ToArray();

				for (int m = 0; m < items.Length; m++)
				{
					curItem1 = items[m];

					if (curItem1.Nulled)
					{
						Cells[m].Image.enabled = true;
						Cells[m].Image.sprite = Cells[m].StandartSprite;
					}
				}
				inv.LastCloth = mq;
				Sync.SetLastClothAndBake(mq, PlayerCustoms);
			}
		}
	}


	private static bool FastCompare(int[] one, int[] two)
	{
		int i = 0;
		int f = one.Length;
		if (f == two.Length)
		{
			foreach (var a in one)
			{
				foreach (var b in two)
				{
					if (a == b)
					{
						i++;
						break;
					}
				}
			}
		}
		else
		{
			return false;
		}


		if (i == f)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
}
