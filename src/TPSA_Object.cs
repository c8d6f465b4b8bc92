using System;
using UnityEngine;

/// <summary>
/// List of all objects type
/// </summary>
/// 
[Serializable]
public class TPSA_Object
{
	/// <summary>
	/// Item kinds a pickup can be, set on TPSA_PickObject.Type.
	/// </summary>
	public enum Type
	{
		Key,
		Bandage,
		BulletBox,
		Weapon,		
	}
}
