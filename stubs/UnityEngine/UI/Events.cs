// Stand-in for UnityEngine.Events (UnityEvent, UnityEvent<T>, UnityAction): working invocation lists; a listener that
// throws is logged, as Unity logs it, and the others still run.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Listeners in the order they were added; Instantiate copies the list, as Unity copies a prefab's listeners.
        internal List<Delegate> calls = new List<Delegate>();

        internal void AddCall(Delegate call) { if (call != null) calls.Add(call); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void Invoke()
        {
            foreach (Delegate call in calls.ToArray()) try { ((UnityAction)call)(); } catch (Exception e) { Debug.LogException(e); }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in calls.ToArray()) try { ((UnityAction<T0>)call)(arg0); } catch (Exception e) { Debug.LogException(e); }
        }
    }
}
