using UnityEngine;

/// <summary>
/// Default is 0, so a new Item reads as Default until its type is set.
/// </summary>
public enum ItemType
{
	Default,
	Null,
	Axe,
	PickAxe,
	Sword,
	Spear,
	Weapon,
	Food,
	Water,
	Health,
	Bandage,
	Painkiller,
	AntiRad,
	AntiBio,
	AntiPoison,
	Head,
	Shirt,
	Plant,
	Shoe,
	Kaska,
	Glass,
	Bronik,
	Bag,
	BackPack,
	Fuel,
	Spawn,
	NoUse
}
