using UnityEngine;

/// <summary>
/// The host's scene list, as the game's build settings would hold it: "Menu" (index 0) and "TheWorld"
/// (index 1), each built in code from the game's own components.
/// </summary>
public static class GameScenes
{
	public static void Register()
	{
		Host.RegisterScene("Menu", MenuScene.Build);
		Host.RegisterScene("TheWorld", WorldScene.Build);
	}
}
