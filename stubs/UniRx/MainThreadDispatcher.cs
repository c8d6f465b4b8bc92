// Stand-in for UniRx's MainThreadDispatcher: a hidden object whose Update, FixedUpdate and end of frame drive the frame-based operators and run their coroutines.
using System.Collections;
using System.Reactive;
using System.Reactive.Subjects;
using UnityEngine;

namespace UniRx
{
    internal sealed class MainThreadDispatcher : MonoBehaviour
    {
        static MainThreadDispatcher instance;
        static Subject<Unit> update = new Subject<Unit>();
        static Subject<Unit> fixedUpdate = new Subject<Unit>();
        static Subject<Unit> endOfFrame = new Subject<Unit>();

        static MainThreadDispatcher Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject go = new GameObject("MainThreadDispatcher");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<MainThreadDispatcher>();
                    instance.StartCoroutine(instance.EndOfFrameLoop());
                }
                return instance;
            }
        }

        internal static void StartRoutine(IEnumerator routine)
        {
            Instance.StartCoroutine(routine);
        }

        internal static System.IObservable<Unit> Frames(FrameCountType type)
        {
            MainThreadDispatcher keepRunning = Instance;
            switch (type)
            {
                case FrameCountType.FixedUpdate: return fixedUpdate;
                case FrameCountType.EndOfFrame: return endOfFrame;
                default: return update;
            }
        }

        void Update() { update.OnNext(Unit.Default); }

        void FixedUpdate() { fixedUpdate.OnNext(Unit.Default); }

        IEnumerator EndOfFrameLoop()
        {
            while (true)
            {
                yield return new WaitForEndOfFrame();
                endOfFrame.OnNext(Unit.Default);
            }
        }

        /// <summary>
        /// Not part of UniRx: it forgets the dispatcher object without destroying it and swaps in
        /// fresh subjects, so earlier subscribers get no further frames.
        /// </summary>
        internal static void HostReset()
        {
            instance = null;
            update = new Subject<Unit>();
            fixedUpdate = new Subject<Unit>();
            endOfFrame = new Subject<Unit>();
        }
    }
}
