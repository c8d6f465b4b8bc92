/*
 * Builds a small test scene for the TPSA_ components in a single pass of Build. Build first makes
 * the prefabs the scene needs: self-removing hit and blast effects, the inventory slot, and two
 * projectiles. It then creates the shared sound and particle objects, the player with its weapons
 * and UI, and finally the pickups, crate, fence and zombie. The private helpers each build one
 * object or config and are called only from Build. Three layer constants are turned into bit masks
 * for weapon aim, projectile checks, the zombie's eyes and hand, and the foot triggers, so
 * changing one layer number changes what can hit what.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "Kit" scene of the third-person kit (TPSA_*): the kit's player (camera, inventory with its slots and panels,
/// four weapons, HUD, keys, footsteps), four pickups at its feet, a crate in front of it for the knife, a jump
/// object, and a zombie 10 m ahead facing away from it, with its eyes, ears and attacking hand.
/// </summary>
public static class KitScene
{
	/// <summary>
	/// Layer 2 is also the layer of the zombie's 4 m hearing sphere, and the weapon controller's
	/// ValidLayers clears this bit, so shots pass through that trigger as well as through the
	/// player.
	/// </summary>
	const int PlayerLayer = 2; // Ignore Raycast: the player's own shots pass through it
	/// <summary>
	/// Only the pickups' trigger boxes are put on this layer; no mask in this file includes it.
	/// </summary>
	const int PickupLayer = 8;
	/// <summary>
	/// The zombie's body, hand and foot use this layer. Its bit, 1 &lt;&lt; 9 = 512, is part of the
	/// projectiles' CheckLayer and is the whole of the eyes' exceptLayer.
	/// </summary>
	const int EnemyLayer = 9;

	public static void Build()
	{
		// These effect prefabs differ only in their auto-destroy time: 0.5 for the hit particle
		// and 1 for the blast, which the rocket and the grenade share.
		GameObject hit = Host.MakePrefab("HitParticle", go => go.AddComponent<TPSA_AutoDestroy>().time = 0.5f);
		GameObject blast = Host.MakePrefab("Blast", go => go.AddComponent<TPSA_AutoDestroy>().time = 1f);
		// A slot: its Button sends the clicks to the TPSA_InventoryItem the inventory adds to it.
		GameObject slot = Host.MakePrefab("Slot", go => {
			go.AddComponent<Button>();
			foreach (string part in new[] { "Back", "Icon" }) SceneKit.Obj<RawImage>(part, go.transform);
			SceneKit.Obj<Text>("Qtd", go.transform);
		});
		// Both projectiles are made after the blast because Projectile stores it as their
		// ImpactPrefab.
		GameObject rocket = Projectile("Rocket", blast), grenade = Projectile("Grenade", blast);

		// The 1 m thick box is centred at y = -0.5, so its top face is at y = 0, where the player,
		// crate, pickups and zombie are placed.
		GameObject ground = SceneKit.Obj("Ground", null, new Vector3(0, -0.5f, 0));
		// Concrete is the only surface whose footstep clips are set, for both the player's and the
		// zombie's sounds.
		ground.tag = "Concrete";
		ground.AddComponent<BoxCollider>().size = new Vector3(100, 1, 100);
		TPSA_Sounds sounds = SceneKit.Obj<TPSA_Sounds>("Sounds");
		sounds.FootstepsConcrete = new[] { SceneKit.Clip("StepConcrete") };
		sounds.HitBody = new[] { SceneKit.Clip("HitBody") };
		TPSA_HitParticle particles = SceneKit.Obj<TPSA_HitParticle>("HitParticles");
		// A single prefab serves as both the body particle and the box particle.
		particles.BodyParticle = particles.BoxParticle = hit;
		SceneKit.Obj<TPSA_AI_Sounds>("AISounds").FootstepsConcrete = new[] { SceneKit.Clip("ZombieStep") };

		GameObject player = SceneKit.Obj("Player");
		player.tag = "Player";
		player.layer = PlayerLayer;
		// Unity's default capsule is 2 m high. Centred 1 m up, it spans y = 0 to 2, standing on
		// the ground from the player's origin.
		player.AddComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
		// Being kinematic, the body is not pushed by physics. Its Rigidbody still lets the
		// player's colliders, including the child foot trigger, report trigger contacts with the
		// pickups, which have no Rigidbody of their own.
		player.AddComponent<Rigidbody>().isKinematic = true;
		TPSA_PlayerController pc = player.AddComponent<TPSA_PlayerController>();
		// The inventory component is kept both in the controller and in a local, which the UI
		// section below fills in.
		TPSA_PlayerInventory inventory = pc.PInventory = player.AddComponent<TPSA_PlayerInventory>();
		pc.PKeysController = player.AddComponent<TPSA_PlayerKeysController>();
		// KeyId 7 matches the Id given to the Door Key pickup at the end of Build.
		pc.PKeysController.Keys = new[] { new TPSA_KeyConfig { KeyId = 7, KeyName = "Door Key" } };
		pc.AimController = player.AddComponent<TPSA_AimController>();
		// The two hand points mirror each other: 0.3 m to either side, 1.3 m up and 0.3 m forward
		// of the player's origin.
		pc.AimController.RightHand = SceneKit.Obj("RightHand", player.transform, new Vector3(0.3f, 1.3f, 0.3f)).transform;
		pc.IKArmSolverLeft = player.AddComponent<TPSA_IKArmSolver>();
		pc.IKArmSolverLeft.Hand = SceneKit.Obj("LeftHand", player.transform, new Vector3(-0.3f, 1.3f, 0.3f)).transform;
		// The camera is not a child of the player. It starts 3 m behind at eye height 1.6, and
		// TPSA_PlayerCamera receives the player as its Target.
		Camera camera = SceneKit.Obj<Camera>("Main Camera", null, new Vector3(0, 1.6f, -3));
		camera.tag = "MainCamera";
		pc.PCamera = camera.gameObject.AddComponent<TPSA_PlayerCamera>();
		pc.PCamera.MCamera = camera.transform;
		pc.PCamera.CameraObject = camera;
		pc.PCamera.Target = player.transform;

		// The weapon controller sits on its own child: it copies the tag it aims at onto its object.
		TPSA_WeaponController weapons = pc.PWController = SceneKit.Obj<TPSA_WeaponController>("WeaponController", player.transform);
		weapons.PController = pc;
		// ~(1 << 2) sets every bit except bit 2, so the aim mask covers all layers but the
		// player's own.
		weapons.ValidLayers = ~(1 << PlayerLayer);
		// All four weapons share this point, 0.4 m right, 1.4 m up and 1 m ahead, as both
		// muzzle-flash and projectile spawn position.
		Transform muzzle = SceneKit.Obj("FirePoint", player.transform, new Vector3(0.4f, 1.4f, 1)).transform;
		// Pistol: id 1, 7 rounds, 40 damage, raycast fire. It is the only weapon not marked
		// HasWeapon below. The Weapon pickup is also given id 1.
		TPSA_WeaponConfig pistol = Weapon(player, 1, "9mm", TPSA_BulletType.Type.Pistol, TPSA_FireType.Type.Raycast, 7, 40f, muzzle);
		pistol.ShootSound = SceneKit.Clip("PistolShot");
		// The launcher fires physics objects and the thrower uses a trajectory. Each gets its own
		// projectile prefab, but both prefabs explode with the same blast.
		TPSA_WeaponConfig launcher = Weapon(player, 2, "Rocket", TPSA_BulletType.Type.RocketLauncher, TPSA_FireType.Type.Physics, 1, 30f, muzzle);
		launcher.PhysicsFireObject = rocket;
		TPSA_WeaponConfig thrower = Weapon(player, 3, "Grenade", TPSA_BulletType.Type.Grenade, TPSA_FireType.Type.Trajectory, 1, 30f, muzzle);
		thrower.PhysicsFireObject = grenade;
		// The knife has no bullets and no fire type; its hits come from the blade ray set up next.
		TPSA_WeaponConfig knife = Weapon(player, 4, "Knife", TPSA_BulletType.Type.None, TPSA_FireType.Type.None, 0, 10f, muzzle);
		// The blade ray runs along z from 0.5 to 1.5 at height 0.25. With the knife model at the
		// player's origin, it passes through the crate, which spans z 0.95 to 1.45 and y 0 to 0.5.
		knife.MeleeRayStartPoint = SceneKit.Obj("BladeStart", knife.Weapon, new Vector3(0, 0.25f, 0.5f)).transform;
		knife.MeleeRayEndPoint = SceneKit.Obj("BladeEnd", knife.Weapon, new Vector3(0, 0.25f, 1.5f)).transform;
		TPSA_MeleeWeapon melee = knife.WeaponGM.AddComponent<TPSA_MeleeWeapon>();
		melee.Pc = pc;
		// The value 1 is the bit for layer 0, written in the same form as the other masks in this
		// file.
		melee.hitLayer = 1;
		// This chained assignment marks three of the four weapons as owned from the start.
		launcher.HasWeapon = thrower.HasWeapon = knife.HasWeapon = true;
		// The array order matches the WeaponId values 1 to 4.
		weapons.Weapons = new[] { pistol, launcher, thrower, knife };
		// The player's foot trigger is on the player layer.
		TPSA_FootstepsSounds foot = Trigger<TPSA_FootstepsSounds>("Foot", player.transform, PlayerLayer);
		foot.PController = pc;
		// As with the knife, 1 is the layer 0 bit, which includes the Concrete-tagged ground.
		foot.hitLayer = 1;

		// The inventory's panels: the item grid, the weapon grid, and the selected item's description.
		GameObject ui = SceneKit.Obj("Canvas");
		inventory.PController = pc;
		inventory.SlotPrefab = slot;
		inventory.SlotTexture = SceneKit.Texture("Slot");
		inventory.SlotTMoveTexture = SceneKit.Texture("SlotMove");
		inventory.LockedTexture = SceneKit.Texture("SlotLocked");
		inventory.LeftUpPanel = SceneKit.Obj("LeftUpPanel", ui.transform);
		inventory.LeftDownPanel = SceneKit.Obj("LeftDownPanel", ui.transform);
		inventory.RightUpPanel = SceneKit.Obj("RightUpPanel", ui.transform);
		inventory.ItemsList = SceneKit.Obj("ItemsList", inventory.LeftUpPanel.transform);
		inventory.WeaponsList = SceneKit.Obj("WeaponsList", inventory.LeftDownPanel.transform);
		// The selected-item "prefab" is a scene object under the canvas rather than one made with
		// Host.MakePrefab.
		inventory.SelectedSlotPrefab = SceneKit.Obj<TPSA_InventorySelectedItem>("Selected", ui.transform).gameObject;
		inventory.ItemDescriptionName = SceneKit.UiText("ItemName", inventory.RightUpPanel.transform);
		inventory.ItemDescription = SceneKit.UiText("ItemDescription", inventory.RightUpPanel.transform);
		inventory.ItemDescriptionImage = SceneKit.Obj<RawImage>("ItemImage", inventory.RightUpPanel.transform);
		inventory.SelectAudio = SceneKit.Clip("Select");
		TPSA_PlayerGUI gui = SceneKit.Obj<TPSA_PlayerGUI>("HUD", ui.transform);
		gui.PController = pc;
		gui.Bullets = SceneKit.UiText("Bullets", ui.transform);
		gui.Weapon = SceneKit.Obj<RawImage>("WeaponIcon", ui.transform);
		// This builds 16 textures, Bullets0 to Bullets15. The cast makes the Select produce
		// Texture, so ToArray yields a Texture[].
		gui.WeaponBullets = Enumerable.Range(0, 16).Select(i => (Texture)SceneKit.Texture("Bullets" + i)).ToArray();
		gui.WeaponBulletsSource = SceneKit.Obj<RawImage>("BulletsIcon", ui.transform);
		// These three members are set by name through SceneKit.Set rather than by field access.
		// The colours run from red (start) to green (end).
		SceneKit.Set(gui, "HealthCircle", SceneKit.UiImage("Health", ui.transform));
		SceneKit.Set(gui, "start", Color.red);
		SceneKit.Set(gui, "end", Color.green);
		gui.PickupMessage = SceneKit.Obj<RawImage>("PickupMessage", ui.transform);
		gui.PickupMessageTexture = SceneKit.Obj<RawImage>("PickupTexture", ui.transform);
		gui.PickupMessageObjectName = SceneKit.UiText("PickupName", ui.transform);

		// All four pickups share the point (0, 0.5, 0). Their default 1 m trigger boxes therefore
		// span the ground up to 1 m and overlap the player from the first frame.
		Pickup(TPSA_Object.Type.Weapon, 1, 1, "9mm");
		Pickup(TPSA_Object.Type.BulletBox, 1, 2, "9mm Ammo");
		Pickup(TPSA_Object.Type.Key, 7, 1, "Door Key");
		Pickup(TPSA_Object.Type.Bandage, 20, 2, "Bandage");
		// The crate is a 0.5 m cube whose centre at y = 0.25 puts it on the ground, 1.2 m in front
		// of the player. It sits inside the knife's blade ray.
		GameObject crate = SceneKit.Obj("Crate", null, new Vector3(0, 0.25f, 1.2f));
		crate.tag = "Box";
		crate.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
		// The jump object is placed 5 m to the player's right.
		SceneKit.Obj<TPSA_JumpObject>("Fence", null, new Vector3(5, 0, 0)).JumpType = TPSA_Jump.Type.JumpOver;
		// The zombie is given no rotation, so it faces +z like the player, 10 m ahead with its
		// back to the player.
		Zombie(player.transform, new Vector3(0, 0, 10));
	}

	static TPSA_WeaponConfig Weapon(GameObject player, int id, string name, TPSA_BulletType.Type bullet, TPSA_FireType.Type fire, int bullets, float damage, Transform muzzle)
	{
		// The weapon name is used for the model object's name, for the config's Name, and for the
		// icon texture name.
		GameObject model = SceneKit.Obj(name, player.transform);
		// BulletsLeft starts equal to MaxBullets, so every weapon begins full. A Grip child of the
		// model serves as the left-hand IK point.
		return new TPSA_WeaponConfig {
			WeaponId = id, Name = name, BulletType = bullet, FireType = fire, MaxBullets = bullets, BulletsLeft = bullets,
			Damage = damage, ShootRange = 100, Weapon = model.transform, WeaponGM = model, WeaponGUI = SceneKit.Texture(name),
			NoBulletsSound = SceneKit.Clip("Empty"), MuzzleFlashPosition = muzzle, PhysicsFireObjectPosition = muzzle, LeftHandIK = SceneKit.Obj("Grip", model.transform).transform
		};
	}

	static GameObject Projectile(string name, GameObject blast)
	{
		// Rockets and grenades are identical apart from their names: a 0.15 m sphere collider, a
		// Rigidbody, and a 1.5 m damage range.
		return Host.MakePrefab(name, go => {
			go.AddComponent<SphereCollider>().radius = 0.15f;
			TPSA_PhysicsFireObject shot = go.AddComponent<TPSA_PhysicsFireObject>();
			shot.SelfRigidBody = go.AddComponent<Rigidbody>();
			shot.ImpactPrefab = blast;
			shot.DamageRange = 1.5f;
			// 1 | (1 << 9) = 513, which covers layer 0 (Default) and the zombie's layer 9.
			shot.CheckLayer = 1 | (1 << EnemyLayer);
		});
	}

	static void Pickup(TPSA_Object.Type type, int id, int quantity, string name)
	{
		// The pickup's name serves as the object name, the display Name, and the texture name.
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
		// The box is centred 5 cm above the parent's origin and is 0.2 m tall, so it spans y from
		// -0.05 to 0.15. It dips 5 cm into the ground when the parent stands at y = 0.
		T foot = SceneKit.Obj<T>(name, parent, new Vector3(0, 0.05f, 0));
		foot.gameObject.layer = layer;
		BoxCollider sole = foot.gameObject.AddComponent<BoxCollider>();
		sole.size = new Vector3(0.2f, 0.2f, 0.3f);
		sole.isTrigger = true;
		// Each foot also gets its own AudioSource.
		foot.gameObject.AddComponent<AudioSource>();
		return foot;
	}

	// A kit zombie: body, eyes with their vision cone, ears, an attacking hand, a foot, and the animator states
	// its code reads (tags Attack, Scream, Wounded, Die on layer 0, Hit on layer 2).
	static void Zombie(Transform player, Vector3 position)
	{
		GameObject z = SceneKit.Obj("Zombie", null, position);
		z.tag = "Enemy";
		z.layer = EnemyLayer;
		CapsuleCollider body = z.AddComponent<CapsuleCollider>();
		body.center = new Vector3(0, 1, 0);
		// Frozen rotation stops physics from tipping the capsule over.
		z.AddComponent<Rigidbody>().freezeRotation = true;
		z.AddComponent<NavMeshAgent>();
		TPSA_AI_ZombieBehaviour zombie = z.AddComponent<TPSA_AI_ZombieBehaviour>();
		zombie.AttackTarget = player;
		// Only the body capsule is listed in Colliders; the hand and foot colliders are not.
		zombie.Colliders = new Collider[] { body };
		zombie.HitAudio = SceneKit.Clip("ZombieHit");
		zombie.DieAudio = SceneKit.Clip("ZombieDie");
		zombie.AttackAudio = SceneKit.Clip("ZombieAttack");
		z.AddComponent<AudioSource>();
		// After the behaviour: Unity's animator evaluates after the scripts' Update.
		Animator animator = z.AddComponent<Animator>();
		RuntimeAnimatorController c = animator.runtimeAnimatorController = new RuntimeAnimatorController();
		// Layer 0 starts in an untagged Idle state. Each other state's tag equals its name, since
		// the behaviour reads these tags.
		Host.AddAnimatorState(c, 0, "Idle", "", 1f, true);
		foreach (string state in new[] { "Attack", "Scream", "Wounded", "Die" })
			Host.AddAnimatorState(c, 0, state, state, 1.5f, state == "Wounded" || state == "Die");
		// Layer 2 holds only None and a 0.4 long Hit state tagged Hit.
		Host.AddAnimatorState(c, 2, "None", "", 1f, true);
		Host.AddAnimatorState(c, 2, "Hit", "Hit", 0.4f, false);
		// The Die transition is given no source state, unlike every other transition here.
		Host.AddAnimatorTransition(c, 0, null, "Die", "Die", true);
		foreach (string state in new[] { "Attack", "Scream", "Wounded" })
			Host.AddAnimatorTransition(c, 0, "Idle", state, state, true);
		Host.AddAnimatorTransition(c, 0, "Attack", "Wounded", "Wounded", true);
		// Wounded is entered from Idle or Attack and returns to Idle on Recovered.
		Host.AddAnimatorTransition(c, 0, "Wounded", "Idle", "Recovered", true);
		Host.AddAnimatorTransition(c, 2, "None", "Hit", "GetHit", true);

		TPSA_AI_Eyes eyes = SceneKit.Obj<TPSA_AI_Eyes>("Eyes", z.transform, new Vector3(0, 1.6f, 0));
		// 1 << 9 = 512 is the zombie's own layer, so the eyes leave out the zombie's own
		// colliders.
		eyes.exceptLayer = 1 << EnemyLayer;
		// The vision cone is drawn through a renderer on the eyes' object. Its mesh starts empty.
		eyes.gameObject.AddComponent<MeshFilter>().sharedMesh = new Mesh();
		eyes.gameObject.AddComponent<MeshRenderer>();
		eyes.gameObject.AddComponent<TPSA_AI_VisionCone>().normalMaterial = SceneKit.Material("ConeNormal");
		GameObject ears = SceneKit.Obj("Ears", z.transform, new Vector3(0, 1, 0));
		// The ears use layer 2, which the player's weapon aim leaves out, so the 4 m sphere
		// centred 1 m up does not block shots.
		ears.layer = PlayerLayer;
		SphereCollider hearing = ears.AddComponent<SphereCollider>();
		hearing.radius = 4;
		hearing.isTrigger = true;
		ears.AddComponent<TPSA_AI_Ears>();
		// The attacking hand is 1.2 m up and 0.6 m in front of the zombie. Its box is 0.2 by 0.2
		// by 0.4.
		TPSA_AI_ZombieWeaponAttack hand = SceneKit.Obj<TPSA_AI_ZombieWeaponAttack>("Hand", z.transform, new Vector3(0, 1.2f, 0.6f));
		hand.gameObject.layer = EnemyLayer;
		hand.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.4f);
		hand.TZmb = zombie;
		// 1 << 2 = 4 selects only the player layer, so only the player can be hit by the hand.
		hand.hitLayer = 1 << PlayerLayer;
		// The zombie's foot is on the enemy layer and, like the player's foot, uses hitLayer 1
		// (layer 0).
		Trigger<TPSA_AI_FootstepsSounds>("ZombieFoot", z.transform, EnemyLayer).hitLayer = 1;
	}
}
