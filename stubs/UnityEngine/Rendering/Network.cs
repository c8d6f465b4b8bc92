// Stand-in for Unity's legacy networking (Network, NetworkView, RPCMode): never connected; an RPC whose mode includes
// the sender runs at once on the sender's own GameObject.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum RPCMode { Server = 0, Others = 1, OthersBuffered = 5, All = 2, AllBuffered = 6 }
    public enum NetworkPeerType { Disconnected = 0, Server = 1, Client = 2, Connecting = 3 }
    public enum NetworkStateSynchronization { Off = 0, ReliableDeltaCompressed = 1, Unreliable = 2 }
    public enum NetworkConnectionError { NoError = 0, CreateSocketOrThreadFailure = -1 }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RPC : Attribute { }

    public struct NetworkPlayer
    {
        internal int index;
        public string ipAddress { get { return index == 0 ? "127.0.0.1" : "0.0.0.0"; } }
        public int port { get { return 0; } }
        public override string ToString() { return index.ToString(); }
        public static bool operator ==(NetworkPlayer a, NetworkPlayer b) { return a.index == b.index; }
        public static bool operator !=(NetworkPlayer a, NetworkPlayer b) { return a.index != b.index; }
        public override bool Equals(object o) { return o is NetworkPlayer p && p.index == index; }
        public override int GetHashCode() { return index; }
    }

    public struct NetworkViewID
    {
        internal int id;
        public static NetworkViewID unassigned { get { return new NetworkViewID(); } }
        public bool isMine { get { return true; } }
        public NetworkPlayer owner { get { return Network.player; } }
        public override string ToString() { return "AllocatedID: " + id; }
        public static bool operator ==(NetworkViewID a, NetworkViewID b) { return a.id == b.id; }
        public static bool operator !=(NetworkViewID a, NetworkViewID b) { return a.id != b.id; }
        public override bool Equals(object o) { return o is NetworkViewID v && v.id == id; }
        public override int GetHashCode() { return id; }
    }

    public static class Network
    {
        static int nextViewId;
        public static bool isClient { get { return false; } }
        public static bool isServer { get { return false; } }
        public static NetworkPeerType peerType { get { return NetworkPeerType.Disconnected; } }
        public static NetworkPlayer player { get { return new NetworkPlayer(); } }
        public static NetworkPlayer[] connections { get { return new NetworkPlayer[0]; } }
        public static bool isMessageQueueRunning { get; set; } = true;
        public static int maxConnections { get; set; }
        public static float sendRate { get; set; } = 15f;

        internal static NetworkViewID AllocateViewID() { nextViewId++; return new NetworkViewID { id = nextViewId }; }

        /// <summary>Not connected: the object is instantiated locally only.</summary>
        public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group) { return Object.Instantiate(prefab, position, rotation); }
        public static void Destroy(GameObject gameObject) { Object.Destroy(gameObject); }
        public static void Destroy(NetworkViewID viewID)
        {
            foreach (NetworkView v in Object.FindObjectsOfType<NetworkView>()) if (v.viewIDValue == viewID) Object.Destroy(v.gameObject);
        }
        public static void RemoveRPCs(NetworkPlayer player) { }
        public static void RemoveRPCs(NetworkViewID viewID) { }
        public static void DestroyPlayerObjects(NetworkPlayer player) { }
        public static void Disconnect() { }
        public static void Disconnect(int timeout) { }
        internal static void HostReset() { nextViewId = 0; isMessageQueueRunning = true; maxConnections = 0; sendRate = 15f; }
    }

    public class NetworkView : Behaviour
    {
        internal NetworkViewID viewIDValue;
        public Component observed;
        public NetworkStateSynchronization stateSynchronization = NetworkStateSynchronization.ReliableDeltaCompressed;
        public int group;

        public NetworkViewID viewID { get { return viewIDValue; } set { viewIDValue = value; } }
        public bool isMine { get { return true; } }
        public NetworkPlayer owner { get { return Network.player; } }

        void Awake() { if (viewIDValue.id == 0) viewIDValue = Network.AllocateViewID(); }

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

    public struct NetworkMessageInfo
    {
        public double timestamp { get { return Time.time; } }
        public NetworkPlayer sender { get { return Network.player; } }
        public NetworkView networkView { get { return null; } }
    }
}
