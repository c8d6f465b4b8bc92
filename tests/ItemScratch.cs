using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
public class ItemScratchTests : HostTest
{
	ITestOutputHelper o; public ItemScratchTests(ITestOutputHelper o) { this.o = o; }
	[Fact]
	public void Scratch()
	{
		GameScenes.Register();
		Host.LoadScene("Menu");
		Host.Run(0.5f);
		Object.FindObjectOfType<MainMenu>().StartGame();
		Assert.True(Host.RunUntil(() => Virtual.MainPlayer != null, 10f));
		Host.Step(2);
		GameObject player = Virtual.MainPlayer;
		Inventory inv = player.GetComponent<Inventory>();
		Weapons w = player.GetComponent<Weapons>();
		o.WriteLine("items " + string.Join(",", inv.Items.Select(i => i.Name + ":" + i.howMuch)));
		int slot = inv.FindEmpty();
		inv.AddItem("Spear", 1, 100f);
		inv.SetCurItem(slot);
		o.WriteLine("slot " + slot + " sel " + inv.curSelectItem.Name);
		for (int k = 0; k < 5; k++) {
			Host.Step();
			o.WriteLine("sel " + inv.curSelectItem.Name + " spear " + w.MyInfo("Spear").AllThird.activeSelf + " hands " + w.MyInfo("Hands").AllThird.activeSelf + " heads " + string.Join(",", inv.SpearHeadSyncer.Items.Select(i => i.Name)));
		}
		o.WriteLine(string.Join("\n", Host.Errors.Select(e => e.Message)));
	}
}
