using UnityEngine;

/// <summary>
/// Multiplayer lobby pages, parsed by name in MultiPlayer.GO. ServerList is 0 and the default.
/// </summary>
public enum MPMenu
{
	ServerList,
	TryConnect,
	Password
}
