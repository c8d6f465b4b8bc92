using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class KitTests : HostTest
{
	const int PlayerLayer = 2; // Ignore Raycast: the player's own shots pass through it
	const int PickupLayer = 8;
	const int EnemyLayer = 9;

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

	// The kit's player (camera, inventory, four weapons, HUD, keys, footsteps), four pickups at its feet, a crate in
	// front of it for the knife, a jump object, and a zombie zombieDistance ahead facing away from it.
	static Kit LoadKit(float zombieLife = 60f, float zombieDistance = 10f, bool zombieFacesPlayer = false)
	{
		Kit kit = new Kit();
		GameObject hit = Host.MakePrefab("HitParticle", go => go.AddComponent<TPSA_AutoDestroy>().time = 0.5f);
		GameObject blast = Host.MakePrefab("Blast", go => go.AddComponent<TPSA_AutoDestroy>().time = 1f);
		GameObject slot = Host.MakePrefab("Slot", go => {
			go.AddComponent<RectTransform>();
			foreach (string part in new[] { "Back", "Icon" }) SceneKit.Obj<RawImage>(part, go.transform);
			SceneKit.Obj<Text>("Qtd", go.transform);
		});
		GameObject rocket = Projectile("Rocket", blast), grenade = Projectile("Grenade", blast);
		Host.RegisterScene("Kit", () => {
			GameObject ground = SceneKit.Obj("Ground", null, new Vector3(0, -0.5f, 0));
			ground.tag = "Concrete";
			ground.AddComponent<BoxCollider>().size = new Vector3(100, 1, 100);
			TPSA_Sounds sounds = SceneKit.Obj<TPSA_Sounds>("Sounds");
			sounds.FootstepsConcrete = new[] { SceneKit.Clip("StepConcrete") };
			sounds.HitBody = new[] { SceneKit.Clip("HitBody") };
			TPSA_HitParticle particles = SceneKit.Obj<TPSA_HitParticle>("HitParticles");
			particles.BodyParticle = particles.BoxParticle = hit;
			SceneKit.Obj<TPSA_AI_Sounds>("AISounds").FootstepsConcrete = new[] { SceneKit.Clip("ZombieStep") };

			GameObject player = SceneKit.Obj("Player");
			player.tag = "Player";
			player.layer = PlayerLayer;
			player.AddComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
			player.AddComponent<Rigidbody>().isKinematic = true;
			TPSA_PlayerController pc = kit.Player = player.AddComponent<TPSA_PlayerController>();
			TPSA_PlayerInventory inventory = pc.PInventory = kit.Inventory = player.AddComponent<TPSA_PlayerInventory>();
			pc.PKeysController = kit.Keys = player.AddComponent<TPSA_PlayerKeysController>();
			kit.Keys.Keys = new[] { new TPSA_KeyConfig { KeyId = 7, KeyName = "Door Key" } };
			pc.AimController = player.AddComponent<TPSA_AimController>();
			pc.AimController.RightHand = SceneKit.Obj("RightHand", player.transform, new Vector3(0.3f, 1.3f, 0.3f)).transform;
			pc.IKArmSolverLeft = player.AddComponent<TPSA_IKArmSolver>();
			pc.IKArmSolverLeft.Hand = SceneKit.Obj("LeftHand", player.transform, new Vector3(-0.3f, 1.3f, 0.3f)).transform;
			Camera camera = SceneKit.Obj<Camera>("Main Camera", null, new Vector3(0, 1.6f, -3));
			camera.tag = "MainCamera";
			pc.PCamera = camera.gameObject.AddComponent<TPSA_PlayerCamera>();
			pc.PCamera.MCamera = camera.transform;
			pc.PCamera.CameraObject = camera;
			pc.PCamera.Target = player.transform;

			// The weapon controller sits on its own child: it copies the tag it aims at onto its object.
			TPSA_WeaponController weapons = pc.PWController = kit.Weapons = SceneKit.Obj<TPSA_WeaponController>("WeaponController", player.transform);
			weapons.PController = pc;
			weapons.ValidLayers = ~(1 << PlayerLayer);
			Transform muzzle = SceneKit.Obj("FirePoint", player.transform, new Vector3(0.4f, 1.4f, 1)).transform;
			TPSA_WeaponConfig pistol = Weapon(player, 1, "9mm", TPSA_BulletType.Type.Pistol, TPSA_FireType.Type.Raycast, 7, 40f, muzzle);
			pistol.ShootSound = SceneKit.Clip("PistolShot");
			TPSA_WeaponConfig launcher = Weapon(player, 2, "Rocket", TPSA_BulletType.Type.RocketLauncher, TPSA_FireType.Type.Physics, 1, 30f, muzzle);
			launcher.PhysicsFireObject = rocket;
			TPSA_WeaponConfig thrower = Weapon(player, 3, "Grenade", TPSA_BulletType.Type.Grenade, TPSA_FireType.Type.Trajectory, 1, 30f, muzzle);
			thrower.PhysicsFireObject = grenade;
			TPSA_WeaponConfig knife = Weapon(player, 4, "Knife", TPSA_BulletType.Type.None, TPSA_FireType.Type.None, 0, 10f, muzzle);
			knife.MeleeRayStartPoint = SceneKit.Obj("BladeStart", knife.Weapon, new Vector3(0, 0.25f, 0.5f)).transform;
			knife.MeleeRayEndPoint = SceneKit.Obj("BladeEnd", knife.Weapon, new Vector3(0, 0.25f, 1.5f)).transform;
			TPSA_MeleeWeapon melee = knife.WeaponGM.AddComponent<TPSA_MeleeWeapon>();
			melee.Pc = pc;
			melee.hitLayer = 1;
			launcher.HasWeapon = thrower.HasWeapon = knife.HasWeapon = true;
			weapons.Weapons = new[] { pistol, launcher, thrower, knife };
			TPSA_FootstepsSounds foot = Trigger<TPSA_FootstepsSounds>("Foot", player.transform, PlayerLayer);
			foot.PController = pc;
			foot.hitLayer = 1;

			GameObject ui = SceneKit.Obj("Canvas");
			inventory.PController = pc;
			inventory.SlotPrefab = slot;
			inventory.SelectedSlotPrefab = SceneKit.Obj<TPSA_InventorySelectedItem>("Selected", ui.transform).gameObject;
			inventory.ItemsList = SceneKit.Obj("ItemsList", ui.transform);
			inventory.WeaponsList = SceneKit.Obj("WeaponsList", ui.transform);
			inventory.LeftUpPanel = SceneKit.Obj("LeftUpPanel", ui.transform);
			inventory.LeftDownPanel = SceneKit.Obj("LeftDownPanel", ui.transform);
			inventory.RightUpPanel = SceneKit.Obj("RightUpPanel", ui.transform);
			TPSA_PlayerGUI gui = SceneKit.Obj<TPSA_PlayerGUI>("HUD", ui.transform);
			gui.PController = pc;
			gui.Bullets = kit.Bullets = SceneKit.UiText("Bullets", ui.transform);
			gui.Weapon = SceneKit.Obj<RawImage>("WeaponIcon", ui.transform);
			gui.WeaponBullets = Enumerable.Range(0, 16).Select(i => (Texture)SceneKit.Texture("Bullets" + i)).ToArray();
			gui.WeaponBulletsSource = SceneKit.Obj<RawImage>("BulletsIcon", ui.transform);
			SceneKit.Set(gui, "HealthCircle", kit.HealthCircle = SceneKit.UiImage("Health", ui.transform));
			SceneKit.Set(gui, "start", Color.red);
			SceneKit.Set(gui, "end", Color.green);
			gui.PickupMessage = kit.PickupMessage = SceneKit.Obj<RawImage>("PickupMessage", ui.transform);
			gui.PickupMessageTexture = SceneKit.Obj<RawImage>("PickupTexture", ui.transform);
			gui.PickupMessageObjectName = SceneKit.UiText("PickupName", ui.transform);

			Pickup(TPSA_Object.Type.Weapon, 1, 1, "9mm");
			Pickup(TPSA_Object.Type.BulletBox, 1, 2, "9mm Ammo");
			Pickup(TPSA_Object.Type.Key, 7, 1, "Door Key");
			Pickup(TPSA_Object.Type.Bandage, 20, 2, "Bandage");
			GameObject crate = SceneKit.Obj("Crate", null, new Vector3(0, 0.25f, 1.2f));
			crate.tag = "Box";
			crate.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
			SceneKit.Obj<TPSA_JumpObject>("Fence", null, new Vector3(5, 0, 0)).JumpType = TPSA_Jump.Type.JumpOver;
			BuildZombie(kit, player.transform, zombieLife, new Vector3(0, 0, zombieDistance), zombieFacesPlayer);
		});
		Host.LoadScene("Kit");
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

		// Use and move items
		inv.UseItem("Bandage", 20, TPSA_Object.Type.Bandage);
		Assert.Equal("1", bandage.ItemQtd.text);
		int ammoSlot = ammo.Position, bandageSlot = bandage.Position;
		inv.SetMovingItem(ammo);
		inv.MoveItem(bandage);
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

		// An empty launcher fires nothing, clicks, and no box reloads it
		kit.Weapons.SelectWeapon(2);
		Shoot();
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

	static TPSA_WeaponConfig Weapon(GameObject player, int id, string name, TPSA_BulletType.Type bullet, TPSA_FireType.Type fire, int bullets, float damage, Transform muzzle)
	{
		GameObject model = SceneKit.Obj(name, player.transform);
		return new TPSA_WeaponConfig {
			WeaponId = id, Name = name, BulletType = bullet, FireType = fire, MaxBullets = bullets, BulletsLeft = bullets,
			Damage = damage, ShootRange = 100, Weapon = model.transform, WeaponGM = model, WeaponGUI = SceneKit.Texture(name),
			NoBulletsSound = SceneKit.Clip("Empty"), MuzzleFlashPosition = muzzle, PhysicsFireObjectPosition = muzzle, LeftHandIK = SceneKit.Obj("Grip", model.transform).transform
		};
	}

	static GameObject Projectile(string name, GameObject blast)
	{
		return Host.MakePrefab(name, go => {
			go.AddComponent<SphereCollider>().radius = 0.15f;
			TPSA_PhysicsFireObject shot = go.AddComponent<TPSA_PhysicsFireObject>();
			shot.SelfRigidBody = go.AddComponent<Rigidbody>();
			shot.ImpactPrefab = blast;
			shot.DamageRange = 1.5f;
			shot.CheckLayer = 1 | (1 << EnemyLayer);
		});
	}

	static void Pickup(TPSA_Object.Type type, int id, int quantity, string name)
	{
		TPSA_PickObject pick = SceneKit.Obj<TPSA_PickObject>(name, null, new Vector3(0, 0.5f, 0));
		pick.gameObject.layer = PickupLayer;
		pick.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		pick.Type = type;
		pick.Id = id;
		pick.Quantity = quantity;
		pick.Name = name;
		pick.Texture = SceneKit.Texture(name);
		pick.ShowPickupMessage = true;
	}

	// A foot: a small trigger at the ground with its audio source.
	static T Trigger<T>(string name, Transform parent, int layer) where T : Component
	{
		T foot = SceneKit.Obj<T>(name, parent, new Vector3(0, 0.05f, 0));
		foot.gameObject.layer = layer;
		BoxCollider sole = foot.gameObject.AddComponent<BoxCollider>();
		sole.size = new Vector3(0.2f, 0.2f, 0.3f);
		sole.isTrigger = true;
		foot.gameObject.AddComponent<AudioSource>();
		return foot;
	}

	// A kit zombie: body, eyes with their vision cone, ears, an attacking hand, a foot, and the animator states
	// its code reads (tags Attack, Scream, Wounded, Die on layer 0, Hit on layer 2).
	static void BuildZombie(Kit kit, Transform player, float life, Vector3 position, bool facesPlayer)
	{
		GameObject z = SceneKit.Obj("Zombie", null, position);
		if (facesPlayer) z.transform.rotation = Quaternion.Euler(0, 180, 0);
		z.tag = "Enemy";
		z.layer = EnemyLayer;
		CapsuleCollider body = z.AddComponent<CapsuleCollider>();
		body.center = new Vector3(0, 1, 0);
		z.AddComponent<Rigidbody>().freezeRotation = true;
		z.AddComponent<NavMeshAgent>();
		TPSA_AI_ZombieBehaviour zombie = kit.Zombie = z.AddComponent<TPSA_AI_ZombieBehaviour>();
		zombie.Life = life;
		zombie.AttackTarget = player;
		zombie.Colliders = new Collider[] { body };
		zombie.HitAudio = SceneKit.Clip("ZombieHit");
		zombie.DieAudio = SceneKit.Clip("ZombieDie");
		zombie.AttackAudio = SceneKit.Clip("ZombieAttack");
		z.AddComponent<AudioSource>();
		// After the behaviour: Unity's animator evaluates after the scripts' Update.
		Animator animator = kit.ZombieAnimator = z.AddComponent<Animator>();
		RuntimeAnimatorController c = animator.runtimeAnimatorController = new RuntimeAnimatorController();
		Host.AddAnimatorState(c, 0, "Idle", "", 1f, true);
		foreach (string state in new[] { "Attack", "Scream", "Wounded", "Die" })
			Host.AddAnimatorState(c, 0, state, state, 1.5f, state == "Wounded" || state == "Die");
		Host.AddAnimatorState(c, 2, "None", "", 1f, true);
		Host.AddAnimatorState(c, 2, "Hit", "Hit", 0.4f, false);
		Host.AddAnimatorTransition(c, 0, null, "Die", "Die", true);
		foreach (string state in new[] { "Attack", "Scream", "Wounded" })
			Host.AddAnimatorTransition(c, 0, "Idle", state, state, true);
		Host.AddAnimatorTransition(c, 0, "Attack", "Wounded", "Wounded", true);
		Host.AddAnimatorTransition(c, 0, "Wounded", "Idle", "Recovered", true);
		Host.AddAnimatorTransition(c, 2, "None", "Hit", "GetHit", true);

		TPSA_AI_Eyes eyes = SceneKit.Obj<TPSA_AI_Eyes>("Eyes", z.transform, new Vector3(0, 1.6f, 0));
		eyes.exceptLayer = 1 << EnemyLayer;
		eyes.gameObject.AddComponent<MeshFilter>().sharedMesh = new Mesh();
		eyes.gameObject.AddComponent<MeshRenderer>();
		eyes.gameObject.AddComponent<TPSA_AI_VisionCone>().normalMaterial = SceneKit.Material("ConeNormal");
		kit.VisionCone = eyes.GetComponent<MeshFilter>();
		GameObject ears = SceneKit.Obj("Ears", z.transform, new Vector3(0, 1, 0));
		ears.layer = PlayerLayer;
		SphereCollider hearing = ears.AddComponent<SphereCollider>();
		hearing.radius = 4;
		hearing.isTrigger = true;
		ears.AddComponent<TPSA_AI_Ears>();
		TPSA_AI_ZombieWeaponAttack hand = SceneKit.Obj<TPSA_AI_ZombieWeaponAttack>("Hand", z.transform, new Vector3(0, 1.2f, 0.6f));
		hand.gameObject.layer = EnemyLayer;
		hand.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.4f);
		hand.TZmb = zombie;
		hand.hitLayer = 1 << PlayerLayer;
		kit.ZombieHand = hand.transform;
		Trigger<TPSA_AI_FootstepsSounds>("ZombieFoot", z.transform, EnemyLayer).hitLayer = 1;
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
