using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start: does the host's part. Registers the scenes, loads "Menu", presses the single-player
/// start, then walks the player in "TheWorld", printing the log and a status line each second.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 10f;
		Host.EchoLog = true;
		GameScenes.Register();
		Host.LoadScene("Menu");
		Host.Run(1f);
		Console.WriteLine("== Menu: single player");
		UnityEngine.Object.FindObjectOfType<MainMenu>().StartGame();
		if (!Host.RunUntil(() => Virtual.MainPlayer != null, 10f))
		{
			Console.WriteLine("The world did not start.");
			return 1;
		}
		Console.WriteLine("== " + Application.loadedLevelName + ": walking for " + seconds + " s");
		Host.SetAxis("Vertical", 1f);
		for (int second = 1; second <= seconds; second++)
		{
			Host.Run(1f);
			Console.WriteLine(Status(second));
		}
		Host.SetAxis("Vertical", 0f);
		Host.Quit();
		return 0;
	}

	static string Status(int second)
	{
		GameObject player = Virtual.MainPlayer;
		if (player == null) return "[" + second + " s] " + Application.loadedLevelName + ": no player";
		MainHealth health = player.GetComponentInChildren<MainHealth>();
		Inventory inventory = player.GetComponentInChildren<Inventory>();
		int items = 0;
		if (inventory != null) foreach (Item item in inventory.Items) if (item != null && !item.Nulled) items++;
		return string.Format(CultureInfo.InvariantCulture, "[{0} s] {1}: player at {2}, health {3:0.#}, food {4:0.#}, water {5:0.#}, inventory {6}",
			second, Application.loadedLevelName, Virtual.Player != null ? Virtual.Player.transform.position : player.transform.position,
			health != null ? health.Health : 0f, health != null ? health.Food : 0f, health != null ? health.Water : 0f, items);
	}
}
