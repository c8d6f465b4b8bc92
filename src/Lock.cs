using UnityEngine;

/// <summary>
/// None is 0 and leaves the view free; any other value forces the SeePack one below it, so First
/// is 1 and Third is 2.
/// </summary>
public enum Lock
{
	None,
	First,
	Third
}
