using UnityEngine;

/// <summary>The "TheWorld" scene.</summary>
public static class WorldScene
{
	public static void Build()
	{
	}
}
