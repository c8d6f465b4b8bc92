/*
 * Drives the Menu scene through the simulated Host: each test loads the scene with Load, presses
 * controls found by hierarchy path, advances frames with Host.Step or Host.Run, and then checks
 * scene objects, the live SaveSystem, PlayerPrefs, the save files on disk and the platform calls
 * the host records, such as Google Play screens, purchases and ads. Load must run first in every
 * test, since it fills the menu and save fields that the checks read. Find and Buy reach controls
 * by their names in the scene, so renaming a GameObject breaks every test that uses that path.
 * ReadGaranted reads the protected save back from disk, which shows a change was written and not
 * only held in memory.
 */
using System.IO;
using System.Linq;
using ProtoBuf;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>J2-J11: the Menu scene's jobs, and the rules they rest on.</summary>
public class MenuTests : HostTest
{
	/// <summary>
	/// Only Load sets these, so after a scene reload inside a test they still hold the objects
	/// found before the reload.
	/// </summary>
	MainMenu menu;
	SaveSystem save;

	/// <summary>
	/// customDone true finishes character setup through SaveCustom, because a first start opens on
	/// the CustomPlayer page with the main panel hidden, as J2 checks; pass false to test that page
	/// itself.
	/// </summary>
	void Load(bool customDone = true)
	{
		// Cleared before the scene loads, so the Menu_MenuBanner entries the J11 tests look up are
		// the ones this load registers.
		MobileAd.registerdBanners.Clear();
		GameScenes.Register();
		Host.LoadScene("Menu");
		// Gives the scene 0.2 s of simulated frames to start before its objects are looked up.
		Host.Run(0.2f);
		menu = Object.FindObjectOfType<MainMenu>();
		save = Virtual.SaveSystem;
		if (customDone) menu.SaveCustom();
		// One frame lets the menu act on the saved choice before the test begins.
		Host.Step();
	}

	/// <summary>
	/// Splits the path at the first slash: the head is found with GameObject.Find, which sees only
	/// active objects, and the rest with Transform.Find, which also reaches inactive children, so
	/// controls on a hidden page can be found while Canvas is active. For
	/// "Canvas/OptionsPage/NameField" that is Canvas, then OptionsPage/NameField under it; a path
	/// with no slash takes the component from the root itself. A missing object ends in a
	/// NullReferenceException, not a null result.
	/// </summary>
	static T Find<T>(string path) where T : Component
	{
		int slash = path.IndexOf('/');
		GameObject root = GameObject.Find(slash < 0 ? path : path.Substring(0, slash));
		return (slash < 0 ? root.transform : root.transform.Find(path.Substring(slash + 1))).GetComponent<T>();
	}

	static GameObject Page(string name) { return GameObject.Find("Canvas").transform.Find(name).gameObject; }

	/// <summary>Taps the buy key of the shop's row showing the name.</summary>
	static void Buy(Shop shop, string name)
	{
		// Only children of ChildHere are searched, so the row must be in the category now shown;
		// First throws if no row's Name text matches, and the assert fails when Click returns
		// false.
		Transform row = shop.ChildHere.Cast<Transform>().First(r => r.Find("Name").GetComponent<Text>().text == name);
		Assert.True(Host.Click(row.Find("BuyKey").GetComponent<Button>()));
	}

	/// <summary>
	/// Reads the live save in memory; ReadGaranted reads the file instead, and J7 checks both.
	/// </summary>
	static int Coins() { return Virtual.SaveSystem.GarantedSave.Coins.GetValue(); }

	static GarantedSave ReadGaranted()
	{
		// The file is decrypted with the key stored under BCP in PlayerPrefs, so this works only
		// after the menu has written that key, which J4 shows it does on start; the bytes are then
		// read as a protobuf GarantedSave.
		byte[] raw = NoSecurity.DecryptText(File.ReadAllBytes(Application.persistentDataPath + "/GarantedSave.ks"), PlayerPrefs.GetString("BCP"));
		using (MemoryStream mem = new MemoryStream(raw)) return Serializer.Deserialize<GarantedSave>(mem);
	}

	// ---- J2 ----
	[Fact]
	public void J2_NavigationShowsOnlyThePickedPageAndOpensGooglePlay()
	{
		// Left on the first-start customisation page, so the test can check that page and then
		// leave it through its own button.
		Load(customDone: false);
		Assert.Equal(CurMenu.CustomPlayer, menu.curMenu);
		Assert.False(menu.MainPanel.activeSelf);
		Host.Click(Find<Button>("Canvas/CustomPlayerPage/SaveCustom"));
		Host.Step();
		Host.Click(Find<Button>("Canvas/MainPanel/OptionsButton"));
		Host.Step();
		// Exactly one page is active after picking Options; all the others are off.
		Assert.Equal(new[] { "OptionsPage" }, menu.Page.Where(p => p.Main.activeSelf).Select(p => p.Main.name));
		Assert.Equal("Options:", menu.Page.First(p => p.Menu == CurMenu.Options).PageName.text);

		// These two buttons only open Google Play screens and leave the page on Options, as
		// checked below.
		Host.Click(Find<Button>("Canvas/MainPanel/TopButton"));
		Host.Click(Find<Button>("Canvas/MainPanel/AchivementButton"));
		Assert.Equal(new[] { "LeaderBoard:LEADERBOARD_ID_PLACEHOLDER", "Achievements" }, Host.GooglePlayShownUIs);
		Assert.Equal(CurMenu.Options, menu.curMenu);
		menu.curMenu = CurMenu.Achivement;          // GPlayMenu: a one-shot page
		// After one frame the menu has shown the achievements screen again and fallen back to
		// Singleplayer, so setting curMenu to Achivement never leaves the menu on that page.
		Host.Step();
		Assert.Equal("Achievements", Host.GooglePlayShownUIs.Last());
		Assert.Equal(CurMenu.Singleplayer, menu.curMenu);

		MenuStarter starter = Object.FindObjectOfType<MenuStarter>();
		// Single fails unless exactly one menu background is on; its sky and ground materials must
		// be the ones in use, and the music must be playing on loop.
		MenuSType shown = Assert.Single(starter.Menu, m => m.Background.activeSelf);
		Assert.Same(shown.SkyMaterial, RenderSettings.skybox);
		Assert.Same(shown.GroundMaterial, starter.Ground.material);
		Assert.True(starter.Audio.isPlaying && starter.Audio.loop);

		// Exiting quits and leaves Save.ks on disk.
		Host.Click(Find<Button>("Canvas/MainPanel/ExitButton"));
		Assert.True(Application.isQuitting);
		Assert.True(File.Exists(Application.persistentDataPath + "/Save.ks"));
		Assert.Empty(Host.Errors);
	}

	// ---- J3 ----
	[Fact]
	public void J3_CustomisationWrapsAndIsSavedProtected()
	{
		Load(customDone: false);
		// curHair starts at 0, so Prev wraps to the last index, and Next from there wraps back to
		// 0.
		Host.Click(Find<Button>("Canvas/CustomPlayerPage/HairPrev"));
		Assert.Equal(menu.Hair.Length - 1, menu.curHair);
		Host.Click(Find<Button>("Canvas/CustomPlayerPage/HairNext"));
		Assert.Equal(0, menu.curHair);
		Host.Click(Find<Button>("Canvas/CustomPlayerPage/FaceNext"));
		// Face goes from 0 to 1 and the camera wraps from the first position to the last; the 1-s
		// run lets the camera get within 0.01 of it.
		Host.Click(Find<Button>("Canvas/CustomPlayerPage/CameraPrev"));
		Host.Run(1f);
		// The label counts from one, so face index 1 shows 2.
		Assert.Equal("2", menu.FaceSeted.text);
		Assert.True(Vector3.Distance(menu.Camera.position, menu.CameraPositions[menu.CameraPositions.Length - 1].position) < 0.01f);
		Assert.True(menu.Hair[0].Object.activeSelf && menu.Face[1].Object.activeSelf && !menu.Face[0].Object.activeSelf);

		Host.Click(Find<Button>("Canvas/CustomPlayerPage/SaveCustom"));
		Assert.Equal(CurMenu.Singleplayer, menu.curMenu);
		GarantedSave stored = ReadGaranted();
		Assert.True(stored.PlayerCustomSeted);
		// Stored names count from one as well: hair index 0 and face index 1 are saved as Hair1
		// and Face2.
		Assert.Equal(new[] { "Hair1", "Face2" }, stored.PlayerCustom);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void HairHidesUnderACantHairCloth()
	{
		Load();
		// A Kaska item in the first cloth slot hides the hair on the next frame, and a Nulled slot
		// shows it again.
		save.SI.Cloths[0] = new Item { Name = "Hat", ItemType = ItemType.Kaska, howMuch = 1 };
		Host.Step();
		Assert.False(menu.Hair[0].Object.activeSelf);
		save.SI.Cloths[0] = new Item { Name = string.Empty, Nulled = true };
		Host.Step();
		Assert.True(menu.Hair[0].Object.activeSelf);
	}

	// ---- J4 ----
	[Fact]
	public void J4_OptionsWriteDefaultsOnceAndPersistChanges()
	{
		Load();
		// Kept to compare after the reload below, which shows that a second start does not replace
		// the key.
		string key = PlayerPrefs.GetString("BCP");
		Assert.True(NoSecurity.CheckKey(key));
		// First-start defaults: draw distance 250, quality level 2, and the saved name copied into
		// the network settings.
		Assert.Equal(250f, PlayerPrefs.GetFloat("DrawDistance"));
		Assert.Equal(2, QualitySettings.GetQualityLevel());
		NetworkManager nm = Virtual.NetworkManager;
		Assert.Equal(PlayerPrefs.GetString("Name"), nm.advancedSettings.username);

		Host.Click(Find<Button>("Canvas/MainPanel/OptionsButton"));
		Host.Step();
		Host.EndEdit(Find<InputField>("Canvas/OptionsPage/NameField"), "Ivan");
		Host.Drag(Find<Slider>("Canvas/OptionsPage/DrawDistance"), 600f);
		Host.Drag(Find<Slider>("Canvas/OptionsPage/Sensitivity"), 2.5f);
		Host.Click(Find<Button>("Canvas/OptionsPage/Quality4"));
		Host.Click(Find<Toggle>("Canvas/OptionsPage/InvertY"));
		Host.Step();
		Assert.Equal("Ivan", PlayerPrefs.GetString("Name"));
		Assert.Equal("Ivan", nm.advancedSettings.username);
		Assert.Equal(600f, PlayerPrefs.GetFloat("DrawDistance"));
		Assert.Equal(2.5f, PlayerPrefs.GetFloat("Sensitivity"));
		Options options = Object.FindObjectOfType<Options>();
		// The picked quality button takes the CurSetting colour, and the one that was picked
		// before, level 2, goes back to white.
		Assert.Equal(options.CurSetting, options.QualityButton[4].color);
		Assert.Equal(Color.white, options.QualityButton[2].color);
		SettingsManager settings = Object.FindObjectOfType<SettingsManager>();
		Assert.True(settings.invert && settings.sensitivity == 2.5f);
		// Reset puts sensitivity back to 1.
		Host.Click(Find<Button>("Canvas/OptionsPage/ResetSensitivity"));
		Assert.Equal(1f, settings.sensitivity);

		// A second start keeps the key and the player's values.
		Host.LoadScene("Menu");
		// Loading the scene again must not write the defaults over what the player chose.
		Host.Run(0.2f);
		Assert.Equal(key, PlayerPrefs.GetString("BCP"));
		Assert.Equal("Ivan", Find<InputField>("Canvas/OptionsPage/NameField").text);
		Assert.Equal(600f, Find<Slider>("Canvas/OptionsPage/DrawDistance").value);
		Assert.Empty(Host.Errors);
	}

	// ---- J5 ----
	[Fact]
	public void J5_LanguageFollowsTheSystem()
	{
		// The language is set before Load, so the first start reads it and stores ru under Lang.
		Host.Language = SystemLanguage.Russian;
		Load();
		Assert.Equal("ru", PlayerPrefs.GetString("Lang"));
		Assert.Equal("Выживание", Find<Text>("Canvas/MainPanel/Title").text);
		Assert.Equal("Выживание", Find<TextMesh>("MenuModel/Logo").text);
		// The shop label is checked through Translator's LastText, not a text on screen.
		Assert.Equal("Бесплатно", Find<Translator>("Canvas/Shop/FreeText").LastText);
		Host.Click(Find<Button>("Canvas/MainPanel/CustomPlayerButton"));
		Host.Step();
		Assert.False(menu.MainPanel.activeSelf);
		// The system language changes while the customisation page is open; after 3.1 s and a
		// return to the main panel the title is Ukrainian, while the shop's free label shows the
		// English text.
		Host.Language = SystemLanguage.Ukrainian;
		Host.Run(3.1f);
		Host.Click(Find<Button>("Canvas/CustomPlayerPage/SaveCustom"));
		Host.Step();
		Assert.Equal("Виживання", Find<Text>("Canvas/MainPanel/Title").text);
		Assert.Equal("Free", Find<Translator>("Canvas/Shop/FreeText").LastText);
		Assert.Empty(Host.Errors);
	}

	// ---- J6 ----
	[Fact]
	public void J6_MenuModelWearsTheSaveAndHoldsTheFirstItem()
	{
		Load();
		ClothSync clother = Object.FindObjectOfType<ClothSync>();
		// The starting save wears three cloth slots; the model must show exactly those cloths,
		// compared without regard to order.
		string[] worn = save.SI.Cloths.Where(c => !c.Nulled).Select(c => c.Name).ToArray();
		Assert.Equal(3, worn.Length);
		Assert.Equal(worn.OrderBy(n => n), clother.ClothBase.Where(c => c.AllObject.activeSelf).Select(c => c.Name).OrderBy(n => n));

		MenuWeapons weapons = Object.FindObjectOfType<MenuWeapons>();
		// Setting slot 3 on the live save, with no click, is enough: within 2 s the model takes
		// the pistol, sets its animator flag and layer 1 weight, and raises the target more than 5
		// above Down.
		save.SI.Items[3] = new Item { Name = "Pistol", ItemType = ItemType.Weapon, howMuch = 1 };
		Host.Run(2f);
		Assert.True(weapons.anim.GetBool("Pistol"));
		Assert.Equal(1f, weapons.anim.GetLayerWeight(1));
		Assert.True(weapons.weapons.First(w => w.Name == "Pistol").AllThird.activeSelf);
		Assert.True(weapons.target.localPosition.y > weapons.Down.y + 5f);   // moved up from the holster

		// An axe in slot 0 takes over from the pistol in slot 3, so the lowest filled slot is the
		// one held.
		save.SI.Items[0] = new Item { Name = "Axe", ItemType = ItemType.Axe, howMuch = 1 };
		Host.Run(2f);
		Assert.False(weapons.anim.GetBool("Pistol"));
		Assert.True(weapons.anim.GetBool("Axe"));
		Assert.False(weapons.weapons.First(w => w.Name == "Pistol").AllThird.activeSelf);
		Assert.True(weapons.weapons.First(w => w.Name == "Axe").AllThird.activeSelf);
		Assert.Empty(Host.Errors);
	}

	// ---- J7 ----
	[Fact]
	public void J7_ShopListsByCategoryAndSellsForCoins()
	{
		Load();
		Shop shop = Object.FindObjectOfType<Shop>();
		// At first every shop item has a row.
		Assert.Equal(shop.Items.Length, shop.ChildHere.childCount);
		Host.Click(Find<Button>("Canvas/Shop/Categories/CategoryMelee"));
		Host.Step();
		// The Melee category keeps only melee rows and turns its button yellow.
		Assert.Equal(shop.Items.Count(i => i.Category == Category.Melee), shop.ChildHere.childCount);
		Assert.Equal(Color.yellow, shop.Categories.First(c => c.category == Category.Melee).Categoty.color);

		Buy(shop, "Axe");
		// The coins start at 1000 and the axe costs 100, so 900 are left; the axe lands in the
		// first item slot.
		Assert.Equal(900, Coins());
		Assert.Equal("Axe", save.SI.Items[0].Name);
		Assert.False(save.SI.Items[0].Nulled);
		// The coin label updates one frame later.
		Host.Step();
		Assert.Equal("900", shop.Coins.text);

		Assert.True(Host.Click(Find<Button>("Canvas/Shop/Categories/CategoryAll")));
		// Fuel fills to 100 and Change look opens the customisation page; the file read back shows
		// 800, so these two cost 100 together and were written to disk.
		Buy(shop, "Fuel");
		Assert.Equal(100f, save.GarantedSave.Fuel.GetValue());
		Buy(shop, "Change look");
		Assert.Equal(CurMenu.CustomPlayer, menu.curMenu);
		Assert.Equal(800, ReadGaranted().Coins.GetValue());

		// In the world the ShopButton's shop sells into the inventory.
		Assert.True(Host.Click(Find<Button>("Canvas/MainPanel/SingleplayerButton")));
		// From here the test plays: Singleplayer, then Play, then a wait of up to 10 s for the
		// player to spawn in the world.
		Host.Step();
		Assert.True(Host.Click(Find<Button>("Canvas/SingleplayerPage/PlayButton")));
		Assert.True(Host.RunUntil(() => Virtual.MainPlayer != null, 10f));
		Host.Step(2);
		Click(Virtual.MainPlayer, "OGame/MenuButton");
		Host.Step();
		Click(Virtual.MainPlayer, "OMenu/ShopButton");
		Host.Step();
		// The player's own shop takes coins the same way, 800 down to 700, but puts the meat in
		// the inventory.
		Buy(Virtual.MainPlayer.GetComponentInChildren<Shop>(), "Meat");
		Assert.Equal(700, Coins());
		Assert.Equal(1, Virtual.inv.CountItem("Meat"));
		// its close button brings the game back
		Click(Virtual.MainPlayer, "OShop/CloseShop");
		Host.Step();
		Assert.Equal("Game", Virtual.inv.curMenu);
		Assert.True(Virtual.inv.OGame.activeSelf);
		Assert.False(Virtual.inv.OShop.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ShopTooFewCoinsChangesNothing()
	{
		Load();
		Shop shop = Object.FindObjectOfType<Shop>();
		// 99 coins is one short of the axe's 100, so TryBuy must leave both the coins and every
		// item slot untouched.
		save.GarantedSave.Coins = new SafeInt(99);
		shop.TryBuy(System.Array.FindIndex(shop.Items, i => i.Name == "Axe"));
		Assert.Equal(99, Coins());
		Assert.All(save.SI.Items, i => Assert.True(i.Nulled));
	}

	[Fact]
	public void RealMoneyItemsGiveNothingUntilPaidAndVideosOnlyOnCompletion()
	{
		Load();
		Shop shop = Object.FindObjectOfType<Shop>();
		// The coin pack first goes to billing with no answer; after 1 s the request is recorded,
		// but the coins stay at 1000.
		shop.TryBuy(System.Array.FindIndex(shop.Items, i => i.Keys[0].Key == MenuScene.CoinPackKey));
		Host.Run(1f);
		Assert.Equal(new[] { MenuScene.CoinPackKey }, Host.BillingPurchaseRequests);
		Assert.Equal(1000, Coins());
		Assert.False(Host.CompletePurchase(MenuScene.CoinPackKey));   // answered unpaid already

		shop.TryBuy(System.Array.FindIndex(shop.Items, i => i.Keys[0].Key == MenuScene.CoinPackKey));
		// A completed second purchase adds 1000, seen one frame later.
		Assert.True(Host.CompletePurchase(MenuScene.CoinPackKey));
		Host.Step();
		Assert.Equal(2000, Coins());

		// A video item gives its 100 coins only when the video is completed, not while it plays.
		shop.TryBuy(System.Array.FindIndex(shop.Items, i => i.BuyType == BuyItemType.Video));
		Assert.True(Host.RewardedVideoPlaying);
		Host.Run(1f);
		Assert.Equal(2000, Coins());
		Assert.True(Host.CompleteRewardedVideo());
		Assert.Equal(2100, Coins());
	}

	// ---- J8 ----
	[Fact]
	public void J8_LobbyListsRoomsAndAsksForThePassword()
	{
		Load();
		// A ping of 120 falls in the medium band.
		Host.SetPing(120);
		Host.AddRoom("Arena", 2, 8);
		// A name of the form PASSWORD_ + password + <>Parm<> + name is listed by its last part
		// with the lock icon on; here the password is abc and the name is Locked.
		Host.AddRoom("PASSWORD_abc<>Parm<>Locked", 1, 4);
		Host.Click(Find<Button>("Canvas/MainPanel/MultiplayerButton"));
		Host.Run(2f);
		Transform list = GameObject.Find("Canvas/MultiplayerPage/ServerListPage/ServerList").transform;
		ServerButtonHandler[] rows = list.GetComponentsInChildren<ServerButtonHandler>();
		Assert.Equal(new[] { "Arena", "Locked" }, rows.Select(r => r.transform.Find("ServerName").GetComponent<Text>().text));
		Assert.Equal(new[] { false, true }, rows.Select(r => r.transform.Find("Lock").GetComponent<Image>().enabled));
		Assert.True(rows[0].transform.Find("PingMedium").GetComponent<Image>().enabled);
		Assert.False(rows[0].transform.Find("PingGood").GetComponent<Image>().enabled);

		MultiPlayer mp = Object.FindObjectOfType<MultiPlayer>();
		Assert.True(Host.Click(rows[1].GetComponent<Button>()));
		Host.Step();
		Assert.Equal(MPMenu.Password, mp.Menu);
		// abd differs from abc by one letter and shows the wrong-password mark; abc then joins
		// that room and loads TheWorld.
		Host.EndEdit(Find<InputField>("Canvas/MultiplayerPage/PasswordPage/JoinPasswordField"), "abd");
		Host.Click(Find<Button>("Canvas/MultiplayerPage/PasswordPage/JoinWithPassword"));
		Assert.True(mp.wrongPassword.enabled);
		Host.EndEdit(Find<InputField>("Canvas/MultiplayerPage/PasswordPage/JoinPasswordField"), "abc");
		Host.Click(Find<Button>("Canvas/MultiplayerPage/PasswordPage/JoinWithPassword"));
		Assert.True(Host.RunUntil(() => PhotonNetwork.inRoom, 1f));
		Assert.Equal("PASSWORD_abc<>Parm<>Locked", PhotonNetwork.room.name);
		Assert.True(Host.RunUntil(() => Virtual.MainPlayer != null, 5f));
		Assert.Equal("TheWorld", Application.loadedLevelName);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void StartServerChecksPortMaxPlayersNamesPasswordInOrder()
	{
		Load();
		Host.Run(0.5f);
		NetworkManager nm = Virtual.NetworkManager;
		Text error = Find<Text>("Canvas/MultiplayerPage/ServerListPage/ErrorText");
		InputField port = Find<InputField>("Canvas/MultiplayerPage/ServerListPage/PortField");
		Button create = Find<Button>("Canvas/MultiplayerPage/ServerListPage/CreateServer");
		Host.Click(Find<Button>("Canvas/MainPanel/MultiplayerButton"));
		Host.Step();
		// Each Create press below fixes the field that failed before and leaves the next one
		// wrong, so every press gives one error: port 70000, then max players 0, then the empty
		// server name, then the empty user name, then a password toggled on but left empty.
		Host.EndEdit(Find<InputField>("Canvas/MultiplayerPage/ServerListPage/MaxPlayersField"), "0");
		Host.EndEdit(port, "70000");
		Host.EndEdit(Find<InputField>("Canvas/MultiplayerPage/ServerListPage/ServerNameField"), "");
		Host.Click(create);
		Host.EndEdit(port, "25000");
		Host.Click(create);
		nm.MaxPlayers("20");
		Host.Click(create);
		nm.ServerName("Arena");
		nm.Username("");
		Host.Click(create);
		nm.Username("Ivan");
		Host.Click(Find<Toggle>("Canvas/MultiplayerPage/ServerListPage/UsePassword"));
		Host.Click(create);
		// Each new error goes at the top of the text with a newline after it, which is why the
		// list runs from the last press to the first and ends with an empty string.
		Assert.Equal(new[] { "Error: Invalid Password", "Error: Invalid Userame", "Error: Invalid Server Name", "Error: Invalid Max Players Number", "Error: Invalid Port Number", "" }, error.text.Split('\n'));
		Assert.False(PhotonNetwork.inRoom);
		Host.Step();   // the password field shows with the toggle
		// With pw entered, the room is made with the password in front of the name.
		Host.EndEdit(Find<InputField>("Canvas/MultiplayerPage/ServerListPage/ServerPasswordField"), "pw");
		Host.Click(create);
		Assert.True(Host.RunUntil(() => PhotonNetwork.inRoom, 1f));
		Assert.Equal("PASSWORD_pw<>Parm<>Arena", PhotonNetwork.room.name);
		Assert.Equal(8, PhotonNetwork.room.maxPlayers);
	}

	[Fact]
	public void OpenRoomConnectRetriesAndNoInternetIconShows()
	{
		Load();
		Host.AddRoom("Arena", 2, 8);
		Host.Click(Find<Button>("Canvas/MainPanel/MultiplayerButton"));
		Host.Run(2f);
		MultiPlayer mp = Object.FindObjectOfType<MultiPlayer>();
		// The room goes away after it is listed, so the join keeps failing and retrying.
		Host.RemoveRoom("Arena");
		GameObject.Find("Canvas/MultiplayerPage/ServerListPage/ServerList").GetComponentInChildren<ServerButtonHandler>().JoinServer();
		Host.Run(6f);
		// After 6 s the page reports the second attempt.
		Assert.Equal(MPMenu.TryConnect, mp.Menu);
		Assert.Equal("Connecting 2..", mp.TryConnect.text);
		Host.Click(Find<Button>("Canvas/MultiplayerPage/TryConnectPage/CancelConnect"));
		Assert.Equal(MPMenu.ServerList, mp.Menu);
		// The closed room's row is gone, and the cancelled attempt joins no more when the room comes back.
		Assert.Empty(GameObject.Find("Canvas/MultiplayerPage/ServerListPage/ServerList").GetComponentsInChildren<ServerButtonHandler>());
		Host.AddRoom("Arena", 2, 8);
		Host.Run(6f);
		Assert.False(PhotonNetwork.inRoom);

		Image icon = Find<Image>("Canvas/NoInternet");
		// The no-internet icon follows reachability on the next frame, both on and off.
		Host.Reachability = NetworkReachability.NotReachable;
		Host.Step();
		Assert.True(icon.enabled);
		Host.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Host.Step();
		Assert.False(icon.enabled);
	}

	// ---- J9 ----
	[Fact]
	public void J9_ChatAnnouncesThePlayerAndOneWhoLeaves()
	{
		Load();
		Host.Run(0.5f);
		NetworkManager nm = Virtual.NetworkManager;
		nm.ServerName("Arena");
		Host.Click(Find<Button>("Canvas/MainPanel/MultiplayerButton"));
		Host.Step();
		Host.Click(Find<Button>("Canvas/MultiplayerPage/ServerListPage/CreateServer"));
		Assert.True(Host.RunUntil(() => Virtual.MainPlayer != null, 5f));
		ChatSystem chat = Object.FindObjectOfType<ChatSystem>();
		Host.Run(0.5f);
		// The chat announces the player's own name once the room is joined.
		Assert.Contains(nm.advancedSettings.username, chat.chatBox.text);
		Host.AddPlayer("Bob");
		Host.Step(2);
		Assert.Equal(new[] { nm.advancedSettings.username, "Bob" }, PhotonNetwork.playerList.Select(p => p.name));
		// The player list keeps one row a player however many frames it stays open.
		Click(Virtual.MainPlayer, "OGame/MenuButton");
		Host.Step();
		Click(Virtual.MainPlayer, "OMenu/PlayersButton");
		// Five frames with the list open must still give one row per player.
		Host.Step(5);
		Transform rows = Virtual.MainPlayer.transform.Find("Canvas/PlayerList/Panel/Rows");
		Assert.Equal(new[] { nm.advancedSettings.username, "Bob" }, rows.Cast<Transform>().Select(r => r.Find("Name").GetComponent<Text>().text));
		Host.RemovePlayer("Bob");
		Host.Run(0.5f);
		// The newest line is at the start of the chat box.
		Assert.StartsWith(" disconnected Bob\n", chat.chatBox.text);
		Assert.Equal(new[] { nm.advancedSettings.username }, rows.Cast<Transform>().Select(r => r.Find("Name").GetComponent<Text>().text));
		Assert.Equal(new[] { nm.advancedSettings.username }, PhotonNetwork.playerList.Select(p => p.name));
		Assert.Empty(Host.Errors);
	}

	// ---- J10 ----
	[Fact]
	public void J10_GooglePlaySignsInScoresAndUnlocksByTime()
	{
		Load();
		// Sign-in is asked for as soon as the menu starts.
		Assert.Contains("SignInPage", Host.AmazonShownUIs);
		Host.Run(2.5f);
		GoogleControler gc = Virtual.GController;
		Assert.True(gc.Authericated);
		Assert.Contains("ACHIEVEMENT_ID_PLACEHOLDER_SIGNIN", Host.GooglePlayUnlockedAchievements);
		Assert.Equal("BILLING_PUBLIC_KEY_PLACEHOLDER", Host.BillingPublicKey);
		// At 0.5 s per frame, 600 s gives ten scores, about one a minute, the last near 600; by
		// then the first timed achievement is unlocked and the second is not.
		Host.FrameDelta = 0.5f;
		Host.Run(600f);
		Assert.Equal(10, Host.GooglePlayScores.Count);
		Assert.Equal(600L, Host.GooglePlayScores.Last().Value, 1L);
		Assert.Contains("ACHIEVEMENT_ID_PLACEHOLDER_1", Host.GooglePlayUnlockedAchievements);
		Assert.DoesNotContain("ACHIEVEMENT_ID_PLACEHOLDER_2", Host.GooglePlayUnlockedAchievements);
		Host.Click(Find<Button>("Canvas/MainPanel/AllLeaderboardsButton"));
		Assert.Equal("LeaderBoards", Host.GooglePlayShownUIs.Last());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void FailedSignInLeavesTheGameUnauthenticated()
	{
		// With sign-in failing, no achievement is unlocked, not even the sign-in one.
		Host.GoogleSignInSucceeds = false;
		Load();
		Host.Run(2.5f);
		Assert.False(Virtual.GController.Authericated);
		Assert.Empty(Host.GooglePlayUnlockedAchievements);
	}

	// ---- J11 ----
	[Fact]
	public void J11_AdsShowUntilAdsAreBoughtOff()
	{
		Load();
		Host.Run(1f);
		// Both the menu banner and the interstitial are shown within 1 s of start.
		Assert.Contains(Host.AdsShown, a => a.StartsWith("AdMob banner ca-app-pub-menu-banner"));
		Assert.Contains("AdMob interstitial ca-app-pub-menu-interstitial", Host.AdsShown);

		Shop shop = Object.FindObjectOfType<Shop>();
		shop.TryBuy(System.Array.FindIndex(shop.Items, i => i.Keys[0].Key == MenuScene.DeleteAdsKey));
		Assert.True(Host.CompletePurchase(MenuScene.DeleteAdsKey));
		Host.Step();
		Assert.True(save.GarantedSave.AdDisabled);
		int shown = Host.AdsShown.Count;
		// After the purchase, 61 s pass with no new ad, and the banner is off screen.
		Host.Run(61f);
		Assert.Equal(shown, Host.AdsShown.Count);
		Assert.False(MobileAd.registerdBanners["Menu_MenuBanner"].IsOnScreen);

		Assert.Empty(Host.Errors);
	}

	// J11 rules: a banner on screen when ads are bought off goes with the menu.
	[Fact]
	public void BannerBoughtOffGoesWithTheMenu()
	{
		Load();
		Host.Run(1f);
		GoogleMobileAdBanner banner = MobileAd.registerdBanners["Menu_MenuBanner"];
		Assert.True(banner.IsOnScreen);
		// Ads are switched off on the save directly, with no purchase, while the banner is still
		// up; leaving for the world must take it down.
		save.GarantedSave.AdDisabled = true;
		Play();
		Assert.True(Host.RunUntil(() => Virtual.MainPlayer != null, 10f));
		Assert.False(banner.IsOnScreen);
	}
}
