/*
 * One wearable piece: its name, icon, scene object and renderer.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ClothBase
{
	public string Name;
	public Sprite Icon;
	public GameObject AllObject;

	public bool CantHair;
	public Renderer Renderer;
}
