using System.Linq;
using UnityEngine;
using WalkAI;
using Xunit;
using Xunit.Abstractions;

public class MobJobTests : HostTest
{
	readonly ITestOutputHelper output;
	public MobJobTests(ITestOutputHelper o) { output = o; }

	[Fact]
	public void Probe()
	{
		GameObject player = StartTests.StartWorld();
		output.WriteLine("player " + player.transform.position);
		GameObject z = (GameObject)Object.Instantiate(Host.FindPrefab("Zombie"), player.transform.position + new Vector3(6, 0, 0), Quaternion.identity);
		AIMain ai = z.GetComponent<AIMain>();
		MainHealth h = player.GetComponent<MainHealth>();
		for (int i = 0; i < 20; i++) { Host.Run(0.5f); output.WriteLine(Time.timeSinceLevelLoad + " " + ai.AiState + " " + z.transform.position + " hp " + h.Health + " zh " + ai.Health); }
		foreach (var e in Host.Errors) output.WriteLine("ERR " + e.Message);
	}
	[Fact]
	public void Probe2()
	{
		GameObject player = StartTests.StartWorld();
		GameObject s = (GameObject)Object.Instantiate(Host.FindPrefab("Soldier"), player.transform.position + new Vector3(0, 0, 15), Quaternion.identity);
		Soldier_Main sm = s.GetComponent<Soldier_Main>();
		MainHealth h = player.GetComponent<MainHealth>();
		for (int i = 0; i < 30; i++) { Host.Run(0.5f); output.WriteLine(Time.timeSinceLevelLoad + " " + sm.AI_Target + " " + s.transform.position + " hp " + h.Health + " ammo " + sm.Weapon.AmmoIn + " sh " + sm.Health+ " dest " + sm.Agent.destination); }
		foreach (var e in Host.Errors) output.WriteLine("ERR " + e.Message);
		foreach (var e in Host.Log.Take(40)) output.WriteLine("LOG " + e);
	}
	[Fact]
	public void Probe3()
	{
		GameObject player = StartTests.StartWorld();
		Mobile mobile = player.GetComponent<Mobile>();
		GameObject car = GameObject.Find("Car");
		output.WriteLine("car " + car.transform.position);
		player.transform.position = new Vector3(20, 0.1f, -24.5f);
		player.GetComponent<Rigidbody>().velocity = Vector3.zero;
		foreach (MouseLock l in player.GetComponentsInChildren<MouseLock>()) { output.WriteLine("lock " + l.name + " " + l.axes); if (l.axes == MouseLock.RotationAxes.MouseY) l.rotationY = -25; }
		Host.Step(3);
		output.WriteLine("cam " + mobile.Cam.position + " " + mobile.Cam.forward + " ECar " + mobile.ECar.activeSelf);
		Host.PressKey(KeyCode.E);
		Host.Step(2);
		output.WriteLine("input " + mobile.InputNaw + " in " + car.GetComponent<VInfo>().PlayerIn + " kin " + player.GetComponent<Rigidbody>().isKinematic);
		Host.SetAxis("Vertical", 1f);
		Host.Run(2f);
		output.WriteLine("car " + car.transform.position + " player " + player.transform.position);
		Host.SetAxis("Vertical", 0f);
		output.WriteLine("brake " + car.GetComponent<UnityStandardAssets.Vehicles.Car.CarController>().BrakeInput + " " + car.GetComponentInChildren<UnityStandardAssets.Vehicles.Car.BrakeLight>().GetComponent<Renderer>().enabled);
		Host.Step(2);
		Host.PressKey(KeyCode.E);
		Host.Step(2);
		output.WriteLine("input " + mobile.InputNaw + " in " + car.GetComponent<VInfo>().PlayerIn + " player " + player.transform.position + " exit " + car.GetComponent<UnityStandardAssets.Vehicles.Car.CarUserControl>().SpawnPoint.position);
		GameObject heli = GameObject.Find("Helicopter");
		HelicopterController hc = heli.GetComponent<HelicopterController>();
		player.transform.position = heli.transform.position + new Vector3(0, -0.7f, -4.5f);
		Host.Step(3);
		output.WriteLine("cam " + mobile.Cam.name + mobile.Cam.position + " " + mobile.Cam.forward + " ECar " + mobile.ECar.activeSelf + " " + player.GetComponent<Switcher>().See);
		Host.PressKey(KeyCode.E);
		Host.Step(2);
		output.WriteLine("heli input " + mobile.InputNaw + " ctrl " + hc.controlsEnabled);
		Host.HoldKey(KeyCode.UpArrow);
		for (int i = 0; i < 10; i++) { Host.Run(2f); output.WriteLine("heli " + heli.transform.position + " rv " + hc.rotor_Velocity + " fuel " + hc.fuel); }
		foreach (var e in Host.Errors) output.WriteLine("ERR " + e.Message);
	}
}
