/*
 * Runs zombies, soldiers and vehicles in the started world: each test gets the player from
 * StartWorld, places prefabs with Spawn, moves the player with Teleport, advances simulated time
 * and checks AI state, health, ragdoll bodies, recorded sounds, achievements and vehicle controls.
 * The numbers checked come from the prefabs: a zombie has 50 health, a soldier 100, and a
 * soldier's clip holds 30 rounds. Many waits use Host.RunUntil with a time limit, so a behaviour
 * that takes longer than the limit fails the test even if it would happen later.
 */
using System.Linq;
using UnityEngine;
using UnityStandardAssets.Vehicles.Car;
using WalkAI;
using Xunit;

/// <summary>J27 zombies, J28 soldiers, J31 vehicles, in the world as the program starts it (Menu, StartGame, TheWorld).</summary>
public class MobJobTests : HostTest
{
	/// <summary>
	/// FindPrefab's result is cast to GameObject, so a prefab of any other type throws; Unity names
	/// the copy with (Clone), which the Near checks rely on.
	/// </summary>
	static GameObject Spawn(string prefab, Vector3 at) { return (GameObject)Object.Instantiate(Host.FindPrefab(prefab), at, Quaternion.identity); }

	/// <summary>
	/// Counts every transform with exactly that name within 3 m; used to show that a death drops
	/// one meat or one blood splash, not two.
	/// </summary>
	static int Near(string name, Vector3 at) { return Object.FindObjectsOfType<Transform>().Count(t => t.name == name && Vector3.Distance(t.position, at) < 3f); }

	/// <summary>The player stands 4.5 m in front of the vehicle, the first-person view tilted onto it.</summary>
	static void LookAtVehicle(GameObject player, GameObject vehicle)
	{
		Teleport(player, new Vector3(vehicle.transform.position.x, 0.1f, vehicle.transform.position.z - 4.5f));
		// The rotationY of -25 on the MouseY lock gives the tilt; three frames let it take effect
		// before E is tried.
		player.GetComponentsInChildren<MouseLock>().First(l => l.axes == MouseLock.RotationAxes.MouseY).rotationY = -25f;
		Host.Step(3);
	}

	[Fact]
	public void J27_ZombieFindsChasesBitesAndDiesToARagdoll()
	{
		GameObject player = StartWorld();
		MainHealth health = player.GetComponent<MainHealth>();
		// Spawned 15 m away, so it starts out patrolling.
		GameObject zombie = Spawn("Zombie", player.transform.position + new Vector3(15f, 0f, 0f));
		AIMain ai = zombie.GetComponent<AIMain>();
		// it finds the player while it waits at a patrol point, its agent stopped
		Assert.True(Host.RunUntil(() => ai.stops, 20f));
		Assert.Equal(AIState.Patrol, ai.AiState);
		Teleport(player, zombie.transform.position + new Vector3(-8f, 0.1f, 0f));
		Assert.True(Host.RunUntil(() => ai.AiState == AIState.GoTo, 2f));
		Assert.Same(player.transform, ai.curEnemy);
		Assert.True(Host.RunUntil(() => health.Health < 100f, 5f));
		// One bite takes 20 of the 100.
		Assert.Equal(80f, health.Health);
		Assert.True(Vector3.Distance(zombie.transform.position, player.transform.position) < 2f);
		Assert.Contains(Host.Sounds, s => s.Clip.name == "ZombieAttack");
		DamageRegion body = zombie.GetComponentsInChildren<DamageRegion>().Single(r => !r.head);
		// The zombie starts at 50: one 30 hit leaves 20 and keeps it alive with its agent on, and
		// the second hit kills it.
		body.ApplyDamage(30f);
		Assert.Equal(20f, ai.Health);
		Host.Step();
		Assert.True(zombie.GetComponent<NavMeshAgent>().enabled);
		body.ApplyDamage(30f);
		Host.Step();
		Assert.False(zombie.GetComponent<NavMeshAgent>().enabled);
		// Death turns it into a ragdoll: bodies free, animator off, one meat dropped beside it and
		// an achievement unlocked.
		Assert.All(ai.Model.GetComponentsInChildren<Rigidbody>(), b => Assert.False(b.isKinematic));
		Assert.False(ai.anim.enabled);
		Assert.Equal(1, Near("Meat(Clone)", zombie.transform.position));
		Assert.Contains("ACHIEVEMENT_ID_1", Host.GooglePlayUnlockedAchievements);
		float hp = health.Health;
		// Within 10.5 s the body is removed, and the player loses no health in the meantime.
		Host.Run(10.5f);
		Assert.True(zombie == null);
		Assert.True(health.Health >= hp);
		Assert.Empty(Errors());
	}

	// J27 rules: a head shot kills whatever the damage and throws the head; fire burns 10 per 2 s tick;
	// a dead zombie dies once; without a player in reach it patrols its waypoints; beyond MaxGo (30 m) it gives up the chase.
	[Fact]
	public void ZombieHeadShotFireDeathOncePatrolAndGivingUp()
	{
		GameObject player = StartWorld();
		// Spawned far from the player at (-300, 0, 300), so it only patrols.
		GameObject zombie = Spawn("Zombie", new Vector3(-300f, 0f, 300f));
		AIMain ai = zombie.GetComponent<AIMain>();
		Host.Run(3f);
		Assert.Equal(AIState.Patrol, ai.AiState);
		NavMeshAgent agent = zombie.GetComponent<NavMeshAgent>();
		Vector3 first = agent.destination;
		// The first waypoint lies 1 to 20 m from the spawn, and the next destination is set only
		// once the zombie is within 4 m of it.
		Assert.InRange(Vector3.Distance(first, new Vector3(-300f, 0f, 300f)), 1f, 20f);
		Assert.True(Host.RunUntil(() => Vector3.Distance(agent.destination, first) > 1f, 15f));
		Assert.True(Vector3.Distance(zombie.transform.position, first) < 4f);

		DamageRegion body = zombie.GetComponentsInChildren<DamageRegion>().Single(r => !r.head);
		// Fire shows within 2.1 s; each 2-s tick then takes 10, from the 38–39 band to 28–29.
		body.FlamethrowerDMG(1f);
		Assert.True(Host.RunUntil(() => ai.FireObject.activeSelf, 2.1f));
		Assert.InRange(ai.Health, 38f, 39f);
		Host.Run(2f);
		Assert.InRange(ai.Health, 28f, 29f);

		DamageRegion head = zombie.GetComponentsInChildren<DamageRegion>().Single(r => r.head);
		// Even 1 damage to the head drops health to 0, hides the head and throws a copy with the
		// zombie's own skin texture.
		head.ApplyDamage(1f);
		Assert.Equal(0f, ai.Health);
		Assert.False(ai.HeadDisable.activeSelf);
		GameObject thrown = Object.FindObjectsOfType<Transform>().Single(t => t.name == "ZombieHead(Clone)").gameObject;
		RandomTex skin = zombie.GetComponentInChildren<RandomTex>();
		Assert.Same(skin.Texture2[skin.RandomT], thrown.GetComponent<Renderer>().material.mainTexture);
		Assert.Equal(1, Near("BloodHead(Clone)", ai.BloodHeadPos.position));
		Host.Step();
		// Death puts the fire out on the next frame.
		Assert.False(ai.FireObject.activeSelf);
		// Damage after death makes no second meat and counts the achievement step only once.
		body.ApplyDamage(50f);
		Host.Step(3);
		Assert.Equal(1, Near("Meat(Clone)", zombie.transform.position));
		Assert.Equal(1, Host.GooglePlayAchievementSteps["ACHIEVEMENT_ID_2"]);

		GameObject chaser = Spawn("Zombie", new Vector3(-450f, 0f, -450f));
		AIMain chase = chaser.GetComponent<AIMain>();
		Host.Step(2);
		// The player is 60 m from this zombie, beyond MaxGo, so a chase forced in code turns back
		// to patrol within 1.5 s.
		Teleport(player, new Vector3(-390f, 0.1f, -450f));
		chase.curEnemy = player.transform;
		chase.AiState = AIState.GoTo;
		Assert.True(Host.RunUntil(() => chase.AiState == AIState.Patrol, 1.5f));
		Assert.Empty(Errors());
	}

	[Fact]
	public void J28_SoldierSpotsAlertsFiresBurstsAndDiesThroughToAI()
	{
		GameObject player = StartWorld();
		// With the player at z 40, the spotter 37 m away sees it and the ally beside the spotter
		// is alerted, while the far soldier stays out of the fight.
		Teleport(player, new Vector3(0f, 0.1f, 40f));
		Host.Step();
		Soldier_Main spotter = Spawn("Soldier", new Vector3(0f, 0f, 3f)).GetComponent<Soldier_Main>();
		Soldier_Main ally = Spawn("Soldier", new Vector3(20f, 0f, -2f)).GetComponent<Soldier_Main>();
		Soldier_Main far = Spawn("Soldier", new Vector3(-60f, 0f, -60f)).GetComponent<Soldier_Main>();
		// 20 m behind this one the player is out of its sight
		Soldier_Main behind = Spawn("Soldier", new Vector3(0f, 0f, 60f)).GetComponent<Soldier_Main>();
		Host.Step(3);
		Assert.Equal(Soldier_AI.Attack, spotter.AI_Target);
		Assert.Equal(Soldier_AI.Attack, ally.AI_Target);
		Assert.Equal(Soldier_AI.Patrul, far.AI_Target);
		Assert.Equal(Soldier_AI.Patrul, behind.AI_Target);
		// A patrolling soldier keeps its animator on and its ragdoll kinematic, and heads for one
		// of its waypoints.
		Assert.True(far.animator.enabled && far.GetComponentsInChildren<Rigidbody>().All(b => b.isKinematic));
		Assert.Contains(far.Agent.destination, far.WaypointManager.WayPoints);
		Assert.True(Host.RunUntil(() => Vector3.Distance(ally.Agent.destination, player.transform.position) < 0.5f, 3f));
		// A burst is three shots: the clip drops from 30 to 27 and then holds for 0.7 s.
		Assert.True(Host.RunUntil(() => spotter.Weapon.AmmoIn == 27, 5f));
		Host.Run(0.7f);
		Assert.Equal(27, spotter.Weapon.AmmoIn);
		MainHealth health = player.GetComponent<MainHealth>();
		Assert.True(Host.RunUntil(() => health.Health < 100f, 3f));
		Assert.Contains(Host.Sounds, s => s.Clip.name == "AKFire");

		ToAI bone = spotter.GetComponentsInChildren<ToAI>().First(t => t.name == "Hips");
		GameObject body = spotter.gameObject;
		// Damage through a bone reaches the soldier: 60 leaves 40 of 100, and the next 60 kills
		// it.
		bone.ApplyDamage(60f);
		Assert.Equal(40f, spotter.Health);
		bone.ApplyDamage(60f);
		Host.Step();
		// Unity's == reports a destroyed component as null; the body remains for now, as a
		// ragdoll.
		Assert.True(spotter == null);
		Assert.All(body.GetComponentsInChildren<Rigidbody>(), b => Assert.False(b.isKinematic));
		Assert.False(body.GetComponent<Animator>().enabled);
		Assert.Empty(Errors());
		// meanwhile the far soldier patrols on from its last waypoint to the first
		var route = new System.Collections.Generic.List<Vector3>();
		// The condition always returns false, so this records each new destination for the full
		// 30.5 s; by then the body has also been removed.
		Host.RunUntil(() => { if (route.Count == 0 || route[route.Count - 1] != far.Agent.destination) route.Add(far.Agent.destination); return false; }, 30.5f);
		Assert.True(body == null);
		Vector3[] wp = far.WaypointManager.WayPoints;
		// The destination after wp[2] must be wp[0], so the route loops back to the start; if
		// wp[2] is never reached, ElementAtOrDefault gives the zero vector.
		Assert.Equal(wp[0], route.SkipWhile(d => d != wp[2]).ElementAtOrDefault(1));
	}

	// J28 rules: an empty clip reloads to AmmoMax and attacks again; a close enemy makes the soldier change position to the nearest hide zone, which it reaches.
	[Fact]
	public void SoldierReloadsAfterItsClipAndChangesPositionToTheNearestHideZone()
	{
		GameObject player = StartWorld();
		Teleport(player, new Vector3(100f, 0.1f, 25f));
		// High health keeps the player alive through the long firing.
		player.GetComponent<MainHealth>().Health = 10000f;
		Soldier_Main soldier = Spawn("Soldier", new Vector3(100f, 0f, 11f)).GetComponent<Soldier_Main>();
		// With only 2 rounds the clip empties fast; the reload sound comes with a full 30, and
		// firing resumes within 2.1 s.
		soldier.Weapon.AmmoIn = 2;
		Assert.True(Host.RunUntil(() => Host.Sounds.Any(s => s.Clip.name == "AKReload"), 5f));
		Assert.Equal(30, soldier.Weapon.AmmoIn);
		Host.Run(2.1f);
		Assert.True(soldier.Weapon.AmmoIn < 30);
		Assert.Equal(Soldier_AI.Attack, soldier.AI_Target);

		float distance;
		HideZoneControl zones = Object.FindObjectOfType<HideZoneControl>();
		// GetNearZone returns the zone and, through out, a distance, which is 126 for this query.
		Assert.Equal(new Vector3(110f, 1f, 30f), zones.GetNearZone(new Vector3(100f, 0f, 25f), new Vector3(0f, 0f, 0f), out distance));
		Assert.Equal(126f, distance, 2);
		Assert.Equal(new Vector3(-110f, 1f, -30f), zones.GetNearZone(new Vector3(-90f, 0f, -30f), new Vector3(130f, 1f, 10f), out distance));

		Object.Destroy(soldier.gameObject);
		// Spawned 3 m from the player so it attacks first; the player then steps within 1 m, which
		// sends the soldier to the zone at (110, 1, 30) and on until it gets there.
		Soldier_Main close = Spawn("Soldier", new Vector3(100f, 0f, 22f)).GetComponent<Soldier_Main>();
		Assert.True(Host.RunUntil(() => close.AI_Target == Soldier_AI.Attack, 2f));
		// the player steps up closer than it fires
		Teleport(player, new Vector3(100f, 0.1f, 23f));
		Assert.True(Host.RunUntil(() => close.Agent.destination == new Vector3(110f, 1f, 30f), 15f));
		Assert.Equal(Soldier_AI.ChangePos, close.AI_Target);
		Assert.True(Host.RunUntil(() => Vector3.Distance(close.transform.position, new Vector3(110f, 1f, 30f)) < 1f, 8f));
	}

	/// <summary>A finger on the left half of the screen, on the move stick's centre (150, 150) plus the push.</summary>
	static void Stick(float x, float y) { Host.SetTouches(new Touch { position = new Vector2(150f + 100f * x, 150f + 100f * y), phase = TouchPhase.Moved }); }

	// On a phone: the touch E gets into the car, the vehicle panel's stick drives and brakes it, and its E gets out.
	[Fact]
	public void J31_LookingAtTheCarAndPressingEDrivesItAndEExitsAtItsSpawnPoint()
	{
		// On Android the player uses the touch controls.
		Host.Platform = RuntimePlatform.Android;
		GameObject player = StartWorld();
		Mobile mobile = player.GetComponent<Mobile>();
		GameObject car = GameObject.Find("Car");
		VInfo info = car.GetComponent<VInfo>();
		LookAtVehicle(player, car);
		// The touch E shows only while the car is being looked at.
		Assert.True(mobile.ECar.activeSelf);
		Click(player, "OGame/TouchControls/E");
		Host.Step();
		Assert.True(info.PlayerIn && info.MinePlayer);
		Assert.Equal(InputType.ForStandart, mobile.InputNaw);
		// Inside, the player's body is kinematic and the camera target is the car model.
		Assert.True(player.GetComponent<Rigidbody>().isKinematic);
		Assert.Same(info.Model.transform, mobile.MyCurTargetPosition);
		GameObject panel = player.transform.Find("Canvas/OGame/VehicleControls").gameObject;
		Assert.True(Host.RunUntil(() => panel.activeSelf, 2.5f));
		Assert.False(player.transform.Find("Canvas/OGame/TouchControls").gameObject.activeSelf);
		Vector3 start = car.transform.position;
		// A full forward push for 2 s moves the car 5 to 20 m along z.
		Stick(0f, 1f);
		Host.Run(2f);
		Assert.InRange(car.transform.position.z - start.z, 5f, 20f);
		Renderer brake = car.GetComponentInChildren<BrakeLight>().GetComponent<Renderer>();
		Assert.False(brake.enabled);
		// Pulling back turns the brake light on within five frames.
		Stick(0f, -1f);
		Host.Step(5);
		Assert.True(brake.enabled);
		// The finger is lifted before the panel's E is pressed.
		Host.SetTouches();
		Host.Step();
		Click(player, "OGame/VehicleControls/E");
		Host.Step();
		Assert.False(info.PlayerIn || info.MinePlayer);
		Assert.Equal(InputType.Normal, mobile.InputNaw);
		// Getting out puts the player exactly on the car's SpawnPoint with physics back on.
		Assert.Equal(car.GetComponent<CarUserControl>().SpawnPoint.position, player.transform.position);
		Assert.Same(player.transform, mobile.MyCurTargetPosition);
		Assert.False(player.GetComponent<Rigidbody>().isKinematic);
		Assert.Empty(Errors());
	}

	[Fact]
	public void J31_TheHelicopterSpinsUpLiftsBurnsFuelAndLetsThePlayerOut()
	{
		GameObject player = StartWorld();
		Mobile mobile = player.GetComponent<Mobile>();
		GameObject heli = GameObject.Find("Helicopter");
		HelicopterController hc = heli.GetComponent<HelicopterController>();
		LookAtVehicle(player, heli);
		// Off a phone, the keyboard E gets in.
		Host.PressKey(KeyCode.E);
		Host.Step(2);
		Assert.True(hc.controlsEnabled && hc.PlayerInCar.activeSelf);
		Assert.Equal(InputType.ForStandart, mobile.InputNaw);
		Quaternion rotor = hc.main_Rotor_GameObject.localRotation;
		float ground = heli.transform.position.y;
		Host.HoldKey(KeyCode.UpArrow);
		// Holding up lifts it 5 m within 25 s, burning fuel and turning the main rotor.
		Assert.True(Host.RunUntil(() => heli.transform.position.y > ground + 5f, 25f));
		Host.ReleaseKey(KeyCode.UpArrow);
		Assert.True(hc.fuel < 99f);
		Assert.NotEqual(rotor, hc.main_Rotor_GameObject.localRotation);
		Host.PressKey(KeyCode.E);
		Host.Step();
		Assert.False(hc.controlsEnabled);
		Assert.Equal(InputType.Normal, mobile.InputNaw);
		Assert.True(Vector3.Distance(hc.SpawnPoint.position, player.transform.position) < 0.5f);
		Assert.Empty(Errors());
	}

	// J31 rules: without fuel the rotor does not spin up and the helicopter stays down; the altitude cap holds at MaxAlt.
	[Fact]
	public void HelicopterWithoutFuelStaysDownAndTheAltitudeCapHolds()
	{
		GameObject player = StartWorld();
		GameObject heli = GameObject.Find("Helicopter");
		HelicopterController hc = heli.GetComponent<HelicopterController>();
		// With no fuel the controls still turn on, but the rotor stays at 0 and the height stays
		// within 0.5 m.
		hc.fuel = 0f;
		LookAtVehicle(player, heli);
		float ground = heli.transform.position.y;
		Host.PressKey(KeyCode.E);
		Host.Step();
		Assert.True(hc.controlsEnabled);
		Host.HoldKey(KeyCode.UpArrow);
		Host.Run(5f);
		Assert.Equal(0f, hc.rotor_Velocity);
		Assert.InRange(heli.transform.position.y, ground - 0.5f, ground + 0.5f);
		Host.ReleaseKey(KeyCode.UpArrow);

		hc.fuel = 100f;
		// With fuel and a spinning rotor it is placed 140 high; over 300 frames the peak stays
		// within 1 of MaxAlt, and it ends between 3 below and 1 above.
		hc.rotor_Velocity = 1f;
		Teleport(heli, new Vector3(-30f, 140f, -30f));
		float top = 0f;
		for (int i = 0; i < 300; i++) { Host.Step(); top = Mathf.Max(top, heli.transform.position.y); }
		Assert.InRange(top, hc.MaxAlt - 1f, hc.MaxAlt + 1f);
		Assert.InRange(heli.transform.position.y, hc.MaxAlt - 3f, hc.MaxAlt + 1f);
	}
}
