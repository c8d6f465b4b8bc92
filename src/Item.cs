/*
 * Inventory entry whose numbered fields are saved with protobuf-net. Icon has no ProtoMember, so
 * it is never part of that data. Items are copied shallowly or built from an ItemBase.
 */
using ProtoBuf;
using UnityEngine;
using System;

[ProtoContract, Serializable]
public class Item : ICloneable
{
	[ProtoMember(8)] public string Name;
	public Sprite Icon;
	[ProtoMember(1)] public int howMuch;
	[ProtoMember(2)] public int maxHowMuch;
	[ProtoMember(3)] public float Health;
	[ProtoMember(4)] public ItemType ItemType;
	[ProtoMember(5)] public bool Nulled = false;
	[ProtoMember(6)] public bool CanStack;
	[ProtoMember(7)] public bool DeleteNext;

	public object Clone()
	{
		// Shallow copy, so the copy shares the source's Icon reference.
		return this.MemberwiseClone();
	}

	public static explicit operator Item(ItemBase ib)
	{
		Item notHierarhyItem = new Item();

		notHierarhyItem.Name = ib.Name;
		notHierarhyItem.Health = ib.Health;
		// Items built from a base always start as one unit, with Nulled and DeleteNext false.
		notHierarhyItem.howMuch = 1;
		notHierarhyItem.Icon = ib.Icon;
		notHierarhyItem.ItemType = ib.ItemType;
		notHierarhyItem.maxHowMuch = ib.MaxStock;
		notHierarhyItem.CanStack = ib.CanStack;

		return notHierarhyItem;
	}
}
