// Stand-in for UnityEngine.Light, ParticleSystem, Gizmos, RenderSettings and QualitySettings: plain state, nothing drawn.
using System;

namespace UnityEngine
{
    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }

    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
    }

    public class ParticleSystem : Component
    {
        internal bool playing;

        public void Play() { foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.playing = true; }
        public void Stop() { foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.playing = false; }

        /// <summary>
        /// Enabling always starts playback here. Unity does so only when the system's playOnAwake
        /// is set.
        /// </summary>
        void OnEnable() { playing = true; }
        void OnDisable() { playing = false; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        internal static void HostReset() { color = Color.white; }
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
        public static Color ambientLight { get; set; }
        internal static void HostReset()
        {
            skybox = null; ambientLight = new Color(0.212f, 0.227f, 0.259f, 1f);
        }
        static RenderSettings() { HostReset(); }
    }

    public static class QualitySettings
    {
        static readonly string[] levelNames = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        static int level;
        public static string[] names { get { return (string[])levelNames.Clone(); } }
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index) { level = Mathf.Clamp(index, 0, levelNames.Length - 1); }
        public static int antiAliasing { get; set; }
        public static AnisotropicFiltering anisotropicFiltering { get; set; }
        internal static void HostReset()
        {
            level = 3; antiAliasing = 0; anisotropicFiltering = AnisotropicFiltering.Enable;
        }
        static QualitySettings() { HostReset(); }
    }
}
