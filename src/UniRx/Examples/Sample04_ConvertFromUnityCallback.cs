using UnityEngine;
using UniRx;
using System;

namespace UniRx.Examples
{
	public class Sample04_ConvertFromUnityCallback : MonoBehaviour
	{
		/// <summary>Data holder of Application.CallbackLog</summary>
		class LogCallback
		{
			public string Condition;
			public string StackTrace;
			public LogType LogType;
		}

		static class LogHelper
		{
			/// <summary>
			/// Each subscription adds its own handler to logMessageReceived and removes it when
			/// disposed.
			/// </summary>
			public static IObservable<LogCallback> LogCallbackAsObservable()
			{
				// convert static event of Application.logMessageReceived as IObservable<T>
				return Observable.FromEvent<Application.LogCallback, LogCallback>(
					h => (condition, stackTrace, type) => h(new LogCallback { Condition = condition, StackTrace = stackTrace, LogType = type }),
					h => Application.logMessageReceived += h,
					h => Application.logMessageReceived -= h);
			}
		}

		IDisposable warningSubscription;
		IDisposable errorSubscription;

		void Awake ()
		{
			// Two subscriptions mean two separate handlers. The re-logged message has the Log
			// type, which both filters drop, so it does not feed back into them.
			warningSubscription = LogHelper.LogCallbackAsObservable()
				.Where(x => x.LogType == LogType.Warning) // filter only warning
				.Subscribe(x => Debug.Log(x)); // Debug.Log is thread safe

			errorSubscription = LogHelper.LogCallbackAsObservable()
				.Where(x => x.LogType == LogType.Error)
				.Subscribe(x => Debug.Log(x));
		}

		// Disposing removes both handlers from the static event, so a destroyed sample logs nothing more.
		void OnDestroy ()
		{
			warningSubscription.Dispose();
			errorSubscription.Dispose();
		}
	}
}
