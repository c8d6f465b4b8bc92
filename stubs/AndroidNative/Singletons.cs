// Stand-in for the Android Native / Amazon Native plugins' SA_Singleton<T> and AMN_Singleton<T> (one shared component per type).
using System;
using System.Collections.Generic;
using UnityEngine;

// Holds the one instance of each singleton type, so Host.Reset can forget them all.
internal static class PluginSingletons
{
    static readonly Dictionary<Type, MonoBehaviour> instances = new Dictionary<Type, MonoBehaviour>();

    // The live instance of T: one found in the scene, else a new GameObject carrying T that survives scene loads.
    internal static T Get<T>() where T : MonoBehaviour
    {
        MonoBehaviour known;
        if (instances.TryGetValue(typeof(T), out known) && known != null) return (T)known;
        T found = UnityEngine.Object.FindObjectOfType<T>();
        if (found == null) found = new GameObject(typeof(T).Name).AddComponent<T>();
        UnityEngine.Object.DontDestroyOnLoad(found.gameObject);
        instances[typeof(T)] = found;
        return found;
    }

    internal static void HostReset() { instances.Clear(); }
}

public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T instance { get { return PluginSingletons.Get<T>(); } }
    public static T Instance { get { return PluginSingletons.Get<T>(); } }
}

public abstract class AMN_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T instance { get { return PluginSingletons.Get<T>(); } }
}
