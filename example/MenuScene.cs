/*
 * Builds the menu scene and offers two entry points: Build, which creates and wires every object,
 * and Play, which clicks through the built scene to start a single-player game. Build runs in a
 * fixed order. The save and the player prefabs come first, then the camera, backgrounds, menu
 * model, main menu and pages, lobby, options, language, shop and ads, and later objects take
 * references to earlier ones. Page adds each menu page to a shared list that becomes
 * MainMenu.Page, and the object names it creates are the paths Play looks up. Translate and
 * MakeShop are public because the player prefab builds its in-game shop with them.
 */
using System;
using System.Collections.Generic;
using DigitalOpus.MB.Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "Menu" scene: the save, Google Play, the Photon lobby, options, language, the main menu with its
/// pages, the menu model with its outfit and weapon, the shop and the ads, as the scene file would hold them.
/// </summary>
public static class MenuScene
{
	/// <summary>The shop's real-money, ad-free, video and customisation entries besides the catalogue items.</summary>
	public const string CoinPackKey = "coins_1000";
	/// <summary>
	/// Special uses each key as the item's Name, its icon sprite name, and its store key.
	/// </summary>
	public const string DeleteAdsKey = "delete_ads";
	public const string ChangeViewKey = "ChangeView";

	/// <summary>Taps Singleplayer (on a first run, the customisation's Save, which leads there), then Play; false when a button was not shown.</summary>
	public static bool Play()
	{
		// The canvas is found by name, so Build must already have run.
		Transform canvas = GameObject.Find("Canvas").transform;
		// Because || short-circuits, the Singleplayer button is tapped only when the SaveCustom
		// click returned false. shown is true when either button was tapped.
		bool shown = Host.Click(canvas.Find("CustomPlayerPage/SaveCustom").GetComponent<Button>()) || Host.Click(canvas.Find("MainPanel/SingleplayerButton").GetComponent<Button>());
		Host.Step(1);
		// The Play button is tapped before shown is checked, so it is tried even when neither
		// earlier button was shown. The result is true only when both taps succeeded.
		return Host.Click(canvas.Find("SingleplayerPage/PlayButton").GetComponent<Button>()) && shown;
	}

	public static void Build()
	{
		// The save comes first: the menu, the model and the ads read it in their Start.
		SaveSystem save = SceneKit.Obj<SaveSystem>("SaveSystem");
		// The Save tag is set on the save's object.
		save.gameObject.tag = "Save";
		// The cloth array has 8 slots, matching the eight cloth cell types in PlayerPrefab, and
		// there are 2 spear-head slots, matching the spear's two heads. Each slot comes from Slots
		// as an empty item.
		save.SI = new SaveInfo { Items = Slots(25), Cloths = Slots(8), Build = new PlayerAllBuilds(), MissionNaw = new Mission[0], MissionEnded = new Mission[0], SpearHeads = Slots(2) };
		// PreSpawn is the world's SpawnThe asset (Starter.ReadyObject), listing the placed buildings the save rebuilds.
		if (Host.FindPrefab("WoodWall") == null) PlayerPrefab.Build();
		save.PreSpawn = WorldPrefabs.ReadyObject();

		// Google Play lives on the save's object, which survives scene loads, so scores and time
		// achievements go on in the world.
		GoogleControler gc = save.gameObject.AddComponent<GoogleControler>();
		// The Google Play controller is linked to the save and set to the Free game type on the
		// Google Play store.
		gc.SS = save;
		gc.Game = GameType.Free;
		gc.Store = StoreType.GooglePlay;
		SceneKit.Obj<StartUpdate>("StartUpdate");

		// Camera and the points it moves between (main view, then the customisation views).
		Camera camera = SceneKit.Obj<Camera>("Main Camera", null, new Vector3(0, 1.5f, -4));
		camera.gameObject.tag = "MainCamera";
		// Index 0 is the main view used by most pages. Index 1 is the close face view of the
		// customisation page. Index 2 is reachable only through CameraPositions.
		Transform[] cameraPositions = {
			SceneKit.Obj("CameraMain", null, new Vector3(0, 1.5f, -4)).transform,
			SceneKit.Obj("CameraFace", null, new Vector3(0, 1.7f, -1)).transform,
			SceneKit.Obj("CameraSide", null, new Vector3(-2, 1.5f, 0)).transform,
		};

		// Backgrounds, ground and music.
		MenuStarter starter = SceneKit.Obj<MenuStarter>("MenuStarter");
		MeshRenderer ground = SceneKit.Obj<MeshRenderer>("Ground");
		ground.gameObject.AddComponent<MeshFilter>();
		starter.Ground = ground;
		starter.Audio = starter.gameObject.AddComponent<AudioSource>();
		// Two music clips of 60 s each are shared by the starter's AudioSource.
		starter.Clips = new[] { SceneKit.Clip("MenuMusic1", 60f), SceneKit.Clip("MenuMusic2", 60f) };
		starter.Menu = new MenuSType[3];
		// There are three menu looks, numbered 1 to 3 in their object and material names. Each has
		// a background object plus ground and sky materials.
		for (int i = 0; i < starter.Menu.Length; i++)
			starter.Menu[i] = new MenuSType { Background = SceneKit.Obj("Background" + (i + 1)), GroundMaterial = SceneKit.Material("Ground" + (i + 1)), SkyMaterial = SceneKit.Material("Sky" + (i + 1)) };

		// The menu model: outfit, hair and face, and the weapon in hand.
		GameObject modelRoot = SceneKit.Obj("MenuModel");
		GameObject body = SceneKit.Obj("Body", modelRoot.transform);
		ClothSync clother = modelRoot.AddComponent<ClothSync>();
		// The clothes catalogue is built under the model's Body.
		clother.ClothBase = Catalogue.Clothes(body.transform);
		clother.Baker = SceneKit.Obj<MB3_MeshBaker>("ClothBaker", modelRoot.transform);
		clother.AllCloths = body.transform;
		PlayerCustom[] hair = Catalogue.Hair(body.transform);
		PlayerCustom[] face = Catalogue.Face(body.transform);
		List<PlayerCustom> customs = new List<PlayerCustom>(hair);
		customs.AddRange(face);
		// PlayerCustoms lists the hair entries first and the face entries after them. MainMenu
		// also receives the two arrays separately, below.
		clother.PlayerCustoms = customs.ToArray();
		MenuWeapons weapons = MakeMenuWeapons(modelRoot, body);
		MenuModel model = modelRoot.AddComponent<MenuModel>();
		model.Clother = clother;
		model.Weapons = weapons;
		model.Model = body;
		// This catalogue is the same array the shop turns into rows near the end of Build.
		model.ItemBase = Catalogue.Items();

		// UI
		GameObject canvas = Ui("Canvas", null);
		MainMenu menu = SceneKit.Obj<MainMenu>("Menu");
		// The game scene name matches the NetworkManager's level.
		menu.GameScene = "TheWorld";
		menu.SaveSystem = save;
		menu.Camera = camera.transform;
		menu.CameraPositions = cameraPositions;
		menu.ClothSyncer = clother;
		menu.Hair = hair;
		menu.Face = face;

		GameObject mainPanel = Ui("MainPanel", canvas.transform);
		menu.MainPanel = mainPanel;
		// The UI title and the 3D logo above the model get the same English, Russian and Ukrainian
		// texts.
		Translate(SceneKit.UiText("Title", mainPanel.transform).gameObject, "Survival", "ru", "Выживание", "uk", "Виживання");
		Translate(SceneKit.Obj<TextMesh>("Logo", modelRoot.transform, new Vector3(0, 2.5f, 0)).gameObject, "Survival", "ru", "Выживание", "uk", "Виживання");
		foreach (string page in new[] { "Singleplayer", "Multiplayer", "Options", "CustomPlayer", "Top", "Achivement", "Exit", "Auth" })
		{
			string target = page;
			// Each lambda captures its own copy of the page name, so for example
			// SingleplayerButton calls ChangeMenu("Singleplayer"). These button names are the
			// paths Play looks up.
			SceneKit.UiButton(page + "Button", mainPanel.transform, () => menu.ChangeMenu(target));
		}
		SceneKit.UiButton("AllLeaderboardsButton", mainPanel.transform, gc.ShowAllLeaderboard);

		List<MenuPage> pages = new List<MenuPage>();
		// Each Page call adds one entry to pages. The order is Singleplayer, Multiplayer, Options,
		// CustomPlayer, Loading.
		GameObject single = Page(pages, canvas, CurMenu.Singleplayer, "Singleplayer", cameraPositions[0]);
		SceneKit.UiButton("PlayButton", single.transform, menu.StartGame);

		GameObject multi = Page(pages, canvas, CurMenu.Multiplayer, "Multiplayer", cameraPositions[0]);
		GameObject options = Page(pages, canvas, CurMenu.Options, "Options", cameraPositions[0]);

		// The customisation page is the only one given the face camera point.
		GameObject custom = Page(pages, canvas, CurMenu.CustomPlayer, "CustomPlayer", cameraPositions[1]);
		menu.HairSeted = SceneKit.UiText("HairSeted", custom.transform);
		menu.FaceSeted = SceneKit.UiText("FaceSeted", custom.transform);
		// Each pair of Prev/Next buttons steps the hair, face or camera choice by -1 or +1.
		SceneKit.UiButton("HairPrev", custom.transform, () => menu.HairEdit(-1));
		SceneKit.UiButton("HairNext", custom.transform, () => menu.HairEdit(1));
		SceneKit.UiButton("FacePrev", custom.transform, () => menu.FaceEdit(-1));
		SceneKit.UiButton("FaceNext", custom.transform, () => menu.FaceEdit(1));
		SceneKit.UiButton("CameraPrev", custom.transform, () => menu.CameraEdit(-1));
		SceneKit.UiButton("CameraNext", custom.transform, () => menu.CameraEdit(1));
		SceneKit.UiButton("SaveCustom", custom.transform, menu.SaveCustom);

		GameObject loading = Page(pages, canvas, CurMenu.Loading, "Loading", cameraPositions[0]);
		menu.Loading = SceneKit.UiImage("LoadingImage", loading.transform);
		menu.LoadSlider = SceneKit.UiImage("LoadSlider", loading.transform);
		// The page list is turned into an array only after the last Page call.
		menu.Page = pages.ToArray();

		GPlayMenu gplay = SceneKit.Obj<GPlayMenu>("GPlayMenu");
		gplay.Menu = menu;
		gplay.GC = gc;

		MultiplayerShow show = SceneKit.Obj<MultiplayerShow>("MultiplayerShow", canvas.transform);
		show.Img = SceneKit.UiImage("NoInternet", canvas.transform);

		// The lobby; the "GameManager" object keeps it across scenes.
		GameObject gameManager = SceneKit.Obj("GameManager");
		gameManager.tag = "GameManager";
		NetworkManager nm = gameManager.AddComponent<NetworkManager>();
		nm.menu = menu;
		nm.level = "TheWorld";
		nm.advancedSettings = new NetworkManager.ServerSettings();
		// MakeLobby fills the NetworkManager's server-row and input references before the finished
		// MultiPlayer is assigned to it.
		MultiPlayer mp = MakeLobby(nm, multi);
		nm.MP = mp;

		Options opt = SceneKit.Obj<Options>("Options");
		opt.Menu = menu;
		opt.CurSetting = Color.yellow;
		SettingsManager settings = opt.gameObject.AddComponent<SettingsManager>();
		// The starting sensitivity of 1 lies inside the slider's 0.1 to 5 range.
		settings.sensitivity = 1f;
		opt.NameField = SceneKit.Obj<InputField>("NameField", options.transform);
		opt.NameField.onEndEdit.AddListener(opt.NewName);
		opt.DrawDistance = Slider("DrawDistance", options.transform, 50f, 1000f);
		opt.DrawDistance.onValueChanged.AddListener(opt.NewDistance);
		opt.Sensitivity = Slider("Sensitivity", options.transform, 0.1f, 5f);
		opt.Sensitivity.onValueChanged.AddListener(opt.NewSensetivity);
		// Both listeners run on each slider change, in the order they were added.
		opt.Sensitivity.onValueChanged.AddListener(settings.Sensitivity);
		SceneKit.UiButton("ResetSensitivity", options.transform, settings.ResetSensitivity);
		Toggle invert = SceneKit.Obj<Toggle>("InvertY", options.transform);
		invert.isOn = false;
		// The toggle's new value is ignored; every change calls InvertYAxis.
		invert.onValueChanged.AddListener(on => settings.InvertYAxis());
		// There is one button per quality level Unity reports.
		opt.QualityButton = new Image[QualitySettings.names.Length];
		for (int i = 0; i < opt.QualityButton.Length; i++)
		{
			// The loop index is copied because a for variable is shared by all closures. Without
			// the copy, every button would pass the final value of i,
			// QualitySettings.names.Length.
			int level = i;
			opt.QualityButton[i] = SceneKit.UiImage("Quality" + i, options.transform);
			opt.QualityButton[i].gameObject.AddComponent<Button>().onClick.AddListener(() => opt.NewQuality(level));
		}

		// After Options, whose first run writes the default "en": the system language then wins.
		SceneKit.Obj<LangControl>("LangControl");

		// The menu shop gets the MainMenu and the menu model's catalogue.
		MakeShop(canvas.transform, menu, model.ItemBase);

		MobileAd banner = SceneKit.Obj<MobileAd>("MenuBanner");
		// Two ad objects are created: a banner and an interstitial, both using the same ad
		// network.
		banner.AddType = AdType.Banner;
		banner.adType = AdSocialType.GPadmob;
		banner.Key = "ca-app-pub-menu-banner";
		MobileAd interstitial = SceneKit.Obj<MobileAd>("MenuInterstitial");
		interstitial.AddType = AdType.Interstitial;
		interstitial.adType = AdSocialType.GPadmob;
		interstitial.Key = "ca-app-pub-menu-interstitial";
	}

	static Item[] Slots(int count)
	{
		// Every slot holds its own empty, Nulled Item, so no entry of the array is left null.
		Item[] slots = new Item[count];
		for (int i = 0; i < count; i++) slots[i] = new Item { Name = string.Empty, Nulled = true };
		return slots;
	}

	static GameObject Ui(string name, Transform parent)
	{
		GameObject go = SceneKit.Obj(name, parent);
		// The RectTransform is added to every object made through Ui.
		go.AddComponent<RectTransform>();
		return go;
	}

	static Slider Slider(string name, Transform parent, float min, float max)
	{
		// Only the range is set; the slider's value is left alone.
		Slider s = SceneKit.Obj<Slider>(name, parent);
		s.minValue = min;
		s.maxValue = max;
		return s;
	}

	static GameObject Page(List<MenuPage> pages, GameObject canvas, CurMenu which, string title, Transform cameraPosition)
	{
		// The object is named after the enum value, so CurMenu.Singleplayer gives
		// "SingleplayerPage", the path Play uses. The title argument becomes only pageName.
		GameObject main = Ui(which + "Page", canvas.transform);
		Text name = SceneKit.UiText("PageName", main.transform);
		pages.Add(new MenuPage { pageName = title, Menu = which, Main = main, PageName = name, CameraPosition = cameraPosition });
		return main;
	}

	/// <summary>A Translator with an English text for every language and the given overrides ("ru", "…", ...).</summary>
	public static Translator Translate(GameObject go, string english, params string[] overrides)
	{
		// The array takes its length from the translator's own Langs and starts with English in
		// every entry. Overrides are read as code-text pairs, so ("ru", "Выживание") replaces the
		// entry at the index of "ru". An odd trailing code is ignored by the i + 1 test. A code
		// missing from Langs gives IndexOf -1 and throws IndexOutOfRangeException.
		Translator t = go.AddComponent<Translator>();
		t.Text = new string[t.Langs.Length];
		for (int i = 0; i < t.Text.Length; i++) t.Text[i] = english;
		for (int i = 0; i + 1 < overrides.Length; i += 2)
			t.Text[Array.IndexOf(t.Langs, overrides[i])] = overrides[i + 1];
		return t;
	}

	static MenuWeapons MakeMenuWeapons(GameObject modelRoot, GameObject body)
	{
		MenuWeapons w = modelRoot.AddComponent<MenuWeapons>();
		w.anim = modelRoot.AddComponent<Animator>();
		// The model's animator gets a new controller named MenuModel.
		w.anim.runtimeAnimatorController = new RuntimeAnimatorController { name = "MenuModel" };
		// The weapon holder's starting position is the MenuWeapons component's own Down value.
		w.target = SceneKit.Obj("WeaponHolder", body.transform, w.Down).transform;
		w.Aiming = modelRoot.AddComponent<SimpleAimingSystem>();
		w.Aiming.Bone = body.transform;
		w.Aiming.Target = SceneKit.Obj("AimTarget", modelRoot.transform, new Vector3(0, 1.5f, 10)).transform;
		w.UpDown = w.target.gameObject.AddComponent<Animation>();
		// Neither Up nor Down is played automatically; they only run when played by name.
		w.UpDown.playAutomatically = false;
		w.UpDown.AddClip(Host.MakeAnimationClip("Up", 0.3f), "Up");
		w.UpDown.AddClip(Host.MakeAnimationClip("Down", 0.3f), "Down");
		w.animPack = new AnimPack {
			DownAxe = Host.MakeAnimationClip("DownAxe", 0.3f), DownWeapon = Host.MakeAnimationClip("DownWeapon", 0.4f), DownPistol = Host.MakeAnimationClip("DownPistol", 0.3f),
			UpAxe = Host.MakeAnimationClip("UpAxe", 0.3f), UpWeapon = Host.MakeAnimationClip("UpWeapon", 0.4f), UpPistol = Host.MakeAnimationClip("UpPistol", 0.3f),
		};
		// names and types must keep the same length and order, because the loop indexes types by
		// each name's position. Rifle and Flamethrower both map to WeaponType.Weapon.
		string[] names = { "Hands", "Axe", "PickAxe", "Sword", "Spear", "Grenade", "Pistol", "Rifle", "Flamethrower" };
		WeaponType[] types = { WeaponType.Hands, WeaponType.Axe, WeaponType.PickAxe, WeaponType.Sword, WeaponType.Spear, WeaponType.Grenade, WeaponType.Pistol, WeaponType.Weapon, WeaponType.Weapon };
		w.weapons = new WeaponInList[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			GameObject third = SceneKit.Obj(names[i] + "Third", w.target);
			GameObject first = SceneKit.Obj(names[i] + "First", w.target);
			// Both the third-person and first-person objects of every weapon start inactive.
			third.SetActive(false);
			first.SetActive(false);
			w.weapons[i] = new WeaponInList { Name = names[i], Type = types[i], AllThird = third, AllFirst = first };
		}
		return w;
	}

	static MultiPlayer MakeLobby(NetworkManager nm, GameObject page)
	{
		MultiPlayer mp = page.AddComponent<MultiPlayer>();
		GameObject list = Ui("ServerListPage", page.transform);
		GameObject trying = Ui("TryConnectPage", page.transform);
		GameObject pass = Ui("PasswordPage", page.transform);
		// There are three lobby pages: server list, connecting, and password. Each is a child of
		// the Multiplayer page.
		mp.Pages = new[] {
			new MPPage { Name = "ServerList", All = list, MyMenu = MPMenu.ServerList },
			new MPPage { Name = "TryConnect", All = trying, MyMenu = MPMenu.TryConnect },
			new MPPage { Name = "Password", All = pass, MyMenu = MPMenu.Password },
		};

		// Server list: rows are built from a row prefab whose parts the manager fills before each copy.
		GameObject holder = Ui("ServerList", list.transform);
		// The server rows are placed under this holder.
		SceneKit.Set(nm, "buttonListHolder", holder.transform);
		GameObject row = Host.MakePrefab("ServerRow", go => {
			go.AddComponent<RectTransform>();
			// The row's tap calls its own handler's JoinServer (each copy's button calls the copy's handler).
			ServerButtonHandler handle = go.AddComponent<ServerButtonHandler>();
			go.AddComponent<Button>().onClick.AddListener(handle.JoinServer);
			// The row's handler, texts and icons are stored on the NetworkManager from inside the
			// prefab's setup, so those references point at the prefab's own parts.
			SceneKit.Set(nm, "Handle", handle);
			nm.SName = SceneKit.UiText("ServerName", go.transform);
			nm.HPlayer = SceneKit.UiText("Players", go.transform);
			nm.password = SceneKit.UiImage("Lock", go.transform);
			// There are three connection icons, ordered good, medium, bad.
			nm.Connection = new[] { SceneKit.UiImage("PingGood", go.transform), SceneKit.UiImage("PingMedium", go.transform), SceneKit.UiImage("PingBad", go.transform) };
		});
		SceneKit.Set(nm, "buttonPrefab", row);
		SceneKit.Set(nm, "errorText", SceneKit.UiText("ErrorText", list.transform));
		SceneKit.Set(nm, "testMessage", SceneKit.UiText("TestMessage", list.transform));
		// This lookup depends on PlayerPrefab.Build having run, which Build makes sure of at its
		// start.
		SceneKit.Set(nm, "playerObject", Host.FindPrefab("Player"));

		// Creating a server.
		InputField serverName = SceneKit.Obj<InputField>("ServerNameField", list.transform);
		// Each server setting is handed to the NetworkManager only when editing of its field ends.
		serverName.onEndEdit.AddListener(nm.ServerName);
		InputField port = SceneKit.Obj<InputField>("PortField", list.transform);
		port.onEndEdit.AddListener(nm.ServerPort);
		InputField max = SceneKit.Obj<InputField>("MaxPlayersField", list.transform);
		max.onEndEdit.AddListener(nm.MaxPlayers);
		mp.UsePassword = SceneKit.Obj<Toggle>("UsePassword", list.transform);
		mp.UsePassword.isOn = false;
		mp.UsePassword.onValueChanged.AddListener(nm.PasswordProtected);
		InputField serverPass = SceneKit.Obj<InputField>("ServerPasswordField", list.transform);
		serverPass.onEndEdit.AddListener(nm.Password);
		// The password field is kept as a GameObject on the MultiPlayer.
		mp.PasswordField = serverPass.gameObject;
		nm.ReadyButton = SceneKit.UiButton("CreateServer", list.transform, nm.StartServer).gameObject;
		SceneKit.UiButton("RefreshList", list.transform, nm.RefrestHostList);

		// Connecting, and the password asked for a locked room.
		mp.TryConnect = SceneKit.UiText("TryConnectText", trying.transform);
		mp.TTryConnect = Translate(SceneKit.UiText("TryConnectLabel", trying.transform).gameObject, "Connecting", "ru", "Подключение");
		// Cancelling a connection and leaving the password page both call BreakConnect.
		SceneKit.UiButton("CancelConnect", trying.transform, mp.BreakConnect);
		InputField joinPass = SceneKit.Obj<InputField>("JoinPasswordField", pass.transform);
		joinPass.onEndEdit.AddListener(mp.PasswordChange);
		mp.wrongPassword = SceneKit.UiImage("WrongPassword", pass.transform);
		SceneKit.UiButton("JoinWithPassword", pass.transform, mp.PassConnect);
		SceneKit.UiButton("BackToList", pass.transform, mp.BreakConnect);
		return mp;
	}

	/// <summary>The shop panel with its rows, categories and the special entries (the menu's, and the player's in-game one).</summary>
	public static Shop MakeShop(Transform parent, MainMenu menu, ItemBase[] itemBase)
	{
		// The panel is a child of the given parent: the menu canvas, or the player's OShop panel.
		// In the player's case menu is null.
		GameObject panel = Ui("Shop", parent);
		// The "Free" price of video entries comes from this translator, so it starts before the shop.
		Translator free = Translate(SceneKit.UiText("FreeText", panel.transform).gameObject, "Free", "ru", "Бесплатно");
		Shop shop = panel.AddComponent<Shop>();
		shop.FreeText = free;
		shop.Menu = menu;
		shop.Coins = SceneKit.UiText("Coins", panel.transform);
		// The row copies go under ShopRows.
		shop.ChildHere = Ui("ShopRows", panel.transform).GetComponent<RectTransform>();

		List<ItemInShop> items = new List<ItemInShop>();
		// Catalogue items come first, in catalogue order, and the four special entries follow
		// them.
		foreach (ItemBase b in itemBase) items.Add(new ItemInShop(b));
		// The coin pack is a real-money purchase: 0.99 for 1000 coins. Per Special it gets a
		// Google Play key and a Buy button.
		items.Add(Special(CoinPackKey, "1000 coins", BuyItemType.Money, Category.Other, 0.99f, 1000));
		items.Add(Special(DeleteAdsKey, "No ads", BuyItemType.Money, Category.Other, 1.99f, 0));
		// The video entry costs 0, adds 100 coins, and gets a Free store key and a Take button.
		items.Add(Special("free_coins", "100 coins", BuyItemType.Video, Category.Other, 0f, 100));
		// Change look is priced in coins at 0 and adds nothing.
		items.Add(Special(ChangeViewKey, "Change look", BuyItemType.Coins, Category.Other, 0f, 0));
		shop.Items = items.ToArray();

		// The row the shop copies sits under an inactive holder in the panel: hidden itself, its copies shown, and inside
		// the player prefab its keys reach the player's own shop. Each copy's keys call the copy's ShopBuy.
		GameObject templates = Ui("Templates", panel.transform);
		// The templates holder starts inactive, so the template row is hidden.
		templates.SetActive(false);
		GameObject go = Ui("ShopRow", templates.transform);
		shop.ItemReady = new ItemShopReady {
			All = go,
			Name = SceneKit.UiText("Name", go.transform),
			Icon = SceneKit.UiImage("Icon", go.transform),
			Price = SceneKit.UiText("Price", go.transform),
			Coins = SceneKit.UiImage("CoinIcon", go.transform),
			Other = SceneKit.UiText("Currency", go.transform),
		};
		shop.ItemReady.button = SceneKit.UiButton("BuyKey", go.transform);
		shop.ItemReady.BuyKey = shop.ItemReady.button.gameObject;
		shop.ItemReady.TakeKey = SceneKit.UiButton("TakeKey", go.transform).gameObject;
		ShopBuy buy = shop.ItemReady.BuyKey.AddComponent<ShopBuy>();
		ShopBuy take = shop.ItemReady.TakeKey.AddComponent<ShopBuy>();
		shop.ItemReady.button.onClick.AddListener(buy.TryBuy);
		// Buy and Take each get their own ShopBuy, and both point back to this shop.
		shop.ItemReady.TakeKey.GetComponent<Button>().onClick.AddListener(take.TryBuy);
		buy.Shop = shop;
		take.Shop = shop;
		shop.ReadyBuyKey = buy;
		shop.ReadyBuyKey2 = take;

		GameObject categories = Ui("Categories", panel.transform);
		// There is one button per Category value, in the enum's order. Each button's label is the
		// value's name.
		Category[] all = (Category[])Enum.GetValues(typeof(Category));
		shop.Categories = new CategoryButton[all.Length];
		for (int i = 0; i < all.Length; i++)
		{
			Button b = SceneKit.UiButton("Category" + all[i], categories.transform);
			ShopCategory sc = b.gameObject.AddComponent<ShopCategory>();
			sc.Shop = shop;
			sc.Category = all[i];
			b.onClick.AddListener(sc.Set);
			shop.Categories[i] = new CategoryButton { category = all[i], Categoty = SceneKit.UiText("Label", b.transform, all[i].ToString()) };
		}
		return shop;
	}

	static ItemInShop Special(string key, string name, BuyItemType type, Category category, float price, int coins)
	{
		// The key serves as the item's Name and its icon sprite name; the display name is
		// separate. Every special item has the NoUse item type.
		ItemInShop item = new ItemInShop(new ItemBase { Name = key, ShowName = name, ItemType = ItemType.NoUse, Icon = SceneKit.Sprite(key) });
		// Only Money entries get a Google Play store key; every other type gets a Free key.
		item.Keys = new[] { new ItemKey(GameType.Free, type == BuyItemType.Money ? StoreType.GooglePlay : StoreType.Free, key) };
		item.BuyType = type;
		item.Category = category;
		item.Price = price;
		item.AddCoins = coins;
		// Video entries get a Take button and every other type a Buy button. For example,
		// "free_coins" ends up with Take, a Free key, price 0 and 100 coins.
		item.BuyKey = type == BuyItemType.Video ? ShopBuyKeyType.Take : ShopBuyKeyType.Buy;
		return item;
	}
}
