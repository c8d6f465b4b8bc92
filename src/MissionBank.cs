using System;
using UnityEngine;

[Serializable]
public class MissionBank
{
	public string Name;
	public string Key;
	public Translator Translate;
	public int Coins;
	public MissionType MissionType;
	public Transform GoHere;
	public float MaxDist;
	public int KillMob;
	public AchivementType Achivement;
	public ItemKey[] Keys;
	/// <summary>
	/// Only Name and Coins are set here; Keys stays null until assigned, and GetKey then throws.
	/// </summary>
	public MissionBank(string Name, int coins)
	{
		this.Name = Name;
		Coins = coins;
	}

	public MissionBank()
	{
	}

	/// <summary>
	/// Prefers the GooglePlay key for the Free game type and otherwise falls back to the first key.
	/// It throws if Keys is empty, and an entry whose key is itself empty also ends up on the
	/// fallback.
	/// </summary>
	public string GetKey()
	{
		string text = string.Empty;
		ItemKey[] keys = Keys;
		foreach (ItemKey itemKey in keys)
		{
			if (itemKey.StoreType == StoreType.GooglePlay && itemKey.GameType == GameType.Free)
			{
				text = itemKey.Key;
				break;
			}
		}
		if (text == string.Empty)
		{
			Debug.LogError("KeyEmpty");
			text = Keys[0].Key;
		}
		return text;
	}
}
