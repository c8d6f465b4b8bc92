using System;
using System.IO;
using UniRx;
using UniRx.Examples;
using UnityEngine;

/// <summary>
/// The "Samples" scene of the UniRx samples: Sample02 and Sample04 on their objects; Sample05 is no component, so
/// the scene asks it for a local page and logs the text it brings.
/// </summary>
public static class SamplesScene
{
	public const string PageText = "Sample05: a local page read through a coroutine";

	public static void Build()
	{
		SceneKit.Obj<Sample02_ObservableTriggers>("Sample02");
		SceneKit.Obj<Sample04_ConvertFromUnityCallback>("Sample04");
		string page = Path.Combine(Application.dataPath, "Sample05.txt");
		Directory.CreateDirectory(Application.dataPath);
		File.WriteAllText(page, PageText);
		Sample05_ConvertFromCoroutine.GetWWW(new Uri(page).AbsoluteUri).Subscribe(text => Debug.Log(text));
	}
}
