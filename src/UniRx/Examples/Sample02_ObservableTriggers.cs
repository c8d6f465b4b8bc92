/*
 * Creates a cube and logs "cube" each time its Update stream is sampled, once every 30 frames.
 * When the cube is destroyed 3 s later, the stream completes and logs "destroy".
 */
using UnityEngine;
using UniRx;
using System;

namespace UniRx.Examples
{
	public class Sample02_ObservableTriggers : MonoBehaviour
	{
		void Start ()
		{
			// You can handle lifecycle event as Rx

			var cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
			
			cube.AddComponent<UniRx.Triggers.ObservableUpdateTrigger>()
				.UpdateAsObservable()
				.SampleFrame(30, FrameCountType.Update)
				.Subscribe(
					x => Debug.Log("cube"), 
					() => Debug.Log("destroy"));

			Destroy(cube, 3f);
		}
	}
}
