using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class KitTests : HostTest
{
	// What the tests read from the kit scene.
	sealed class Kit
	{
		public TPSA_PlayerController Player;
		public TPSA_WeaponController Weapons;
		public TPSA_PlayerInventory Inventory;
		public TPSA_PlayerKeysController Keys;
		public Text Bullets;
		public Image HealthCircle;
		public RawImage PickupMessage;
		public TPSA_AI_ZombieBehaviour Zombie;
		public Animator ZombieAnimator;
		public Transform ZombieHand;
		public MeshFilter VisionCone;
	}

	// The Kit scene, its zombie given this life, zombieDistance ahead, facing away from the player or towards it.
	static Kit LoadKit(float zombieLife = 60f, float zombieDistance = 10f, bool zombieFacesPlayer = false)
	{
		GameScenes.Register();
		Host.LoadScene("Kit");
		TPSA_PlayerController pc = Object.FindObjectOfType<TPSA_PlayerController>();
		TPSA_PlayerGUI gui = Object.FindObjectOfType<TPSA_PlayerGUI>();
		TPSA_AI_ZombieBehaviour zombie = Object.FindObjectOfType<TPSA_AI_ZombieBehaviour>();
		zombie.Life = zombieLife;
		zombie.transform.position = new Vector3(0, 0, zombieDistance);
		if (zombieFacesPlayer) zombie.transform.rotation = Quaternion.Euler(0, 180, 0);
		Kit kit = new Kit {
			Player = pc, Weapons = pc.PWController, Inventory = pc.PInventory, Keys = pc.PKeysController, Bullets = gui.Bullets,
			HealthCircle = GameObject.Find("Health").GetComponent<Image>(), PickupMessage = gui.PickupMessage, Zombie = zombie,
			ZombieAnimator = zombie.GetComponent<Animator>(), ZombieHand = zombie.GetComponentInChildren<TPSA_AI_ZombieWeaponAttack>().transform,
			VisionCone = zombie.GetComponentInChildren<TPSA_AI_Eyes>().GetComponent<MeshFilter>()
		};
		Host.Step();
		return kit;
	}

	[Fact]
	public void KitPlayerPicksUpItemsAndUsesEveryWeapon()
	{
		Kit kit = LoadKit(500f);
		TPSA_PlayerInventory inv = kit.Inventory;
		Assert.Equal(18, inv.Items.Count);
		Assert.Equal(3, inv.Weapons.Count);
		Assert.Null(kit.Weapons.CurrentSelectedWeapon);
		Assert.True(Played("StepConcrete"));

		// E takes the pickups at its feet one at a time
		for (int i = 0; i < 4; i++)
			Press(KeyCode.E);
		Assert.Equal(0, Count<TPSA_PickObject>());
		Assert.Equal(1, kit.Player.WeaponId);
		Assert.Equal("9mm", inv.Weapons[0].Name);
		Assert.True(kit.Keys.Keys[0].HasKey);
		TPSA_InventoryItem ammo = inv.Items.Single(x => x.Name == "9mm Ammo");
		TPSA_InventoryItem bandage = inv.Items.Single(x => x.Name == "Bandage");
		Assert.Equal(2, ammo.Qtd);
		Assert.Contains(inv.Items, x => x.Name == "Door Key" && x.Type == TPSA_Object.Type.Key && !x.Empty);
		Assert.True(kit.PickupMessage.gameObject.activeSelf);
		Host.Run(2.1f);
		Assert.False(kit.PickupMessage.gameObject.activeSelf);
		Assert.Equal("7 / 14", kit.Bullets.text);

		// Use an item; in the open inventory a click selects the ammo's slot, a second starts moving the ammo, and a
		// click on the bandage's slot moves it there
		inv.UseItem("Bandage", 20, TPSA_Object.Type.Bandage);
		Assert.Equal("1", bandage.ItemQtd.text);
		int ammoSlot = ammo.Position, bandageSlot = bandage.Position;
		Press(KeyCode.I);
		Host.Click(ammo.GetComponent<Button>());
		Assert.Equal(ammo.transform, inv.SelectedSlotPrefab.transform.parent);
		Assert.Equal("9mm Ammo", inv.ItemDescriptionName.text);
		Assert.Equal(ammo.InventoryImage, inv.ItemDescriptionImage.texture);
		Assert.True(Played("Select"));
		Host.Click(ammo.GetComponent<Button>());
		Host.Step();
		Assert.Equal(inv.SlotTMoveTexture, ammo.SlotImage.texture);
		// a click on an empty (locked) slot changes neither slot, and the ammo is still moving
		TPSA_InventoryItem empty = inv.Items.First(x => x.Empty && x.Active);
		Host.Click(empty.GetComponent<Button>());
		Assert.True(empty.Empty && empty.Locked && inv.IsMovingItem);
		Assert.Equal(new[] { "9mm Ammo", "Item" }, new[] { ammo.Name, empty.Name });
		Host.Click(bandage.GetComponent<Button>());
		Press(KeyCode.I);
		Assert.Equal(bandage.transform, inv.SelectedSlotPrefab.transform.parent);
		Assert.Equal("9mm Ammo", inv.Items[bandageSlot].Name);
		Assert.Equal(2, inv.Items[bandageSlot].Qtd);
		Assert.Equal("Bandage", inv.Items[ammoSlot].Name);
		Assert.Equal(1, inv.Items[ammoSlot].Qtd);

		// Raycast gun: hits the zombie, a hit particle that removes itself
		Shoot();
		Assert.Equal(460f, kit.Zombie.Life);
		Assert.Equal(6, kit.Weapons.CurrentSelectedWeapon.BulletsLeft);
		Assert.Equal("6 / 14", kit.Bullets.text);
		Assert.True(Played("PistolShot") && Played("HitBody"));
		Assert.Equal(kit.Zombie.transform, Object.FindObjectOfType<TPSA_AutoDestroy>().transform.parent);
		Host.Run(1f);
		Assert.Equal(0, Count<TPSA_AutoDestroy>());

		// Reload takes one bullet box
		Press(KeyCode.R);
		Assert.Equal(7, kit.Weapons.CurrentSelectedWeapon.BulletsLeft);
		Assert.Equal(1, inv.Items[bandageSlot].Qtd);
		Assert.Equal("7 / 7", kit.Bullets.text);

		// The wheel selects the launcher: its rocket flies and blasts the zombie
		Wheel();
		Assert.Equal(2, kit.Player.WeaponId);
		Assert.True(kit.Weapons.Weapons[1].WeaponGM.activeSelf);
		Assert.False(kit.Weapons.Weapons[0].WeaponGM.activeSelf);
		Assert.Equal(kit.Weapons.Weapons[1].LeftHandIK, kit.Player.IKArmSolverLeft.Target);
		Shoot();
		Assert.Equal(1, Count<TPSA_PhysicsFireObject>());
		Assert.True(Host.RunUntil(() => Count<TPSA_PhysicsFireObject>() == 0, 2f));
		Assert.Equal(1, Count<TPSA_AutoDestroy>());
		Assert.True(kit.Zombie.Life < 460f);
		float life = kit.Zombie.Life;

		// The grenade is thrown upward along a trajectory that ends at the zombie
		Wheel();
		Assert.Equal(3, kit.Player.WeaponId);
		Shoot();
		Rigidbody grenade = Object.FindObjectOfType<TPSA_PhysicsFireObject>().GetComponent<Rigidbody>();
		Assert.True(grenade.velocity.y > 0 && grenade.velocity.z > 0);
		Assert.True(Host.RunUntil(() => Count<TPSA_PhysicsFireObject>() == 0, 3f));
		Assert.True(kit.Zombie.Life < life);

		// The knife swings with a click and hits the crate once
		Wheel();
		Assert.Equal(4, kit.Player.WeaponId);
		Assert.False(kit.Bullets.enabled);
		Host.Run(1.1f);
		Host.ClickMouse(0);
		Host.Step(10);
		Transform crate = GameObject.Find("Crate").transform;
		Assert.Equal(1, Object.FindObjectsOfType<TPSA_AutoDestroy>().Count(x => x.transform.parent == crate));

		// The pistol, set with no muzzle point, still fires; a reload empties the ammo's slot, and the bandage moved
		// onto it (past a click on a weapon's slot, which moves nothing) shows there and leaves its own slot empty
		Wheel();
		Wheel();
		kit.Weapons.CurrentSelectedWeapon.MuzzleFlashPosition = null;
		Shoot();
		Assert.Equal(6, kit.Weapons.CurrentSelectedWeapon.BulletsLeft);
		Press(KeyCode.R);
		Assert.True(inv.Items[bandageSlot].Empty);
		Press(KeyCode.I);
		foreach (TPSA_InventoryItem slot in new[] { inv.Items[ammoSlot], inv.Items[ammoSlot], inv.Weapons[0], inv.Items[bandageSlot] })
			Host.Click(slot.GetComponent<Button>());
		Host.Step();
		Assert.Equal("Bandage", inv.Items[bandageSlot].Name);
		Assert.Equal("9mm", inv.Weapons[0].Name);
		Assert.DoesNotContain(inv.Items, x => x.Name == "9mm");
		Assert.True(!inv.Items[bandageSlot].Empty && inv.Items[bandageSlot].InventoryImageObj.enabled);
		Assert.True(inv.Items[ammoSlot].Empty);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void KitZombieHearsChasesAttacksAndDiesFromShots()
	{
		Kit kit = LoadKit();
		TPSA_AI_ZombieBehaviour zombie = kit.Zombie;
		Transform player = kit.Player.transform;
		Host.Run(1f);
		Assert.Equal(TPSA_AI_ZombieBehaviour.Status.Idle, zombie.status);
		Assert.Equal(10f, zombie.transform.position.z, 2);
		Assert.Equal(91, kit.VisionCone.mesh.vertexCount);

		// The player walks up behind it until it hears the steps
		Host.SetAxis("Vertical", 1);
		Assert.True(Host.RunUntil(() => zombie.SawOrHeardTarget, 5f));
		Host.SetAxis("Vertical", 0);
		Assert.True(zombie.GetComponentInChildren<TPSA_AI_Ears>().HearSteps);
		Assert.Equal(TPSA_AI_ZombieBehaviour.Status.Following, zombie.status);

		// It turns, runs to the player and attacks; the clip swings its hand into the player
		Assert.True(Host.RunUntil(() => Host.AnimatorState(kit.ZombieAnimator, 0) == "Attack", 5f));
		float distance = Vector3.Distance(player.position, zombie.transform.position);
		Assert.InRange(distance, 1f, zombie.AttackDistance);
		Assert.True(zombie.transform.position.z < 9f);
		Host.Step(3);
		kit.ZombieHand.localPosition = new Vector3(0, 1.2f, distance - 0.5f);
		Assert.True(Host.RunUntil(() => kit.Player.Health < 100f, 1f));
		kit.ZombieHand.localPosition = new Vector3(0, 1.2f, 0.6f);
		Host.Step();
		Assert.Equal(80f, kit.Player.Health);
		Assert.Equal(0.8f, kit.HealthCircle.fillAmount, 3);
		Assert.True(Played("ZombieAttack"));

		// Shot: the first hit wounds it, and no shot hurts it until it recovers
		kit.Weapons.PickUpWeapon(1);
		Shoot();
		Assert.Equal(20f, zombie.Life);
		Assert.Equal("Wounded", Host.AnimatorState(kit.ZombieAnimator, 0));
		Assert.True(Played("ZombieHit"));
		Shoot();
		Assert.Equal(20f, zombie.Life);
		Assert.True(Host.RunUntil(() => Host.AnimatorState(kit.ZombieAnimator, 0) != "Wounded", 16f));
		Shoot();
		Assert.True(zombie.IsDead);
		Host.Step();
		Assert.Equal("Die", Host.AnimatorState(kit.ZombieAnimator, 0));
		Assert.False(zombie.Colliders[0].enabled);
		Assert.True(Played("ZombieDie"));
		Host.Run(13f);
		Assert.Null(GameObject.Find("Zombie"));
		Assert.Equal(80f, kit.Player.Health);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void KitPlayerControlWeaponCycleAmmoAndDeathRules()
	{
		Kit kit = LoadKit(500f);
		TPSA_PlayerController pc = kit.Player;
		// The open inventory blocks movement; closing it gives control back
		Press(KeyCode.I);
		Assert.True(kit.Inventory.LeftUpPanel.activeSelf);
		Host.SetAxis("Vertical", 1);
		Host.Step(10);
		Assert.Equal(0f, pc.transform.position.z);
		Press(KeyCode.I);
		Host.Step(10);
		Assert.False(kit.Inventory.LeftUpPanel.activeSelf);
		Assert.True(pc.transform.position.z > 0.2f);
		Host.SetAxis("Vertical", 0);

		// Backward cycling starts at the last slot; forward past the last slot leaves it unarmed
		Wheel(-1);
		Assert.Equal(4, pc.WeaponId);
		Wheel(1);
		Assert.Equal(0, pc.WeaponId);
		Assert.Null(kit.Weapons.CurrentSelectedWeapon);

		// A launcher with a shot sound and no muzzle point fires; empty, it fires nothing, clicks, and no box reloads it
		kit.Weapons.Weapons[1].ShootSound = SceneKit.Clip("RocketShot");
		kit.Weapons.Weapons[1].MuzzleFlashPosition = null;
		kit.Weapons.SelectWeapon(2);
		Shoot();
		Assert.True(Played("RocketShot"));
		Assert.True(Host.RunUntil(() => Count<TPSA_PhysicsFireObject>() == 0, 2f));
		Shoot();
		Assert.Equal(0, Count<TPSA_PhysicsFireObject>());
		Assert.True(Played("Empty"));
		Press(KeyCode.R);
		Assert.Equal(0, kit.Weapons.CurrentSelectedWeapon.BulletsLeft);

		// Same bullet boxes stack in one slot
		kit.Inventory.AddItem("Rockets", 2, TPSA_Object.Type.BulletBox, "", 1, null);
		kit.Inventory.AddItem("Rockets", 2, TPSA_Object.Type.BulletBox, "", 2, null);
		Assert.Equal(3, kit.Inventory.Items.Single(x => x.Name == "Rockets").Qtd);
		Host.Step();
		Press(KeyCode.R);
		Assert.Equal(1, kit.Weapons.CurrentSelectedWeapon.BulletsLeft);
		Assert.Equal(2, kit.Inventory.Items.Single(x => x.Name == "Rockets").Qtd);

		// A push object must not carry its own rigidbody
		GameObject cart = new GameObject("BadCart");
		cart.AddComponent<Rigidbody>().isKinematic = true;
		cart.AddComponent<TPSA_PushObject>();
		Host.Step();
		Assert.Contains(Host.Errors, e => e.Message.Contains("should not use rigidbody"));

		// A dead player neither moves nor fires
		pc.SendMessage("ReceiveDamage", new TPSA_Damage { Damage = 150 });
		Assert.True(pc.IsDead);
		Assert.Equal(0f, pc.Health);
		float z = pc.transform.position.z;
		Host.SetAxis("Vertical", 1);
		Shoot();
		Host.Step(5);
		Assert.Equal(z, pc.transform.position.z);
		Assert.Equal(1, kit.Weapons.CurrentSelectedWeapon.BulletsLeft);
		Assert.Equal(0f, kit.HealthCircle.fillAmount);
	}

	[Fact]
	public void KitZombieSightMetalAndAttackRules()
	{
		Kit kit = LoadKit(60f, 8f, true);
		TPSA_AI_ZombieBehaviour zombie = kit.Zombie;
		// Its hand touching the player outside the attack clip does no harm
		kit.ZombieHand.localPosition = new Vector3(0, 1.2f, 7.5f);
		Host.Step(2);
		kit.ZombieHand.localPosition = new Vector3(0, 1.2f, 0.6f);
		Assert.Equal(100f, kit.Player.Health);
		// Facing the player 8 m away, it sees it without hearing it and runs to it
		Assert.True(zombie.SawOrHeardTarget);
		Assert.False(zombie.GetComponentInChildren<TPSA_AI_Ears>().HearSteps);
		Assert.Equal(TPSA_AI_ZombieBehaviour.Status.Following, zombie.status);
		Host.Step(10);
		Assert.True(zombie.transform.position.z < 7.8f);
		// Hits on metal armour take no life
		GameObject helmet = SceneKit.Obj("Helmet", zombie.transform, new Vector3(0, 1.8f, 0));
		helmet.tag = "Metal";
		Collider metal = helmet.AddComponent<SphereCollider>();
		metal.SendMessageUpwards("ReceiveDamage", new TPSA_Damage { Damage = 100, collider = metal, ray = new Ray(Vector3.zero, Vector3.forward) });
		Assert.Equal(60f, zombie.Life);
		Assert.False(zombie.IsDead);
	}

	static void Wheel(float way = 1) { Host.SetAxis("Mouse ScrollWheel", way); Host.Step(); Host.SetAxis("Mouse ScrollWheel", 0); Host.Step(); }

	static void Press(KeyCode key) { Host.PressKey(key); Host.Step(2); }

	static bool Played(string clip) { return Host.Sounds.Any(s => s.Clip != null && s.Clip.name == clip); }

	static int Count<T>() where T : Component { return Object.FindObjectsOfType<T>().Length; }

	// One shot with the selected gun: aim, then one frame with the fire button down.
	static void Shoot()
	{
		Host.HoldMouseButton(1);
		Host.Step();
		Host.ClickMouse(0);
		Host.Step();
		Host.ReleaseMouseButton(1);
		Host.Step();
	}
}
