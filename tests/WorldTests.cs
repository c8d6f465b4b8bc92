using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using WalkAI;
using Xunit;

/// <summary>The world's jobs J26, J29, J30, J32, J33, started as the program starts them: Menu, StartGame, TheWorld.</summary>
public class WorldTests : HostTest
{
	[Fact]
	public void J26_MissionsAreDealtEndedPaidOnceAndDealtAgain()
	{
		GameObject player = StartWorld(() => Virtual.SaveSystem.SI.MissionNaw = new[] { new Mission("FIND AXE", null), new Mission("KILL ZOMBIES", null), new Mission("GO TO TOWN", null) }, 2.5f);
		MissionControl missions = player.GetComponentInChildren<MissionControl>();
		MissionBank[] bank = Object.FindObjectOfType<MissionBanker>().Bank;
		Assert.Equal(3, missions.MissionNaw.Select(m => m.Name).Distinct().Count());
		Assert.All(missions.MissionNaw, m => Assert.Contains(m.MyBank, bank));
		Host.Run(1.1f);
		for (int i = 0; i < 3; i++)
		{
			Assert.Equal(missions.MissionNaw[i].MyBank.Translate.LastText, missions.MissionCells[i].Name.text);
			Assert.Equal("" + missions.MissionNaw[i].MyBank.Coins, missions.MissionCells[i].Coins.text);
		}
		Mission[] dealt = missions.MissionNaw.ToArray();
		int coins = Virtual.SaveSystem.GarantedSave.Coins.GetValue();
		int reward = dealt.Sum(m => m.MyBank.Coins);
		foreach (Mission m in dealt)
		{
			if (m.Ended) continue;
			if (m.MyBank.MissionType == MissionType.GetItem) missions.MissionEndByKey(m.MyBank.Key);
			else if (m.MyBank.MissionType == MissionType.KillEnemy) Kill(m.MyBank.Key, m.MyBank.KillMob);
			else
			{
				Teleport(player, m.MyBank.GoHere.position + Vector3.up * 0.1f);
				Assert.True(Host.RunUntil(() => m.Ended, 6f));
			}
		}
		Host.Run(4.5f);
		Assert.All(dealt, m => Assert.True(m.Ended && m.CoinGeted));
		Assert.Equal(coins + reward, Virtual.SaveSystem.GarantedSave.Coins.GetValue());
		Assert.Equal(3, missions.MissionNaw.Count);
		Assert.All(missions.MissionNaw, m => Assert.DoesNotContain(m.Name, dealt.Select(d => d.Name)));
		Assert.Equal(dealt.Length, missions.MissionEnded.Count);
		bool shown = missions.All.activeSelf;
		Click(player, "OGame/MissionsButton");
		Assert.NotEqual(shown, missions.All.activeSelf);
		Assert.Empty(Errors());
	}

	[Fact]
	public void J26_AFirstDealHoldsNoRepeatAndAFinishedBankIsDealtAgain()
	{
		// A first run, nothing ended yet: three different missions (seed 2 draws one twice).
		GameObject player = StartWorld(() => Random.InitState(2), 2.5f);
		MissionControl missions = player.GetComponentInChildren<MissionControl>();
		MissionBank[] bank = Object.FindObjectOfType<MissionBanker>().Bank;
		Assert.Equal(3, missions.MissionNaw.Select(m => m.Name).Distinct().Count());
		// Every other mission ended earlier and these three are done: the whole bank is finished, and a set is still dealt.
		missions.MissionEnded.AddRange(bank.Where(b => missions.MissionNaw.All(m => m.Name != b.Name)).Select(b => new Mission(b.Name, b)));
		foreach (Mission m in missions.MissionNaw) m.Ended = true;
		System.Threading.Tasks.Task<bool> dealt = System.Threading.Tasks.Task.Run(() => Host.RunUntil(() => missions.MissionNaw.All(m => !m.Ended), 3f));
		Assert.True(dealt.Wait(60000) && dealt.Result);
		Assert.Equal(3, missions.MissionNaw.Select(m => m.Name).Distinct().Count());
		Assert.Empty(Errors());
	}

	[Fact]
	public void J29_MobsAndLootSpawnAroundThePlayerAndGoWhenItLeaves()
	{
		GameObject player = StartWorld(null, 2.5f);
		MSpawn spawn = Object.FindObjectOfType<MSpawn>();
		LootSpawn loot = Object.FindObjectOfType<LootSpawn>();
		Assert.True(Host.RunUntil(() => spawn.mobs.Any(m => m != null), 5f));
		GameObject mob = spawn.mobs.First(m => m != null);
		Assert.NotNull(mob.GetComponent<AIMain>());
		Assert.True((mob.transform.position - player.transform.position).sqrMagnitude < 150f * 150f);
		Assert.All(loot.Spawn[0].TownPoint, p => Assert.NotNull(p.Spawned));
		Assert.All(loot.Spawn[1].TownPoint, p => Assert.Null(p.Spawned));
		Assert.Equal(1, Host.GooglePlayUnlockedAchievements.Count(a => a == "ACHIEVEMENT_TOWN_ID"));

		// The first mob in the list 90 m from the player, another one 15 m: the zombie sound fades in.
		AudioSource sound = Object.FindObjectOfType<ZombieSound>().PlayHere;
		Assert.True(Host.RunUntil(() => spawn.mobs.Count(m => m != null) > 1, 15f));
		mob.transform.position = player.transform.position + new Vector3(90f, 0f, 0f);
		spawn.mobs.Last(m => m != null).transform.position = player.transform.position + new Vector3(15f, 0f, 0f);
		Assert.True(Host.RunUntil(() => sound.isPlaying && sound.volume > 0.3f, 3f));

		// The player leaves: its mobs are removed.
		Teleport(player, new Vector3(-400f, 0.1f, -400f));
		Assert.True(Host.RunUntil(() => mob == null, 10f));
		Assert.True(Host.RunUntil(() => sound.volume == 0f, 3f));
		Assert.Empty(Errors());
	}

	// J29 rules: with a second player beside the first, the two spawn attempts of a round run side by side; both
	// end, and every mob they spawn is removed once the players leave.
	[Fact]
	public void MobsSpawnedForTwoPlayersAreAllRemovedWhenTheyLeave()
	{
		GameObject player = StartWorld(null, 2.5f);
		GameObject second = new GameObject("SecondPlayer");
		second.tag = "Player";
		second.transform.position = player.transform.position + new Vector3(2f, 0f, 0f);
		MSpawn spawn = Object.FindObjectOfType<MSpawn>();
		Host.Run(25f);
		Assert.Empty(Errors());
		Assert.True(spawn.mobs.Count(m => m != null) > 3);
		Teleport(player, new Vector3(-400f, 0.1f, -400f));
		second.transform.position = new Vector3(-400f, 0f, -400f);
		Assert.True(Host.RunUntil(() => spawn.mobs.All(m => m == null), 10f));
	}

	[Fact]
	public void J30_CitiesLoadAndUnloadByDistanceAndSmallPiecesStart()
	{
		GameObject player = StartWorld(null, 2.5f);
		Transform city1 = GameObject.Find("City1").transform, city2 = GameObject.Find("City2").transform;
		Assert.True(Host.RunUntil(() => city1.GetComponentsInChildren<BoxCollider>().Length == 2, 2f));
		Assert.Equal("City1_House(Clone)", city1.GetChild(0).GetChild(0).name);
		Assert.Empty(city2.GetComponentsInChildren<BoxCollider>());
		Assert.True(Host.RunUntil(() => GameObject.Find("Bush(Clone)") != null, 3f));
		Terrain slice = GameObject.Find("TerrainSlice").GetComponent<Terrain>();
		Assert.False(slice.enabled);

		// Next to the far city, 70 m from the slice: City2 loads, City1 unloads, the bushes go, the slice stays off;
		// within its 15 m it shows.
		Teleport(player, new Vector3(300f, 0.1f, 300f));
		Assert.True(Host.RunUntil(() => city2.GetComponentsInChildren<BoxCollider>().Length == 1 && city1.GetComponentsInChildren<BoxCollider>().Length == 0, 6f));
		Assert.True(Host.RunUntil(() => GameObject.Find("Bush(Clone)") == null, 3f));
		Assert.False(slice.enabled);
		Teleport(player, new Vector3(255f, 0.1f, 255f));
		Assert.True(Host.RunUntil(() => slice.enabled, 3f));

		// MeshCreator: slice (x 2, y 3) UV (1, 0) turns a quarter and lands in its 1/16 cell.
		Vector2 uv = GameObject.Find("Terrain_Full_Slice_3_2 Model").GetComponentInChildren<MeshFilter>().sharedMesh.uv[1];
		Assert.Equal(0f - 0.0625f, uv.x, 4);
		Assert.Equal(1f / 16f + 0.125f, uv.y, 4);
		// UITest and ToZero go to the origin; CinemaAnimator walks; RandomTex puts a picked texture on.
		GameObject ui = GameObject.Find("UITest");
		Assert.Null(ui.transform.parent);
		Assert.Equal(Vector3.zero, ui.transform.position);
		Assert.Equal(Vector3.zero, GameObject.Find("ToZero").transform.position);
		Animator actor = GameObject.Find("CinemaActor").GetComponent<Animator>();
		Assert.Equal(1, Enumerable.Range(0, 4).Count(i => actor.GetBool("Walk" + i)));
		RandomTex poster = GameObject.Find("Billboard").GetComponent<RandomTex>();
		Assert.Same(poster.Texture1[poster.RandomT], poster.Render1.material.mainTexture);
		Assert.NotNull(Object.FindObjectOfType<TerrainRand>().prefab[0].GetComponent<TheTree>());
		// Noise: off at start, shaking its image while enabled.
		Noise noise = Object.FindObjectOfType<Noise>();
		Assert.False(noise.NoiseImage.enabled);
		Vector2 rest = noise.RectNoise.anchoredPosition;
		noise.enabled = true;
		Host.Step(3);
		Assert.True(noise.NoiseImage.enabled);
		Assert.NotEqual(rest, noise.RectNoise.anchoredPosition);
		noise.enabled = false;
		Assert.False(noise.NoiseImage.enabled);
		Assert.Empty(Errors());
	}

	[Fact]
	public void J32_CaveWaterFootstepsRadarAndDebugKeys()
	{
		GameObject player = StartWorld(null, 2.5f);
		MainHealth health = player.GetComponent<MainHealth>();
		CaveControl cave = Object.FindObjectOfType<CaveControl>();
		// Footsteps on grass play the grass clip.
		Assert.True(Host.RunUntil(() => Host.Sounds.Any(s => s.Clip != null && s.Clip.name == "StepGrass"), 3f));
		// On the same grass the steps fade in to full and stay there as the clip restarts.
		AudioSource steps = Object.FindObjectOfType<SoundByStep>().PlayHere;
		Assert.True(Host.RunUntil(() => steps.volume == 1f, 3f));
		Assert.False(Host.RunUntil(() => steps.volume < 1f, 1.5f));
		// Radar: the item poser measures the loot around the player, the radar draws arrows to it.
		ItemPoser poser = Object.FindObjectOfType<ItemPoser>();
		Assert.True(Host.RunUntil(() => poser.ItemsDist.Length > 0 && poser.ItemsDist.Length == poser.Items.Count, 8f));
		Vector3 p = player.transform.position, item = poser.Items[0];
		float expected = (item.x - p.x) * (item.x - p.x) + (item.z - p.z) * (item.z - p.z);
		Assert.True(Host.RunUntil(() => poser.ItemsDist.Length > 0 && Mathf.Abs(poser.ItemsDist[0] - expected) < 0.01f, 6f));
		Assert.True(Host.RunUntil(() => Host.GuiDrawn.Any(g => g.Texture == "Arrow"), 4f));

		// Into the lake: in water, lights stay on.
		Teleport(player, WorldScene.LakeCenter + new Vector3(0f, -4.5f, 0f));
		Assert.True(Host.RunUntil(() => health.InWater, 2f));
		Host.Run(3.1f);
		Assert.False(cave.Entered);
		// Into the cave pit: the lights go out.
		Teleport(player, WorldScene.CaveCenter + new Vector3(0f, -4.5f, 0f));
		Assert.True(Host.RunUntil(() => cave.Entered, 4f));
		Assert.False(cave.Light1.activeSelf || cave.Light2.activeSelf);
		Assert.False(health.InWater);
		// A new item listed before it is counted: the radar's refresh then reads only the distances both hold.
		Object.Instantiate(Host.FindPrefab("Meat"), p + new Vector3(3f, 0f, 3f), Quaternion.identity);
		Assert.True(Host.RunUntil(() => poser.Items.Count > poser.ItemsDist.Length, 4f));
		Object.FindObjectOfType<RadarArrows>().SendMessage("AutoUpdate");
		Host.Step();
		Assert.Empty(Errors());

		// The Quit button (Exit) quits; debug key 0 loads the menu.
		Assert.True(Host.Click(GameObject.Find("WorldHUD").transform.Find("QuitButton").GetComponent<Button>()));
		Assert.True(Application.isQuitting);
		Host.PressKey(KeyCode.Alpha0);
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "Menu", 1f));
	}

	[Fact]
	public void J33_ScreenshotIsWrittenAsPng()
	{
		StartWorld(null, 2.5f);
		Host.PressKey(KeyCode.Tab);
		Host.Step(2);
		string file = Path.Combine(Application.dataPath, "Rendered", "Shot (1).png");
		Assert.True(File.Exists(file));
		byte[] png = File.ReadAllBytes(file);
		Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, png.Take(8));
		Assert.Equal(Screen.width, (png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19]);
		SaveTOPNG shot = Object.FindObjectOfType<SaveTOPNG>();
		Assert.Equal(2, shot.curId);
		// A random id names the next shots, with the count and without it.
		shot.RandomID = true;
		Host.PressKey(KeyCode.Tab);
		Host.Step(2);
		shot.AddcurId = false;
		Host.PressKey(KeyCode.Tab);
		Host.Step(2);
		string[] names = Directory.GetFiles(Path.GetDirectoryName(file)).Select(Path.GetFileName).ToArray();
		Assert.Contains(names, n => Regex.IsMatch(n, @"^Shot\d+ \(2\)\.png$"));
		Assert.Contains(names, n => Regex.IsMatch(n, @"^Shot\d+\.png$"));
		Assert.Empty(Errors());
	}

	[Fact]
	public void TerrainLookupAndMissionKeysFollowTheirRules()
	{
		StartWorld(() => Virtual.SaveSystem.SI.MissionNaw = new[] { new Mission("KILL ZOMBIES", null), new Mission("KILL SOLDIERS", null), new Mission("FIND AXE", null) }, 2.5f);
		Helper helper = GameObject.FindWithTag("System").GetComponent<Helper>();
		Assert.Equal("Water", helper.GetName(WorldScene.LakeCenter, "Terrain"));
		Assert.Equal("Rock", helper.GetName(WorldScene.CaveCenter, "Terrain"));
		Assert.Equal("Sand", helper.GetName(new Vector3(0f, 0f, 80f), "Terrain"));
		Assert.Equal("Grass", helper.GetName(Vector3.zero, "Terrain"));
		Assert.Equal("Water", helper.GetTexture(WorldScene.LakeCenter, "Terrain").name);
		Assert.Equal(0, helper.GetTerrainID("Terrain"));
		Assert.Equal(-1, helper.GetTerrainID("Nowhere"));

		// A mission key prefers Google Play's free key, else takes the first one, logging KeyEmpty.
		MissionBank bank = new MissionBank("Town", 10) { Keys = new[] { new ItemKey(GameType.Vip, StoreType.GooglePlay, "VIP"), new ItemKey(GameType.Free, StoreType.GooglePlay, "FREE") } };
		Assert.Equal("FREE", bank.GetKey());
		bank.Keys = new[] { new ItemKey(GameType.Vip, StoreType.None, "OTHER") };
		Assert.Equal("OTHER", bank.GetKey());
		Assert.Contains("KeyEmpty", Errors());
		Assert.Throws<System.IndexOutOfRangeException>(() => new MissionBank("Empty", 0) { Keys = new ItemKey[0] }.GetKey());

		// Kill missions: a soldier's death counts for the soldiers' mission only, until it ends.
		Kill("Soldier", 3);
		Assert.Equal(new[] { false, true, false }, Virtual.inv.MissionControl.MissionNaw.Select(m => m.Ended));
	}

	/// <summary>Kills that many of the mob far from the player, as shots do: a zombie through its DamageRegion, a soldier through ToAI.</summary>
	static void Kill(string mob, int count)
	{
		for (int i = 0; i < count; i++)
		{
			GameObject body = Object.Instantiate(Host.FindPrefab(mob), new Vector3(-300f, 0f, 300f), Quaternion.identity);
			Host.Step();
			if (mob == "Zombie") body.GetComponentInChildren<DamageRegion>().ApplyDamage(1000f); else body.GetComponentInChildren<ToAI>().ApplyDamage(1000f);
			Host.Step();
		}
	}

	[Fact]
	public void DistancesAndCoverFollowTheirRules()
	{
		float[] got = null;
		new ItemDistanceCount(new Vector3(1f, 50f, 1f), new[] { new Vector3(4f, 0f, 5f), new Vector3(1f, -9f, 1f) }, d => got = d).Start();
		Assert.Equal(new[] { 25f, 0f }, got);

		// Cover: a zone whose line to the enemy is blocked wins when it is the nearest so far.
		StartWorld(null, 2.5f);
		HideZoneControl cover = Object.FindObjectOfType<HideZoneControl>();
		float dist;
		Vector3 near = cover.GetNearZone(new Vector3(110f, 1f, 25f), new Vector3(110f, 1f, 40f), out dist);
		Assert.Equal(new Vector3(110f, 1f, 30f), near);
		Assert.Equal(25f, dist, 3);
	}
}
