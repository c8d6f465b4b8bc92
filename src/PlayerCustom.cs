/*
 * Links a name and a CustomType value to one scene object.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerCustom
{
	public string Name;
	public CustomType Custom;
	public GameObject Object;
}
