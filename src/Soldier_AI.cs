using UnityEngine;

/// <summary>
/// Patrul is 0 and the default.
/// </summary>
public enum Soldier_AI
{
	Patrul,
	Attack,
	ChangePos
}
