using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J24 health and death, J25 zones and antidotes, in the world as the program starts it (Menu, StartGame, TheWorld).</summary>
public class HealthJobTests : HostTest
{
	// J24: the DeathZone kills through ReDamage; the items drop, the clothed ragdoll spawns, the save goes, a new player comes.
	[Fact]
	public void J24_DeathZoneKillsDropsItemsSpawnsRagdollAndRespawns()
	{
		GameObject player = StartWorld(null, 2.5f);
		Inventory inv = player.GetComponent<Inventory>();
		MainHealth health = player.GetComponent<MainHealth>();
		inv.AddItem("Meat", 3);
		Host.Step(2);
		int[] cloth = inv.ClothSync.LastCloth;
		Assert.NotEmpty(cloth);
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

	// J25: the radiation zone shows its icon, sounds its alarm, irradiates, achieves once; AntiRad clears it and counts down.
	[Fact]
	public void J25_RadiationZoneWarnsIrradiatesOnceAndAntiRadStopsIt()
	{
		GameObject player = StartWorld(null, 2.5f);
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
		Click(player, "OSlots/InventoryButton");
		Host.Step();
		Click(player, "OSlots/Cell0");
		Host.Step();
		Click(player, "OInventory/IInventory/EatButton");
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

	static void Eat(Inventory inv, string item)
	{
		inv.AddItem(item, 1);
		Host.Step(2);
		inv.GoInv();
		inv.SetCurItem(System.Array.FindIndex(inv.Items, i => i.Name == item));
		inv.EatItem();
		inv.GoGame();
		Host.Step();
	}

	// J24 rules: empty food and water drain health, bleeding drains more and a bandage stops it, a painkiller
	// mends bones (broken under 20 health), HUD fills follow, fire burns until water puts it out, a short fall does nothing, a long one hurts, a trap hits 10.
	[Fact]
	public void HealthDrainsBleedsBurnsAndFallsByTheRules()
	{
		GameObject player = StartWorld(null, 2.5f);
		Inventory inv = player.GetComponent<Inventory>();
		MainHealth health = player.GetComponent<MainHealth>();
		Assert.False(health.BloodOut.activeSelf);
		health.Food = 0; health.Water = 0; health.Health = 50;
		Host.Run(10f);
		Assert.Equal(48f, health.Health, 1);
		Assert.Equal(0f, health.Food);
		Assert.Equal(health.Health / 100f, health.HealthIMG.fillAmount, 3);
		Assert.Equal(0f, health.FoodIMG.fillAmount);
		health.Food = 100; health.Water = 100; health.BloodState = true;
		Host.Run(10f);
		Assert.Equal(46f, health.Health, 1);
		Assert.True(health.BloodBad.enabled && health.BloodOut.activeSelf);
		Eat(inv, "Bandage");
		Assert.False(health.BloodState || health.BloodBad.enabled);
		health.Health = 20.5f;
		health.ApplyDamage(1f, false);
		Host.Step();
		Assert.True(health.BoneState && health.BoneBad.enabled && !health.CrouchKey.activeSelf);
		Eat(inv, "Painkiller");
		Assert.False(health.BoneState || health.BoneBad.enabled);
		Assert.True(health.CrouchKey.activeSelf);
		health.Health = 100; health.BloodState = false;
		health.ApplyDamage(0f, true);
		Host.Run(2f);
		Assert.True(health.FireObject.activeSelf);
		Assert.Equal(90f, health.Health, 0);
		Vector3 land = player.transform.position;
		Teleport(player, WorldScene.LakeCenter + new Vector3(0f, -4.5f, 0f));
		Assert.True(Host.RunUntil(() => health.InWater, 2f));
		Host.Step();
		Assert.False(health.InFire || health.FireObject.activeSelf);
		Teleport(player, land);
		Host.Run(1f);
		health.Health = 100; health.BloodState = false;
		Teleport(player, player.transform.position + Vector3.up * 5f);
		Host.Run(3f);
		Assert.Equal(100f, health.Health, 0);
		Teleport(player, player.transform.position + Vector3.up * 15f);
		Host.Run(3f);
		Assert.InRange(health.Health, 40f, 64f);
		health.Health = 100; health.BloodState = false;
		TrapDamager trap = Object.FindObjectOfType<TrapDamager>();
		Teleport(player, trap.transform.position + Vector3.down * 0.4f);
		Assert.True(Host.RunUntil(() => trap.anim.IsPlaying("TrapUp"), 1.5f));
		Assert.Equal(90f, health.Health, 0);
		Assert.Empty(Errors());
	}

	// J24 online: a starved player's death posts " died" to the room's chat, the ragdoll comes over Photon
	// wearing the clothes, and NetworkManager spawns the new player; the DeathZone kills it through its PhotonView.
	[Fact]
	public void OnlineDeathPostsToChatAndNetworkManagerRespawns()
	{
		GameScenes.Register();
		Host.LoadScene("Menu");
		Host.Run(0.5f);
		NetworkManager nm = Virtual.NetworkManager;
		nm.ServerName("Arena");
		nm.StartServer();
		Assert.True(Host.RunUntil(() => Virtual.MainPlayer != null, 5f));
		Host.Run(0.5f);
		GameObject player = Virtual.MainPlayer;
		MainHealth health = player.GetComponent<MainHealth>();
		int[] cloth = player.GetComponent<ClothSync>().LastCloth;
		Assert.NotEmpty(cloth);
		health.Food = 0; health.Health = 0.01f;
		Host.Run(0.5f);
		Assert.True(health.Death);
		Assert.StartsWith(" died " + nm.advancedSettings.username, Object.FindObjectOfType<ChatSystem>().chatBox.text);
		ReSpawner ragdoll = Object.FindObjectOfType<ReSpawner>();
		Assert.Equal(cloth, ragdoll.GetComponent<ClothSync>().LastCloth);
		Assert.True(Host.RunUntil(() => Virtual.MainPlayer != null && Virtual.MainPlayer != player, 11f));
		Assert.True(ragdoll == null);
		MainHealth next = Virtual.MainPlayer.GetComponent<MainHealth>();
		Teleport(Virtual.MainPlayer, new Vector3(0f, -58f, 0f));
		Assert.True(Host.RunUntil(() => next.Death, 2f));
		Host.Step();
		Assert.StartsWith(" killed  " + nm.advancedSettings.username, Object.FindObjectOfType<ChatSystem>().chatBox.text);
		Assert.Empty(Errors());
	}

	// J25 rules: a bio zone hurts by a third of its damage per second and no radiation; an antidote of the
	// wrong kind does not help, the right one does; another zone's alarm plays; each achievement is requested once.
	[Fact]
	public void ZoneDamageNeedsTheMatchingAntidoteAndAchievesOnce()
	{
		GameObject player = StartWorld(null, 2.5f);
		Inventory inv = player.GetComponent<Inventory>();
		MainHealth health = player.GetComponent<MainHealth>();
		ZoneController zones = Virtual.zone;
		Eat(inv, "AntiRad");
		Teleport(player, new Vector3(-150f, 0.1f, 170f));
		Assert.True(Host.RunUntil(() => health.Health < 100f, 2f));
		Host.Run(3f);
		Assert.InRange(health.Health, 93.5f, 95.5f);
		Assert.Equal(0f, health.Radiation);
		Assert.Same(zones.Zones[2].Icon, zones.IMG.sprite);
		Assert.False(zones.NoiseAndGrain.enabled);
		Eat(inv, "AntiBio");
		float hp = health.Health;
		Assert.Same(health.Antidots[1].ShowSprite, health.AntidotShow.Show.sprite);
		Host.Run(3f);
		Assert.Equal(hp, health.Health);
		Teleport(player, new Vector3(180f, 0.1f, -190f));
		Assert.True(Host.RunUntil(() => health.Health < hp, 2f));
		Assert.Contains(Host.Sounds, s => s.Clip.name == "PoisonAlarm");
		Host.Run(1f);
		Teleport(player, new Vector3(-150f, 0.1f, 170f));
		Host.Run(3f);
		Assert.Equal(new[] { "ACHIEVEMENT_BIO_ID", "ACHIEVEMENT_POISON_ID" }, Host.GooglePlayUnlockedAchievements.Where(a => a.EndsWith("_BIO_ID") || a.EndsWith("_POISON_ID")));
		Assert.Empty(Errors());
	}
}
