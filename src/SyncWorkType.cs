using UnityEngine;

/// <summary>
/// Single: only the owner sends. Vehicle: whoever drives, or the master client for an empty
/// vehicle, sends. Single is 0.
/// </summary>
public enum SyncWorkType
{
	Single,
	Vehicle
}
