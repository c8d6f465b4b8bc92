using UnityEngine;

/// <summary>
/// Select is 0 and only the starting state; Set and Transform are set by the inventory buttons.
/// </summary>
public enum SelectState
{
	Select,
	Set,
	Transform
}
