/*
 * Builds the player prefab and the prefabs it points to, then returns the player. Build makes the
 * shared hit effect first because the bullet, grenade and weapons reuse it, and links player and
 * ragdoll both ways after both exist. MakePlayer adds every component to the player's root,
 * creates the child objects (head points, two cameras, the model, first- and third-person weapon
 * packs, canvas panels), and then fills each component's references section by section. WeaponKit
 * holds the references every weapon needs, so Slot, Melee, Firearm and Flamer can build a weapon
 * each from a few arguments. The remaining static helpers build cells, recipes, zones, controls,
 * buttons and the projectile and ragdoll prefabs.
 */
using System.Collections.Generic;
using DigitalOpus.MB.Core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// The player prefab ("Player", the name Starter, ReSpawner and NetworkManager's PhotonNetwork.Instantiate use):
/// the moving body (tagged "Player", layer 8) with its controls, inventory, health, views, weapons and HUD,
/// wired as the game's inspector would hold them. Also builds the prefabs it refers to: the ragdoll, the bullet,
/// the grenade, hit effects and the placed wall ("WoodWall", which the world's SpawnThe list must hold).
/// </summary>
public static class PlayerPrefab
{
	/// <summary>
	/// The root and model of the player are on this layer. Both World and the bullet's Layers mask
	/// clear its bit.
	/// </summary>
	public const int PlayerLayer = 8;
	/// <summary>
	/// World clears this layer's bit along with the player layer's.
	/// </summary>
	public const int FirstPersonLayer = 24;
	/// <summary>Everything but the player's own body (layers 8 and 24) and the UI (5).</summary>
	public static LayerMask World { get { return ~((1 << PlayerLayer) | (1 << FirstPersonLayer) | (1 << 5)); } }

	public static GameObject Build()
	{
		// One hit effect prefab serves for bullet impacts, the grenade's explosion, melee blood,
		// wood and rock.
		GameObject effect = Host.MakePrefab("HitEffect", go => { go.AddComponent<PhotonView>(); go.AddComponent<DestroyTime>(); });
		GameObject bullet = Host.MakePrefab("Bullet", go => MakeBullet(go, effect));
		GameObject grenade = Host.MakePrefab("GrenadeThrown", go => MakeGrenade(go, effect));
		// The wall's 3 by 2 by 0.3 box matches the size of the building preview's Try trigger.
		GameObject wall = Host.MakePrefab("WoodWall", go => { go.AddComponent<BoxCollider>().size = new Vector3(3, 2, 0.3f); go.AddComponent<PhotonView>(); });
		// The player is built before the ragdoll because MakeRagdoll stores it in ReSpawner.
		GameObject player = Host.MakePrefab("Player", go => MakePlayer(go, effect, bullet, grenade, wall));
		GameObject ragdoll = Host.MakePrefab("Ragdoll", go => MakeRagdoll(go, player));
		// The ragdoll is stored on the player only here, after both prefabs exist, since each
		// refers to the other.
		player.GetComponent<MainHealth>().Ragdolled = ragdoll;
		return player;
	}

	static void MakePlayer(GameObject go, GameObject effect, GameObject bullet, GameObject grenade, GameObject wall)
	{
		Transform root = go.transform;
		go.tag = "Player";
		go.layer = PlayerLayer;
		PhotonView view = go.AddComponent<PhotonView>();
		Rigidbody rg = go.AddComponent<Rigidbody>();
		rg.mass = 70;
		CapsuleCollider capsule = go.AddComponent<CapsuleCollider>();
		// With height 2 centred 1 m up, the capsule spans y = 0 to 2 from the player's origin.
		capsule.center = new Vector3(0, 1, 0); capsule.height = 2; capsule.radius = 0.4f;

		ToPlayer toPlayer = go.AddComponent<ToPlayer>();
		// The controller reads the keys Mobile's on-screen buttons sent before Mobile clears them at the end of its LateUpdate.
		Controller controller = go.AddComponent<Controller>();
		Mobile mobile = go.AddComponent<Mobile>();
		Inventory inv = go.AddComponent<Inventory>();
		MainHealth health = go.AddComponent<MainHealth>();
		Switcher switcher = go.AddComponent<Switcher>();
		Weapons weapons = go.AddComponent<Weapons>();
		ItemGet itemGet = go.AddComponent<ItemGet>();
		Building building = go.AddComponent<Building>();
		ClothSync clothSync = go.AddComponent<ClothSync>();
		SyncModel syncModel = go.AddComponent<SyncModel>();
		SyncPos syncPos = go.AddComponent<SyncPos>();
		MouseLock turn = go.AddComponent<MouseLock>();
		AdvFootstepSystem steps = go.AddComponent<AdvFootstepSystem>();
		WaterCheck water = go.AddComponent<WaterCheck>();
		Flashlight flashlight = go.AddComponent<Flashlight>();
		CraftBook book = go.AddComponent<CraftBook>();
		MissionControl missions = go.AddComponent<MissionControl>();
		// This Animation component is the weapons' UpDown, and its Up and Down clips are added in
		// the weapons section.
		Animation upDown = go.AddComponent<Animation>();
		SimpleAimingSystem aiming = go.AddComponent<SimpleAimingSystem>();

		// ---- body parts: head ray, views, model ----
		Transform head = SceneKit.Obj("HeadPosition", root, new Vector3(0, 1.9f, 0)).transform;
		GameObject all = SceneKit.Obj("All", root, new Vector3(0, 1.7f, 0));
		Transform crouch = SceneKit.Obj("CrouchCamPosition", root, new Vector3(0, 1.1f, 0)).transform;
		GameObject firstCamGo = SceneKit.Obj("FirstCamera", all.transform);
		// Both cameras carry the MainCamera tag. The Switcher holds both and starts on the
		// first-person one (CurCam and See First).
		firstCamGo.tag = "MainCamera";
		Camera firstCamera = firstCamGo.AddComponent<Camera>();
		// The MouseY look sits on the first-person camera. The MouseX turn is on the root,
		// together with the Rigidbody.
		MouseLock look = firstCamGo.AddComponent<MouseLock>();
		GameObject firstPack = SceneKit.Obj("FirstPack", firstCamGo.transform, new Vector3(0, -0.2f, 0.3f));
		Transform weaponTarget = SceneKit.Obj("WeaponTarget", firstPack.transform).transform;
		Transform pivot = SceneKit.Obj("OrbitTarget", root, new Vector3(0, 1.7f, 0)).transform;
		// The third-person camera starts 2.5 m up and 5 m behind, and orbits the pivot at 1.7 m.
		GameObject thirdCamGo = SceneKit.Obj("ThirdCamera", root, new Vector3(0, 2.5f, -5f));
		thirdCamGo.tag = "MainCamera";
		Camera thirdCamera = thirdCamGo.AddComponent<Camera>();
		MouseOrbit orbit = thirdCamGo.AddComponent<MouseOrbit>();
		thirdCamGo.AddComponent<PhotonView>();
		GameObject model = SceneKit.Obj("Model", root);
		// The model is also on the player layer, so World and the bullet mask leave it out too.
		model.layer = PlayerLayer;
		// The animator sits on the player's own object, so the jump clip's event (DoJump) reaches its Controller.
		Animator anim = go.AddComponent<Animator>();
		// The DoJump event fires at 0.2 of the Jump clip.
		Host.AddAnimatorEvent(anim, "Jump", "DoJump", 0.2f);
		GameObject renders = SceneKit.Obj("Renders", model.transform);
		SkinnedMeshRenderer body = renders.AddComponent<SkinnedMeshRenderer>();
		// The body renderer gets an empty mesh named Body. The sync component lists it in
		// HereLayers.
		body.sharedMesh = new Mesh { name = "Body" };
		GameObject clothes = SceneKit.Obj("Clothes", model.transform);
		// Clothes are built under the Clothes child, while hair and face go under the model
		// itself. The customs list holds hair first, then face.
		ClothBase[] clothBase = Catalogue.Clothes(clothes.transform);
		List<PlayerCustom> customs = new List<PlayerCustom>(Catalogue.Hair(model.transform));
		customs.AddRange(Catalogue.Face(model.transform));
		// The third-person weapon pack sits 0.3 m right, 1.2 m up and 0.4 m forward. It is also
		// the aiming bone.
		GameObject thirdPack = SceneKit.Obj("ThirdPack", model.transform, new Vector3(0.3f, 1.2f, 0.4f));
		MB3_MeshBaker baker = SceneKit.Obj<MB3_MeshBaker>("Baker", root);
		Transform spawnPos = SceneKit.Obj("ItemSpawnPos", root, new Vector3(0, 1, 1)).transform;
		// DownCast is placed 3 m up and 3 m ahead, and is used as the building's DownCast point.
		Transform downCast = SceneKit.Obj("DownCast", root, new Vector3(0, 3, 3)).transform;
		Light firstLight = SceneKit.Obj<Light>("FirstLight", firstCamGo.transform);
		Light thirdLight = SceneKit.Obj<Light>("ThirdLight", thirdCamGo.transform);
		// The name tag floats at 2.3 m, above the capsule's 2 m top.
		GameObject nameTag = SceneKit.Obj("NameTag", root, new Vector3(0, 2.3f, 0));
		TextMesh nameText = nameTag.AddComponent<TextMesh>();
		NameToCam nameToCam = nameTag.AddComponent<NameToCam>();
		nameToCam.View = view; nameToCam.TxtMesh = nameTag.AddComponent<MeshRenderer>(); nameToCam.Text = nameText;
		GameObject offlineOnly = SceneKit.Obj("OnlineOnly", root);
		offlineOnly.AddComponent<HideNetwork>().NetworkState = false;
		// OwnerOnly's HideOther is given the player's PhotonView.
		SceneKit.Obj<HideOther>("OwnerOnly", root).View = view;
		SceneKit.Obj<SyncHead>("HeadFollow", root).SyncTo = head;
		SceneKit.Obj<SyncCam>("SpineToCam", model.transform).Cam = firstCamGo.transform;
		SoundByStep soundByStep = SceneKit.Obj<SoundByStep>("Footsteps", root);
		soundByStep.PlayHere = soundByStep.gameObject.AddComponent<AudioSource>();
		soundByStep.FootSteper = steps;
		soundByStep.DefaultClip = SceneKit.Clip("StepDefault");
		// Only the Grass texture has its own footstep clip; every other surface falls back to
		// DefaultClip.
		soundByStep.SoundStep = new[] { new SoundStep { Name = "Grass", Textures = new[] { SceneKit.Texture("Grass") }, Audio = new[] { SceneKit.Clip("StepGrass") } } };

		toPlayer.inv = inv; toPlayer.Player = go; toPlayer.Weapons = weapons; toPlayer.View = view; toPlayer.Text = nameText;

		// ---- UI ----
		GameObject canvas = SceneKit.Obj("Canvas", root);
		Transform ui = canvas.transform;
		// These are the screen panels. Inventory switches between OGame, OMenu, OShop, OSlots and
		// OInventory, and IInventory and ICraftItem are children of OInventory.
		GameObject oGame = SceneKit.Obj("OGame", ui), oMenu = SceneKit.Obj("OMenu", ui), oShop = SceneKit.Obj("OShop", ui);
		GameObject oSlots = SceneKit.Obj("OSlots", ui), oInventory = SceneKit.Obj("OInventory", ui), loadingAll = SceneKit.Obj("LoadingAll", ui);
		GameObject other = SceneKit.Obj("Other", ui);
		GameObject iInventory = SceneKit.Obj("IInventory", oInventory.transform), iCraft = SceneKit.Obj("ICraftItem", oInventory.transform);
		Image crosshair = SceneKit.UiImage("Crosshair", oGame.transform);

		// mobile
		mobile.inv = inv; mobile.Cam = firstCamGo.transform; mobile.Mask = World; mobile.rg = rg; mobile.Model = go;
		mobile.ClothS = clothSync; mobile.switcher = switcher; mobile.Crosshair = crosshair;
		mobile.Info = SceneKit.UiText("Info", oGame.transform);
		mobile.ECar = SceneKit.Obj("ECar", oGame.transform); mobile.EHelicopter = SceneKit.Obj("EHelicopter", oGame.transform);
		// There are three control sets: desktop, the phone's touch controls, and the phone's
		// vehicle controls (InputType ForStandart).
		mobile.MainInterfaces = new[] {
			new MainInterface { Platform = RunOn.Desktop, InputType = InputType.Normal, Main = SceneKit.Obj("DesktopControls", oGame.transform) },
			new MainInterface { Platform = RunOn.Device, InputType = InputType.Normal, Main = MakeTouchControls(mobile, oGame.transform) },
			new MainInterface { Platform = RunOn.Device, InputType = InputType.ForStandart, Main = MakeVehicleControls(mobile, oGame.transform) },
		};
		// The second axis pair reads the arrow keys. The vehicle controls' on-screen buttons send
		// the same four arrow keys.
		mobile.Axises = new[] {
			new Axis { AxisName = "Horizontal", Positive = KeyCode.D, Negative = KeyCode.A },
			new Axis { AxisName = "Vertical", Positive = KeyCode.W, Negative = KeyCode.S },
			new Axis { AxisName = "Vertical2", Positive = KeyCode.UpArrow, Negative = KeyCode.DownArrow },
			new Axis { AxisName = "Horizontal2", Positive = KeyCode.RightArrow, Negative = KeyCode.LeftArrow },
		};
		mobile.Buttons = new[] { new ShowButton { Name = "BuildButton", Show = SceneKit.Obj("BuildButton", oGame.transform) } };
		mobile.Speed = 1;

		// controller
		controller.Mouse = orbit; controller.mobile = mobile; controller.__animator = anim; controller.hp = health;
		controller.All = model; controller.Layer = World; controller.rg = rg; controller.headPosition = head;

		// views
		firstCamera.farClipPlane = 1000; thirdCamera.farClipPlane = 1000;
		switcher.ThirdPack = thirdPack; switcher.FirstPack = firstPack; switcher.Firstpack = firstPack.transform;
		switcher.ThirdCam = thirdCamGo.transform; switcher.FirstCam = firstCamGo.transform; switcher.All = all; switcher.mobile = mobile;
		switcher.Normal = SceneKit.Material("Skin"); switcher.Inviseable = SceneKit.Material("Invisible");
		switcher.AllRenders = renders; switcher.Head = head; switcher.C = controller; switcher.Clothes = clothes;
		switcher.CurCam = firstCamera; switcher.FirstCamera = firstCamera; switcher.ThirdCameraC = thirdCamera; switcher.ThirdCameraG = thirdCamGo;
		switcher.CurCamT = firstCamGo.transform; switcher.FirstCameraT = firstCamGo.transform; switcher.ThirdCameraT = thirdCamGo.transform;
		// CurCam and See start on the first-person camera, matching the first-person camera
		// fields.
		switcher.CrouchCamPosition = crouch; switcher.AllLayer = model; switcher.See = SeePack.First;
		// The two MouseLocks split the look: turn rotates the body on MouseX, and look tilts the
		// camera on MouseY with XLock set.
		turn.axes = MouseLock.RotationAxes.MouseX; turn.rg = rg; turn.mobile = mobile; turn.View = view; turn.myInput = InputType.Normal;
		look.axes = MouseLock.RotationAxes.MouseY; look.mobile = mobile; look.View = view; look.myInput = InputType.Normal; look.XLock = true;
		// The orbit camera also uses World, so it ignores the player's own colliders.
		orbit.target = pivot; orbit.mobile = mobile; orbit.myInput = InputType.Normal; orbit.Layers = World;
		flashlight.Switcher = switcher; flashlight.Mobile = mobile; flashlight.First = firstLight; flashlight.Third = thirdLight;

		// sync
		syncModel.View = view; syncModel.HereLayers = new[] { body }; syncModel.Cloths = clothes; syncModel.rg = rg;
		syncPos.rg = rg;
		steps.GroundLayers = World;
		water.View = view; water.ControlPoint = head; water.HP = health; water.WaterTexture = SceneKit.Texture("Water"); water.FootSteper = steps;

		// clothes
		clothSync.inv = inv; clothSync.ClothBase = clothBase; clothSync.Baker = baker; clothSync.Parrent = firstPack.transform;
		// LastCloth starts empty, both here and on the inventory.
		clothSync.switcher = switcher; clothSync.PlayerCustoms = customs.ToArray(); clothSync.AllCloths = clothes.transform; clothSync.LastCloth = new int[0];

		// health and HUD
		GameObject hud = SceneKit.Obj("HUD", oGame.transform);
		// Health, food, water and O2 all start at 100.
		health.inv = inv; health.Health = 100; health.Food = 100; health.Water = 100; health.O2 = 100; health.View = view;
		health.HealthIMG = SceneKit.UiImage("HealthFill", hud.transform); health.FoodIMG = SceneKit.UiImage("FoodFill", hud.transform);
		health.WaterIMG = SceneKit.UiImage("WaterFill", hud.transform); health.RadiationIMG = SceneKit.UiImage("RadiationFill", hud.transform);
		health.Main = go; health.RagdollPoint = root; health.Cloths = clothSync; health.Switch = switcher;
		health.HitBack = SceneKit.UiImage("HitBack", ui); health.BloodBad = SceneKit.UiImage("BloodBad", hud.transform); health.BoneBad = SceneKit.UiImage("BoneBad", hud.transform);
		health.BloodOut = SceneKit.Obj("BloodOut", root); health.BloodOut.SetActive(false); health.CrouchKey = SceneKit.Obj("CrouchKey", oGame.transform);
		// The fall threshold is FallSpeed 12, and DamagePerSecondFly is 3.
		health.BloodImage = SceneKit.UiImage("BloodScreen", ui); health.Controller = controller; health.FallSpeed = 12; health.DamagePerSecondFly = 3;
		health.Footsteper = steps; health.WaterTexture = water.WaterTexture; health.WaterChecker = water; health.FireObject = SceneKit.Obj("Fire", root);
		health.Antidots = new[] {
			new AntiDot { Zone = ZoneState.Radiation, ShowSprite = SceneKit.Sprite("AntiRad") },
			new AntiDot { Zone = ZoneState.Bio, ShowSprite = SceneKit.Sprite("AntiBio") },
			new AntiDot { Zone = ZoneState.Poison, ShowSprite = SceneKit.Sprite("AntiPoison") },
		};
		// The first antidote, Radiation, starts as the last one used.
		health.LastAntidot = health.Antidots[0];
		go.AddComponent<ReDamage>().health = health;
		GameObject antidot = SceneKit.Obj("Antidot", hud.transform);
		health.AntidotShow = new ReadyAntidot { All = antidot, Show = SceneKit.UiImage("AntidotIcon", antidot.transform), ShowText = SceneKit.UiText("AntidotTime", antidot.transform) };
		// zone warning: icon, alarm and noise on the HUD, damage to this player's health
		ZoneController zones = canvas.AddComponent<ZoneController>();
		zones.hp = health; zones.IMG = SceneKit.UiImage("ZoneIcon", hud.transform); zones.Source = canvas.AddComponent<AudioSource>();
		Noise noise = SceneKit.Obj<Noise>("Noise", hud.transform);
		noise.NoiseImage = noise.gameObject.AddComponent<Image>(); noise.RectNoise = noise.GetComponent<RectTransform>();
		zones.NoiseAndGrain = noise;
		// There are four zone kinds. Each has an icon and a 2 s alarm clip named after it.
		zones.Zones = new[] { ZoneKind("Radiation", ZoneState.Radiation), ZoneKind("Poison", ZoneState.Poison), ZoneKind("Bio", ZoneState.Bio), ZoneKind("Electro", ZoneState.Electro) };

		// inventory
		inv.MissionControl = missions; inv.ItemBase = Catalogue.Items(); inv.ClothBase = clothBase; inv.PlayerCustomBase = customs.ToArray();
		inv.nullItem = new Item { Name = "", ItemType = ItemType.Null, Nulled = true };
		// These loops walk the arrays the Inventory component already holds. Every slot gets its
		// own empty Item instance.
		for (int i = 0; i < inv.Items.Length; i++) inv.Items[i] = new Item { Name = "", ItemType = ItemType.Null, Nulled = true };
		for (int i = 0; i < inv.Cloths.Length; i++) inv.Cloths[i] = new Item { Name = "", ItemType = ItemType.Null, Nulled = true };
		// Cells 0 to 4 go to OSlots, the quick slots that MakeMenuButtons' SelectSlot0 to 4 also
		// select. Cells 5 and above go to the inventory screen. Each cell's button passes its
		// index to SetCurItem.
		for (int i = 0; i < inv.Cells.Length; i++) inv.Cells[i] = MakeCell("Cell" + i, i < 5 ? oSlots.transform : iInventory.transform, ItemType.Default, inv.SetCurItem, i);
		ItemType[] clothSlots = { ItemType.Kaska, ItemType.Shirt, ItemType.Plant, ItemType.Shoe, ItemType.Glass, ItemType.Bronik, ItemType.BackPack, ItemType.Bag };
		// clothSlots has eight entries, so ClothCells must not be longer than eight or
		// clothSlots[i] throws.
		for (int i = 0; i < inv.ClothCells.Length; i++) inv.ClothCells[i] = MakeCell("ClothCell" + i, iInventory.transform, clothSlots[i], inv.SetCurCloth, i);
		inv.curMenu = "Game"; inv.curInv = "Inventory"; inv.curCraft = "Craft";
		inv.OShop = oShop; inv.OSlots = oSlots; inv.OMenu = oMenu; inv.OGame = oGame; inv.OInventory = oInventory;
		inv.IInventory = iInventory; inv.ICraftItem = iCraft;
		inv.BCraft = SceneKit.Obj("BCraft", iCraft.transform); inv.BCraftNaw = SceneKit.Obj("BCraftNaw", iCraft.transform);
		inv.DMove = SceneKit.UiButton("DMove", iInventory.transform, inv.StartTransform).gameObject; inv.DStopMove = SceneKit.UiButton("DStopMove", iInventory.transform, inv.StopTransform).gameObject;
		inv.DDelete = SceneKit.UiButton("DDelete", iInventory.transform, inv.DeleteCurItem).gameObject; inv.EatButton = SceneKit.UiButton("EatButton", iInventory.transform, inv.EatItem).gameObject;
		inv.CBook = book; inv.ItemSpawnPos = spawnPos; inv.ClothSync = clothSync; inv.mobile = mobile; inv.health = health; inv.weapons = weapons;
		// The spawner's ObjectsBase lists each catalogue item's SpawnObject in catalogue order, so
		// its indices match ItemBase.
		inv.ObjectBase = Host.MakePrefab("ItemSpawner", s => { s.AddComponent<PhotonView>(); s.AddComponent<SpawnThe>().ObjectsBase = ItemPickups(inv.ItemBase); });
		// This needs a non-empty catalogue, since it reads ItemBase[0].
		inv.StandartObject = inv.ItemBase[0].SpawnObject;
		inv.LoadImg = SceneKit.UiImage("LoadProgress", loadingAll.transform); inv.LoadingAll = loadingAll; inv.Other = other;
		inv.LoadingImage = SceneKit.UiImage("LoadingImage", loadingAll.transform);
		inv.LoadingAsync = SceneKit.UiImage("LoadingAsync", ui); inv.LoadingAsyncRect = inv.LoadingAsync.gameObject.AddComponent<RectTransform>();
		inv.SaveIcon = SceneKit.UiImage("SaveIcon", ui); inv.RotationLock = turn; inv.CameraLock = orbit; inv.FootSteper = steps;
		Slider fuel = SceneKit.Obj<Slider>("Fuel", oGame.transform);
		fuel.maxValue = 100; inv.Fuel = fuel;
		// The starting customisation names are Hair1 and Face1.
		inv.PlayerCustoms = new[] { "Hair1", "Face1" };
		inv.LastCloth = new int[0];
		MakeMenuButtons(inv, oMenu.transform, oGame.transform);
		// the shop ShopButton opens, selling into this inventory; the player list PlayersButton opens
		Shop shop = MenuScene.MakeShop(oShop.transform, null, inv.ItemBase);
		shop.InGame = true; shop.Inv = inv;
		// CloseShop makes the same GoShop call as the menu's ShopButton.
		SceneKit.UiButton("CloseShop", oShop.transform, inv.GoShop);
		PlayerLister lister = SceneKit.Obj<PlayerLister>("PlayerList", ui);
		lister.inv = inv; lister.All = SceneKit.Obj("Panel", lister.transform);
		RectTransform listRows = SceneKit.Obj<RectTransform>("Rows", lister.All.transform);
		GameObject playerRow = Host.MakePrefab("PlayerRow", r => r.AddComponent<RectTransform>());
		// ChildRect and ChildHere both point to the same Rows transform.
		lister.ReadyPlayerTable = new ReadyServerPlayer { All = playerRow, ChildRect = listRows, ChildHere = listRows, Name = SceneKit.UiText("Name", playerRow.transform) };

		// craft book: two pages of recipes
		book.inv = inv;
		// Each recipe names a result, its CraftLength and up to two ingredients. For example,
		// Spear takes 3 with 2 Wood and 1 Stone, and Bandage's second ingredient is left empty
		// with count 0.
		book.Pages = new[] {
			new CraftPage { CraftItems = new[] { Recipe(inv, "Spear", 3, "Wood", 2, "Stone", 1), Recipe(inv, "PickAxe", 5, "Wood", 3, "Stone", 5), Recipe(inv, "Bandage", 1, "Meat", 1, "", 0) } },
			new CraftPage { CraftItems = new[] { Recipe(inv, "Wall", 4, "Wood", 10, "", 0) } },
		};
		// The first recipe, Spear, starts selected.
		book.curItem = book.Pages[0].CraftItems[0];
		// The page tabs and recipe rows stay on the inventory screen: a row opens the recipe (ICraftItem).
		for (int i = 0; i < book.Pages.Length; i++) SceneKit.UiButton("Page" + i, oInventory.transform, book.SetPage, i);
		SceneKit.UiButton("ScrollUp", oInventory.transform, book.Minus);
		SceneKit.UiButton("ScrollDown", oInventory.transform, book.Plus);
		// The number of recipe rows comes from the CraftBook's own PageType array, and each row
		// passes its index to SetItem.
		for (int i = 0; i < book.PageType.Length; i++) {
			GameObject row = SceneKit.UiButton("Recipe" + i, oInventory.transform, book.SetItem, i).gameObject;
			book.PageType[i] = new PageType { All = row, Name = SceneKit.UiText("Name", row.transform), Icon = SceneKit.UiImage("Icon", row.transform) };
		}
		// The ingredient cells likewise take their count from the book's Cell array.
		for (int i = 0; i < book.Cell.Length; i++) {
			GameObject cell = SceneKit.Obj("Need" + i, iCraft.transform);
			book.Cell[i] = new CraftItemCell { All = cell, Icon = SceneKit.UiImage("Icon", cell.transform), Name = SceneKit.UiText("Name", cell.transform), HowMuch = SceneKit.UiText("HowMuch", cell.transform) };
		}
		book.ICraft = new CraftInfo { Icon = SceneKit.UiImage("CraftingIcon", iCraft.transform), Name = SceneKit.UiText("CraftingName", iCraft.transform), State = SceneKit.UiImage("CraftingState", iCraft.transform) };
		InputField howMuch = SceneKit.Obj<InputField>("HowMuch", iCraft.transform);
		// The amount field starts at 1, and every edit goes to SetHowMuch.
		howMuch.text = "1";
		howMuch.onValueChanged.AddListener(book.SetHowMuch);
		SceneKit.UiButton("PlusHowMuch", iCraft.transform, book.PlusHowMuch);
		SceneKit.UiButton("MinusHowMuch", iCraft.transform, book.MinusHowMuch);
		book.SInfo = new SetCraftInfo { Icon = SceneKit.UiImage("SelIcon", iCraft.transform), Name = SceneKit.UiText("SelName", iCraft.transform), CraftButton = SceneKit.UiImage("CraftButton", iCraft.transform), HowMuch = howMuch };
		// The craft button is an Image, so a Button is added to it to reach TryCraft.
		book.SInfo.CraftButton.gameObject.AddComponent<Button>().onClick.AddListener(book.TryCraft);

		// missions
		GameObject missionPanel = SceneKit.Obj("Missions", oGame.transform);
		missions.mobile = mobile; missions.All = missionPanel; missions.Player = root;
		SceneKit.UiButton("MissionsButton", oGame.transform, missions.Set);
		// The mission panel has three fixed rows, each with a name, coins and an ended mark.
		missions.MissionCells = new MissionCell[3];
		for (int i = 0; i < 3; i++)
			missions.MissionCells[i] = new MissionCell { Name = SceneKit.UiText("Mission" + i, missionPanel.transform), Coins = SceneKit.UiText("Coins" + i, missionPanel.transform), Ended = SceneKit.UiImage("Ended" + i, missionPanel.transform) };

		// item pick-up and building
		itemGet.inv = inv; itemGet.Switch = switcher; itemGet.mobile = mobile; itemGet.Mask = World;
		building.DownCast = downCast; building.CBook = book; building.mobile = mobile; building.Mask = World; building.inv = inv;
		GameObject preview = SceneKit.Obj("WallPreview", root);
		Transform previewPos = SceneKit.Obj("Position", preview.transform).transform;
		GameObject tryBox = SceneKit.Obj("Try", previewPos);
		tryBox.layer = PlayerLayer;
		BoxCollider tryCollider = tryBox.AddComponent<BoxCollider>();
		// The Try box matches the wall's 3 by 2 by 0.3 size and is raised 1.1 m.
		tryCollider.isTrigger = true; tryCollider.size = new Vector3(3, 2, 0.3f); tryCollider.center = new Vector3(0, 1.1f, 0);
		// The box is on the player layer, and its kinematic Rigidbody lets the trigger report
		// contacts with colliders that have no Rigidbody.
		tryBox.AddComponent<Rigidbody>().isKinematic = true;
		building.Buildings = new[] { new BuildType { Name = "Wall", SpawnObject = wall, AllHere = preview, Red = SceneKit.Obj("Red", previewPos), Green = SceneKit.Obj("Green", previewPos),
			SpawnPos = previewPos, PositionObject = previewPos, TryCollision = tryBox.AddComponent<CollisionTry>() } };

		// weapons
		weapons.anim = anim; weapons.inv = inv; weapons.Aiming = aiming; weapons.target = weaponTarget; weapons.mobile = mobile; weapons.UpDown = upDown; weapons.View = view;
		// The aiming bone is the third-person pack, aimed at the orbit pivot.
		aiming.Bone = thirdPack.transform; aiming.Target = pivot;
		upDown.AddClip(Host.MakeAnimationClip("Up", 0.3f), "Up"); upDown.AddClip(Host.MakeAnimationClip("Down", 0.3f), "Down");
		weapons.animPack = new AnimPack {
			DownAxe = Host.MakeAnimationClip("DownAxe", 0.3f), UpAxe = Host.MakeAnimationClip("UpAxe", 0.3f), DownWeapon = Host.MakeAnimationClip("DownWeapon", 0.4f),
			UpWeapon = Host.MakeAnimationClip("UpWeapon", 0.4f), DownPistol = Host.MakeAnimationClip("DownPistol", 0.3f), UpPistol = Host.MakeAnimationClip("UpPistol", 0.3f) };
		weapons.HitedImage = SceneKit.UiImage("HitMarker", oGame.transform);
		weapons.AmmoInfoAll = SceneKit.Obj("Ammo", oGame.transform); weapons.AmmoInfo = SceneKit.UiText("AmmoInfo", weapons.AmmoInfoAll.transform);
		AudioSource source = go.AddComponent<AudioSource>();
		// The first-person weapons are animated by their own animator on FirstPack, separate from
		// the root animator.
		Animator firstAnim = firstPack.AddComponent<Animator>();
		// Every weapon built through the kit shares these references, including a single
		// AudioSource on the root.
		WeaponKit kit = new WeaponKit { go = go, inv = inv, weapons = weapons, mobile = mobile, switcher = switcher, anim = anim, firstAnim = firstAnim, source = source,
			thirdPack = thirdPack.transform, firstPack = firstPack.transform, effect = effect, orbit = orbit, firstCam = firstCamGo.transform, thirdCam = thirdCamGo.transform };
		List<WeaponInList> list = new List<WeaponInList>();
		List<InputInterface> interfaces = new List<InputInterface>();
		// Hands have no ammo, no reload and no ammo display.
		list.Add(kit.Slot("Hands", WeaponType.Hands, "", false, 0, false));
		// Only the Axe is marked NeedWood. Melee damage ranges from 20 for the PickAxe to 35 for
		// the Sword.
		list.Add(kit.Melee("Axe", WeaponType.Axe, 25, true));
		list.Add(kit.Melee("PickAxe", WeaponType.PickAxe, 20, false));
		list.Add(kit.Melee("Sword", WeaponType.Sword, 35, false));
		WeaponInList spear = kit.Melee("Spear", WeaponType.Spear, 30, false);
		list.Add(spear);
		// The pistol is semi-automatic with 12 rounds, and the rifle is automatic with 30. Both
		// fire the Bullet prefab and start loaded.
		list.Add(kit.Firearm("Pistol", WeaponType.Pistol, "PistolAmmo", 12, FireType.Semi, AddForceMode.Bullet, bullet, true));
		list.Add(kit.Firearm("Rifle", WeaponType.Weapon, "RifleAmmo", 30, FireType.Auto, AddForceMode.Bullet, bullet, true));
		// The grenade uses the grenade prefab and force mode, and has no reload, so it starts with
		// 0 loaded.
		list.Add(kit.Firearm("Grenade", WeaponType.Grenade, "Grenade", 1, FireType.Semi, AddForceMode.Grenade, grenade, false));
		list.Add(kit.Flamer("Flamethrower", "Napalm", 100));
		weapons.weapons = list.ToArray();
		// Each weapon type gets a device button set named after it. Hands get none.
		foreach (WeaponType type in new[] { WeaponType.Axe, WeaponType.PickAxe, WeaponType.Sword, WeaponType.Spear, WeaponType.Grenade, WeaponType.Weapon, WeaponType.Pistol })
			interfaces.Add(new InputInterface { Name = type + "Buttons", Main = SceneKit.Obj(type + "Buttons", oGame.transform), Platform = RunOn.Device, ForWeaponType = type });
		// The flamethrower shares WeaponType.Weapon with the rifle, so its button set also carries
		// WeaponName with NeedName set.
		interfaces.Add(new InputInterface { Name = "FlamethrowerButtons", WeaponName = "Flamethrower", NeedName = true, Main = SceneKit.Obj("FlamethrowerButtons", oGame.transform), Platform = RunOn.Device, ForWeaponType = WeaponType.Weapon });
		weapons.Interfaces = interfaces.ToArray();

		// spear heads ride on the spear
		SpearHeadSync heads = spear.AllThird.AddComponent<SpearHeadSync>();
		// Slot added a PhotonView to every third-person object, and the heads use the spear's one.
		heads.View = spear.AllThird.GetComponent<PhotonView>();
		heads.Items = new[] { new Item { Name = "", Nulled = true }, new Item { Name = "", Nulled = true } };
		heads.HeadOnSpear = new[] {
			new HeadOnSpear { ItemName = "SkullHead", id = 0, FirstObj = SceneKit.Obj("HeadFirst0", spear.AllFirst.transform), ThirdObj = SceneKit.Obj("HeadThird0", spear.AllThird.transform) },
			new HeadOnSpear { ItemName = "SkullHead", id = 1, FirstObj = SceneKit.Obj("HeadFirst1", spear.AllFirst.transform), ThirdObj = SceneKit.Obj("HeadThird1", spear.AllThird.transform) },
		};
		// The inventory and item pick-up share the same spear-head component.
		inv.SpearHeadSyncer = heads; itemGet.HeadSyncer = heads;
	}

	/// <summary>
	/// WeaponKit bundles the player's shared references so each weapon builder takes only its own
	/// settings.
	/// </summary>
	class WeaponKit
	{
		public GameObject go, effect;
		public Inventory inv; public Weapons weapons; public Mobile mobile; public Switcher switcher; public MouseOrbit orbit;
		public Animator anim, firstAnim; public AudioSource source; public Transform thirdPack, firstPack, firstCam, thirdCam;

		/// <summary>
		/// Slot makes a weapon's third-person object under thirdPack (with a PhotonView) and its
		/// first-person object under firstPack. Both start inactive.
		/// </summary>
		public WeaponInList Slot(string name, WeaponType type, string ammo, bool reload, int max, bool showAmmo)
		{
			GameObject third = SceneKit.Obj(name, thirdPack);
			third.AddComponent<PhotonView>();
			GameObject first = SceneKit.Obj(name + "First", firstPack);
			third.SetActive(false); first.SetActive(false);
			return new WeaponInList { Name = name, AllThird = third, AllFirst = first, Type = type, AmmoName = ammo, NeedReloading = reload, MaxAmmo = max, NeedAmmoShow = showAmmo };
		}

		/// <summary>
		/// Every melee weapon uses the Axe component, with World as its mask and the shared effect
		/// for blood, wood and rock hits.
		/// </summary>
		public WeaponInList Melee(string name, WeaponType type, float damage, bool wood)
		{
			WeaponInList w = Slot(name, type, "", false, 0, false);
			Axe axe = w.AllThird.AddComponent<Axe>();
			axe.anim = anim; axe.firstAnim = firstAnim; axe.mobile = mobile; axe.fire = Host.MakeAnimationClip(name + "Swing", 0.8f); axe.Type = type;
			axe.mask = World; axe.Damage = damage; axe.AttackClips = new[] { SceneKit.Clip(name + "Attack") }; axe.Source = source; axe.inv = inv;
			axe.NeedWood = wood; axe.weapons = weapons; axe.switcher = switcher; axe.FirstCam = firstCam; axe.ThirdCam = thirdCam; axe.Mouse = orbit;
			axe.Blood = new[] { effect }; axe.Tree = source; axe.TreeHitClips = new[] { SceneKit.Clip("TreeHit") }; axe.Wood = effect; axe.Rock = effect;
			return w;
		}

		/// <summary>
		/// readyAmmo starts at max only for weapons that reload, so for example the pistol starts
		/// with 12 and the grenade with 0.
		/// </summary>
		public WeaponInList Firearm(string name, WeaponType type, string ammo, int max, FireType fire, AddForceMode force, GameObject bullet, bool reload)
		{
			WeaponInList w = Slot(name, type, ammo, reload, max, true);
			Gun gun = w.AllThird.AddComponent<Gun>();
			gun.Animator = anim; gun.firstAnimator = firstAnim; gun.Weapons = weapons;
			gun.Anim = new Animations { Fire = Host.MakeAnimationClip(name + "Fire", 0.2f), Reload = Host.MakeAnimationClip(name + "Reload", 1.5f) };
			gun.Name = name; gun.AmmoName = ammo;
			gun.Muzzle = SceneKit.Obj("Muzzle", w.AllThird.transform); gun.FirstMuzzle = SceneKit.Obj("Muzzle", w.AllFirst.transform);
			gun.FirePoint = SceneKit.Obj("FirePoint", w.AllThird.transform, new Vector3(0, 0, 0.5f)).transform;
			gun.FirstFirePoint = SceneKit.Obj("FirePoint", w.AllFirst.transform, new Vector3(0, 0, 0.5f)).transform;
			gun.Bullet = bullet; gun.Clips = new[] { SceneKit.Clip(name + "Shot", 0.3f) }; gun.ReloadClip = SceneKit.Clip(name + "ReloadSound", 1f); gun.Empty = SceneKit.Clip("Empty", 0.2f);
			gun.Source = source; gun.readyAmmo = reload ? max : 0; gun.inv = inv; gun.Mobile = mobile; gun.Switch = switcher; gun.FType = fire; gun.ForceMode = force;
			gun.Recoil = w.AllThird.AddComponent<RootMotion.FinalIK.Recoil>();
			// Only grenade-mode weapons get a BulletForce of 10; the others keep the component's
			// own value.
			if (force == AddForceMode.Grenade) gun.BulletForce = 10;
			return w;
		}

		/// <summary>
		/// The flamethrower starts with AmmoIn equal to max (100 Napalm). Its fire points and
		/// damage boxes reach 2 m ahead, and it deals DMG 40 with DMGPerUse 0.2.
		/// </summary>
		public WeaponInList Flamer(string name, string ammo, int max)
		{
			WeaponInList w = Slot(name, WeaponType.Weapon, ammo, true, max, true);
			Flamethrower f = w.AllThird.AddComponent<Flamethrower>();
			f.Name = name; f.AmmoName = ammo; f.Switcher = switcher; f.Mobile = mobile; f.inv = inv; f.Weapons = weapons;
			f.FirstPerson = firstAnim; f.ThirdPerson = anim; f.Source = source; f.Fire = SceneKit.Clip("FlameFire", 1f); f.Reload = SceneKit.Clip("FlameReload", 1.5f);
			f.FireSystemFirst = SceneKit.Obj<ParticleSystem>("Flame", w.AllFirst.transform); f.FireSystemThird = SceneKit.Obj<ParticleSystem>("Flame", w.AllThird.transform);
			f.AmmoIn = max; f.View = w.AllThird.GetComponent<PhotonView>();
			f.FirePointFirst = SceneKit.Obj("FirePoint", w.AllFirst.transform, new Vector3(0, 0, 2f)).transform;
			f.FirePointThird = SceneKit.Obj("FirePoint", w.AllThird.transform, new Vector3(0, 0, 2f)).transform;
			f.FirstBox = new Vector3(0.5f, 0.5f, 2f); f.ThirdBox = new Vector3(0.5f, 0.5f, 2f);
			f.Layers = World; f.DMG = 40; f.DMGPerUse = 0.2f; f.ReloadClip = Host.MakeAnimationClip("FlameReload", 1.5f);
			return w;
		}
	}

	static ZoneType ZoneKind(string name, ZoneState state)
	{
		// The zone name also names its icon sprite and its 2 s alarm clip, so "Radiation" gives
		// RadiationIcon and RadiationAlarm.
		return new ZoneType { Name = name, State = state, Icon = SceneKit.Sprite(name + "Icon"), Clip = SceneKit.Clip(name + "Alarm", 2f) };
	}

	static Cell MakeCell(string name, Transform parent, ItemType type, UnityAction<int> select, int id)
	{
		// The cell's button passes id to select, so clicking Cell3 calls select(3). Its empty
		// sprite is named after the cell, as in Cell3Empty.
		GameObject cell = SceneKit.UiButton(name, parent, select, id).gameObject;
		return new Cell { Image = SceneKit.UiImage("Image", cell.transform), HowMuch = SceneKit.UiText("HowMuch", cell.transform),
			Health = SceneKit.UiImage("Health", cell.transform), Health2 = SceneKit.UiImage("Health2", cell.transform), Set = SceneKit.UiImage("Set", cell.transform),
			Type = type, StandartSprite = SceneKit.Sprite(name + "Empty") };
	}

	static CraftItem Recipe(Inventory inv, string result, float seconds, string need1, int count1, string need2, int count2)
	{
		// The result is looked up by name in the inventory's catalogue.
		CraftItem item = new CraftItem { Name = result, craftItem = (Item)FindBase(inv, result), CraftLength = seconds };
		// There are always six ingredient slots: unused names are empty and their counts 0.
		// HaveForCraft starts at six zeros.
		item.NeedForCraft = new[] { need1, need2, "", "", "", "" };
		item.HowNeedForCraft = new[] { count1, count2, 0, 0, 0, 0 };
		item.HaveForCraft = new int[6];
		return item;
	}

	static ItemBase FindBase(Inventory inv, string name)
	{
		// FindBase does a linear search that returns the first catalogue item with the given name,
		// or null when there is none.
		foreach (ItemBase b in inv.ItemBase) if (b.Name == name) return b;
		return null;
	}

	static GameObject[] ItemPickups(ItemBase[] items)
	{
		GameObject[] pickups = new GameObject[items.Length];
		// The pickups keep catalogue order, so pickup i is the SpawnObject of item i.
		for (int i = 0; i < items.Length; i++) pickups[i] = items[i].SpawnObject;
		return pickups;
	}

	/// <summary>The phone's on-screen controls Mobile takes: the move stick, run, and a button for each key the game reads through Mobile.</summary>
	static GameObject MakeTouchControls(Mobile mobile, Transform game)
	{
		// Keys sent with SetKeyDown count as single presses, while keys sent with SetKey count as
		// held. Each button passes its own key name.
		GameObject touch = SceneKit.Obj("TouchControls", game);
		SceneKit.Obj<UIJoystick>("MoveStick", touch.transform).onMove.AddListener(mobile.SetMove);
		// Running has separate start and stop buttons.
		SceneKit.UiButton("Run", touch.transform, mobile.Run);
		SceneKit.UiButton("StopRun", touch.transform, mobile.StopRun);
		foreach (string key in new[] { "Space", "C", "V", "E", "Y", "R", "Escape", "Mouse1" }) SceneKit.UiButton(key, touch.transform, mobile.SetKeyDown, key);
		// held keys: fire (a press as well, for semi-automatic guns) and turning a building
		Host.AddListener(SceneKit.UiButton("Mouse0", touch.transform, mobile.SetKeyDown, "Mouse0").onClick, mobile.SetKey, "Mouse0");
		// T is sent only as a held key.
		SceneKit.UiButton("T", touch.transform, mobile.SetKey, "T");
		return touch;
	}

	/// <summary>The phone's controls in a vehicle: the stick the car steers by, E to get out, and the arrow keys the helicopter reads.</summary>
	static GameObject MakeVehicleControls(Mobile mobile, Transform game)
	{
		// In a vehicle, E is a single press and the four arrows are held keys, matching the
		// Vertical2 and Horizontal2 axes.
		GameObject vehicle = SceneKit.Obj("VehicleControls", game);
		SceneKit.Obj<UIJoystick>("MoveStick", vehicle.transform).onMove.AddListener(mobile.SetMove);
		SceneKit.UiButton("E", vehicle.transform, mobile.SetKeyDown, "E");
		foreach (string key in new[] { "UpArrow", "DownArrow", "LeftArrow", "RightArrow" }) SceneKit.UiButton(key, vehicle.transform, mobile.SetKey, key);
		return vehicle;
	}

	/// <summary>The inventory's and menus' on-screen buttons, wired to the calls a Button makes.</summary>
	static void MakeMenuButtons(Inventory inv, Transform menu, Transform game)
	{
		// The inventory button sits on the quick-slot panel, the menu button on the game panel,
		// and the rest on the menu panel.
		SceneKit.UiButton("InventoryButton", inv.OSlots.transform, inv.GoInv);
		SceneKit.UiButton("MenuButton", game, inv.GoMenu);
		SceneKit.UiButton("ShopButton", menu, inv.GoShop);
		SceneKit.UiButton("ResumeButton", menu, inv.GoGame);
		SceneKit.UiButton("PlayersButton", menu, inv.GoPlayerLister);
		SceneKit.UiButton("ExitButton", menu, inv.GoExit);
		SceneKit.UiButton("LeaderboardButton", menu, inv.ShowLeaderboard);
		SceneKit.UiButton("AchievementsButton", menu, inv.ShowAchivements);
		// These five buttons select quick slots 0 to 4, the same indices as the OSlots cells.
		for (int i = 0; i < 5; i++) SceneKit.UiButton("SelectSlot" + i, game, inv.SetCurItem, i);
	}

	static void MakeBullet(GameObject go, GameObject effect)
	{
		PhotonView view = go.AddComponent<PhotonView>();
		// The bullet ignores gravity.
		go.AddComponent<Rigidbody>().useGravity = false;
		Bullet b = go.AddComponent<Bullet>();
		b.View = view;
		SceneKit.Set(b, "transform", go.transform);
		b.Source = go.AddComponent<AudioSource>();
		// This mask clears only the player layer (bit 8), unlike World, which also clears 24 and
		// 5.
		b.Layers = ~(1 << PlayerLayer);
		// Default is the fallback impact. Flesh matches the Blood tag, and Ground matches the
		// Grass texture.
		b.Default = new Impact { Name = "Default", Spawn = new[] { effect }, Sound = new[] { SceneKit.Clip("Impact") }, Textures = new Texture[0] };
		b.Impact = new[] { new Impact { Name = "Flesh", Tag = "Blood", Spawn = new[] { effect }, Sound = new[] { SceneKit.Clip("ImpactFlesh") }, Textures = new Texture[0] },
			new Impact { Name = "Ground", Spawn = new[] { effect }, Sound = new[] { SceneKit.Clip("ImpactGrass") }, Textures = new[] { SceneKit.Texture("Grass") } } };
	}

	static void MakeGrenade(GameObject go, GameObject effect)
	{
		// Unlike the bullet, the grenade's Rigidbody keeps gravity. Its sphere collider is 0.1.
		go.AddComponent<Rigidbody>();
		go.AddComponent<SphereCollider>().radius = 0.1f;
		GrenadeExploser g = go.AddComponent<GrenadeExploser>();
		g.View = go.AddComponent<PhotonView>();
		// The explosion reuses the shared hit effect.
		g.Explosion = effect;
	}

	static void MakeRagdoll(GameObject go, GameObject player)
	{
		go.AddComponent<PhotonView>();
		GameObject model = SceneKit.Obj("Model", go.transform);
		ClothSync sync = go.AddComponent<ClothSync>();
		// The ragdoll gets its own ClothSync built from the same catalogues, so it can show the
		// player's clothes, hair and face.
		sync.ClothBase = Catalogue.Clothes(model.transform);
		List<PlayerCustom> customs = new List<PlayerCustom>(Catalogue.Hair(model.transform));
		customs.AddRange(Catalogue.Face(model.transform));
		sync.PlayerCustoms = customs.ToArray();
		sync.AllCloths = model.transform;
		sync.LastCloth = new int[0];
		// ReSpawner is given the player prefab that Build passed in.
		go.AddComponent<ReSpawner>().Player = player;
	}
}
