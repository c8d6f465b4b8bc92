using UnityEngine;

/// <summary>
/// The inventory starts in Set; its buttons switch between Set and Transform.
/// </summary>
public enum SelectState
{
	Select,
	Set,
	Transform
}
