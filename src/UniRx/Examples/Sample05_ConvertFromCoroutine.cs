/*
 * Wraps a WWW download in an observable driven by a coroutine. It emits the response text once and
 * then completes, or it errors with the WWW error message.
 */
using UnityEngine;
using System.Collections;
using System;
using UniRx;

namespace UniRx.Examples
{
	public class Sample05_ConvertFromCoroutine
	{
		// You can convert from coroutine
		public static IObservable<string> GetWWW(string url)
		{
			return Observable.FromCoroutine<string>((observer, cancellationToken) => GetWWWCore(url, observer, cancellationToken));
		}

		static IEnumerator GetWWWCore(string url, IObserver<string> observer, CancellationToken cancellationToken)
		{
			var www = new WWW(url);
			// Checks once per frame until the request finishes or the subscription is cancelled.
			while (!www.isDone && !cancellationToken.IsCancellationRequested)
			{
				yield return null;
			}

			if (cancellationToken.IsCancellationRequested) yield break; // when cancel, does not send latest value and onCompleted.

			if (www.error != null)
			{
				observer.OnError(new Exception(www.error));
			}
			else
			{
				observer.OnNext(www.text);
				observer.OnCompleted();
			}
		}
	}
}
