/*
 * Refreshes one inventory cell from its item and clears used-up items. Start must first supply the
 * empty-item template and the item base, which are kept in static fields.
 */
using System;
using UnityEngine;

[Serializable]
public class ScanItem
{
	private static Item nullItem;
	private static ItemBase[] _Base;

	public static void Start(ref Item NullItem, ref ItemBase[] Base)
	{
		nullItem = NullItem;
		_Base = Base;
	}


	public static void Scan(ref Item curItem, Cell curCell)
	{

		if (!curItem.Nulled)
		{
			
			// Zero health, zero count or a DeleteNext mark empties the slot. curItem is passed by
			// ref, so the caller's slot receives a clone of the template.
			if (curItem.Health <= 0f || curItem.howMuch <= 0 || curItem.DeleteNext)
			{
				curItem.DeleteNext = false;
				curItem = (Item)nullItem.Clone();

				curCell.Image.enabled = false;
				curCell.Health.enabled = false;
				curCell.Health2.enabled = false;
				curCell.HowMuch.text = string.Empty;

				curItem.Nulled = true;
			}
			else
			{
				// Only tools and weapons show a durability bar; health 45 gives a fill of 0.45.
				if (curItem.ItemType == ItemType.Axe ||
					curItem.ItemType == ItemType.PickAxe ||
					curItem.ItemType == ItemType.Sword ||
					curItem.ItemType == ItemType.Weapon || curItem.ItemType == ItemType.Spear)
				{
					curCell.Health.enabled = true;
					curCell.Health2.enabled = true;

					curCell.Health.fillAmount = curItem.Health / 100f;
				}
				else
				{
					curCell.Health.enabled = false;
					curCell.Health2.enabled = false;
				}

				if (curItem.CanStack)
				{
					curCell.HowMuch.enabled = true;
					curCell.HowMuch.text = curItem.howMuch.ToString();
				}
				else
				{
					curCell.HowMuch.enabled = false;
				}


				// Icon is not in the protobuf data, so loaded items get it by name from the base
				// and keep it; if no base entry matches, Icon stays null.
				if (curItem.Icon == null)
				{
					curItem.Icon = Find(curItem.Name);
				}
				curCell.Image.enabled = true;
				curCell.Image.sprite = curItem.Icon;
			}
			

		}
		else
		{
			curCell.Image.enabled = false;
			curCell.HowMuch.text = string.Empty;
			curCell.Health.enabled = false;
			curCell.Health2.enabled = false;
		}
	}

	private static Sprite Find(string Name)
	{
		foreach (var itemBase in _Base)
		{
			if (itemBase.Name == Name)
			{
				return itemBase.Icon;
			}
		}

		return null;
	}
}
