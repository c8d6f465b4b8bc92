/*
 * Drives the game through the test host by loading scenes, stepping frames and reading player
 * components and save files. The save facts use LoadMenu twice, destroying the SaveSystem in
 * between, so that a new SaveSystem must rebuild its state from Save.ks, GarantedSave.ks and
 * PlayerPrefs. The world facts start from StartWorld, sometimes seeding Virtual.SaveSystem.SI
 * first. They then feed input through Host axes, keys and UI clicks, and check the player's
 * movement, cameras, inventory and cloth baking. Host.Errors is expected to stay empty where
 * checked, so any error logged during the run fails the fact.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using DigitalOpus.MB.Core;
using UnityEngine;
using Xunit;

public class PlayerTests : HostTest
{
	/// <summary>
	/// Both save files are expected in Application.persistentDataPath, so every file check and
	/// delete goes through this path.
	/// </summary>
	static string SaveFile(string name) { return Path.Combine(Application.persistentDataPath, name); }

	/// <summary>
	/// The scenes are registered before "Menu" is loaded, and 0.2 s of running lets the menu create
	/// Virtual.SaveSystem; a second call after the SaveSystem is destroyed yields a new instance
	/// that reads the files.
	/// </summary>
	static void LoadMenu()
	{
		GameScenes.Register();
		Host.LoadScene("Menu");
		Host.Run(0.2f);
	}

	// J12: a new game's save, Save/Start round trip through Save.ks and the encrypted GarantedSave.ks.
	[Fact]
	public void SaveWritesBothFilesAndANewStartReadsThemBack()
	{
		LoadMenu();
		SaveSystem save = Virtual.SaveSystem;
		// The fresh SaveSystem is expected to start at 1000 coins and 50 fuel.
		Assert.Equal(1000, save.GarantedSave.Coins.GetValue());
		Assert.Equal(50f, save.GarantedSave.Fuel.GetValue());
		string shirt = save.SI.Cloths[1].Name;
		// The accepted shirt names are Shirt1–3, Shirt5–9 and Shirt10–21; the accepted pants are
		// Pants1–3 or Pants5.
		Assert.Matches("^Shirt([1-35-9]|1[0-9]|2[01])$", shirt);
		Assert.Matches("^Pants[1-35]$", save.SI.Cloths[2].Name);
		// Coins and fuel are replaced with new SafeInt and SafeFloat wrappers rather than changed
		// in place.
		save.GarantedSave.Coins = new SafeInt(1234);
		save.GarantedSave.Fuel = new SafeFloat(75f);
		save.Save();
		// The UTF-8 view of GarantedSave.ks must not contain the text "1234", so the coins value
		// cannot be stored as readable digits.
		Assert.DoesNotContain("1234", System.Text.Encoding.UTF8.GetString(File.ReadAllBytes(SaveFile("GarantedSave.ks"))));
		// DestroyImmediate removes the SaveSystem at once, so the next LoadMenu builds a different
		// instance, as the following NotSame check confirms.
		Object.DestroyImmediate(save.gameObject);
		LoadMenu();
		Assert.NotSame(save, Virtual.SaveSystem);
		Assert.Equal(1234, Virtual.SaveSystem.GarantedSave.Coins.GetValue());
		Assert.Equal(75f, Virtual.SaveSystem.GarantedSave.Fuel.GetValue());
		Assert.Equal(shirt, Virtual.SaveSystem.SI.Cloths[1].Name);
		Assert.True(Virtual.SaveSystem.HasLastSave);
		// Save.ks is deleted before quitting, so finding it again afterwards shows that quitting
		// writes the save.
		File.Delete(SaveFile("Save.ks"));
		Host.Quit();
		Assert.True(File.Exists(SaveFile("Save.ks")));
		Assert.Empty(Host.Errors);
	}

	// J12 rules: another "BCP" key resets the currency; old PlayerPrefs coins/fuel move once and leave the save; DeleteSave is not undone on quit.
	[Fact]
	public void SaveRulesKeyOldPrefsDeleteAndQuit()
	{
		LoadMenu();
		Virtual.SaveSystem.GarantedSave.Coins = new SafeInt(5);
		Virtual.SaveSystem.Save();
		string shirt = Virtual.SaveSystem.SI.Cloths[1].Name;
		Object.DestroyImmediate(Virtual.SaveSystem.gameObject);
		// The "BCP" key is replaced after the save of 5 coins, yet 300 is expected after the
		// reload: the saved currency is dropped and the old prefs value is taken instead.
		PlayerPrefs.SetString("BCP", NoSecurity.GenerateKey());
		// The old coins preference holds 300 XOR 123, which is 343; expecting 300 means the reader
		// applies the XOR with 123 again.
		PlayerPrefs.SetInt("Coins", 300 ^ 123);
		PlayerPrefs.SetFloat("Fuel", int.MaxValue - 70f);
		LoadMenu();
		SaveSystem save = Virtual.SaveSystem;
		Assert.Equal(300, save.GarantedSave.Coins.GetValue());
		// The fuel preference is near int.MaxValue, yet the loaded fuel must land between 0 and
		// 200.
		Assert.InRange(save.GarantedSave.Fuel.GetValue(), 0f, 200f);
		// The old Coins and Fuel keys must be gone after the move, so a later start cannot add
		// them twice.
		Assert.False(PlayerPrefs.HasKey("Coins") || PlayerPrefs.HasKey("Fuel"));
		// The shirt still matches after the key change, so only the currency is reset.
		Assert.Equal(shirt, save.SI.Cloths[1].Name);
		save.DeleteSave();
		Assert.False(File.Exists(SaveFile("Save.ks")));
		Host.Quit();
		// Unlike the first fact, quitting after DeleteSave does not write Save.ks back.
		Assert.False(File.Exists(SaveFile("Save.ks")));
		// The LZMA helpers are private statics and are reached by reflection; 4000 identical bytes
		// must shrink to under 400, at least 10 to 1, and come back byte for byte.
		byte[] data = Enumerable.Repeat((byte)7, 4000).ToArray();
		MethodInfo pack = typeof(SaveSystem).GetMethod("CompressFileLZMA", BindingFlags.Static | BindingFlags.NonPublic);
		MethodInfo unpack = typeof(SaveSystem).GetMethod("DecompressFileLZMA", BindingFlags.Static | BindingFlags.NonPublic);
		byte[] packed = (byte[])pack.Invoke(null, new object[] { data });
		Assert.True(packed.Length < 400);
		Assert.Equal(data, (byte[])unpack.Invoke(null, new object[] { packed }));
	}

	// J12 in the world: the saved position, health, ammo and antidotes come back; the periodic save writes them; DestroyTree.
	[Fact]
	public void InventoryRestoresAndPeriodicallySavesThePlayer()
	{
		// The callback fills SI with a saved state, and the assertions below expect the spawned
		// player to carry exactly those values.
		GameObject player = StartWorld(() => {
			SaveInfo si = Virtual.SaveSystem.SI;
			si.infoSaved = true; si.position = new Vector3(3, 0, 7); si.hp = 55; si.food = 40; si.water = 30;
			si.Weapons = new[] { new WeaponSaved("Pistol", 5) };
			// Radiation has 20 s left, while Bio and Poison hold -1.
			si.SaveAnti = new[] { new SaveAntidot { Zone = ZoneState.Radiation, NormalTime = 20 }, new SaveAntidot { Zone = ZoneState.Bio, NormalTime = -1 }, new SaveAntidot { Zone = ZoneState.Poison, NormalTime = -1 } };
		});
		MainHealth health = player.GetComponent<MainHealth>();
		Assert.True(Vector3.Distance(new Vector3(3, 0, 7), player.transform.position) < 0.5f);
		// Health 54–55 allows for a small loss between spawn and the check.
		Assert.InRange(health.Health, 54f, 55f);
		Assert.Equal(5, player.GetComponent<Weapons>().MyInfo("Pistol").AllThird.GetComponent<Gun>().readyAmmo);
		// Only the radiation antidote has positive time, and it becomes LastAntidot; it ends about
		// 20 s after level load.
		Assert.Same(health.Antidots[0], health.LastAntidot);
		Assert.InRange(health.LastAntidot.TimeEnd - Time.timeSinceLevelLoad, 19f, 20f);
		SaveSystem save = Virtual.SaveSystem;
		// SetSave reloads SI from the Save.ks bytes on disk. Matching health, position, ammo and
		// the 19–20 s remaining antidote time show that the periodic save wrote the live state.
		save.SetSave(File.ReadAllBytes(SaveFile("Save.ks")));
		Assert.InRange(save.SI.hp, 54f, 55f);
		Assert.True(Vector3.Distance(new Vector3(3, 0, 7), save.SI.position) < 0.5f);
		Assert.Equal(5, save.SI.Weapons.First(w => w.Name == "Pistol").AmmoIn);
		Assert.InRange(save.SI.SaveAnti[0].NormalTime, 19f, 20f);
		// Both ids are recorded, in call order, in the entry of Trees whose index is the second
		// argument. Trees holds one entry per Helper terrain.
		save.DestroyTree(11, 0);
		save.DestroyTree(12, 0);
		Assert.Equal(new[] { 11, 12 }, save.SI.Trees[0].ids);
		Assert.Equal(Object.FindObjectOfType<Helper>().terrains.Length, save.SI.Trees.Length);
	}

	// J13: Mobile merges keys, axes, on-screen buttons; Controller walks, jumps, crouches, swims; MouseLock turns.
	[Fact]
	public void MobileAndControllerMoveThePlayer()
	{
		GameObject player = StartWorld();
		Mobile mobile = player.GetComponent<Mobile>();
		Controller controller = player.GetComponent<Controller>();
		Rigidbody rg = player.GetComponent<Rigidbody>();
		Animator anim = controller.__animator;
		// SetKey("D") makes D count as pressed and the Horizontal axis read 1 for that frame only;
		// one Step clears it.
		mobile.SetKey("D");
		Assert.True(mobile.GetKey(KeyCode.D));
		Assert.Equal(1f, mobile.GetAxis("Horizontal"));
		Host.Step();
		Assert.False(mobile.GetKey(KeyCode.D));
		// While running, SetMove(1, 0) is expected to give Walk (0, 2), with the x input showing
		// up on y and doubled.
		mobile.Run();
		mobile.SetMove(new Vector2(1, 0));
		Assert.Equal(new Vector2(0, 2), mobile.Walk);
		mobile.StopRun();
		Host.SetAxis("Horizontal", -1f);
		Vector3 start = player.transform.position;
		Host.Run(1f);
		// Holding Horizontal at -1 for 1 s should move the player 7–11 m toward -x and set the
		// animator Direction to -1.
		Assert.InRange(start.x - player.transform.position.x, 7f, 11f);
		Assert.Equal(-1f, anim.GetFloat("Direction"));
		Host.SetAxis("Horizontal", 0f);
		// While the menu is open, Walk drops to zero within two steps even though no axis is held.
		player.GetComponent<Inventory>().GoMenu();
		Host.Step(2);
		Assert.Equal(Vector2.zero, mobile.Walk);
		player.GetComponent<Inventory>().GoGame();
		Host.PressKey(KeyCode.Space);
		// The jump must reach an upward speed above 5 within 1 s; 2 s later the player is back
		// near ground height, y from -0.1 to 0.2.
		Assert.True(Host.RunUntil(() => rg.velocity.y > 5f, 1f));
		Host.Run(2f);
		Assert.InRange(player.transform.position.y, -0.1f, 0.2f);
		Host.PressKey(KeyCode.C);
		Host.Run(0.5f);
		Assert.True(controller.curCrouch);
		Assert.Equal(1f, anim.GetFloat("Crouch"));
		// With InWater set, the Crouch animator value is expected to go below 0, the swimming
		// state, even from a crouch where it was 1.
		controller.hp.InWater = true;
		Host.Run(0.1f);
		controller.GetComponent<WaterCheck>().enabled = false;
		Host.Run(0.5f);
		Assert.True(anim.GetFloat("Crouch") < 0f);
		Quaternion before = player.transform.rotation;
		Host.SetAxis("Mouse X", 1f);
		// Mouse X at 1 for five frames must turn the player by more than one degree.
		Host.Step(5);
		Host.SetAxis("Mouse X", 0f);
		Assert.True(Quaternion.Angle(before, player.transform.rotation) > 1f);
		mobile.ShowButton("BuildButton");
		// The wait is a little over 2 s before the first button's Show object is checked.
		Host.Run(2.1f);
		Assert.True(mobile.Buttons[0].Show.activeSelf);
	}

	// J14: V toggles the view, crouch lowers the first-person view, the orbit camera starts at its distance, caves switch rendering,
	// Locker forces a view, the flashlight follows.
	[Fact]
	public void SwitcherTogglesViewsAndFlashlightFollows()
	{
		GameObject player = StartWorld();
		Switcher sw = player.GetComponent<Switcher>();
		Flashlight light = player.GetComponent<Flashlight>();
		// The player starts in first person, with the first-person camera and flashlight on and
		// the third-person flashlight off.
		Assert.Equal(SeePack.First, sw.See);
		Assert.True(sw.FirstCamera.enabled && light.First.enabled && !light.Third.enabled);
		float standing = sw.All.transform.localPosition.y;
		Host.PressKey(KeyCode.C);
		Host.Run(1.5f);
		// After crouching, the All view holder must sit more than 0.4 m below its standing height.
		Assert.True(sw.All.transform.localPosition.y < standing - 0.4f);
		Host.PressKey(KeyCode.V);
		Host.Step(2);
		Assert.Equal(SeePack.Third, sw.See);
		Assert.Same(sw.ThirdCameraC, sw.CurCam);
		Assert.True(sw.ThirdCameraG.activeSelf && !sw.FirstCamera.enabled && !light.First.enabled && light.Third.enabled);
		MouseOrbit orbit = sw.ThirdCameraG.GetComponent<MouseOrbit>();
		Host.Run(1f);
		// The orbit camera settles at 5 m from its target, compared to one decimal place.
		Assert.Equal(5f, Vector3.Distance(orbit.transform.position, orbit.target.position), 1);
		// A wall 4 m behind the head: the camera stops 3 m nearer; a wall within 3 m: it stays behind the head at distanceMin.
		Vector3 back = -player.transform.forward;
		GameObject wall = new GameObject("Wall");
		// The 4 × 1 × 0.2 m box is turned like the player, so its wide face blocks the line from
		// head to camera.
		wall.transform.rotation = player.transform.rotation;
		wall.transform.position = orbit.target.position + back * 4f;
		wall.AddComponent<BoxCollider>().size = new Vector3(4f, 1f, 0.2f);
		Host.Run(1f);
		Assert.InRange(Vector3.Distance(orbit.transform.position, orbit.target.position), 0.8f, 1f);
		wall.transform.position = orbit.target.position + back * 1.5f;
		Host.Run(1f);
		Assert.Equal(orbit.distanceMin, Vector3.Distance(orbit.transform.position, orbit.target.position), 1);
		// A positive dot product with the backward direction keeps the camera behind the head and
		// not pushed through to the front.
		Assert.True(Vector3.Dot(orbit.transform.position - orbit.target.position, back) > 0f);
		Object.Destroy(wall);
		// Entering a cave is expected to switch the first-person camera to VertexLit rendering
		// after one step.
		Virtual.Cave.Entered = true;
		Host.Step();
		Assert.Equal(RenderingPath.VertexLit, sw.FirstCamera.renderingPath);
		// With Locker at Lock.First, pressing V keeps or returns the first-person view instead of
		// toggling.
		sw.Locker = Lock.First;
		Host.PressKey(KeyCode.V);
		Host.Step(2);
		Assert.Equal(SeePack.First, sw.See);
		Assert.Same(sw.FirstCamera, sw.CurCam);
	}

	// J15: menus, slot select, move/swap, cloth slots, delete to the world, eating, cells, cloth baking, exit.
	[Fact]
	public void InventoryMenusSlotsAndItems()
	{
		GameObject player = StartWorld();
		Inventory inv = player.GetComponent<Inventory>();
		inv.AddItem("Meat", 3);
		inv.AddItem("Hat", 1);
		Host.Step(2);
		// Cell 0 shows the stack count "3" as text and the Meat icon taken from ItemBase.
		Assert.Equal("3", inv.Cells[0].HowMuch.text);
		Assert.Same(inv.ItemBase.First(b => b.Name == "Meat").Icon, inv.Cells[0].Image.sprite);
		// Click presses the UI element at this path under the player; selecting Cell1 sets
		// selectItem and enables that cell's Set highlight.
		Click(player, "OSlots/Cell1");
		Host.Step();
		Assert.Equal(1, inv.selectItem);
		Assert.True(inv.Cells[1].Set.enabled);
		Click(player, "OSlots/InventoryButton");
		Host.Step();
		Assert.True(inv.OInventory.activeSelf && !inv.OGame.activeSelf);
		Click(player, "OSlots/Cell0");
		Host.Step();
		MainHealth health = inv.health;
		health.Food = 10;
		Click(player, "OInventory/IInventory/EatButton");
		// Eating one meat from food 10 should leave food at 59–60 and two meat in the stack.
		Assert.InRange(health.Food, 59f, 60f);
		Assert.Equal(2, inv.CountItem("Meat"));
		// DMove followed by a target cell moves the selected stack from slot 0 to slot 5 and
		// leaves slot 0 Nulled.
		Click(player, "OInventory/IInventory/DMove");
		Click(player, "OInventory/IInventory/Cell5");
		Assert.Equal("Meat", inv.Items[5].Name);
		Assert.True(inv.Items[0].Nulled);
		Click(player, "OSlots/Cell1");
		Host.Step();
		Click(player, "OInventory/IInventory/DMove");
		Click(player, "OInventory/IInventory/ClothCell0");
		Host.Step();
		Assert.Equal("Hat", inv.Cloths[0].Name);
		// Baking is checked after 5.5 s: the baker's combined mesh must hold both the hat and the
		// worn shirt, Hair1 must be hidden, and cloth cell 0 must show the hat icon.
		Host.Run(5.5f);
		ClothSync sync = inv.ClothSync;
		Assert.Contains(sync.ClothBase.First(c => c.Name == "Hat").AllObject, sync.Baker.meshCombiner.objectsInCombinedMesh);
		Assert.Contains(sync.ClothBase.First(c => c.Name == inv.Cloths[1].Name).AllObject, sync.Baker.meshCombiner.objectsInCombinedMesh);
		Assert.False(sync.PlayerCustoms.First(c => c.Name == "Hair1").Object.activeSelf);
		Assert.Same(inv.ClothBase.First(c => c.Name == "Hat").Icon, inv.ClothCells[0].Image.sprite);
		// the new-game shirt, taken off into the inventory and dropped, lies in the world
		string shirt = inv.Cloths[1].Name;
		Click(player, "OInventory/IInventory/ClothCell1");
		Host.Step();
		Click(player, "OInventory/IInventory/DMove");
		Click(player, "OInventory/IInventory/Cell6");
		// Moving the shirt into Cell6 empties cloth slot 1.
		Assert.True(inv.Cloths[1].Nulled);
		// the buttons follow a change of the selected item's name, so the meat is selected in between
		Click(player, "OInventory/IInventory/Cell5");
		Host.Step();
		Click(player, "OInventory/IInventory/Cell6");
		Host.Step();
		Click(player, "OInventory/IInventory/DDelete");
		Host.Step(2);
		Assert.True(inv.Items[6].Nulled);
		// The deleted shirt becomes one ItemInfer with howMuch 1 within 0.1 m of ItemSpawnPos.
		Assert.Contains(Object.FindObjectsOfType<ItemInfer>(), i => i.Name == shirt && i.howMuch == 1 && Vector3.Distance(i.transform.position, inv.ItemSpawnPos.position) < 0.1f);
		Host.PressKey(KeyCode.Escape);
		Host.Step();
		// Escape opens the menu and hides the inventory.
		Assert.True(inv.OMenu.activeSelf && !inv.OInventory.activeSelf);
		Assert.Empty(Host.Errors);
		Click(player, "OMenu/ExitButton");
		// The exit button must bring back the "Menu" scene within 5 s.
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "Menu", 5f));
	}

	// J15 rules: a first selection shows Move, Delete and Eat; a cloth slot refuses another item type; a worn-out item empties its cell; Minus spans stacks.
	[Fact]
	public void InventoryRefusesWrongClothSlotsAndClearsWornOutItems()
	{
		GameObject player = StartWorld();
		Inventory inv = player.GetComponent<Inventory>();
		inv.AddItem("Meat", 15);
		inv.AddItem("Axe", 1);
		Host.Step(2);
		// Fifteen meat split into stacks of 10 and 5, so a Meat stack holds at most 10, and the
		// axe goes to slot 2.
		Assert.Equal(new[] { 10, 5 }, new[] { inv.Items[0].howMuch, inv.Items[1].howMuch });
		inv.GoInv();
		// Slot 5 is empty, so selecting it and then slot 0 is the case where the buttons appear
		// for the first real selection.
		inv.SetCurItem(5);
		Host.Step();
		inv.SetCurItem(0);
		Host.Step();
		Assert.True(inv.DMove.activeSelf && inv.DDelete.activeSelf && inv.EatButton.activeSelf);
		inv.StartTransform();
		// With meat in transfer, cloth slot 0 stays empty and the meat stays in slot 0.
		inv.SetCurCloth(0);
		Assert.True(inv.Cloths[0].Nulled);
		Assert.Equal("Meat", inv.Items[0].Name);
		inv.StopTransform();
		// Taking 12 from stacks of 10 and 5 drains the first and takes 2 from the second, leaving
		// 3.
		inv.Minus("Meat", 12);
		Assert.Equal(3, inv.CountItem("Meat"));
		// An axe with Health 0 is cleared within two steps, and its cell image is turned off.
		inv.Items[2].Health = 0;
		Host.Step(2);
		Assert.True(inv.Items[2].Nulled);
		Assert.False(inv.Cells[2].Image.enabled);
		Assert.Empty(Host.Errors);
	}
}
