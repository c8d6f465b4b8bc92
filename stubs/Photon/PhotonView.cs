// Stand-in for PUN's PhotonView (view ids, ownership, RPC by [PunRPC] method name, Find) and Photon.MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace Photon
{
    /// <summary>
    /// Empty here, unlike PUN's Photon.MonoBehaviour, which gives its scripts a photonView
    /// property.
    /// </summary>
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
    }
}

public class PhotonView : Photon.MonoBehaviour
{
    static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
    /// <summary>Scene views get ids below this (the editor's range); instantiated ones get owner * 1000 + n.</summary>
    const int SceneViewIds = PhotonNetwork.MAX_VIEW_IDS;

    internal int viewIdField;
    /// <summary>0 for scene views (the master client controls them).</summary>
    public int ownerId;
    internal int instantiationId;

    /// <summary>
    /// Not part of PUN: it empties the id table, so every view registered earlier is no longer
    /// found by Find.
    /// </summary>
    internal static void HostReset() { views.Clear(); }

    /// <summary>
    /// Read-only here, whereas PUN's viewID also has a setter.
    /// </summary>
    public int viewID
    {
        get { return viewIdField; }
    }

    public bool isMine
    {
        get
        {
            bool ownerActive = ownerId != 0 && PhotonNetwork.FindPlayer(ownerId) != null;
            return ownerId == PhotonNetwork.player.ID || (!ownerActive && PhotonNetwork.isMasterClient);
        }
    }

    public PhotonPlayer owner { get { return PhotonNetwork.FindPlayer(ownerId); } }

    public static PhotonView Find(int viewID)
    {
        PhotonView v;
        return views.TryGetValue(viewID, out v) && v != null ? v : null;
    }

    // A view the scene was built with carries no id yet: it takes the lowest free scene id, as the editor would give it.
    void Awake()
    {
        if (viewIdField == 0)
        {
            for (int id = 1; id < SceneViewIds; id++)
                if (Find(id) == null) { viewIdField = id; break; }
        }
        Register(this);
    }

    void OnDestroy() { Unregister(this); }

    internal static void Register(PhotonView v)
    {
        if (v.viewIdField == 0) return;
        PhotonView listed = Find(v.viewIdField);
        if (listed == v) return;
        if (listed != null)
            Debug.LogError(string.Format("PhotonView ID duplicate found: {0}. New: {1} old: {2}. Maybe one wasn't destroyed on scene load?! Check for 'DontDestroyOnLoad'.", v.viewIdField, v, listed));
        views[v.viewIdField] = v;
    }

    internal static void Unregister(PhotonView v)
    {
        PhotonView listed;
        if (views.TryGetValue(v.viewIdField, out listed) && ReferenceEquals(listed, v)) views.Remove(v.viewIdField);
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        PhotonNetwork.RPC(this, methodName, target, parameters);
    }

    public override string ToString()
    {
        return string.Format("View ({0}){1} on {2} {3}", viewIdField, ownerId, gameObject != null ? gameObject.name : "GO==null", ownerId == 0 ? "(scene)" : string.Empty);
    }

    // ---- running an RPC on this client ----
    static readonly Dictionary<(Type, string), MethodInfo[]> rpcMethods = new Dictionary<(Type, string), MethodInfo[]>();

    static MethodInfo[] RpcMethods(Type type, string name)
    {
        MethodInfo[] found;
        if (rpcMethods.TryGetValue((type, name), out found)) return found;
        List<MethodInfo> list = new List<MethodInfo>();
        for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (m.Name == name && m.IsDefined(typeof(PunRPC), true) && !list.Any(x => x.GetBaseDefinition() == m.GetBaseDefinition()))
                    list.Add(m);
        rpcMethods[(type, name)] = found = list.ToArray();
        return found;
    }

    /// <summary>The call's arguments for the method, or null when their number or types do not fit.</summary>
    static object[] Fit(ParameterInfo[] ps, object[] args)
    {
        if (ps.Length == args.Length)
        {
            bool fits = true;
            for (int i = 0; i < ps.Length && fits; i++)
            {
                Type p = ps[i].ParameterType;
                object a = args[i];
                fits = a == null ? !p.IsValueType : p.IsInstanceOfType(a) || (p.IsEnum && Enum.GetUnderlyingType(p) == a.GetType());
            }
            if (fits) return args;
        }
        if (ps.Length == 1 && ps[0].ParameterType == typeof(object[])) return new object[] { args };
        return null;
    }

    /// <summary>Calls the [PunRPC] methods of that name on the view's GameObject that take these arguments.</summary>
    internal static void ExecuteRpc(PhotonView view, string methodName, object[] args)
    {
        int receivers = 0;
        bool named = false;
        foreach (UnityEngine.MonoBehaviour mb in view.GetComponents<UnityEngine.MonoBehaviour>())
        {
            foreach (MethodInfo m in RpcMethods(mb.GetType(), methodName))
            {
                named = true;
                object[] call = Fit(m.GetParameters(), args);
                if (call == null) continue;
                receivers++;
                object result;
                try { result = m.Invoke(mb, call); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw(); throw; }
                if (result is IEnumerator routine) mb.StartCoroutine(routine);
            }
        }
        if (receivers == 1) return;
        string argTypes = string.Join(", ", args.Select(a => a == null ? "null" : a.GetType().Name));
        if (!named)
            Debug.LogError("PhotonView with ID " + view.viewID + " has no method \"" + methodName + "\" marked with the [PunRPC](C#) or @PunRPC(JS) property! Args: " + argTypes);
        else if (receivers == 0)
            Debug.LogError("PhotonView with ID " + view.viewID + " has no method \"" + methodName + "\" that takes " + args.Length + " argument(s): " + argTypes);
        else
            Debug.LogError("PhotonView with ID " + view.viewID + " has " + receivers + " methods \"" + methodName + "\" that takes " + args.Length + " argument(s): " + argTypes + ". Should be just one?");
    }
}
