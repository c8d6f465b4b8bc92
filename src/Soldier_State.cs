using UnityEngine;

/// <summary>
/// Go is 0 and the default.
/// </summary>
public enum Soldier_State
{
	Go,
	Idle
}
