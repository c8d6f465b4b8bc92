/*
 * One menu backdrop: the ground and sky materials and the scene object that MenuStarter applies
 * when this entry is picked.
 */
using UnityEngine;

[System.Serializable]
public class MenuSType{
	public Material GroundMaterial;
	public Material SkyMaterial;
	public GameObject Background;
}
