using UnityEngine;

/// <summary>
/// What the radar points at: Item positions, Home positions, or Other objects found by tag. Item
/// is 0.
/// </summary>
public enum RadarThe
{
	Item,
	Home,
	Other
}
