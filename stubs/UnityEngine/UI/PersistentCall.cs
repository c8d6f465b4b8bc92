// Stand-in for a listener set in the inspector with an argument (a persistent call: the target's method and a fixed
// int, string, ... argument). Instantiate copies such a call with its target re-pointed to the clone's object.
using System;

namespace UnityEngine.Events
{
    [Serializable]
    internal abstract class PersistentCall { }

    [Serializable]
    internal class PersistentCall<T> : PersistentCall
    {
        public UnityAction<T> call;
        public T argument;

        public void Invoke() { call(argument); }
    }
}

namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>Adds a listener as the inspector sets one: the target's method with a fixed argument.</summary>
        public static void AddListener<T>(Events.UnityEvent unityEvent, Events.UnityAction<T> call, T argument)
        {
            unityEvent.AddListener(new Events.PersistentCall<T> { call = call, argument = argument }.Invoke);
        }
    }
}
