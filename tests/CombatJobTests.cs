using System.Linq;
using UnityEngine;
using WalkAI;
using Xunit;

/// <summary>J18 harvesting and melee, J21 guns, J22 flamethrower, J23 grenade, started as the program starts them:
/// Menu, StartGame, the item put in a slot and the slot button tapped, the mouse clicked or held.</summary>
public class CombatJobTests : HostTest
{
	static new string[] Errors() { return Host.Errors.Select(e => e.Message + " @ " + e.StackTrace).ToArray(); }
	static void NoErrors() { Assert.True(!Errors().Any(), string.Join("\n", Errors())); }

	/// <summary>Puts the item into the inventory and selects its slot (the call the slot button makes); waits for the weapon to come up.</summary>
	static T Take<T>(GameObject player, string item) where T : Component
	{
		Inventory inv = player.GetComponent<Inventory>();
		inv.AddItem(item, 1);
		Host.Step();
		inv.SetCurItem(System.Array.FindIndex(inv.Items, i => i.Name == item));
		WeaponInList w = player.GetComponent<Weapons>().MyInfo(item);
		Assert.True(Host.RunUntil(() => w.AllThird.activeInHierarchy, 3f));
		Host.Run(1f);
		return w.AllThird.GetComponent<T>();
	}

	/// <summary>Stands the player at a point facing +z, the first-person view pitched (down is positive) as the mouse would turn it.</summary>
	static void Place(GameObject player, Vector3 at, float pitch)
	{
		player.transform.position = at;
		player.GetComponent<Rigidbody>().velocity = Vector3.zero;
		Look(player, pitch);
	}

	static void Look(GameObject player, float pitch)
	{
		Transform cam = player.GetComponent<Switcher>().FirstCam;
		cam.GetComponent<MouseLock>().rotationY = -pitch;
		cam.localRotation = Quaternion.Euler(pitch, 0f, 0f);
	}

	static AIMain Zombie(Vector3 at)
	{
		return Object.Instantiate(Host.FindPrefab("Zombie"), at, Quaternion.Euler(0f, 180f, 0f)).GetComponent<AIMain>();
	}

	static int Clones(string name) { return Object.FindObjectsOfType<Transform>().Count(t => t.name == name + "(Clone)"); }
	static int Played(string clip) { return Host.Sounds.Count(s => s.Clip != null && s.Clip.name == clip); }

	/// <summary>Swings once (a mouse click) and waits out the swing.</summary>
	static void Swing()
	{
		Host.ClickMouse(0);
		Host.Run(1f);
	}

	// ---- J18 harvesting and melee ----

	[Fact]
	public void J18_AxeFellsATerrainTreeIntoWood()
	{
		GameObject player = StartWorld();
		Inventory inv = player.GetComponent<Inventory>();
		Take<Axe>(player, "Axe");
		Terrain terrain = GameObject.Find("Terrain").GetComponent<Terrain>();
		Place(player, new Vector3(15f, 0.1f, 23.8f), 0f);
		Swing();
		// The worker thread finds the tree at (15, 25); the coroutine removes it, saves it and spawns the falling tree.
		Assert.True(Host.RunUntil(() => terrain.terrainData.treeInstanceCount == 3, 3f));
		Assert.DoesNotContain(terrain.terrainData.treeInstances, t => t.position.x == 0.515f && t.position.z == 0.525f);
		Assert.Equal(new[] { 0 }, Virtual.SaveSystem.SI.Trees[0].ids);
		GameObject falling = GameObject.Find("FallingTree(Clone)");
		Assert.True(Vector3.Distance(new Vector3(15f, 0f, 25f), falling.transform.position) < 1.5f);
		Assert.InRange(inv.curSelectItem.Health, 99.5f, 99.7f);
		// Once it has lain long enough, it breaks into two wood pickups.
		Assert.True(Host.RunUntil(() => falling == null, 15f));
		Assert.Equal(2, Object.FindObjectsOfType<ItemInfer>().Count(i => i.name == "Wood(Clone)"));
		// In third person the ray from the orbit camera passes the player's own body and fells the next tree.
		Host.PressKey(KeyCode.V);
		Place(player, new Vector3(-20f, 0.1f, 28.8f), 0f);
		Swing();
		Assert.True(Host.RunUntil(() => terrain.terrainData.treeInstanceCount == 2, 3f));
		// A tree whose prototype is set not to harvest stays standing.
		MainTree pine = Object.FindObjectOfType<Harvest>().Trees[0];
		pine.CanHarvest = false;
		Place(player, new Vector3(30f, 0.1f, -11.2f), 0f);
		Swing();
		Host.Run(2f);
		Assert.Equal(2, terrain.terrainData.treeInstanceCount);
		// The orbit turned down to the ground of a terrain with no trees: that search ends too, so the next swing fells.
		pine.CanHarvest = true;
		TreeInstance[] trees = terrain.terrainData.treeInstances;
		terrain.terrainData.treeInstances = new TreeInstance[0];
		MouseOrbit orbit = player.GetComponentInChildren<MouseOrbit>();
		orbit.y = 45f;
		Host.Run(0.5f);
		Swing();
		Host.Run(1f);
		terrain.terrainData.treeInstances = trees;
		orbit.y = 0f;
		Host.Run(0.5f);
		Swing();
		Assert.True(Host.RunUntil(() => terrain.terrainData.treeInstanceCount == 1, 3f));
		NoErrors();
	}

	// A tree object loses the part hit each swing and falls when none is left; a sword on the terrain harvests nothing.
	[Fact]
	public void TreeObjectPartsBreakAndOnlyTheAxeHarvests()
	{
		GameObject player = StartWorld();
		TheTree tree = GameObject.Find("TreeObject").GetComponent<TheTree>();
		Take<Axe>(player, "Axe");
		Place(player, new Vector3(-12f, 0.1f, 8.6f), 0f);
		Swing();
		Assert.Equal(new[] { false, true, false }, tree.TObjects.Select(t => t.Destroyed));
		Look(player, -20f);
		Swing();
		Look(player, 45f);
		Swing();
		Assert.All(tree.TObjects, t => Assert.False(t.AllHere.activeSelf));
		Assert.True(Host.RunUntil(() => GameObject.Find("FallingTree(Clone)") != null, 2f));
		Assert.False(tree.DisableThe[0].activeSelf);
		Assert.Equal(3, Played("TreeHit"));
		Place(player, new Vector3(-12f, 0.1f, -20f), 0f);
		Assert.True(Host.RunUntil(() => tree == null, 3f));

		// A sword swung at a terrain tree: no harvest.
		Inventory inv = player.GetComponent<Inventory>();
		inv.curSelectItem.Health = 0f;
		Host.Step(2);
		Take<Axe>(player, "Sword");
		Terrain terrain = GameObject.Find("Terrain").GetComponent<Terrain>();
		Place(player, new Vector3(15f, 0.1f, 23.8f), 0f);
		Swing();
		Host.Run(2f);
		Assert.Equal(4, terrain.terrainData.treeInstanceCount);
		NoErrors();
	}

	// The pickaxe draws stone from a rock until it is empty, and does nothing to a tree.
	[Fact]
	public void PickaxeTakesStoneUntilTheRockIsEmptyAndLeavesTrees()
	{
		GameObject player = StartWorld();
		Inventory inv = player.GetComponent<Inventory>();
		Take<Axe>(player, "PickAxe");
		Place(player, new Vector3(12f, 0.1f, -9.4f), 45f);
		Swing();
		// Damage 20 x 3 = 60 takes all 50; 50 / ReDMG 3 = 16, plus 0 or 1.
		Assert.InRange(inv.CountItem("Stone"), 16, 17);
		int stone = inv.CountItem("Stone");
		Swing();
		Assert.Equal(stone, inv.CountItem("Stone"));
		Assert.Equal(0, GameObject.Find("Rock1").GetComponent<Rock>().Resource[0].howMuchhave);
		TheTree tree = GameObject.Find("TreeObject").GetComponent<TheTree>();
		Place(player, new Vector3(-12f, 0.1f, 8.6f), 0f);
		Swing();
		Assert.All(tree.TObjects, t => Assert.False(t.Destroyed));
		NoErrors();
	}

	// Melee hits an enemy in front (DamageRegion) and shows the hit marker; each swing wears the item, a worn-out one is gone.
	[Fact]
	public void AxeDamagesAZombieAndWearsOut()
	{
		GameObject player = StartWorld();
		Inventory inv = player.GetComponent<Inventory>();
		Take<Axe>(player, "Axe");
		Place(player, new Vector3(0f, 0.1f, -20f), 10f);
		AIMain zombie = Zombie(new Vector3(0f, 0f, -19f));
		Host.Step();
		Swing();
		Assert.Equal(50f - 25f, zombie.Health);
		Assert.True(player.GetComponent<Weapons>().HitedImage.enabled);
		Assert.InRange(inv.curSelectItem.Health, 99.5f, 99.7f);
		inv.curSelectItem.Health = 0.3f;
		Swing();
		Assert.True(zombie.Health <= 0f);
		Assert.True(inv.Items[1].Nulled);
		Assert.True(Host.RunUntil(() => !player.GetComponent<Weapons>().MyInfo("Axe").AllThird.activeSelf, 3f));
		NoErrors();
	}

	// ---- J21 guns ----

	[Fact]
	public void J21_PistolShootsAZombie()
	{
		GameObject player = StartWorld();
		Gun gun = Take<Gun>(player, "Pistol");
		Place(player, new Vector3(0f, 0.1f, -20f), 5.7f);
		AIMain zombie = Zombie(new Vector3(0f, 0f, -12f));
		Host.Step();
		Host.ClickMouse(0);
		Host.Run(1f);
		Assert.Equal(11, gun.readyAmmo);
		// A body hit through the zombie's DamageRegion: 50 - 20, the flesh impact where it hit.
		Assert.Equal(50f - 20f, zombie.Health);
		Assert.Equal(1, Clones("HitEffect"));
		Assert.Equal(0, Clones("Bullet"));
		// DestroyTime removes the effect after 5 s.
		Assert.True(Host.RunUntil(() => Clones("HitEffect") == 0, 6f));
		// A zombie gone while the bullet flies to it: the bullet still goes.
		Object.Destroy(zombie.gameObject);
		zombie = Zombie(new Vector3(0f, 0f, 10f));
		Host.Step();
		Look(player, 1.5f);
		Host.ClickMouse(0);
		Assert.True(Host.RunUntil(() => Clones("Bullet") == 1, 1f));
		Host.Run(0.1f);
		Object.Destroy(zombie.gameObject);
		Host.Run(1f);
		Assert.Equal(0, Clones("Bullet"));
		NoErrors();
	}

	// No ammo: an empty click and no shot; R reloads from the inventory, one box per reload; no box, no reload.
	[Fact]
	public void EmptyGunClicksAndReloadTakesAmmoFromTheInventory()
	{
		GameObject player = StartWorld();
		Inventory inv = player.GetComponent<Inventory>();
		Gun gun = Take<Gun>(player, "Pistol");
		Place(player, new Vector3(0f, 0.1f, -20f), 0f);
		gun.readyAmmo = 0;
		Host.ClickMouse(0);
		Host.Run(1f);
		Assert.Equal(1, Played("Empty"));
		Assert.Equal(0, Played("PistolShot"));
		Host.PressKey(KeyCode.R);
		Host.Run(3f);
		Assert.Equal(0, gun.readyAmmo);
		inv.AddItem("PistolAmmo", 2);
		Host.Step(2);
		Host.PressKey(KeyCode.R);
		Host.Run(0.5f);
		Assert.Equal(0, gun.readyAmmo);
		Host.Run(2f);
		Assert.Equal(12, gun.readyAmmo);
		Assert.Equal(1, inv.CountItem("PistolAmmo"));
		Assert.Equal(1, Played("PistolReloadSound"));
		// Full: R does nothing.
		Host.PressKey(KeyCode.R);
		Host.Run(2f);
		Assert.Equal(1, inv.CountItem("PistolAmmo"));
		NoErrors();
	}

	// Semi fires once per press, auto while held; each shot wears the gun; the right button aims.
	[Fact]
	public void SemiFiresOncePerPressAutoWhileHeldAndAims()
	{
		GameObject player = StartWorld();
		Gun pistol = Take<Gun>(player, "Pistol");
		Place(player, new Vector3(0f, 0.1f, -20f), 0f);
		Host.HoldMouseButton(0);
		Host.Run(3f);
		Host.ReleaseMouseButton(0);
		Assert.Equal(11, pistol.readyAmmo);
		Assert.InRange(player.GetComponent<Inventory>().curSelectItem.Health, 99.6f, 99.8f);
		Host.ClickMouse(1);
		Host.Run(1.5f);
		Assert.Equal(1f, pistol.firstAnimator.GetFloat("Aim"));
		Gun rifle = Take<Gun>(player, "Rifle");
		Place(player, new Vector3(0f, 0.1f, -20f), 0f);
		Host.HoldMouseButton(0);
		Host.Run(3f);
		Host.ReleaseMouseButton(0);
		Assert.InRange(rifle.readyAmmo, 15, 22);
		NoErrors();
	}

	// A bullet into the ground picks the impact by the terrain's texture under it (Helper); into a soldier it hurts through ToAI.
	[Fact]
	public void BulletImpactByTerrainTextureAndDamageToASoldier()
	{
		GameObject player = StartWorld();
		Gun gun = Take<Gun>(player, "Pistol");
		Place(player, new Vector3(0f, 0.1f, -20f), 30f);
		Host.ClickMouse(0);
		Host.Run(1f);
		Assert.Equal(1, Played("ImpactGrass"));
		Assert.Equal(0, Played("Impact"));
		Soldier_Main soldier = Object.Instantiate(Host.FindPrefab("Soldier"), new Vector3(0f, 0f, -10f), Quaternion.Euler(0f, 180f, 0f)).GetComponent<Soldier_Main>();
		Host.Step(2);
		Look(player, 4.6f);
		Host.ClickMouse(0);
		Host.Run(1f);
		Assert.Equal(100f - 20f, soldier.Health);
		NoErrors();
	}

	// ---- J22 flamethrower ----

	[Fact]
	public void J22_FlamethrowerBurnsAZombieAndReloads()
	{
		GameObject player = StartWorld();
		Inventory inv = player.GetComponent<Inventory>();
		Flamethrower flamer = Take<Flamethrower>(player, "Flamethrower");
		Place(player, new Vector3(0f, 0.1f, -20f), 0f);
		AIMain zombie = Zombie(new Vector3(0f, 0f, -17.5f));
		Host.Step();
		// A tough zombie, so that it lives to burn.
		zombie.Health = 500f;
		Host.HoldMouseButton(0);
		Host.Run(3f);
		Host.ReleaseMouseButton(0);
		Assert.InRange(flamer.AmmoIn, 96, 98);
		// Each one-second tick (one ammo) deals DMG 40 to both regions in the box, body and head; the burn adds 10 every 2 s.
		float ticks = 100 - flamer.AmmoIn;
		Assert.InRange(500f - zombie.Health, 80f * ticks, 80f * ticks + 20f);
		Assert.True(Host.RunUntil(() => zombie.FireObject.activeSelf, 3f));
		Assert.True(Played("FlameFire") >= 2);
		// Reload: refused without napalm, then one napalm refills to 100.
		Object.Destroy(zombie.gameObject);
		Host.Run(1.5f);
		Host.PressKey(KeyCode.R);
		Host.Run(2.5f);
		Assert.True(flamer.AmmoIn < 100);
		inv.AddItem("Napalm", 2);
		Host.Step(2);
		Host.PressKey(KeyCode.R);
		Host.Run(2.5f);
		Assert.Equal(100, flamer.AmmoIn);
		Assert.Equal(1, inv.CountItem("Napalm"));
		NoErrors();
	}

	// Each view burns in its own box: here the first-person one is too small to reach the zombie, the third-person one reaches it.
	[Fact]
	public void FlamethrowerBurnsInTheBoxOfTheView()
	{
		GameObject player = StartWorld();
		Flamethrower flamer = Take<Flamethrower>(player, "Flamethrower");
		flamer.FirstBox = new Vector3(0.1f, 0.1f, 0.1f);
		flamer.ThirdBox = new Vector3(3f, 3f, 3f);
		Place(player, new Vector3(0f, 0.1f, -20f), 0f);
		AIMain zombie = Zombie(new Vector3(0f, 0f, -18.5f));
		Host.Step();
		zombie.enabled = zombie.GetComponent<NavMeshAgent>().enabled = false;
		Host.HoldMouseButton(0);
		Host.Run(1.5f);
		Host.ReleaseMouseButton(0);
		Assert.Equal(50f, zombie.Health);
		Host.PressKey(KeyCode.V);
		Host.Step(2);
		Host.HoldMouseButton(0);
		Host.Run(1.5f);
		Host.ReleaseMouseButton(0);
		Assert.True(zombie.Health < 50f);
		NoErrors();
	}

	// ---- J23 grenade ----

	[Fact]
	public void J23_GrenadeThrownExplodesOnAZombie()
	{
		GameObject player = StartWorld();
		Inventory inv = player.GetComponent<Inventory>();
		Take<Gun>(player, "Grenade");
		Place(player, new Vector3(0f, 0.1f, -20f), -30f);
		AIMain zombie = Zombie(new Vector3(0f, 0f, -11f));
		MainHealth health = player.GetComponent<MainHealth>();
		Host.Step();
		Host.ClickMouse(0);
		Assert.True(Host.RunUntil(() => Clones("HitEffect") == 1, 4f));
		Assert.True(zombie.Health <= 0f);
		Assert.Equal(0, Clones("GrenadeThrown"));
		Assert.True(health.Health > 99f);
		Assert.Equal(0, inv.CountItem("Grenade"));
		NoErrors();
	}

	// It explodes on the first collision but not on the UI layer (5); MainHealth takes a fixed 50, each zombie collider in Radius
	// its region's damage (the head region kills); nothing beyond Radius is touched.
	[Fact]
	public void GrenadeDamagesEverythingInRadiusOnly()
	{
		GameObject player = StartWorld();
		MainHealth health = player.GetComponent<MainHealth>();
		Place(player, new Vector3(0f, 0.1f, -20f), 0f);
		AIMain near = Zombie(new Vector3(4f, 0f, -20f)), far = Zombie(new Vector3(20f, 0f, -20f));
		Host.Step();
		near.enabled = far.enabled = false;
		GameObject shelf = new GameObject("UiShelf") { layer = 5 };
		shelf.transform.position = new Vector3(0f, 3f, -17f);
		shelf.AddComponent<BoxCollider>().size = new Vector3(2f, 0.2f, 2f);
		GameObject grenade = Object.Instantiate(Host.FindPrefab("GrenadeThrown"), new Vector3(0f, 4f, -17f), Quaternion.identity);
		Host.Run(1f);
		Assert.NotNull(grenade);
		Assert.Equal(50f, near.Health);
		Object.Destroy(shelf);
		Assert.True(Host.RunUntil(() => grenade == null, 3f));
		Assert.InRange(health.Health, 49f, 50f);
		Assert.True(near.Health <= 0f);
		Assert.Equal(50f, far.Health);
		Assert.Equal(1, Clones("HitEffect"));
		NoErrors();
	}
}
