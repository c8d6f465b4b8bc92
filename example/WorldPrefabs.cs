using UnityEngine;
using UnityStandardAssets.Vehicles.Car;
using WalkAI;

/// <summary>
/// The prefabs "TheWorld" instantiates or loads by name: mobs (zombie, soldier), the soldier's bullet, the falling
/// tree, a standing tree, the city pieces CityLoader loads, the SpawnThe object and the buildings it lists.
/// Each is registered once by name (Resources.Load, PhotonNetwork.Instantiate).
/// </summary>
public static class WorldPrefabs
{
	/// <summary>A registered prefab, built the first time it is asked for.</summary>
	static GameObject Prefab(string name, System.Action<GameObject> build)
	{
		GameObject go = Host.FindPrefab(name);
		return go != null ? go : Host.MakePrefab(name, build);
	}

	static Rigidbody Bone(string name, Transform parent, Vector3 at, bool head)
	{
		GameObject bone = SceneKit.Obj(name, parent, at);
		if (head) bone.AddComponent<SphereCollider>().radius = 0.2f;
		else bone.AddComponent<CapsuleCollider>();
		Rigidbody body = bone.AddComponent<Rigidbody>();
		body.isKinematic = true;
		return body;
	}

	/// <summary>The zombie: WalkAI.AIMain on a NavMeshAgent, a ragdoll model (DamageRegions are added by AIMain
	/// to its colliders, "Head" marked as head), patrol waypoints, a random skin, fire and the severed head.</summary>
	public static GameObject Zombie()
	{
		GameObject head = Prefab("ZombieHead", go => { go.AddComponent<SphereCollider>(); go.AddComponent<MeshRenderer>().material = SceneKit.Material("ZombieHead"); });
		GameObject blood = Prefab("BloodHead", go => go.AddComponent<DestroyTime>());
		GameObject meat = Host.FindPrefab("Meat");
		return Prefab("Zombie", go => {
			go.tag = "Enemy";
			go.AddComponent<PhotonView>();
			go.AddComponent<AudioSource>();
			NavMeshAgent agent = go.AddComponent<NavMeshAgent>();
			agent.speed = 2f;
			GameObject model = SceneKit.Obj("Model", go.transform);
			Animator anim = model.AddComponent<Animator>();
			Rigidbody body = Bone("Body", model.transform, new Vector3(0f, 1f, 0f), false);
			Rigidbody headBone = Bone("Head", model.transform, new Vector3(0f, 1.7f, 0f), true);
			SkinnedMeshRenderer skin = body.gameObject.AddComponent<SkinnedMeshRenderer>();
			skin.material = SceneKit.Material("ZombieSkin");
			RandomTex rt = model.AddComponent<RandomTex>();
			rt.Texture1 = new Texture[] { SceneKit.Texture("Zombie1"), SceneKit.Texture("Zombie2") };
			rt.Texture2 = new Texture[] { SceneKit.Texture("ZombieHead1"), SceneKit.Texture("ZombieHead2") };
			rt.Render1 = skin;
			GameObject fire = SceneKit.Obj("Fire", go.transform);
			fire.SetActive(false);
			GameObject waypoints = SceneKit.Obj("Waypoints", go.transform);
			WaypointManager wm = waypoints.AddComponent<WaypointManager>();
			wm.waypointList = new GameObject[] {
				SceneKit.Obj("WP1", waypoints.transform, new Vector3(8f, 0f, 0f)),
				SceneKit.Obj("WP2", waypoints.transform, new Vector3(0f, 0f, 8f)),
				SceneKit.Obj("WP3", waypoints.transform, new Vector3(-8f, 0f, 0f)) };
			AIMain ai = go.AddComponent<AIMain>();
			ai.Model = model.transform;
			ai.anim = anim;
			ai.Meat = meat;
			ai.HeadSpawnPoint = headBone.transform;
			ai.HeadDisable = headBone.gameObject;
			ai.SpawnBloodHead = blood;
			ai.BloodHeadPos = headBone.transform;
			ai.Head = head;
			ai.FireObject = fire;
			ai.AttackClips = new AudioClip[] { SceneKit.Clip("ZombieAttack") };
			ai.DMG = 20f;
		});
	}

	/// <summary>The soldier's bullet: a Bullet on a rigidbody.</summary>
	public static GameObject SoldierBullet()
	{
		GameObject hole = Prefab("BulletHole", go => go.AddComponent<DestroyTime>());
		return Prefab("SoldierBullet", go => {
			go.AddComponent<Rigidbody>().useGravity = false;
			AudioSource source = go.AddComponent<AudioSource>();
			Bullet bullet = go.AddComponent<Bullet>();
			SceneKit.Set(bullet, "transform", go.transform);
			bullet.View = go.AddComponent<PhotonView>();
			bullet.Source = source;
			bullet.Layers = Physics.DefaultRaycastLayers;
			bullet.Default = new Impact { Name = "Default", Spawn = new GameObject[] { hole }, Sound = new AudioClip[] { SceneKit.Clip("Hit") }, Textures = new Texture[0] };
			bullet.Impact = new Impact[] { new Impact { Name = "Blood", Tag = "Blood", Spawn = new GameObject[] { hole }, Sound = new AudioClip[0], Textures = new Texture[0] } };
		});
	}

	/// <summary>The soldier: Soldier_Main with a weapon, waypoints, ragdoll bones (tagged "Blood" with ToAI by
	/// SetBlood) and FindEnemy that spots players and alerts the soldiers tagged like itself.</summary>
	public static GameObject Soldier()
	{
		GameObject bullet = SoldierBullet();
		return Prefab("Soldier", go => {
			go.tag = "Soldier";
			PhotonView view = go.AddComponent<PhotonView>();
			AudioSource audio = go.AddComponent<AudioSource>();
			NavMeshAgent agent = go.AddComponent<NavMeshAgent>();
			agent.speed = 2.5f;
			Animator animator = go.AddComponent<Animator>();
			Bone("Hips", go.transform, new Vector3(0f, 1f, 0f), false);
			Rigidbody headBone = Bone("Head", go.transform, new Vector3(0f, 1.7f, 0f), true);
			Transform eye = SceneKit.Obj("Eye", headBone.transform).transform;
			Transform hitPosition = SceneKit.Obj("HitPosition", go.transform, new Vector3(0f, 1.2f, 0f)).transform;
			Transform muzzle = SceneKit.Obj("Muzzle", go.transform, new Vector3(0f, 1.4f, 0.6f)).transform;
			GameObject fire = SceneKit.Obj("Fire", go.transform);
			fire.SetActive(false);
			GameObject route = SceneKit.Obj("Waypoints", go.transform);
			Soldier_Waypoints waypoints = route.AddComponent<Soldier_Waypoints>();
			waypoints.Waypoints = new Transform[] {
				SceneKit.Obj("SWP1", route.transform, new Vector3(10f, 0f, 0f)).transform,
				SceneKit.Obj("SWP2", route.transform, new Vector3(10f, 0f, 10f)).transform,
				SceneKit.Obj("SWP3", route.transform, new Vector3(0f, 0f, 10f)).transform };
			Soldier_Main main = go.AddComponent<Soldier_Main>();
			main.Agent = agent;
			main.animator = animator;
			main.View = view;
			main.Audio = audio;
			main.WaypointManager = waypoints;
			main.HitPosition = hitPosition;
			main.FireObject = fire;
			main.Mask = Physics.DefaultRaycastLayers;
			main.Weapon = new Soldier_Weapon {
				Name = "AK", Bullet = bullet, BulletSpawnPos = muzzle, MinFireDistance = 2f, MaxFireDistance = 40f,
				FireSound = new AudioClip[] { SceneKit.Clip("AKFire") }, ReloadSound = SceneKit.Clip("AKReload"),
				AmmoIn = 30, AmmoMax = 30, AmmoOneFire = 1, Force = 10f,
				Anim = new Soldier_AnimPack { Fire = Host.MakeAnimationClip("Fire", 0.2f), Reload = Host.MakeAnimationClip("Reload", 2f), Switch = Host.MakeAnimationClip("Switch", 0.5f) } };
			FindEnemy find = go.AddComponent<FindEnemy>();
			find.AIMain = main;
			find.Eye = eye;
			find.Mask = Physics.DefaultRaycastLayers;
		});
	}

	/// <summary>The falling tree TheTree spawns (and Harvest spawns for a felled terrain tree): TreeDestroy breaks it
	/// into Wood pickups once its TreeCheck touches the ground and the wait has passed.</summary>
	public static GameObject FallingTree()
	{
		GameObject wood = Host.FindPrefab("Wood");
		return Prefab("FallingTree", go => {
			go.AddComponent<CapsuleCollider>();
			go.AddComponent<Rigidbody>();
			go.AddComponent<AudioSource>();
			go.AddComponent<PhotonView>();
			GameObject check = SceneKit.Obj("Check", go.transform, new Vector3(0f, -0.8f, 0f));
			check.AddComponent<SphereCollider>().isTrigger = true;
			check.AddComponent<TreeCheck>();
			TreeDestroy tree = go.AddComponent<TreeDestroy>();
			tree.Audios = new AudioClip[] { SceneKit.Clip("TreeFall") };
			tree.Points = new TDestry[] { new TDestry { SpawnObject = wood, SpawnPoints = new Transform[] {
				SceneKit.Obj("Log1", go.transform, new Vector3(0f, 1f, 0f)).transform,
				SceneKit.Obj("Log2", go.transform, new Vector3(0f, 3f, 0f)).transform } } };
		});
	}

	/// <summary>A standing tree object: TheTree with three breakable parts (tagged "Tree", ToTree) and the stump.</summary>
	public static GameObject Tree()
	{
		GameObject falling = FallingTree();
		return Prefab("Pine", go => {
			TreeParts(go, falling);
			// The trunk: as a terrain tree prototype its capsule is the tree's collider on the terrain.
			CapsuleCollider trunk = go.AddComponent<CapsuleCollider>();
			trunk.center = new Vector3(0f, 2f, 0f); trunk.height = 4f; trunk.radius = 0.3f;
		});
	}

	/// <summary>Builds TheTree's parts on an object (the tree prefab or a tree placed in the scene).</summary>
	public static void TreeParts(GameObject go, GameObject falling)
	{
		go.AddComponent<PhotonView>();
		TheTree tree = go.AddComponent<TheTree>();
		GameObject top = SceneKit.Obj("Crown", go.transform, new Vector3(0f, 5f, 0f));
		top.AddComponent<SphereCollider>().radius = 2f;
		tree.TObjects = new TreeObject[3];
		for (int i = 0; i < 3; i++)
		{
			GameObject part = SceneKit.Obj("Part" + (i + 1), go.transform, new Vector3(0f, 0.5f + i, 0f));
			part.tag = "Tree";
			part.AddComponent<BoxCollider>();
			part.AddComponent<ToTree>().tree = tree;
			tree.TObjects[i] = new TreeObject { AllHere = part };
		}
		tree.DisableThe = new GameObject[] { top };
		tree.SpawnHere = SceneKit.Obj("SpawnHere", go.transform, new Vector3(0f, 1f, 0f)).transform;
		tree.SpawnTree = falling;
	}

	/// <summary>A city piece CityLoader loads by name with Resources.LoadAsync.</summary>
	public static GameObject CityPiece(string name)
	{
		return Prefab(name, go => {
			go.AddComponent<BoxCollider>().size = new Vector3(8f, 6f, 8f);
			go.AddComponent<MeshRenderer>().material = SceneKit.Material(name);
		});
	}

	/// <summary>The SpawnThe object (Starter.ReadyObject, SaveSystem.PreSpawn): its ObjectsBase lists what
	/// Virtual.Instantiate(name, ...) and the SpawnThe RPCs spawn by name: the placed wall (saved builds), tree parts,
	/// dropped items.</summary>
	public static GameObject ReadyObject()
	{
		GameObject existing = Host.FindPrefab("ReadyObject");
		if (existing != null) return existing;
		if (Host.FindPrefab("WoodWall") == null) PlayerPrefab.Build();
		if (Host.FindPrefab("Wood") == null) Catalogue.Items();
		System.Collections.Generic.List<GameObject> list = new System.Collections.Generic.List<GameObject> {
			FallingTree(), Tree() };
		GameObject wall = Host.FindPrefab("WoodWall");
		if (wall != null) list.Add(wall);
		foreach (Catalogue.Def def in Catalogue.Defs)
		{
			GameObject item = Host.FindPrefab(def.Name);
			if (item != null && !list.Contains(item)) list.Add(item);
		}
		return Host.MakePrefab("ReadyObject", go => {
			go.AddComponent<PhotonView>();
			SpawnThe spawn = go.AddComponent<SpawnThe>();
			spawn.ObjectsBase = list.ToArray();
			spawn.NoBuffered = new bool[list.Count];
		});
	}

	/// <summary>A vehicle seat's common parts: tag "Vehicles" collider with VResender, VInfo with Input ForStandart
	/// (the vehicle's input), cameras, a driver model with the outfit (ClothSync), and the exit point.</summary>
	static VInfo Seat(GameObject go)
	{
		go.tag = "Vehicles";
		go.AddComponent<BoxCollider>().size = new Vector3(2f, 1.5f, 4f);
		Rigidbody body = go.AddComponent<Rigidbody>();
		body.mass = 1000f;
		VInfo info = go.AddComponent<VInfo>();
		info.Input = InputType.ForStandart;
		info.View = go.AddComponent<PhotonView>();
		info.SendHere = go;
		info.FirstCamera = SceneKit.Obj("FirstCamera", go.transform, new Vector3(0f, 1.2f, 0.3f));
		info.FirstCamera.AddComponent<Camera>();
		info.FirstCamera.SetActive(false);
		info.ThirdCamera = SceneKit.Obj("ThirdCamera", go.transform, new Vector3(0f, 3f, -7f));
		info.ThirdCamera.AddComponent<Camera>();
		info.ThirdCamera.SetActive(false);
		info.Model = SceneKit.Obj("Driver", go.transform, new Vector3(0f, 0.5f, 0.3f));
		ClothSync cloth = go.AddComponent<ClothSync>();
		cloth.ClothBase = Catalogue.Clothes(info.Model.transform);
		cloth.PlayerCustoms = Catalogue.Hair(info.Model.transform);
		cloth.Parrent = info.Model.transform;
		cloth.AllCloths = info.Model.transform;
		go.AddComponent<VResender>().Info = info;
		go.GetComponent<VResender>().ResendHere = go;
		return info;
	}

	/// <summary>The car: CarController driven by CarUserControl, a brake light.</summary>
	public static GameObject Car(Vector3 at)
	{
		GameObject go = SceneKit.Obj("Car", null, at);
		VInfo info = Seat(go);
		CarController car = go.AddComponent<CarController>();
		CarUserControl control = go.AddComponent<CarUserControl>();
		control.inf = info;
		control.FirstCamera = info.FirstCamera;
		control.ThirdCamera = info.ThirdCamera;
		control.SpawnPoint = SceneKit.Obj("Exit", go.transform, new Vector3(-2.5f, 0f, 0f)).transform;
		control.AS.Add(go.AddComponent<AudioSource>());
		GameObject light = SceneKit.Obj("BrakeLight", go.transform, new Vector3(0f, 0.8f, -2f));
		light.AddComponent<MeshRenderer>().material = SceneKit.Material("BrakeLight");
		light.AddComponent<BrakeLight>().car = car;
		return go;
	}

	/// <summary>The helicopter: HelicopterController with rotors, rotor sound, fuel and the altitude cap.</summary>
	public static GameObject Helicopter(Vector3 at)
	{
		GameObject go = SceneKit.Obj("Helicopter", null, at);
		VInfo info = Seat(go);
		go.AddComponent<NetworkView>();
		AudioSource sound = go.AddComponent<AudioSource>();
		GameObject noFuel = SceneKit.Obj("NoFuelSound", go.transform);
		noFuel.AddComponent<AudioSource>();
		GameObject inCar = SceneKit.Obj("PlayerInHeli", go.transform);
		inCar.SetActive(false);
		HelicopterController heli = go.AddComponent<HelicopterController>();
		heli.main_Rotor_GameObject = SceneKit.Obj("MainRotor", go.transform, new Vector3(0f, 2.5f, 0f)).transform;
		heli.tail_Rotor_GameObject = SceneKit.Obj("TailRotor", go.transform, new Vector3(0f, 2f, -6f)).transform;
		heli.noFuelSoundGO = noFuel;
		heli.rotatorSound = SceneKit.Clip("Rotor", 2f);
		heli.CMass = SceneKit.Obj("CenterOfMass", go.transform).transform;
		heli.rg = go.GetComponent<Rigidbody>();
		heli.rg.mass = 600f;
		heli.AS = sound;
		heli.Inf = info;
		heli.PlayerInCar = inCar;
		heli.SpawnPoint = SceneKit.Obj("Exit", go.transform, new Vector3(-3f, 0f, 0f)).transform;
		return go;
	}
}
