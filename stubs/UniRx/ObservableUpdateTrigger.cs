// Stand-in for UniRx.Triggers.ObservableUpdateTrigger: a component whose Update feeds UpdateAsObservable; destroying it completes the stream.
using System;
using System.Reactive;
using System.Reactive.Subjects;
using UnityEngine;
using RxObservable = System.Reactive.Linq.Observable;

namespace UniRx.Triggers
{
    [DisallowMultipleComponent]
    public class ObservableUpdateTrigger : MonoBehaviour
    {
        Subject<Unit> update;
        // The instance the subject belongs to, so a copy made by Instantiate starts without the original's subscribers.
        int updateOwnerId;
        bool calledDestroy;

        Subject<Unit> OwnSubject { get { return update != null && updateOwnerId == GetInstanceID() ? update : null; } }

        void Update()
        {
            Subject<Unit> subject = OwnSubject;
            if (subject != null)
                subject.OnNext(Unit.Default);
        }

        /// <summary>A value on every Update of this component; completed when it is destroyed.</summary>
        public IObservable<Unit> UpdateAsObservable()
        {
            if (calledDestroy)
                return RxObservable.Empty<Unit>();
            if (OwnSubject == null)
            {
                update = new Subject<Unit>();
                updateOwnerId = GetInstanceID();
            }
            return RxObservable.AsObservable(update);
        }

        void OnDestroy()
        {
            calledDestroy = true;
            Subject<Unit> subject = OwnSubject;
            if (subject != null)
                subject.OnCompleted();
        }
    }
}
