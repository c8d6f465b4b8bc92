/*
 * Definition of a mission: its coin reward, type, target point and range, kill count, achievement,
 * and store item keys.
 */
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
	public MissionBank(string Name, int coins)
	{
		this.Name = Name;
		Coins = coins;
	}

	public MissionBank()
	{
	}

	/// <summary>
	/// Returns the key for GooglePlay with the Free game type. If none matches, it logs an error
	/// and falls back to Keys[0], which throws when Keys is empty.
	/// </summary>
	public string GetKey()
	{
		string key = string.Empty;
		foreach (ItemKey itemKey in Keys)
		{
			if (itemKey.StoreType == StoreType.GooglePlay && itemKey.GameType == GameType.Free)
			{
				key = itemKey.Key;
				break;
			}
		}
		if (key == string.Empty)
		{
			Debug.LogError("KeyEmpty");
			key = Keys[0].Key;
		}
		return key;
	}
}
