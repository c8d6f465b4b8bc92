// Stand-in for UniRx's Observable, FrameCountType and CancellationToken: the members the game calls, handing on to System.Reactive.
using System;
using System.Collections;
using System.Reactive.Disposables;
using RxObservable = System.Reactive.Linq.Observable;

namespace UniRx
{
    public enum FrameCountType { Update, FixedUpdate, EndOfFrame }

    /// <summary>Tells a coroutine started by FromCoroutine that its subscription was disposed.</summary>
    public struct CancellationToken
    {
        readonly ICancelable source;

        public CancellationToken(ICancelable source) { this.source = source; }

        public bool IsCancellationRequested { get { return source != null && source.IsDisposed; } }
    }

    public static class Observable
    {
        /// <summary>Each subscription adds its own converted handler and removes it when disposed.</summary>
        public static IObservable<TEventArgs> FromEvent<TDelegate, TEventArgs>(Func<Action<TEventArgs>, TDelegate> conversion, Action<TDelegate> addHandler, Action<TDelegate> removeHandler)
        {
            return RxObservable.Create<TEventArgs>(observer =>
            {
                TDelegate handler = conversion(observer.OnNext);
                addHandler(handler);
                return Disposable.Create(() => removeHandler(handler));
            });
        }

        /// <summary>Each subscription starts the coroutine on the frame loop; disposing it sets the token's cancellation.</summary>
        public static IObservable<T> FromCoroutine<T>(Func<IObserver<T>, CancellationToken, IEnumerator> coroutine)
        {
            return RxObservable.Create<T>(observer =>
            {
                BooleanDisposable cancel = new BooleanDisposable();
                MainThreadDispatcher.StartRoutine(coroutine(observer, new CancellationToken(cancel)));
                return cancel;
            });
        }

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            return RxObservable.Where(source, predicate);
        }

        /// <summary>Every frameCount frames, the latest value if one came since the last sample; completes at the sample after the source does.</summary>
        public static IObservable<T> SampleFrame<T>(this IObservable<T> source, int frameCount, FrameCountType frameCountType = FrameCountType.Update)
        {
            return RxObservable.Sample(source, IntervalFrame(frameCount, frameCountType));
        }

        static IObservable<long> IntervalFrame(int frameCount, FrameCountType frameCountType)
        {
            return RxObservable.Create<long>(observer =>
            {
                long index = 0;
                int frames = 0;
                return MainThreadDispatcher.Frames(frameCountType).Subscribe(_ =>
                {
                    if (++frames < frameCount)
                        return;
                    frames = 0;
                    observer.OnNext(index++);
                });
            });
        }
    }
}
