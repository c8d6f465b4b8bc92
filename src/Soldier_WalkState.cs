using UnityEngine;

/// <summary>
/// None is 0: no walk blend is running.
/// </summary>
public enum Soldier_WalkState
{
	None,
	Start,
	Stop
}
