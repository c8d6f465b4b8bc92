using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The item jobs J16 (picking up), J17 (crafting), J19 (building), J20 (weapon switching), started as the program starts them.</summary>
public class ItemJobTests : HostTest
{
	static int Count(Inventory inv, string name) { return inv.Items.Where(i => i.Name == name).Sum(i => i.howMuch); }

	/// <summary>Lays a world pickup of the item at the given distance ahead of the player's view and clicks on it.</summary>
	static GameObject ClickPickup(GameObject player, string name, int howMuch, float distance = 4f)
	{
		Camera cam = player.GetComponent<Switcher>().CurCam;
		Vector3 at = cam.transform.position + cam.transform.forward * distance;
		GameObject item = (GameObject)Object.Instantiate(Host.FindPrefab(name), at, Quaternion.identity);
		item.GetComponent<ItemInfer>().howMuch = howMuch;
		Host.Step();
		Host.MousePosition = cam.WorldToScreenPoint(at);
		Host.ClickMouse(0);
		Host.Step(2);
		return item;
	}

	/// <summary>Puts the item into the first empty slot and selects that slot as the slot buttons do.</summary>
	static int Select(Inventory inv, string name)
	{
		int slot = inv.FindEmpty();
		inv.AddItem(name, 1, 100f);
		Click(inv.gameObject, "OGame/SelectSlot" + slot);
		Host.Step(2);
		return slot;
	}

	// J16: a click on an "Item" in reach adds it to the inventory, ends the mission with its key and removes it from the world.
	[Fact]
	public void J16_ClickingAnItemPicksItUpAndEndsItsMission()
	{
		GameObject player = StartWorld(() => {
			Virtual.SaveSystem.HasLastSave = true;
			Virtual.SaveSystem.SI.MissionNaw = new[] { new Mission { Name = "FIND FOOD" }, new Mission { Name = "FIND AXE" }, new Mission { Name = "KILL ZOMBIES" } };
		});
		Inventory inv = player.GetComponent<Inventory>();
		GameObject meat = ClickPickup(player, "Meat", 3);
		Assert.True(meat == null);
		Assert.Equal(3, Count(inv, "Meat"));
		MissionControl missions = inv.MissionControl;
		Assert.True(missions.MissionNaw.Single(m => m.Name == "FIND FOOD").Ended);
		Assert.False(missions.MissionNaw.Single(m => m.Name == "FIND AXE").Ended);
		Assert.Empty(Errors());
	}

	// J16 rules: stacking past the maximum opens a new stack; fuel refills instead of being carried; spear heads go on the spear;
	// nothing is picked up out of reach, outside the game view, or with a full inventory.
	[Fact]
	public void J16_StackingFuelSpearHeadsAndRefusals()
	{
		GameObject player = StartWorld();
		Inventory inv = player.GetComponent<Inventory>();
		ClickPickup(player, "Wood", 45);
		ClickPickup(player, "Wood", 10);
		Assert.Equal(new[] { 50, 5 }, inv.Items.Where(i => i.Name == "Wood").Select(i => i.howMuch).ToArray());

		Virtual.SaveSystem.GarantedSave.Fuel = new SafeFloat(20f);
		Assert.True(ClickPickup(player, "Fuel", 1) == null);
		Assert.Equal(100f, Virtual.SaveSystem.GarantedSave.Fuel.GetValue());
		Assert.Equal(0, Count(inv, "Fuel"));
		Host.Step();
		Assert.Equal(100f, inv.Fuel.value);

		Select(inv, "Spear");
		Assert.True(ClickPickup(player, "SkullHead", 1) == null);
		Assert.Equal(0, Count(inv, "SkullHead"));
		SpearHeadSync heads = inv.SpearHeadSyncer;
		Assert.Equal(new[] { "", "SkullHead" }, heads.Items.Select(i => i.Name).ToArray());
		Host.Run(1.1f);
		Assert.True(heads.HeadOnSpear[1].ThirdObj.activeSelf && heads.HeadOnSpear[1].FirstObj.activeSelf);
		Assert.False(heads.HeadOnSpear[0].ThirdObj.activeSelf);
		Assert.Same(heads.Items, Virtual.SaveSystem.SI.SpearHeads);

		Assert.False(ClickPickup(player, "Meat", 1, 20f) == null);
		inv.GoInv();
		Assert.False(ClickPickup(player, "Meat", 1) == null);
		inv.GoInv();
		for (int i = 0; i < inv.Items.Length; i++) if (inv.Items[i].Nulled) inv.Items[i] = (Item)inv.FindItemBase("Axe");
		Assert.False(ClickPickup(player, "Meat", 1) == null);
		Assert.Equal(0, Count(inv, "Meat"));
		Assert.Empty(Errors());
	}
	// J17: the recipe row selects Spear, the + button doubles it, TryCraft takes the ingredients and delivers after CraftLength.
	[Fact]
	public void J17_CraftingTakesIngredientsAndDeliversAfterItsLength()
	{
		GameObject player = StartWorld();
		Inventory inv = player.GetComponent<Inventory>();
		CraftBook book = inv.CBook;
		inv.AddItem("Wood", 5, 100f);
		inv.AddItem("Stone", 2, 100f);
		Click(player, "OSlots/InventoryButton");
		Host.Step();
		Click(player, "OInventory/Page0");
		Click(player, "OInventory/Recipe0");
		Host.Step();
		Click(player, "OInventory/ICraftItem/PlusHowMuch");
		Host.Step(2);
		Assert.Equal("Spear", book.SInfo.Name.text);
		Assert.Equal("5/4", book.Cell[0].HowMuch.text);
		Assert.Equal(Color.green, book.Cell[1].HowMuch.color);
		Assert.False(book.Cell[2].All.activeSelf);
		Click(player, "OInventory/ICraftItem/CraftButton");
		Assert.Equal(1, Count(inv, "Wood"));
		Assert.Equal(0, Count(inv, "Stone"));
		Assert.True(book.CraftNaw);
		Host.Run(1.5f);
		Assert.InRange(book.ICraft.State.fillAmount, 0.4f, 0.6f);
		Assert.Equal(0, Count(inv, "Spear"));
		Host.Run(1.6f);
		Assert.False(book.CraftNaw);
		Assert.Equal(2, Count(inv, "Spear"));
		Assert.Equal("Craft", inv.curCraft);
		Assert.Empty(Errors());
	}

	// J17 rules: rows scroll within the page and a row picks the recipe shown in it; the quantity field and buttons
	// stay within their bounds (an emptied field logs the game's parse error and reads 0 again); missing ingredients
	// change nothing and flash the craft button red.
	[Fact]
	public void J17_ScrollingQuantityAndMissingIngredients()
	{
		GameObject player = StartWorld();
		Inventory inv = player.GetComponent<Inventory>();
		CraftBook book = inv.CBook;
		Click(player, "OSlots/InventoryButton");
		Host.Step();
		for (int i = 0; i < 4; i++) Click(player, "OInventory/ScrollDown");
		Host.Step();
		Assert.Equal(2, book.curSee);
		Assert.Equal("Bandage", book.PageType[0].Name.text);
		Assert.False(book.PageType[1].All.activeSelf);
		Click(player, "OInventory/Recipe0");
		Assert.Equal("Bandage", book.curItem.Name);
		for (int i = 0; i < 3; i++) Click(player, "OInventory/ScrollUp");
		Click(player, "OInventory/Page1");
		Host.Step();
		Assert.Equal(0, book.curSee);
		Assert.Equal("Wall", book.PageType[0].Name.text);
		Click(player, "OInventory/Page0");
		Click(player, "OInventory/Recipe0");
		Host.Step();
		Assert.True(Host.EndEdit(book.SInfo.HowMuch, "3"));
		Host.Step();
		Assert.Equal(3, book.howMuchCraft);
		Assert.Equal("0/6", book.Cell[0].HowMuch.text);
		Host.EndEdit(book.SInfo.HowMuch, "");
		Assert.Empty(Errors());
		Host.Step();
		Assert.Equal("0", book.SInfo.HowMuch.text);
		Assert.Equal(0, book.howMuchCraft);
		Host.EndEdit(book.SInfo.HowMuch, "-2");
		Host.Step();
		Assert.Equal(0, book.howMuchCraft);
		Click(player, "OInventory/ICraftItem/MinusHowMuch");
		Host.Step();
		Assert.Equal(0, book.howMuchCraft);
		for (int i = 0; i < 102; i++) Click(player, "OInventory/ICraftItem/PlusHowMuch");
		Host.Step();
		Assert.Equal(100, book.howMuchCraft);
		Assert.Equal("100", book.SInfo.HowMuch.text);
		// back to the items, closed, opened again
		for (int i = 0; i < 3; i++) Click(player, "OSlots/InventoryButton");
		Host.Step();
		Assert.Equal(1, book.howMuchCraft);

		inv.AddItem("Wood", 1, 100f);
		Click(player, "OInventory/Recipe0");
		Host.Step();
		Assert.Equal(Color.black, book.Cell[0].HowMuch.color);
		Assert.Equal(Color.red, book.Cell[1].HowMuch.color);
		Click(player, "OInventory/ICraftItem/CraftButton");
		Assert.Equal(Color.red, book.SInfo.CraftButton.color);
		Assert.False(book.CraftNaw);
		Assert.Equal(1, Count(inv, "Wood"));
		Host.Run(0.4f);
		Assert.Equal(Color.white, book.SInfo.CraftButton.color);
		Assert.Equal(0, Count(inv, "Spear"));
		Assert.Empty(Errors());
	}
	static GameObject[] Walls() { return Object.FindObjectsOfType<Transform>().Where(t => t.name.StartsWith("WoodWall")).Select(t => t.gameObject).ToArray(); }

	// J19: selecting the Wall shows a green preview on the ground ahead, T turns it, E places it into the world and the save;
	// the placed wall comes back when the world is loaded again.
	[Fact]
	public void J19_BuildingPlacesAWallThatComesBackOnLoad()
	{
		GameObject player = StartWorld();
		Inventory inv = player.GetComponent<Inventory>();
		BuildType wall = player.GetComponent<Building>().Buildings[0];
		Select(inv, "Wall");
		Assert.True(wall.AllHere.activeSelf);
		Assert.True(wall.Green.activeSelf && !wall.Red.activeSelf);
		Vector3 at = wall.PositionObject.position;
		Assert.InRange(at.y, -0.1f, 0.5f);
		Assert.InRange((at - player.transform.position - player.transform.forward * 3f).magnitude, 0f, 0.6f);
		Host.HoldKey(KeyCode.T);
		Host.Run(1f);
		Host.ReleaseKey(KeyCode.T);
		Assert.InRange(wall.PositionObject.eulerAngles.y, 8f, 12f);
		Host.PressKey(KeyCode.E);
		Host.Step(2);
		Assert.False(wall.AllHere.activeSelf);
		GameObject placed = Walls().Single();
		Assert.True((placed.transform.position - wall.SpawnPos.position).magnitude < 0.01f);
		PlayerBuild saved = Virtual.SaveSystem.SI.Build.Builds.Single();
		Assert.Equal("WoodWall", saved.NameInBase);
		Assert.True((saved.position.Get - placed.transform.position).magnitude < 0.01f);
		Host.PressKey(KeyCode.Escape);
		Host.Step();
		Click(player, "OMenu/ExitButton");
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "Menu", 10f));
		Host.Run(0.5f);
		Play();
		Assert.True(Host.RunUntil(() => Virtual.MainPlayer != null && Walls().Length > 0, 10f));
		Assert.True((Walls().Single().transform.position - saved.position.Get).magnitude < 0.01f);
		Assert.Empty(Errors());
	}

	// J19 rules: a blocked spot shows red and E places nothing; selecting something else puts the preview away.
	[Fact]
	public void J19_BlockedSpotStaysRedAndCannotBePlaced()
	{
		GameObject player = StartWorld();
		Inventory inv = player.GetComponent<Inventory>();
		BuildType wall = player.GetComponent<Building>().Buildings[0];
		GameObject pole = new GameObject("Pole");
		pole.AddComponent<BoxCollider>().size = new Vector3(0.3f, 4f, 0.3f);
		pole.transform.position = player.transform.position + player.transform.forward * 3f + player.transform.right + Vector3.up * 2f;
		Select(inv, "Wall");
		Host.Step(2);
		Assert.True(wall.Red.activeSelf && !wall.Green.activeSelf);
		Host.PressKey(KeyCode.E);
		Host.Step(2);
		Assert.Empty(Walls());
		Assert.Empty(Virtual.SaveSystem.SI.Build.Builds);
		Assert.True(wall.AllHere.activeSelf);
		pole.transform.position += player.transform.right * 5f;
		Host.Step(3);
		Assert.True(wall.Green.activeSelf && !wall.Red.activeSelf);
		inv.SetCurItem(inv.FindEmpty());
		Host.Step(2);
		Assert.False(wall.AllHere.activeSelf);
		Assert.Empty(Errors());
	}
	static bool CanDo(WeaponInList w) { return (bool)typeof(Gun).GetField("CanDo", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(w.AllThird.GetComponent<Gun>()); }

	// J20: the weapon follows the selected slot: the pistol is raised (animator, up move, End), then put down for the axe (Stop);
	// the device shows the buttons of the weapon in hand; ButtonOverride swaps them for a while; a hit shows the marker for a second.
	[Fact]
	public void J20_WeaponsFollowTheSelectedItem()
	{
		Host.Platform = RuntimePlatform.Android;
		GameObject player = StartWorld();
		Inventory inv = player.GetComponent<Inventory>();
		Weapons weapons = player.GetComponent<Weapons>();
		Animator anim = weapons.anim;
		WeaponInList pistol = weapons.MyInfo("Pistol"), axe = weapons.MyInfo("Axe");
		Select(inv, "Pistol");
		Assert.True(pistol.AllThird.activeSelf && pistol.AllFirst.activeSelf);
		Assert.False(weapons.MyInfo("Hands").AllThird.activeSelf);
		Assert.Equal(1f, anim.GetLayerWeight(1));
		Assert.True(Host.RunUntil(() => anim.GetBool("Pistol"), 2f));
		Assert.InRange(weapons.target.localPosition.y, weapons.Down.y + 5f, weapons.Up.y);
		Assert.True(CanDo(pistol));
		Assert.True(weapons.AmmoInfoAll.activeSelf);
		Select(inv, "Axe");
		Assert.True(Host.RunUntil(() => anim.GetBool("Axe"), 2f));
		Assert.False(anim.GetBool("Pistol"));
		Assert.False(pistol.AllThird.activeSelf);
		Assert.False(CanDo(pistol));
		Assert.True(axe.AllThird.activeSelf);
		Assert.Equal(0f, anim.GetLayerWeight(1));
		Assert.Equal(1f, anim.GetLayerWeight(2));
		Assert.False(weapons.AmmoInfoAll.activeSelf);
		Host.Run(2.1f);
		GameObject axeButtons = weapons.Interfaces.Single(i => i.Name == "AxeButtons").Main, pistolButtons = weapons.Interfaces.Single(i => i.Name == "PistolButtons").Main;
		Assert.True(axeButtons.activeSelf);
		Assert.False(pistolButtons.activeSelf);
		weapons.ButtonOverride(new[] { "AxeButtons" }, "PistolButtons", 3f, 3f);
		Host.Run(2.1f);
		Assert.False(axeButtons.activeSelf);
		Assert.True(pistolButtons.activeSelf);
		Host.Run(2f);
		Assert.True(axeButtons.activeSelf);
		Assert.False(pistolButtons.activeSelf);
		weapons.Hited();
		Assert.True(weapons.HitedImage.enabled);
		Host.Run(1.1f);
		Assert.False(weapons.HitedImage.enabled);
		Assert.Empty(Errors());
	}

	// J20 rules: a non-weapon item and an empty slot both show the hands with no weapon layers; the rifle waits for its up move.
	[Fact]
	public void J20_NonWeaponItemsShowHands()
	{
		GameObject player = StartWorld();
		Inventory inv = player.GetComponent<Inventory>();
		Weapons weapons = player.GetComponent<Weapons>();
		Animator anim = weapons.anim;
		GameObject hands = weapons.MyInfo("Hands").AllThird;
		Select(inv, "Rifle");
		Assert.False(anim.GetBool("Weapon"));
		Assert.True(Host.RunUntil(() => anim.GetBool("Weapon"), 2f));
		Select(inv, "Meat");
		Assert.True(Host.RunUntil(() => hands.activeSelf, 2f));
		Assert.False(anim.GetBool("Weapon"));
		Assert.False(weapons.MyInfo("Rifle").AllThird.activeSelf);
		Assert.Equal(0f, anim.GetLayerWeight(1));
		Assert.Equal(0f, anim.GetLayerWeight(2));
		Assert.False(weapons.AmmoInfoAll.activeSelf);
		Select(inv, "Sword");
		Assert.True(anim.GetBool("Axe"));
		inv.SetCurItem(inv.FindEmpty());
		Host.Step(2);
		Assert.True(hands.activeSelf);
		Assert.False(anim.GetBool("Axe"));
		Assert.Equal(0f, anim.GetLayerWeight(2));
		Assert.Empty(Errors());
	}
}
