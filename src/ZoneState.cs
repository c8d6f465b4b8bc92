using UnityEngine;

/// <summary>
/// None is 0, so an unset zone reads as no zone.
/// </summary>
public enum ZoneState
{
	None,
	Radiation,
	Poison,
	Bio,
	Electro
}
