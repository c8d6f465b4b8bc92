// Stand-in for UnityEngine.PlayerPrefs: key/value pairs persisted to a file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        internal static void Unload() { values = null; }
        internal static void HostReset() { values = null; }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return values;
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    string[] parts = line.Split('\t');
                    if (parts.Length != 3) continue;
                    string key = Decode(parts[1]);
                    switch (parts[0])
                    {
                        case "i": values[key] = int.Parse(parts[2], CultureInfo.InvariantCulture); break;
                        case "f": values[key] = float.Parse(parts[2], CultureInfo.InvariantCulture); break;
                        default: values[key] = Decode(parts[2]); break;
                    }
                }
                return values;
            }
        }

        static string Encode(string s) { return Convert.ToBase64String(Encoding.UTF8.GetBytes(s)); }
        static string Decode(string s) { return Encoding.UTF8.GetString(Convert.FromBase64String(s)); }

        public static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in Values)
            {
                if (pair.Value is int i) sb.Append("i\t").Append(Encode(pair.Key)).Append('\t').Append(i.ToString(CultureInfo.InvariantCulture));
                else if (pair.Value is float f) sb.Append("f\t").Append(Encode(pair.Key)).Append('\t').Append(f.ToString("R", CultureInfo.InvariantCulture));
                else sb.Append("s\t").Append(Encode(pair.Key)).Append('\t').Append(Encode((string)pair.Value));
                sb.Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString());
        }

        /// <summary>
        /// Every set writes the whole file at once in this stub, unlike Unity, which writes on Save
        /// or when the application quits.
        /// </summary>
        static void Set(string key, object value) { Values[key] = value; Save(); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { object v; return Values.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { object v; return Values.TryGetValue(key, out v) && v is float f ? f : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { object v; return Values.TryGetValue(key, out v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
    }
}
