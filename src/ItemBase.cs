/*
 * Inspector definition of an item kind, turned into an Item by explicit cast; Health starts at
 * 100.
 */
using UnityEngine;
using System;
using ProtoBuf;

[Serializable]
public class ItemBase
{
	public string Name;
	public GameObject SpawnObject;
	public string ShowName;
	public ItemType ItemType;
	public bool CanStack;
	public Sprite Icon;
	public int MaxStock;

	[Header("Стартовое хп если нужно")]
	public float Health = 100;
}
