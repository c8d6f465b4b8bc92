// Stand-in for Unity's native player loop: object registry, lifecycle messages, frame loop, Invoke,
// coroutines, delayed destruction, Instantiate's cloning and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static int assetDepth, sceneBuildDepth;
        internal static bool BuildingAsset { get { return assetDepth > 0; } }
        internal static bool Suspended { get { return assetDepth > 0 || sceneBuildDepth > 0; } }

        internal static void HostReset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear(); invokes.Clear(); coroutines.Clear(); destroyQueue.Clear();
            assetDepth = sceneBuildDepth = 0; pendingLoad = null; fixedAccumulator = 0f;
        }

        internal static void Register(GameObject go) { objects.Add(go); }
        internal static IEnumerable<GameObject> LiveObjects() { return objects.Where(g => !g.destroyed && !g.isAsset).ToArray(); }
        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (GameObject go in LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) { yield return go; continue; }
                foreach (Component c in go.components.ToArray()) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        // ---- building scenes and prefabs ----
        internal static void BeginAsset() { assetDepth++; }
        internal static void EndAsset(GameObject root) { assetDepth--; MarkAsset(root); }
        static void MarkAsset(GameObject go) { go.isAsset = true; foreach (Transform c in go.transform.children) MarkAsset(c.gameObject); }

        // ---- components and lifecycle ----
        static readonly Type[] engineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };
        internal static bool IsGameType(Type t) { return t.Assembly != typeof(Engine).Assembly; }

        internal static Component CreateComponent(Type type, GameObject owner)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.owner = owner;
            if (IsGameType(type)) FillSerializedNulls(c, type, 0);
            return c;
        }

        // Like Unity's serialisation: null serialised class, array and list fields get empty instances.
        static void FillSerializedNulls(object target, Type type, int depth)
        {
            // Null serialized fields are filled only at depths 0 to 4 here, five levels in all,
            // while Unity's serializer goes down to its depth limit of 10.
            if (depth > 4) return;
            foreach (FieldInfo f in SerializedFields(type))
            {
                if (f.GetValue(target) != null) continue;
                Type ft = f.FieldType;
                object v = null;
                if (ft.IsArray && ft.GetArrayRank() == 1) v = Array.CreateInstance(ft.GetElementType(), 0);
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
                else if (ft.IsClass && ft != typeof(string) && !typeof(Object).IsAssignableFrom(ft) && ft.IsSerializable && !typeof(Delegate).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
                {
                    v = Activator.CreateInstance(ft);
                    FillSerializedNulls(v, ft, depth + 1);
                }
                if (v != null) f.SetValue(target, v);
            }
        }

        static readonly Dictionary<Type, FieldInfo[]> serializedFieldCache = new Dictionary<Type, FieldInfo[]>();
        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            FieldInfo[] cached;
            if (serializedFieldCache.TryGetValue(type, out cached)) return cached;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && !engineBases.Contains(t) && t != typeof(object); t = t.BaseType)
            {
                bool all = !IsGameType(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (all) { list.Add(f); continue; }
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) list.Add(f);
                }
            }
            serializedFieldCache[type] = cached = list.ToArray();
            return cached;
        }

        internal static void ComponentAdded(Component c)
        {
            if (Suspended || !c.owner.activeInHierarchy) return;
            AwakeAndEnable(c);
        }

        static void AwakeAndEnable(Component c)
        {
            if (c.destroyed) return;
            if (!c.awakeCalled) { c.awakeCalled = true; Call(c, "Awake"); }
            if (!c.destroyed && !c.enableCalled && (!(c is Behaviour b) || b.enabledValue) && c.owner.activeInHierarchy)
            {
                c.enableCalled = true;
                Call(c, "OnEnable");
            }
        }

        internal static void HierarchyActiveChanged(GameObject go, bool nowActive)
        {
            if (Suspended || go.isAsset) return;
            if (nowActive) ActivateTree(go); else DeactivateTree(go);
        }

        static void ActivateTree(GameObject go)
        {
            if (!go.activeSelfValue || go.destroyed) return;
            go.awakened = true;
            foreach (Component c in go.components.ToArray()) AwakeAndEnable(c);
            foreach (Transform child in go.transform.children.ToArray()) ActivateTree(child.gameObject);
        }

        static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c.enableCalled) { c.enableCalled = false; Call(c, "OnDisable"); }
                if (c is MonoBehaviour mb) StopCoroutines(mb, x => true);
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelfValue) DeactivateTree(child.gameObject);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (Suspended || b.destroyed || b.owner == null || b.owner.isAsset || !b.owner.activeInHierarchy) return;
            if (b.enabledValue) AwakeAndEnable(b);
            else if (b.enableCalled) { b.enableCalled = false; Call(b, "OnDisable"); }
        }

        // ---- reflection calls ----
        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
        static MethodInfo[] Methods(Type type, string name)
        {
            MethodInfo[] found;
            if (methodCache.TryGetValue((type, name), out found)) return found;
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1 && !list.Any(x => x.GetBaseDefinition() == m.GetBaseDefinition()))
                        list.Add(m);
            methodCache[(type, name)] = found = list.ToArray();
            return found;
        }

        static MethodInfo Pick(Type type, string name, object arg, bool withArg)
        {
            MethodInfo[] ms = Methods(type, name);
            if (withArg)
            {
                foreach (MethodInfo m in ms)
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) return m;
                }
            }
            return ms.FirstOrDefault(m => m.GetParameters().Length == 0) ?? (withArg ? null : ms.FirstOrDefault(m => m.GetParameters().Length == 1 && m.GetParameters()[0].IsOptional));
        }

        /// <summary>Calls a message method if the component has it; an IEnumerator result becomes a coroutine.</summary>
        internal static bool Call(Component c, string name, object arg = null, bool withArg = false)
        {
            MethodInfo m = Pick(c.GetType(), name, arg, withArg);
            if (m == null) return false;
            object[] args = m.GetParameters().Length == 0 ? null : new[] { withArg ? arg : Type.Missing };
            try
            {
                object result = m.Invoke(c, args);
                if (result is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine, null);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return true;
        }

        internal static IEnumerator CallForEnumerator(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = Pick(mb.GetType(), name, arg, arg != null);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) return null;
            try { return (IEnumerator)m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }

        internal static bool SendMessageTo(GameObject go, string name, object arg)
        {
            if (go == null || !go.activeInHierarchy) return false;
            bool received = false;
            foreach (Component c in go.components.ToArray())
                if (!c.destroyed && c is MonoBehaviour) received |= Call(c, name, arg, true);
            return received;
        }

        /// <summary>Sends a message to every running behaviour in the live scene.</summary>
        internal static void Broadcast(string name, object arg = null, bool withArg = false)
        {
            foreach (GameObject go in LiveObjects())
                foreach (Component c in go.components.ToArray())
                    if (c.IsRunning && c.awakeCalled) Call(c, name, arg, withArg);
        }

        // ---- Invoke ----
        class InvokeEntry { public MonoBehaviour owner; public string method; public float due; }
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        internal static void AddInvoke(MonoBehaviour mb, string method, float time)
        {
            invokes.Add(new InvokeEntry { owner = mb, method = method, due = Time.time + time });
        }
        internal static void CancelInvoke(MonoBehaviour mb, string method) { invokes.RemoveAll(i => i.owner == (object)mb && (method == null || i.method == method)); }
        static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (!invokes.Contains(e)) continue;
                if (e.owner.destroyed) { invokes.Remove(e); continue; }
                if (Time.time < e.due) continue;
                invokes.Remove(e);
                if (!Call(e.owner, e.method)) Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
            }
        }

        // ---- coroutines ----
        enum Wake { NextFrame, Seconds, Fixed, EndOfFrame, Other }
        static readonly List<Coroutine> coroutines = new List<Coroutine>();

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!mb.owner.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = mb, root = routine, methodName = methodName };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == (object)mb && which(c)).ToArray()) Finish(co);
        }

        static void Finish(Coroutine co) { co.done = true; coroutines.Remove(co); }

        static void Advance(Coroutine co)
        {
            while (true)
            {
                if (co.done) return;
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(co); return; }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object y = top.Current;
                co.waitFor = y;
                co.yieldFrame = Time.frameCount;
                if (y is CustomYieldInstruction) { co.wakeKind = (int) Wake.Other; return; }
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (y is WaitForSeconds ws) { co.wakeKind = (int) Wake.Seconds; co.resumeAt = Time.time + ws.seconds; }
                else if (y is WaitForFixedUpdate) co.wakeKind = (int) Wake.Fixed;
                else if (y is WaitForEndOfFrame) co.wakeKind = (int) Wake.EndOfFrame;
                else if (y is Coroutine || y is AsyncOperation) co.wakeKind = (int) Wake.Other;
                else co.wakeKind = (int) Wake.NextFrame;
                return;
            }
        }

        static void ResumeCoroutines(Wake phase)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || !coroutines.Contains(co)) continue;
                if (co.owner.destroyed) { Finish(co); continue; }
                bool ready;
                switch ((Wake)co.wakeKind)
                {
                    case Wake.NextFrame: ready = phase == Wake.NextFrame && Time.frameCount > co.yieldFrame; break;
                    // A WaitForSeconds is due as soon as Time.time reaches resumeAt, with no frame
                    // check. So WaitForSeconds(0) yielded during Start or Update resumes later in
                    // that same frame here: resumeAt equals Time.time when
                    // ResumeCoroutines(Wake.NextFrame) runs. Unity always resumes it on a later
                    // frame.
                    case Wake.Seconds: ready = phase == Wake.NextFrame && Time.time >= co.resumeAt; break;
                    case Wake.Fixed: ready = phase == Wake.Fixed; break;
                    case Wake.EndOfFrame: ready = phase == Wake.EndOfFrame; break;
                    default:
                        ready = phase == Wake.NextFrame && (co.waitFor is Coroutine other ? other.done
                            : co.waitFor is AsyncOperation op ? op.isDone
                            : co.waitFor is CustomYieldInstruction cy ? !cy.keepWaiting : true);
                        break;
                }
                if (ready) Advance(co);
            }
        }

        // ---- destruction ----
        class DestroyEntry { public Object target; public float due; }
        static readonly List<DestroyEntry> destroyQueue = new List<DestroyEntry>();
        internal static void QueueDestroy(Object obj, float delay) { destroyQueue.Add(new DestroyEntry { target = obj, due = Time.time + delay }); }
        static void RunDestroyQueue()
        {
            foreach (DestroyEntry e in destroyQueue.ToArray())
            {
                if (Time.time + 1e-5f < e.due) continue;
                destroyQueue.Remove(e);
                if (Object.IsAlive(e.target)) DestroyNow(e.target);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go) DestroyGameObject(go, true);
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted.");
            else if (obj is Component c) DestroyComponent(c);
            else obj.destroyed = true;
        }

        static void DestroyGameObject(GameObject go, bool detach)
        {
            if (go.destroyed) return;
            foreach (Transform child in go.transform.children.ToArray()) DestroyGameObject(child.gameObject, false);
            foreach (Component c in go.components.ToArray().Reverse()) DestroyComponent(c);
            go.destroyed = true;
            if (detach && go.transform.parentInternal != null) go.transform.parentInternal.children.Remove(go.transform);
            objects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c.enableCalled) { c.enableCalled = false; Call(c, "OnDisable"); }
            if (c is MonoBehaviour mb) { StopCoroutines(mb, x => true); CancelInvoke(mb, null); }
            if (c.awakeCalled) Call(c, "OnDestroy");
            c.destroyed = true;
            if (!(c is Transform)) c.owner.components.Remove(c);
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent, bool worldStays)
        {
            if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null)
            {
                Object copy = original.CopyShallow();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneStructure(sourceGo, map);
            foreach (KeyValuePair<object, object> pair in map.ToArray())
                if (pair.Key is Component src && !(pair.Key is Transform && pair.Key.GetType() == typeof(Transform)))
                    CopyFields(src, pair.Value, map);
            clone.name = sourceGo.name + "(Clone)";
            Transform t = clone.transform;
            if (parent != null)
            {
                t.SetParent(parent, worldStays);
            }
            if (position.HasValue) t.position = position.Value;
            if (rotation.HasValue) t.rotation = rotation.Value;
            if (!Suspended && clone.activeInHierarchy) ActivateTree(clone);
            return original is GameObject ? clone : (Object)map[original];
        }

        static GameObject CloneStructure(GameObject src, Dictionary<object, object> map)
        {
            GameObject dst = new GameObject(src.name);
            dst.layer = src.layer; dst.tag = src.tag; dst.activeSelfValue = src.activeSelfValue; dst.isStatic = src.isStatic;
            map[src] = dst;
            foreach (Component c in src.components)
            {
                if (c.destroyed) continue;
                Component copy;
                if (c is Transform) copy = c.GetType() == typeof(Transform) ? dst.transform : dst.AddComponentInternal(c.GetType(), false);
                else { copy = CreateComponent(c.GetType(), dst); dst.components.Add(copy); }
                if (c is Behaviour b) ((Behaviour)copy).enabledValue = b.enabledValue;
                map[c] = copy;
            }
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localRotation = src.transform.localRotation;
            dst.transform.localScale = src.transform.localScale;
            foreach (Transform child in src.transform.children)
            {
                GameObject childCopy = CloneStructure(child.gameObject, map);
                childCopy.transform.parentInternal = dst.transform;
                dst.transform.children.Add(childCopy.transform);
            }
            return dst;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
            {
                bool gameField = IsGameType(f.DeclaringType);
                object value = f.GetValue(src);
                object copy;
                if (TryCopyValue(value, f.FieldType, map, gameField, 0, out copy)) f.SetValue(dst, copy);
            }
        }

        static bool TryCopyValue(object value, Type declared, Dictionary<object, object> map, bool gameField, int depth, out object copy)
        {
            copy = value;
            // A null field is copied onto the clone as null here, replacing the empty instance
            // CreateComponent put there. Unity serializes a null serializable class, array or list
            // field as an empty instance, so its clone gets a non-null value.
            if (value == null || value is string || value.GetType().IsValueType) return true;
            if (value is Object o) { object mapped; if (map.TryGetValue(o, out mapped)) copy = mapped; return true; }
            // Below depth 8, a game field's value is not copied here, so the clone keeps its own
            // initial value. Unity's serializer copies down to depth 10.
            if (depth > 8) return !gameField;
            Type type = value.GetType();
            if (type.IsArray)
            {
                Array a = (Array)value;
                if (a.Rank != 1) { return !gameField; }
                Array b = Array.CreateInstance(type.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { object e; if (TryCopyValue(a.GetValue(i), type.GetElementType(), map, gameField, depth + 1, out e)) b.SetValue(e, i); }
                copy = b; return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) { object e; TryCopyValue(item, type.GetGenericArguments()[0], map, gameField, depth + 1, out e); list.Add(e); }
                copy = list; return true;
            }
            if (gameField && !type.IsSerializable) return false;
            if (value is Delegate del)
            {
                if (gameField) return false;
                copy = RemapDelegate(del, map);
                return true;
            }
            // A serializable dictionary, such as Dictionary<,>, gets past the check above and is
            // copied into the clone here. Unity does not serialize dictionaries, so a Unity clone
            // keeps whatever its own field initializer gave.
            if (value is IDictionary dict && type.GetConstructor(Type.EmptyTypes) != null)
            {
                IDictionary d = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry entry in dict) { object e; TryCopyValue(entry.Value, typeof(object), map, gameField, depth + 1, out e); d[entry.Key] = e; }
                copy = d; return true;
            }
            if (type.IsSerializable && type.IsClass && !(value is Type))
            {
                object inner = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                foreach (FieldInfo f in SerializedFields(type))
                {
                    object e;
                    if (TryCopyValue(f.GetValue(value), f.FieldType, map, gameField, depth + 1, out e)) f.SetValue(inner, e);
                }
                copy = inner; return true;
            }
            return true;
        }

        // A listener on an object inside the clone calls the clone's object, as Unity's persistent calls do; a call with
        // its argument (Host.AddListener) is copied with its target re-pointed.
        static Delegate RemapDelegate(Delegate del, Dictionary<object, object> map)
        {
            Delegate result = null;
            foreach (Delegate part in del.GetInvocationList())
            {
                object mapped;
                Delegate call = part.Target is Object o && map.TryGetValue(o, out mapped) ? Delegate.CreateDelegate(part.GetType(), mapped, part.Method) : part;
                if (part.Target is Events.PersistentCall && TryCopyValue(part.Target, typeof(object), map, false, 0, out mapped)) call = Delegate.CreateDelegate(part.GetType(), mapped, part.Method);
                result = Delegate.Combine(result, call);
            }
            return result;
        }

        // ---- scenes ----
        internal static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        internal static string activeScene = "";
        internal static int activeSceneIndex = -1;
        static (string name, AsyncOperation op)? pendingLoad;

        internal static int SceneIndex(string name) { return scenes.FindIndex(s => s.Key == name); }

        internal static AsyncOperation RequestLoad(string name)
        {
            AsyncOperation op = new AsyncOperation();
            if (SceneIndex(name) < 0)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return op;
            }
            pendingLoad = (name, op);
            return op;
        }
        internal static AsyncOperation RequestLoad(int index)
        {
            if (index < 0 || index >= scenes.Count)
            {
                Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings.");
                return new AsyncOperation();
            }
            return RequestLoad(scenes[index].Key);
        }

        internal static void LoadNow(string name)
        {
            int index = SceneIndex(name);
            if (index < 0) throw new ArgumentException("Scene '" + name + "' is not registered.");
            foreach (GameObject go in LiveObjects())
                if (go.transform.parentInternal == null && !go.dontDestroyOnLoad) DestroyGameObject(go, true);
            destroyQueue.RemoveAll(e => !Object.IsAlive(e.target));
            activeScene = name;
            activeSceneIndex = index;
            Time.timeSinceLevelLoad = 0f;
            GameObject[] before = LiveObjects().ToArray();
            sceneBuildDepth++;
            try { scenes[index].Value(); }
            finally { sceneBuildDepth--; }
            foreach (GameObject go in LiveObjects().Except(before).ToArray())
                if (go.transform.parentInternal == null && go.activeSelfValue) ActivateTree(go);
            Broadcast("OnLevelWasLoaded", index, true);
        }

        // ---- the frame ----
        static float fixedAccumulator;

        static void StartPass()
        {
            for (int pass = 0; pass < 4; pass++)
            {
                bool any = false;
                foreach (GameObject go in LiveObjects())
                    foreach (Component c in go.components.ToArray())
                        if (!c.startCalled && c.awakeCalled && c.IsRunning) { c.startCalled = true; any = true; Call(c, "Start"); }
                if (!any) break;
            }
        }

        static void Each(string message)
        {
            foreach (GameObject go in LiveObjects())
                foreach (Component c in go.components.ToArray())
                    if (c.startCalled && c.IsRunning) Call(c, message);
        }

        internal static void Frame(float delta)
        {
            Time.BeginFrame(delta);
            Input.BeginFrame();
            StartPass();
            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f && Time.fixedDeltaTime > 0f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.fixedTime += Time.fixedDeltaTime;
                Each("FixedUpdate");
                Physics.HostStep(Time.fixedDeltaTime);
                ResumeCoroutines(Wake.Fixed);
            }
            Each("Update");
            RunInvokes();
            ResumeCoroutines(Wake.NextFrame);
            Each("LateUpdate");
            GUI.BeginFrame();
            // OnGUI is called once per frame here. Unity calls it several times per frame, once
            // per GUI event, with at least a layout and a repaint pass.
            Each("OnGUI");
            ResumeCoroutines(Wake.EndOfFrame);
            RunDestroyQueue();
            if (pendingLoad.HasValue && pendingLoad.Value.op.allowSceneActivation)
            {
                var load = pendingLoad.Value;
                pendingLoad = null;
                LoadNow(load.name);
                load.op.Complete();
            }
            else if (pendingLoad.HasValue) pendingLoad.Value.op.progressValue = 0.9f;
            Input.EndFrame();
        }
    }
}
