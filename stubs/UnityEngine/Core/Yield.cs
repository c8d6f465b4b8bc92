// Stand-in for Unity's yield instructions, Coroutine and AsyncOperation/ResourceRequest.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal object waitFor;
        internal int yieldFrame;
        internal float resumeAt;
        internal int wakeKind;
    }

    /// <summary>
    /// Unlike Unity's AsyncOperation, this stub has no completed event and no priority property.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        internal float progressValue;
        bool done;
        public bool isDone { get { return done; } }
        public float progress { get { return done ? 1f : progressValue; } }
        public bool allowSceneActivation { get; set; } = true;
        internal void Complete() { done = true; progressValue = 1f; }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object assetValue;
        public Object asset { get { return assetValue; } }
    }
}
