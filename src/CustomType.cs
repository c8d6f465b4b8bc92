using UnityEngine;

/// <summary>
/// None is 0 and always shown; HairOnly hides under a cloth with CantHair.
/// </summary>
public enum CustomType
{
	None,
	HairOnly
}
