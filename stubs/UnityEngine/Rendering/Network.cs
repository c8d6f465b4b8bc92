// Stand-in for Unity's legacy networking (Network, NetworkView, RPCMode): never connected; an RPC whose mode includes
// the sender runs at once on the sender's own GameObject.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum RPCMode { Server = 0, Others = 1, OthersBuffered = 5, All = 2, AllBuffered = 6 }

    public static class Network
    {
        /// <summary>
        /// Both are fixed at false because the stub is never a client or a server. Unity reports
        /// the live connection state.
        /// </summary>
        public static bool isClient { get { return false; } }
        public static bool isServer { get { return false; } }

        /// <summary>Not connected: the object is instantiated locally only.</summary>
        public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group) { return Object.Instantiate(prefab, position, rotation); }
        public static void Destroy(GameObject gameObject) { Object.Destroy(gameObject); }
    }

    public class NetworkView : Behaviour
    {
        /// <summary>All and AllBuffered run the method at once on this GameObject's scripts; the other modes reach nobody.</summary>
        public void RPC(string name, RPCMode mode, params object[] args)
        {
            if (mode != RPCMode.All && mode != RPCMode.AllBuffered) return;
            args = args ?? new object[] { null };
            bool found = false;
            foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
            {
                MethodInfo m = Find(mb.GetType(), name, args);
                if (m == null) continue;
                found = true;
                object[] call = new object[args.Length];
                ParameterInfo[] ps = m.GetParameters();
                for (int i = 0; i < args.Length; i++) call[i] = args[i] is IConvertible && ps[i].ParameterType.IsPrimitive ? Convert.ChangeType(args[i], ps[i].ParameterType) : args[i];
                try
                {
                    object result = m.Invoke(mb, call);
                    if (result is System.Collections.IEnumerator routine) mb.StartCoroutine(routine);
                }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            }
            if (!found) Debug.LogError("RPC call failed because the function '" + name + "' does not exist in any script attached to '" + gameObject.name + "'");
        }

        static MethodInfo Find(Type type, string name, object[] args)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length != args.Length) continue;
                    bool fits = true;
                    for (int i = 0; i < ps.Length && fits; i++) fits = Accepts(ps[i].ParameterType, args[i]);
                    if (fits) return m;
                }
            return null;
        }

        static readonly List<Type> numeric = new List<Type> { typeof(byte), typeof(short), typeof(int), typeof(long), typeof(float), typeof(double) };
        // The argument's own type, or a number widening to the parameter's type.
        static bool Accepts(Type parameter, object arg)
        {
            if (arg == null) return !parameter.IsValueType;
            if (parameter.IsInstanceOfType(arg)) return true;
            int from = numeric.IndexOf(arg.GetType()), to = numeric.IndexOf(parameter);
            return from >= 0 && to >= 0 && from <= to;
        }
    }
}
