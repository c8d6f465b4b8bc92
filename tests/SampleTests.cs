/*
 * Loads the "Samples" scene holding UniRx example behaviours and checks what they log, counting
 * plain log entries by exact text in Host.Log. A further fact calls Sample05's GetWWW directly and
 * watches which of OnNext, OnError and OnCompleted fire. This covers a missing file and a
 * subscription disposed before any frame runs.
 */
using System;
using System.IO;
using System.Linq;
using UniRx;
using UniRx.Examples;
using UnityEngine;
using Xunit;

public class SampleTests : HostTest
{
	static void LoadSamples()
	{
		GameScenes.Register();
		Host.LoadScene("Samples");
	}

	static int Logged(string message)
	{
		// Only LogType.Log entries with the exact text are counted, so warnings, errors and longer
		// messages never add to the count.
		return Host.Log.Count(e => e.Type == LogType.Log && e.Message == message);
	}

	[Fact]
	public void Sample02LogsTheCubeEvery30FramesAndCompletesOnDestroy()
	{
		LoadSamples();
		// No "cube" line appears in the first 29 frames; one appears by frame 31.
		Host.Step(29);
		Assert.Equal(0, Logged("cube"));
		Host.Step(2);
		Assert.Equal(1, Logged("cube"));
		Assert.NotNull(GameObject.Find("Cube"));
		Host.Run(3f);
		Assert.Null(GameObject.Find("Cube"));
		int cubes = Logged("cube");
		// Five samples while the cube lived (3 s), the sample after its destroy sends the last update and completes.
		Assert.Equal(6, cubes);
		Assert.Equal(1, Logged("destroy"));
		Host.Run(1f);
		// After completion another second adds no "cube" lines.
		Assert.Equal(cubes, Logged("cube"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Sample04RelogsWarningsAndErrorsOnly()
	{
		LoadSamples();
		Debug.Log("plain");
		Debug.LogWarning("careful");
		Debug.LogError("broken");
		// The expected text has the form of a nested type's default ToString: full type name with
		// "+".
		string relogged = "UniRx.Examples.Sample04_ConvertFromUnityCallback+LogCallback";
		// One warning and one error came in; each went through its own filter once.
		Assert.Equal(2, Logged(relogged));
		// Each relogged line comes right after the warning or error it echoes, and the plain log
		// is not echoed.
		Assert.Equal(new[] { "plain", "careful", relogged, "broken", relogged }, Host.Log.Select(e => e.Message).ToArray());
	}

	[Fact]
	public void Sample05GetsALocalPageThroughACoroutine()
	{
		LoadSamples();
		// The page text is not logged at load, and it is logged exactly once after three frames.
		Assert.Equal(0, Logged(SamplesScene.PageText));
		Host.Step(3);
		Assert.Equal(1, Logged(SamplesScene.PageText));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Sample05SendsOnlyTheErrorForAMissingFileAndNothingWhenCancelled()
	{
		LoadSamples();
		string missing = new Uri(Path.Combine(Host.DataPath, "none.txt")).AbsoluteUri;
		Exception error = null;
		bool next = false, completed = false;
		// For the missing file only the error handler runs, and its message names the file.
		Sample05_ConvertFromCoroutine.GetWWW(missing).Subscribe(x => next = true, e => error = e, () => completed = true);
		Host.Step(3);
		Assert.NotNull(error);
		Assert.Contains("none.txt", error.Message);
		Assert.False(next);
		Assert.False(completed);

		string file = Path.Combine(Host.DataPath, "page.txt");
		Directory.CreateDirectory(Host.DataPath);
		File.WriteAllText(file, "hello rx");
		IDisposable subscription = Sample05_ConvertFromCoroutine.GetWWW(new Uri(file).AbsoluteUri).Subscribe(x => next = true, () => completed = true);
		// Disposing before any frame runs means neither OnNext nor OnCompleted fires, even though
		// the file exists.
		subscription.Dispose();
		Host.Step(3);
		Assert.False(next);
		Assert.False(completed);
	}
}
