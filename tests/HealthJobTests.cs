using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J24 health and death, J25 zones and antidotes, in the world as the program starts it (Menu, StartGame, TheWorld).</summary>
public class HealthJobTests : HostTest
{
	static GameObject StartWorld()
	{
		GameScenes.Register();
		Host.LoadScene("Menu");
		Host.Run(2.5f);
		Object.FindObjectOfType<MainMenu>().StartGame();
		Assert.True(Host.RunUntil(() => Virtual.MainPlayer != null, 10f));
		Host.Step(2);
		return Virtual.MainPlayer;
	}

	static void Teleport(GameObject player, Vector3 at)
	{
		player.transform.position = at;
		player.GetComponent<Rigidbody>().velocity = Vector3.zero;
	}

	static string[] Errors() { return Host.Errors.Select(e => e.Message).ToArray(); }

	[Fact]
	public void J24_DeathZoneKillsDropsItemsSpawnsRagdollAndRespawns()
	{
		GameObject player = StartWorld();
		Inventory inv = player.GetComponent<Inventory>();
		MainHealth health = player.GetComponent<MainHealth>();
		inv.AddItem("Meat", 3);
		Host.Step(2);
		int[] cloth = inv.ClothSync.LastCloth;
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Save.ks")));
		Teleport(player, new Vector3(0f, -58f, 0f));
		Assert.True(Host.RunUntil(() => health.Death, 2f));
		Host.Step(2);
		Assert.True(player == null);
		Assert.Contains(Object.FindObjectsOfType<ItemInfer>(), i => i.Name == "Meat" && i.howMuch == 3);
		ReSpawner ragdoll = Object.FindObjectOfType<ReSpawner>();
		Assert.Equal(cloth, ragdoll.GetComponent<ClothSync>().LastCloth);
		Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "Save.ks")));
		Assert.False(Virtual.SaveSystem.HasLastSave);
		Assert.Contains("ACHIEVEMENT_ID_PLACEHOLDER", Host.GooglePlayUnlockedAchievements);
		Assert.True(Host.RunUntil(() => Virtual.MainPlayer != null, 11f));
		Assert.True(ragdoll == null);
		Assert.Contains(GameObject.FindGameObjectsWithTag("SpawnPoint"), p => Vector3.Distance(p.transform.position, Virtual.MainPlayer.transform.position) < 0.5f);
		Host.Step(2);
		Assert.Equal(100f, Virtual.MainPlayer.GetComponent<MainHealth>().Health, 0);
		Assert.Empty(Errors());
	}

	[Fact]
	public void J25_RadiationZoneWarnsIrradiatesOnceAndAntiRadStopsIt()
	{
		GameObject player = StartWorld();
		Inventory inv = player.GetComponent<Inventory>();
		MainHealth health = player.GetComponent<MainHealth>();
		ZoneController zones = Virtual.zone;
		Assert.Same(health, zones.hp);
		Assert.False(zones.IMG.enabled);
		Teleport(player, new Vector3(150f, 0.1f, 140f));
		Assert.True(Host.RunUntil(() => health.Radiation > 0f, 2f));
		Assert.Same(zones.Zones[0].Icon, zones.IMG.sprite);
		Assert.True(zones.Source.isPlaying);
		Host.Run(4f);
		Assert.True(zones.NoiseAndGrain.enabled);
		Assert.InRange(health.Radiation, 4f, 6.5f);
		Assert.Equal(1, Host.Sounds.Count(s => s.Clip.name == "RadiationAlarm"));
		Assert.Equal(1, Host.GooglePlayUnlockedAchievements.Count(a => a == "ACHIEVEMENT_RADIATION_ID"));
		Assert.True(health.Health < 100f);
		inv.AddItem("AntiRad", 1);
		Host.Step(2);
		inv.GoInv();
		inv.SetCurItem(0);
		inv.EatItem();
		Host.Step();
		Assert.Equal(0f, health.Radiation);
		Assert.Equal(0, inv.CountItem("AntiRad"));
		Assert.True(health.AntidotShow.All.activeSelf);
		Assert.Same(health.Antidots[0].ShowSprite, health.AntidotShow.Show.sprite);
		Assert.Equal("0:29", health.AntidotShow.ShowText.text);
		Host.Run(5f);
		Assert.Equal(0f, health.Radiation);
		Assert.Equal("0:24", health.AntidotShow.ShowText.text);
		Teleport(player, new Vector3(0f, 0.1f, 0f));
		Assert.True(Host.RunUntil(() => !zones.Source.isPlaying && !zones.NoiseAndGrain.enabled, 4f));
		Assert.False(zones.IMG.enabled);
		Assert.Empty(Errors());
	}
}
