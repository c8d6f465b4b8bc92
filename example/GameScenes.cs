using UnityEngine;

/// <summary>
/// The host's scene list, as the game's build settings would hold it: "Menu" (index 0) and "TheWorld"
/// (index 1), then the third-person kit's "Kit" and the UniRx samples' "Samples", each built in code from
/// the game's own components.
/// </summary>
public static class GameScenes
{
	public static void Register()
	{
		Host.RegisterScene("Menu", MenuScene.Build);
		Host.RegisterScene("TheWorld", WorldScene.Build);
		Host.RegisterScene("Kit", KitScene.Build);
		Host.RegisterScene("Samples", SamplesScene.Build);
	}
}
