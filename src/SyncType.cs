using UnityEngine;

/// <summary>
/// What SyncPos copies: All both position and rotation, or only one of them. All is 0.
/// </summary>
public enum SyncType
{
	All,
	Position,
	Rotation
}
