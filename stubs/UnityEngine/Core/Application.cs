// Stand-in for UnityEngine.Application: platform, language, data folders, log callback, level loading and Quit.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler != null) handler(condition, stackTrace, type);
        }

        internal static string dataFolder, persistentFolder;
        /// <summary>
        /// Unlike Unity, where dataPath and persistentDataPath point at the project's or player's
        /// own folders, both sit under a per-process temporary folder here and are created on each
        /// read.
        /// </summary>
        internal static string DefaultRoot { get { return Path.Combine(Path.GetTempPath(), "unity-standin-" + Environment.ProcessId); } }
        public static string dataPath
        {
            get { if (dataFolder == null) dataFolder = Path.Combine(DefaultRoot, "Data"); Directory.CreateDirectory(dataFolder); return dataFolder; }
            internal set { dataFolder = value; }
        }
        public static string persistentDataPath
        {
            get { if (persistentFolder == null) persistentFolder = Path.Combine(DefaultRoot, "Persistent"); Directory.CreateDirectory(persistentFolder); return persistentFolder; }
            internal set { persistentFolder = value; PlayerPrefs.Unload(); }
        }
        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.WindowsEditor;
        public static SystemLanguage systemLanguage { get; internal set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool isQuitting { get; internal set; }

        /// <summary>
        /// Here Quit only broadcasts OnApplicationQuit, once; Unity also ends a built player.
        /// </summary>
        public static void Quit()
        {
            if (isQuitting) return;
            isQuitting = true;
            Engine.Broadcast("OnApplicationQuit");
        }

        public static string loadedLevelName { get { return Engine.activeScene; } }
        public static void LoadLevel(int index) { Engine.RequestLoad(index); }
        public static AsyncOperation LoadLevelAsync(string levelName) { return Engine.RequestLoad(levelName); }

        internal static void HostReset()
        {
            logMessageReceived = null;
            isQuitting = false;
            platform = RuntimePlatform.WindowsEditor;
            systemLanguage = SystemLanguage.English;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
    }
}
