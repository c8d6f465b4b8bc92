using UnityEngine;

/// <summary>
/// Inventory is 0 and the default.
/// </summary>
public enum SelectWhere
{
	Inventory,
	Cloth
}
