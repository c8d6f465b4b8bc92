using UnityEngine;

/// <summary>
/// Semi fires once per press, Auto while the button is held. Semi is 0 and the default.
/// </summary>
public enum FireType
{
	Semi,
	Auto
}
