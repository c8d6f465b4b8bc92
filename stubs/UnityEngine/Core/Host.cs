// The host's side of the engine stand-in (not part of Unity's API): register scenes and prefabs, step the
// frame loop, set input and device settings, read the log, reset everything. Used by example/ and tests/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Host
    {
        public struct LogEntry
        {
            public readonly LogType Type;
            public readonly string Message;
            public readonly string StackTrace;
            public LogEntry(LogType type, string message, string stackTrace) { Type = type; Message = message; StackTrace = stackTrace; }
            public override string ToString() { return Type + ": " + Message; }
        }

        internal static readonly List<LogEntry> log = new List<LogEntry>();
        /// <summary>Everything Debug logged since the last reset.</summary>
        public static IReadOnlyList<LogEntry> Log { get { return log; } }
        /// <summary>Errors and exceptions logged since the last reset.</summary>
        public static IEnumerable<LogEntry> Errors { get { return log.Where(e => e.Type == LogType.Error || e.Type == LogType.Exception); } }
        /// <summary>Also print each log line to the console.</summary>
        public static bool EchoLog { get; set; }
        /// <summary>Simulated seconds of one frame.</summary>
        public static float FrameDelta { get; set; } = 0.02f;

        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        public static void RegisterScene(string name, Action build)
        {
            int i = Engine.SceneIndex(name);
            if (i >= 0) Engine.scenes[i] = new KeyValuePair<string, Action>(name, build);
            else Engine.scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        /// <summary>Builds a prefab (an asset outside the scene: no Awake, no frame calls) and registers it by name
        /// for Resources.Load and PhotonNetwork.Instantiate.</summary>
        public static GameObject MakePrefab(string name, Action<GameObject> build)
        {
            Engine.BeginAsset();
            GameObject go = new GameObject(name);
            try { build?.Invoke(go); }
            finally { Engine.EndAsset(go); }
            prefabs[name] = go;
            return go;
        }
        public static GameObject FindPrefab(string path)
        {
            GameObject go;
            if (prefabs.TryGetValue(path, out go)) return go;
            string last = path.Substring(path.LastIndexOf('/') + 1);
            return prefabs.TryGetValue(last, out go) ? go : null;
        }

        /// <summary>Loads a registered scene at once, as the player does at start-up.</summary>
        public static void LoadScene(string name) { Engine.LoadNow(name); }

        public static void Step() { Engine.Frame(FrameDelta); }
        public static void Step(int frames) { for (int i = 0; i < frames; i++) Step(); }
        public static void Run(float seconds)
        {
            float end = Time.unscaledTime + seconds - FrameDelta * 0.5f;
            while (Time.unscaledTime < end) Step();
        }
        /// <summary>Steps frames until the condition holds or the simulated seconds run out; says whether it held.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            float end = Time.unscaledTime + maxSeconds;
            while (!condition())
            {
                if (Time.unscaledTime >= end) return false;
                Step();
            }
            return true;
        }

        // ---- input ----
        public static void HoldKey(KeyCode key) { Input.held.Add(key); }
        public static void ReleaseKey(KeyCode key) { Input.held.Remove(key); }
        /// <summary>Held for exactly the next frame.</summary>
        public static void PressKey(KeyCode key) { Input.pressOnce.Add(key); }
        public static void SetAxis(string axis, float value) { Input.axes[axis] = value; }
        public static void HoldMouseButton(int button) { HoldKey(KeyCode.Mouse0 + button); }
        public static void ReleaseMouseButton(int button) { ReleaseKey(KeyCode.Mouse0 + button); }
        public static void ClickMouse(int button) { PressKey(KeyCode.Mouse0 + button); }
        public static Vector3 MousePosition { get { return Input.mousePosition; } set { Input.mousePosition = value; } }
        public static void SetTouches(params Touch[] touches) { Input.touchList = touches.ToList(); }

        // ---- device ----
        public static RuntimePlatform Platform { get { return Application.platform; } set { Application.platform = value; } }
        public static SystemLanguage Language { get { return Application.systemLanguage; } set { Application.systemLanguage = value; } }
        public static NetworkReachability Reachability { get { return Application.internetReachability; } set { Application.internetReachability = value; } }
        public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }
        public static string DataPath { get { return Application.dataPath; } set { Application.dataPath = value; } }
        public static string PersistentDataPath { get { return Application.persistentDataPath; } set { Application.persistentDataPath = value; } }

        /// <summary>Quits as the player does: OnApplicationQuit to every running behaviour.</summary>
        public static void Quit() { Application.Quit(); }

        /// <summary>Forgets every object, scene, prefab, setting and logged line, and gives fresh empty data folders.
        /// Each stand-in with global state resets it in its own internal static HostReset().</summary>
        public static void Reset()
        {
            foreach (Type t in typeof(Host).Assembly.GetTypes())
            {
                if (t == typeof(Host) || t.ContainsGenericParameters) continue;
                MethodInfo m = t.GetMethod("HostReset", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public, null, Type.EmptyTypes, null);
                if (m != null) m.Invoke(null, null);
            }
            Engine.scenes.Clear();
            Engine.activeScene = ""; Engine.activeSceneIndex = -1;
            prefabs.Clear(); log.Clear();
            FrameDelta = 0.02f;
            string root = Path.Combine(Path.GetTempPath(), "unity-standin-" + Guid.NewGuid().ToString("N"));
            Application.dataFolder = Path.Combine(root, "Data");
            Application.persistentFolder = Path.Combine(root, "Persistent");
        }
    }
}
