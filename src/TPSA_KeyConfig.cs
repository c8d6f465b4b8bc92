/*
 * Serializable key record: id, whether it is held, quantity, display name and description, and two
 * textures.
 */
using UnityEngine;
using System;

/// <summary>
/// Setup Key configuration.
/// </summary>
[Serializable]
public class TPSA_KeyConfig
{		
	public int KeyId = 0;
	public bool HasKey = false;
	public int Quantity = 0;
	
	public string KeyName = "Master Key";
	public string KeyDescription = "A door key";
		
	public Texture KeyGUI;
	
	public Texture KeyTextureToPickup;
}
