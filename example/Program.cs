using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: does the host's part. Registers the scenes, loads "Menu", presses the single-player
/// start, then walks the player in "TheWorld", printing the log and a status line each second.
/// "kit" plays the third-person kit's "Kit" scene instead, "samples" the UniRx samples' "Samples".
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		Host.EchoLog = true;
		GameScenes.Register();
		if (args.Length > 0 && args[0] == "kit") return Kit();
		if (args.Length > 0 && args[0] == "samples") return Samples();
		float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 10f;
		Host.LoadScene("Menu");
		Host.Run(1f);
		Console.WriteLine("== Menu: single player");
		MenuScene.Play();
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

	/// <summary>Picks up what lies at the player's feet, moves the ammo onto the bandage's slot, then walks up to the
	/// zombie and shoots it once a second, reloading when the gun is empty.</summary>
	static int Kit()
	{
		Host.LoadScene("Kit");
		Host.Run(0.5f);
		TPSA_PlayerController player = UnityEngine.Object.FindObjectOfType<TPSA_PlayerController>();
		TPSA_AI_ZombieBehaviour zombie = UnityEngine.Object.FindObjectOfType<TPSA_AI_ZombieBehaviour>();
		Console.WriteLine("== Kit: picking up");
		for (int i = 0; i < 4; i++) { Host.PressKey(KeyCode.E); Host.Step(2); }
		Host.PressKey(KeyCode.I);
		Host.Step(2);
		int ammoSlot = player.PInventory.Items.Find(x => x.Name == "9mm Ammo").Position;
		// A click selects the ammo's slot, a second starts moving it, a click on the bandage's slot moves it there.
		foreach (string item in new[] { "9mm Ammo", "9mm Ammo", "Bandage" })
			Host.Click(player.PInventory.Items.Find(x => x.Name == item).GetComponent<UnityEngine.UI.Button>());
		Host.PressKey(KeyCode.I);
		Host.Step(2);
		Console.WriteLine("== Kit: the ammo moved in the inventory from slot " + ammoSlot + " to slot " + player.PInventory.Items.Find(x => x.Name == "9mm Ammo").Position);
		Console.WriteLine("== Kit: walking to the zombie and shooting");
		for (int second = 1; second <= 20; second++)
		{
			Host.SetAxis("Vertical", second <= 2 ? 1f : 0f);
			Host.HoldMouseButton(1);
			Host.ClickMouse(0);
			if (player.PWController.CurrentSelectedWeapon.BulletsLeft == 0) Host.PressKey(KeyCode.R);
			Host.Run(1f);
			Host.ReleaseMouseButton(1);
			TPSA_WeaponConfig weapon = player.PWController.CurrentSelectedWeapon;
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "[{0} s] Kit: player at {1}, health {2:0.#}, weapon {3}, zombie {4}, life {5:0.#}",
				second, player.transform.position, player.Health, weapon.Name + " " + weapon.BulletsLeft,
				zombie == null ? "gone" : zombie.IsDead ? "dead" : zombie.status.ToString(), zombie != null ? zombie.Life : 0f));
		}
		Host.Quit();
		return 0;
	}

	/// <summary>Runs Sample02's cube, hands Sample04 a warning and lets Sample05 read its page.</summary>
	static int Samples()
	{
		Host.LoadScene("Samples");
		Debug.LogWarning("Samples: a warning for Sample04");
		for (int second = 1; second <= 4; second++)
		{
			Host.Run(1f);
			Console.WriteLine("[" + second + " s] Samples: cube " + (GameObject.Find("Cube") != null ? "alive" : "destroyed")
				+ ", " + Host.Log.Count(e => e.Message == "cube") + " cube samples, page " + (Host.Log.Any(e => e.Message == SamplesScene.PageText) ? "read" : "waiting"));
		}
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
