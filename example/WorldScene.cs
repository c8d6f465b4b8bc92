/*
 * Builds the whole "TheWorld" scene in code when Build is called. It makes the player and item
 * prefabs, the spawn points and the Starter, and a terrain shaped and painted from the shared
 * constants. Then it makes one "System" object whose managers are filled with the towns, mob
 * points, missions, loot packs, chat texts and lights made just before them. Each helper makes one
 * group of objects and returns the transforms or arrays that Build stores into component fields. A
 * group must therefore exist before any field that points at it is set. The position constants are
 * read by both the terrain code and the placement code.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Water;

/// <summary>
/// The "TheWorld" scene: a terrain with trees, a lake and a cave pit; the object tagged "System" with the world's
/// managers (terrain lookup, mob spawning, missions, loot, zones, chat, cave, sounds, screenshots, debug keys);
/// spawn points and the Starter that spawns the player; towns, cities loaded by distance, vehicles, rocks, trees,
/// hazards and the small streaming/decoration pieces.
/// </summary>
public static class WorldScene
{
	// The terrain: 1000 x 1000 from (-500, -5, -500), ground at y 0, the lake and the cave pit 5 lower.
	public static readonly Vector3 TerrainOrigin = new Vector3(-500f, -5f, -500f);
	/// <summary>
	/// Near reads only x and z, so the y of LakeCenter and CaveCenter matters only where they place
	/// objects such as LakeMark, CaveMark and the water.
	/// </summary>
	public static readonly Vector3 LakeCenter = new Vector3(-100f, 0f, 100f);
	public static readonly Vector3 CaveCenter = new Vector3(100f, 0f, -100f);
	/// <summary>
	/// The heightmap drops to the pit floor inside this radius. The splat map paints water or rock
	/// out to PitRadius + 10, which leaves a 10-unit textured ring at ground level around each pit.
	/// </summary>
	public const float PitRadius = 40f;
	/// <summary>
	/// The terrain origin is at y -5 and the ground at 0, so a water plane at -2 sits 3 above the
	/// pit floor and 2 below the ground around the lake.
	/// </summary>
	public const float WaterLevel = -2f;

	public static void Build()
	{
		GameObject player = PlayerPrefab.Build();
		// Catalogue.Items runs only when no prefab named "Wood" can be found, so a second Build
		// does not call it again. Items further down fetches the loot prefabs by name through the
		// same Host.FindPrefab lookup.
		if (Host.FindPrefab("Wood") == null) Catalogue.Items();

		// Spawn points and the Starter come first, so the player exists when the managers start.
		Transform[] spawns = new Transform[3];
		for (int i = 0; i < spawns.Length; i++)
		{
			// i = 0, 1 and 2 give (-5, 0.1, 0), (0, 0.1, 5) and (5, 0.1, 0): three points about 5
			// apart around the origin, 0.1 above the ground.
			GameObject point = SceneKit.Obj("SpawnPoint" + (i + 1), null, new Vector3(-5f + 5f * i, 0.1f, i == 1 ? 5f : 0f));
			point.tag = "SpawnPoint";
			spawns[i] = point.transform;
		}
		Starter starter = SceneKit.Obj<Starter>("Starter");
		starter.ReadyObject = WorldPrefabs.ReadyObject();
		starter.Player = player;
		starter.SpawnPoints = spawns;

		// The four textures become splat layers 0 to 3 in this order, which is the numbering
		// BuildTerrain paints with: grass 0, sand 1, water 2, rock 3.
		Texture2D grass = SceneKit.Texture("Grass"), sand = SceneKit.Texture("Sand"), water = SceneKit.Texture("Water"), rock = SceneKit.Texture("Rock");
		Terrain terrain = BuildTerrain(grass, sand, water, rock);
		GameObject sun = SceneKit.Obj("Sun", null, new Vector3(0f, 100f, 0f));
		// Sun and FillLight are kept in locals because CaveControl takes them as Light1 and Light2
		// further down.
		sun.AddComponent<Light>().type = LightType.Directional;
		GameObject fill = SceneKit.Obj("FillLight", null, new Vector3(0f, 50f, 0f));
		fill.AddComponent<Light>();
		SceneKit.Obj<SkyPlayer>("Sky");

		// Towns (mission targets, loot points) and the places missions send the player to.
		Transform town1 = Town("Town1", new Vector3(0f, 0f, 80f), 3);
		// The last argument is how many LootPoint children the town gets; LootTown later turns
		// those children into loot spawn points.
		Transform town2 = Town("Factory", new Vector3(250f, 0f, 250f), 2);
		// LakeMark and CaveMark are bare markers for the GoNearTo missions, which use the marker's
		// name as their key.
		Transform lake = SceneKit.Obj("LakeMark", null, LakeCenter).transform;
		Transform cave = SceneKit.Obj("CaveMark", null, CaveCenter).transform;

		GameObject system = SceneKit.Obj("System");
		system.tag = "System";
		// This one PhotonView is shared: Harvest and ChatSystem both get it as their View.
		PhotonView view = system.AddComponent<PhotonView>();
		Helper helper = system.AddComponent<Helper>();
		// TerrainCenter's local (500, 5, 500) under a terrain at (-500, -5, -500) lands at world
		// (0, 0, 0), the middle of the terrain at ground level.
		helper.terrains = new ReadyTerrainPack[] { new ReadyTerrainPack(terrain, terrain.GetComponent<TerrainCollider>(), SceneKit.Obj("TerrainCenter", terrain.transform, new Vector3(500f, 5f, 500f)).transform) };
		Harvest harvest = system.AddComponent<Harvest>();
		harvest.View = view;
		harvest.Trees = new MainTree[] { new MainTree { Name = "Pine", ObjectToSpawn = WorldPrefabs.FallingTree() } };

		MSpawn spawn = system.AddComponent<MSpawn>();
		// MobPoints names points by prefix and 1-based index. Soldiers get SoldierPoint1 and
		// SoldierPoint2 at x ±120; Zombies get ZombiePoint1 to ZombiePoint4, all within 80 of the
		// start.
		spawn.Mobs = new Mobe[] {
			new Mobe { Name = "Soldiers", Mob = new GameObject[] { WorldPrefabs.Soldier() }, MaxMob = 3, MaxNear = 2,
				SpawnPoint = MobPoints("SoldierPoint", new Vector3(120f, 0f, 20f), new Vector3(-120f, 0f, -20f)) },
			new Mobe { Name = "Zombies", Mob = new GameObject[] { WorldPrefabs.Zombie() }, MaxMob = 8, MaxNear = 5,
				SpawnPoint = MobPoints("ZombiePoint", new Vector3(40f, 0f, 60f), new Vector3(-60f, 0f, 50f), new Vector3(70f, 0f, -40f), new Vector3(-50f, 0f, -60f)) } };
		ZombieSound zombieSound = system.AddComponent<ZombieSound>();
		zombieSound.PlayHere = system.AddComponent<AudioSource>();
		zombieSound.PlayThe = new AudioClip[] { SceneKit.Clip("Zombie1", 3f), SceneKit.Clip("Zombie2", 3f) };

		MissionBanker banker = system.AddComponent<MissionBanker>();
		// Item missions use the item name as key and kill missions the enemy name with a kill
		// count. Go missions use the target's name plus an achievement key. Each mission also adds
		// a Translator child to System.
		banker.Bank = new MissionBank[] {
			Mission(system, "FIND AXE", MissionType.GetItem, "Axe", 50), Mission(system, "FIND PISTOL", MissionType.GetItem, "Pistol", 100),
			Mission(system, "FIND MEDKIT", MissionType.GetItem, "Medkit", 50), Mission(system, "FIND RIFLE", MissionType.GetItem, "Rifle", 150),
			Mission(system, "FIND FOOD", MissionType.GetItem, "Meat", 30), Mission(system, "FIND ANTIRAD", MissionType.GetItem, "AntiRad", 60),
			Mission(system, "FIND BAG", MissionType.GetItem, "Bag", 70), Mission(system, "FIND HELMET", MissionType.GetItem, "Helmet", 70),
			Kill(system, "KILL ZOMBIES", "Zombie", 3, 100), Kill(system, "KILL SOLDIERS", "Soldier", 2, 200),
			Go(system, "GO TO TOWN", town1, "ACHIEVEMENT_TOWN_ID", 80), Go(system, "GO TO FACTORY", town2, "ACHIEVEMENT_FACTORY_ID", 120),
			Go(system, "GO TO LAKE", lake, "ACHIEVEMENT_LAKE_ID", 60), Go(system, "GO TO CAVE", cave, "ACHIEVEMENT_CAVE_ID", 90) };

		LootSpawn loot = system.AddComponent<LootSpawn>();
		// LootSpawn is handed the MSpawn made above, so MSpawn has to be added first.
		loot.spawn = spawn;
		loot.Loot = new LootObj[] {
			new LootObj { PackName = "Food", ReadyObject = Items("Meat", "Bottle"), RespawnTime = 60f },
			new LootObj { PackName = "Tools", ReadyObject = Items("Axe", "PickAxe", "Medkit", "Bandage"), RespawnTime = 60f },
			new LootObj { PackName = "Guns", ReadyObject = Items("Pistol", "Rifle", "AntiRad"), RespawnTime = 60f } };
		// LootTown copies each town's current children, so it must run after Town and before
		// anything else is parented to a town. The "Home" marker added to town1 further down is
		// therefore not a loot point.
		loot.Spawn = new SpawnPosition[] { LootTown(town1, 10000f), LootTown(town2, 10000f) };
		system.AddComponent<ItemPoser>();
		system.AddComponent<HideZoneControl>();

		// The HUD piece the world's managers drive: chat (the zone warning is on the player's HUD).
		GameObject hud = SceneKit.Obj("WorldHUD");
		ChatSystem chat = system.AddComponent<ChatSystem>();
		chat.View = view;
		// The chat pieces hang under WorldHUD; ChatObject must be set before the box, input and
		// send button are parented to it.
		chat.ChatObject = SceneKit.Obj("Chat", hud.transform);
		chat.chatBox = SceneKit.UiText("ChatBox", chat.ChatObject.transform);
		SceneKit.Set(chat, "inputBox", SceneKit.Obj<InputField>("ChatInput", chat.ChatObject.transform));
		SceneKit.UiButton("SendButton", chat.ChatObject.transform, chat.SendIT);
		chat.ConnectedTR = Say(system, "Connected", " connected");
		chat.DisconectTR = Say(system, "Disconnected", " disconnected");
		chat.PlayerKilled = Say(system, "Killed", " killed ");
		chat.PlayerWasDeath = Say(system, "Died", " died");

		CaveControl caveControl = system.AddComponent<CaveControl>();
		caveControl.Light1 = sun;
		caveControl.Light2 = fill;
		// CaveIn sits on the cave centre at y -1, which is 4 above the pit floor at -5 and 1 below
		// the surrounding ground.
		caveControl.CaveIn = SceneKit.Obj("CaveIn", null, new Vector3(CaveCenter.x, -1f, CaveCenter.z)).transform;
		caveControl.WaterTexture = water;
		SaveTOPNG png = system.AddComponent<SaveTOPNG>();
		png.Name = "Shot";
		png.AddcurId = true;
		png.AddFolder = string.Empty;
		system.AddComponent<ReloadLvl>();
		// Exit is added to System here, and its DoEdit becomes the quit button's click handler.
		SceneKit.UiButton("QuitButton", hud.transform, system.AddComponent<Exit>().DoEdit);

		GameObject waterObject = SceneKit.Obj("Water", null, new Vector3(LakeCenter.x, WaterLevel, LakeCenter.z));
		waterObject.AddComponent<Water>();

		GameObject radar = SceneKit.Obj("RadarCamera");
		radar.AddComponent<Camera>();
		RadarArrows arrows = radar.AddComponent<RadarArrows>();
		arrows.arrow = SceneKit.Texture("Arrow");
		arrows.radar = RadarThe.Item;
		arrows.NeedDistance = true;
		arrows.Distance = 100f;
		// Home is at town1's own position, world (0, 0, 80).
		SceneKit.Obj("Home", town1).tag = "ArrowHere";

		// Zones: radiation, bio and poison, away from the start.
		ZoneAt("RadiationZone", new Vector3(150f, 0f, 150f), ZoneState.Radiation);
		// Each ZoneAt call makes a separate object with its own PhotonView. The three zones lie at
		// least 212 from the start; (150, 150) is the nearest.
		ZoneAt("BioZone", new Vector3(-150f, 0f, 180f), ZoneState.Bio);
		ZoneAt("PoisonZone", new Vector3(180f, 0f, -200f), ZoneState.Poison);

		// Hazards: a kill volume under the world and a trap.
		GameObject death = SceneKit.Obj("DeathZone", null, new Vector3(0f, -60f, 0f));
		BoxCollider deathBox = death.AddComponent<BoxCollider>();
		// Centred at y -60, the box spans y -65 to -55. Its 2000 by 2000 extent is twice the
		// terrain's 1000 width, so it reaches past every edge.
		deathBox.size = new Vector3(2000f, 10f, 2000f);
		deathBox.isTrigger = true;
		death.AddComponent<DeathZone>();
		GameObject trap = SceneKit.Obj("Trap", null, new Vector3(-40f, 0.5f, 20f));
		BoxCollider trapBox = trap.AddComponent<BoxCollider>();
		// Centred at y 0.5, the 1-high trigger spans from the ground to y 1.
		trapBox.size = new Vector3(2f, 1f, 2f);
		trapBox.isTrigger = true;
		Animation trapAnim = trap.AddComponent<Animation>();
		trapAnim.AddClip(Host.MakeAnimationClip("TrapUp", 0.5f), "TrapUp");
		trapAnim.AddClip(Host.MakeAnimationClip("TrapIdle", 1f), "TrapIdle");
		trap.AddComponent<TrapDamager>().anim = trapAnim;

		// Cover for soldiers.
		foreach (Vector3 at in new[] { new Vector3(110f, 1f, 30f), new Vector3(130f, 1f, 10f), new Vector3(-110f, 1f, -30f) })
		{
			GameObject wall = SceneKit.Obj("HideZone", null, at);
			wall.tag = "HideZone";
			// The 4 x 2 x 0.5 box is centred at y 1, so it reaches from the ground to y 2.
			wall.AddComponent<BoxCollider>().size = new Vector3(4f, 2f, 0.5f);
		}

		// Vehicles, rocks and tree objects.
		WorldPrefabs.Car(new Vector3(20f, 0.8f, -20f));
		WorldPrefabs.Helicopter(new Vector3(-30f, 1f, -30f));
		for (int i = 0; i < 2; i++)
		{
			GameObject stone = SceneKit.Obj("Rock" + (i + 1), null, new Vector3(12f + 6f * i, 0.5f, -8f));
			stone.AddComponent<BoxCollider>();
			stone.AddComponent<MeshRenderer>().material = SceneKit.Material("Rock");
			stone.AddComponent<Rock>().Resource = new RockItem[] { new RockItem { ItemName = "Stone", howMuchhave = 50, ReDMG = 3 } };
		}
		GameObject treeObject = SceneKit.Obj("TreeObject", null, new Vector3(-12f, 0f, 10f));
		WorldPrefabs.TreeParts(treeObject, WorldPrefabs.FallingTree());

		// Streaming: a city near the start and one far off, loaded by distance.
		City("City1", new Vector3(0f, 0f, -150f), "City1_House", "City1_Shop");
		City("City2", new Vector3(450f, 0f, 450f), "City2_House");
		Disabler bushes = SceneKit.Obj<Disabler>("Bushes", null, new Vector3(10f, 0f, 30f));
		bushes.Distance = 60f;
		// A "Bush" prefab is made only when none is registered; the lambda gives it a MeshRenderer
		// with the "Bush" material.
		bushes.SpawnObject = Host.FindPrefab("Bush") ?? Host.MakePrefab("Bush", go => go.AddComponent<MeshRenderer>().material = SceneKit.Material("Bush"));
		// BuildSlices needs the main terrain because SliceControl takes it as HeliTerrain.
		BuildSlices(terrain);

		// Small pieces: scatter settings, UI detaching, origin reset, cinema actor, random skin.
		TerrainRand rand = SceneKit.Obj<TerrainRand>("TerrainRand");
		rand.prefab = new GameObject[] { WorldPrefabs.Tree() };
		// Min and Max are children of TerrainRand at local (-400, 0, -400) and (400, 0, 400),
		// spanning an 800 by 800 square.
		rand.Min = SceneKit.Obj("Min", rand.transform, new Vector3(-400f, 0f, -400f)).transform;
		rand.Max = SceneKit.Obj("Max", rand.transform, new Vector3(400f, 0f, 400f)).transform;
		rand.ToChild = rand.gameObject;
		GameObject canvas = SceneKit.Obj("Canvas", null, new Vector3(0f, 2f, 0f));
		SceneKit.Obj<UITest>("UITest", canvas.transform, new Vector3(5f, 5f, 0f));
		SceneKit.Obj<ToZero>("ToZero", null, new Vector3(3f, 2f, 1f));
		GameObject actor = SceneKit.Obj("CinemaActor", null, new Vector3(-8f, 0f, -8f));
		actor.AddComponent<Animator>();
		actor.AddComponent<CinemaAnimator>();
		GameObject billboard = SceneKit.Obj("Billboard", null, new Vector3(8f, 2f, 40f));
		RandomTex skin = billboard.AddComponent<RandomTex>();
		skin.Render1 = billboard.AddComponent<MeshRenderer>();
		skin.Render1.material = SceneKit.Material("Poster");
		skin.Texture1 = new Texture[] { SceneKit.Texture("Poster1"), SceneKit.Texture("Poster2"), SceneKit.Texture("Poster3") };
		skin.Texture2 = new Texture[0];
	}

	/// <summary>
	/// Builds the TerrainData from a 65-sample heightmap and a 64-cell splat map, both computed
	/// from the pit and town positions. It adds four trees, then puts a Terrain and a
	/// TerrainCollider that share that data at TerrainOrigin.
	/// </summary>
	static Terrain BuildTerrain(Texture2D grass, Texture2D sand, Texture2D water, Texture2D rock)
	{
		TerrainData data = new TerrainData { name = "WorldTerrain" };
		data.heightmapResolution = 65;
		// With a height of 100, a stored height of 0.05 is 5 world units, which lifts the ground
		// from the origin's y -5 to y 0.
		data.size = new Vector3(1000f, 100f, 1000f);
		data.alphamapResolution = 64;
		data.splatPrototypes = new SplatPrototype[] { new SplatPrototype { texture = grass }, new SplatPrototype { texture = sand }, new SplatPrototype { texture = water }, new SplatPrototype { texture = rock } };
		// res is read back from data, so the array matches the resolution the TerrainData reports.
		int res = data.heightmapResolution;
		float[,] heights = new float[res, res];
		for (int z = 0; z < res; z++)
			for (int x = 0; x < res; x++)
				heights[z, x] = InPit(TerrainOrigin.x + x * 1000f / (res - 1), TerrainOrigin.z + z * 1000f / (res - 1)) ? 0f : 0.05f;
		data.SetHeights(0, 0, heights);
		int alpha = data.alphamapResolution;
		float[,,] map = new float[alpha, alpha, 4];
		for (int z = 0; z < alpha; z++)
			for (int x = 0; x < alpha; x++)
			{
				// Each cell is 1000/64 = 15.625 wide and is tested at its centre, so cell 0 is at
				// -492.1875 and cell 63 at 492.1875.
				float wx = TerrainOrigin.x + (x + 0.5f) * 1000f / alpha, wz = TerrainOrigin.z + (z + 0.5f) * 1000f / alpha;
				// The tests run in order. A cell within 50 of the lake is water (2), otherwise
				// within 50 of the cave is rock (3), otherwise within 40 of Town1 at (0, 0, 80) is
				// sand (1), and everything else is grass (0).
				int layer = Near(wx, wz, LakeCenter, PitRadius + 10f) ? 2 : Near(wx, wz, CaveCenter, PitRadius + 10f) ? 3 : Near(wx, wz, new Vector3(0f, 0f, 80f), 40f) ? 1 : 0;
				// Exactly one layer per cell gets weight 1 and the rest stay 0, so each cell's
				// weights sum to 1.
				map[z, x, layer] = 1f;
			}
		data.SetAlphamaps(0, 0, map);
		data.treePrototypes = new TreePrototype[] { new TreePrototype { prefab = WorldPrefabs.Tree() } };
		data.treeInstances = new TreeInstance[] { TreeAt(15f, 25f), TreeAt(-20f, 30f), TreeAt(30f, -10f), TreeAt(-25f, -15f) };
		GameObject go = SceneKit.Obj("Terrain", null, TerrainOrigin);
		Terrain terrain = go.AddComponent<Terrain>();
		terrain.terrainData = data;
		go.AddComponent<TerrainCollider>().terrainData = data;
		return terrain;
	}

	/// <summary>
	/// Compares squared distances to avoid a square root; a point exactly on the radius counts as
	/// outside.
	/// </summary>
	static bool Near(float x, float z, Vector3 center, float radius) { return (x - center.x) * (x - center.x) + (z - center.z) * (z - center.z) < radius * radius; }
	static bool InPit(float x, float z) { return Near(x, z, LakeCenter, PitRadius) || Near(x, z, CaveCenter, PitRadius); }

	static TreeInstance TreeAt(float x, float z)
	{
		// For example, x = 15 gives (15 + 500) / 1000 = 0.515. The height 0.05 of the 100-high
		// terrain is 5 units above the origin, which is the ground at world y 0.
		return new TreeInstance { position = new Vector3((x - TerrainOrigin.x) / 1000f, 0.05f, (z - TerrainOrigin.z) / 1000f), widthScale = 1f, heightScale = 1f, prototypeIndex = 0 };
	}

	/// <summary>
	/// Makes one named point object per position, such as "ZombiePoint3" for the third, and wraps
	/// each transform in a SpawnMobPoint.
	/// </summary>
	static SpawnMobPoint[] MobPoints(string name, params Vector3[] at)
	{
		SpawnMobPoint[] points = new SpawnMobPoint[at.Length];
		for (int i = 0; i < at.Length; i++) points[i] = new SpawnMobPoint(SceneKit.Obj(name + (i + 1), null, at[i]).transform);
		return points;
	}

	static Transform Town(string name, Vector3 at, int points)
	{
		Transform town = SceneKit.Obj(name, null, at).transform;
		// Points sit at local x -6, 0, 6 and so on, z 4, 0.5 above the town; Town1's three get x
		// -6, 0 and 6.
		for (int i = 0; i < points; i++) SceneKit.Obj("LootPoint" + (i + 1), town, new Vector3(-6f + 6f * i, 0.5f, 4f));
		return town;
	}

	static SpawnPosition LootTown(Transform town, float distance2D)
	{
		// Every child of the town becomes a SpawnPoint, whatever its name. TownRadius is 50 for
		// every town.
		SpawnPoint[] points = new SpawnPoint[town.childCount];
		for (int i = 0; i < points.Length; i++) points[i] = new SpawnPoint(town.GetChild(i));
		return new SpawnPosition { TownName = town.name, Distance2D = distance2D, TownPosition = town, TownRadius = 50f, TownPoint = points };
	}

	static GameObject[] Items(params string[] names)
	{
		GameObject[] items = new GameObject[names.Length];
		// A name FindPrefab cannot find leaves null in its slot, since FindPrefab returns null
		// then, as Build's "Wood" test relies on.
		for (int i = 0; i < names.Length; i++) items[i] = Host.FindPrefab(names[i]);
		return items;
	}

	/// <summary>A Translator holding the same text for every language.</summary>
	static Translator Say(GameObject parent, string name, string text)
	{
		Translator tr = SceneKit.Obj<Translator>(name, parent.transform);
		// The Text array is sized from this Translator's Langs, so it holds one entry per
		// language.
		tr.Text = new string[tr.Langs.Length];
		for (int i = 0; i < tr.Text.Length; i++) tr.Text[i] = text;
		return tr;
	}

	static MissionBank Mission(GameObject system, string name, MissionType type, string key, int coins)
	{
		// Translate is a new Translator child of System, named after the mission and using the
		// mission name as its text. Keys starts empty and only Go fills it.
		return new MissionBank { Name = name, Key = key, Coins = coins, MissionType = type, Translate = Say(system, name, name), Keys = new ItemKey[0] };
	}

	static MissionBank Kill(GameObject system, string name, string enemy, int count, int coins)
	{
		MissionBank bank = Mission(system, name, MissionType.KillEnemy, enemy, coins);
		// The mission is built as KillEnemy, keyed by the enemy's name; KillMob then sets how many
		// kills it needs.
		bank.KillMob = count;
		return bank;
	}

	static MissionBank Go(GameObject system, string name, Transform target, string achievement, int coins)
	{
		// The mission is keyed by the target's name. MaxDist 30 and the single ItemKey carrying
		// the achievement id are added on top.
		MissionBank bank = Mission(system, name, MissionType.GoNearTo, target.name, coins);
		bank.GoHere = target;
		bank.MaxDist = 30f;
		bank.Keys = new ItemKey[] { new ItemKey(GameType.Free, StoreType.GooglePlay, achievement) };
		return bank;
	}

	static void ZoneAt(string name, Vector3 at, ZoneState state)
	{
		GameObject go = SceneKit.Obj(name, null, at);
		go.AddComponent<PhotonView>();
		Zone zone = go.AddComponent<Zone>();
		zone.MyPos = go.transform;
		// MaxDistance 30 and DMG 5 are the same for every zone; only MyZone differs.
		zone.MaxDistance = 30f;
		zone.DMG = 5f;
		zone.MyZone = state;
	}

	static void City(string name, Vector3 at, params string[] pieces)
	{
		CityLoader city = SceneKit.Obj<CityLoader>(name, null, at);
		city.prefab = pieces;
		// SpawnPoint holds one transform per piece name, at the same index as in prefab.
		city.SpawnPoint = new Transform[pieces.Length];
		for (int i = 0; i < pieces.Length; i++)
		{
			WorldPrefabs.CityPiece(pieces[i]);
			// Point i sits at local x -15 + 30i, so the two City1 pieces land at -15 and +15
			// beside the city object.
			city.SpawnPoint[i] = SceneKit.Obj(pieces[i] + "Point", city.transform, new Vector3(-15f + 30f * i, 0f, 0f)).transform;
		}
	}

	/// <summary>A terrain slice enabled near its center (SliceControl), and the 16 x 16 slice models whose UVs
	/// MeshCreator maps onto one texture.</summary>
	static void BuildSlices(Terrain main)
	{
		// The slice spans x and z 200 to 300 (size 100), with its base at y -5 like the main
		// terrain.
		GameObject slice = SceneKit.Obj("TerrainSlice", null, new Vector3(200f, -5f, 200f));
		slice.AddComponent<Terrain>().terrainData = new TerrainData { name = "SliceTerrain", size = new Vector3(100f, 100f, 100f) };
		// Local (50, 5, 50) puts the control at the slice's centre, world (250, 0, 250), the same
		// spot as the Factory town.
		SliceControl control = SceneKit.Obj<SliceControl>("SliceControl", slice.transform, new Vector3(50f, 5f, 50f));
		control.MaxDistance = 15f;
		control.CenterPosition = control.transform;
		control.HeliTerrain = main;
		GameObject models = SceneKit.Obj("SliceModels");
		// One quad, a unit square in x and z with matching UVs, is shared by all the slice models.
		Mesh quad = new Mesh { name = "SliceQuad" };
		quad.vertices = new Vector3[] { new Vector3(0f, 0f, 0f), new Vector3(1f, 0f, 0f), new Vector3(0f, 0f, 1f), new Vector3(1f, 0f, 1f) };
		quad.uv = new Vector2[] { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f) };
		// x and y both run 1 to 16, making 256 models named "Terrain_Full_Slice_<y>_<x> Model",
		// each with a "Mesh" child.
		for (int x = 1; x < 17; x++)
			for (int y = 1; y < 17; y++)
			{
				GameObject model = SceneKit.Obj("Terrain_Full_Slice_" + y + "_" + x + " Model", models.transform);
				SceneKit.Obj("Mesh", model.transform).AddComponent<MeshFilter>().sharedMesh = quad;
			}
		MeshCreator creator = SceneKit.Obj<MeshCreator>("MeshCreator");
		creator.mat = SceneKit.Material("TerrainFull");
	}
}
