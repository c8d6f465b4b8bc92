/*
 * Runs the full single-player start once and checks the spawned world: level name, spawn point,
 * Virtual links, a prebuilt wall, the inventory and forward movement.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : HostTest
{
	/// <summary>The program's start: scenes registered, "Menu" loaded, single player pressed, run until the player exists.</summary>
	[Fact]
	public void SinglePlayerStartSpawnsThePlayerAtASpawnPointWithItsInventory()
	{
		// A WoodWall added to SI.Build before the world starts must appear at exactly (20, 0, 20).
		GameObject player = StartWorld(() => Virtual.SaveSystem.SI.Build.AddBuild("WoodWall", new Vector3(20, 0, 20), Quaternion.identity));
		Assert.Equal("TheWorld", Application.loadedLevelName);
		Assert.Contains(GameObject.FindGameObjectsWithTag("SpawnPoint"), p => Vector3.Distance(p.transform.position, player.transform.position) < 0.5f);
		Assert.Same(player.GetComponent<ToPlayer>().Player, Virtual.Player);
		Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name.StartsWith("WoodWall") && t.position == new Vector3(20, 0, 20));
		Inventory inv = player.GetComponent<Inventory>();
		Assert.Same(inv, Virtual.inv);
		// The inventory has 25 item slots, and cloth slot 1 holds the new-game shirt with its
		// image shown.
		Assert.Equal(25, inv.Items.Length);
		Assert.StartsWith("Shirt", inv.Cloths[1].Name);
		Assert.True(inv.ClothCells[1].Image.enabled);
		Vector3 start = Virtual.Player.transform.position;
		Host.SetAxis("Vertical", 1f);
		Host.Run(2f);
		// Vertical at 1 for 2 s should move the player 15–25 m along z.
		Assert.InRange(Virtual.Player.transform.position.z - start.z, 15f, 25f);
		// Comparing the messages rather than the entries makes a failure print the error text.
		Assert.Empty(Host.Errors.Select(e => e.Message));
	}
}
