using UnityEngine;

/// <summary>
/// Main menu pages, parsed by name in MainMenu.ChangeMenu. Singleplayer is 0, so an unset menu
/// shows the main page.
/// </summary>
public enum CurMenu
{
	Singleplayer,
	Multiplayer,
	Options,
	CustomPlayer,
	Loading,
	Exit,
	Top,
	Achivement
}
