using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Every test starts from a reset engine stand-in (it is global state).</summary>
public abstract class HostTest
{
	// The game hands work to the thread pool (Harvest, ItemPoser) and polls for it each simulated second;
	// the test runner's own threads must not leave that work waiting while simulated time runs ahead.
	static HostTest()
	{
		System.Threading.ThreadPool.SetMinThreads(16, 16);
	}

	protected HostTest()
	{
		Host.Reset();
	}

	/// <summary>Starts a single-player game as the player does: the menu, then its Play button; waits for the player.</summary>
	protected static GameObject StartWorld(System.Action beforeStart = null, float menuSeconds = 0.5f)
	{
		GameScenes.Register();
		Host.LoadScene("Menu");
		Host.Run(menuSeconds);
		if (beforeStart != null) beforeStart();
		Play();
		Assert.True(Host.RunUntil(() => Virtual.MainPlayer != null, 10f));
		Host.Step(2);
		return Virtual.MainPlayer;
	}

	/// <summary>Taps the menu's Singleplayer, then Play (MenuScene.Play); both must be shown.</summary>
	protected static void Play() { Assert.True(MenuScene.Play()); }

	protected static void Teleport(GameObject body, Vector3 at)
	{
		body.transform.position = at;
		body.GetComponent<Rigidbody>().velocity = Vector3.zero;
	}

	/// <summary>Taps a button of the player's screen by its path under the player's canvas; it must be shown.</summary>
	protected static void Click(GameObject player, string path)
	{
		Assert.True(Host.Click(player.transform.Find("Canvas/" + path).GetComponent<Button>()), path);
	}

	protected static string[] Errors() { return Host.Errors.Select(e => e.Message).ToArray(); }
}
