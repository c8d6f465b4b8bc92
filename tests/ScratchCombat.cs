using System.Linq;
using UnityEngine;
using Xunit;
public class ScratchCombat : HostTest
{
	[Fact]
	public void Probe()
	{
		GameObject player = StartTests.StartWorld();
		player.GetComponent<Inventory>().AddItem("Axe", 1);
		Host.Step();
		Host.Click(GameObject.Find("SelectSlot1").GetComponent<UnityEngine.UI.Button>());
		Host.Run(2f);
		player.transform.position = new Vector3(15f, 0.1f, 23.8f);
		Host.Step(3);
		Transform cam = player.GetComponent<Switcher>().FirstCam;
		string s = "cam " + cam.position + " fwd " + cam.forward + " see " + player.GetComponent<Switcher>().See;
		RaycastHit hit;
		bool h = Physics.Raycast(cam.position, cam.forward, out hit, 1.5f);
		s += " hit " + h + " " + (h ? hit.collider.name + " " + hit.point : "");
		s += " axeActive " + player.GetComponent<Weapons>().MyInfo("Axe").AllThird.activeInHierarchy + " sel " + player.GetComponent<Inventory>().curSelectItem.Name;
		Host.ClickMouse(0);
		Host.Run(3f);
		s += " trees " + GameObject.Find("Terrain").GetComponent<Terrain>().terrainData.treeInstanceCount;
		s += " log " + string.Join(" | ", Host.Log.Select(l => l.Message).Take(20));
		throw new System.Exception(s);
	}
}
