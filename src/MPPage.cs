/*
 * Inspector record that ties a multiplayer menu state to the root object MultiPlayer.GO shows or
 * hides.
 */
using UnityEngine;

[System.Serializable]
public class MPPage{
	public string Name;
	public GameObject All;
	public MPMenu MyMenu;
}
