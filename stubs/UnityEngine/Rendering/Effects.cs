// Stand-in for UnityEngine.Light, ParticleSystem, Gizmos, RenderSettings and QualitySettings: plain state, nothing drawn.
using System;

namespace UnityEngine
{
    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }
    public enum LightShadows { None, Hard, Soft }
    public enum LightRenderMode { Auto, ForcePixel, ForceVertex }
    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }
    public enum ShadowQuality { Disable, HardOnly, All }
    public enum ShadowResolution { Low, Medium, High, VeryHigh }

    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public Color color = Color.white;
        public float intensity = 1f;
        public float range = 10f;
        public float spotAngle = 30f;
        public LightShadows shadows;
        public float shadowStrength = 1f;
        public float bounceIntensity = 1f;
        public Texture cookie;
        public int cullingMask = -1;
        public LightRenderMode renderMode;
    }

    public class ParticleSystem : Component
    {
        internal bool playing, paused, emitting;
        internal int particles;
        public bool playOnAwake = true;
        public bool loop = true;
        public float duration = 5f;
        public float startDelay;
        public float startLifetime = 5f;
        public float startSpeed = 5f;
        public float startSize = 1f;
        public Color startColor = Color.white;
        public float emissionRate = 10f;
        public int maxParticles = 1000;
        public float playbackSpeed = 1f;
        public bool enableEmission = true;
        public float time;

        public bool isPlaying { get { return playing && !paused; } }
        public bool isPaused { get { return paused; } }
        public bool isStopped { get { return !playing && !paused; } }
        public bool isEmitting { get { return playing && !paused && emitting; } }
        public int particleCount { get { return particles; } }
        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren) { return playing || particles > 0; }

        ParticleSystem[] Targets(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }; }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem p in Targets(withChildren))
            {
                if (!p.playing) p.time = 0f;
                p.playing = true; p.paused = false; p.emitting = true;
            }
        }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { foreach (ParticleSystem p in Targets(withChildren)) { p.playing = false; p.paused = false; p.emitting = false; p.particles = 0; } }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { foreach (ParticleSystem p in Targets(withChildren)) if (p.playing) p.paused = true; }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { foreach (ParticleSystem p in Targets(withChildren)) p.particles = 0; }
        public void Emit(int count) { particles = Math.Min(maxParticles, particles + Math.Max(0, count)); }
        public void Simulate(float t) { time += t; }

        void OnEnable() { if (playOnAwake) Play(false); }
        void OnDisable() { playing = false; paused = false; emitting = false; }
        void Update()
        {
            if (!playing || paused) return;
            time += Time.deltaTime * playbackSpeed;
            if (!loop && time >= duration + startDelay) { emitting = false; playing = false; }
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawRay(Ray r) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawIcon(Vector3 center, string name) { }
        public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
        public static void DrawFrustum(Vector3 center, float fov, float maxRange, float minRange, float aspect) { }
        internal static void HostReset() { color = Color.white; matrix = Matrix4x4.identity; }
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
        public static Color ambientLight { get; set; }
        public static float ambientIntensity { get; set; }
        public static bool fog { get; set; }
        public static Color fogColor { get; set; }
        public static float fogDensity { get; set; }
        public static FogMode fogMode { get; set; }
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; }
        public static Light sun { get; set; }
        internal static void HostReset()
        {
            skybox = null; ambientLight = new Color(0.212f, 0.227f, 0.259f, 1f); ambientIntensity = 1f;
            fog = false; fogColor = new Color(0.5f, 0.5f, 0.5f, 1f); fogDensity = 0.01f; fogMode = FogMode.ExponentialSquared;
            fogStartDistance = 0f; fogEndDistance = 300f; sun = null;
        }
        static RenderSettings() { HostReset(); }
    }

    public static class QualitySettings
    {
        static readonly string[] levelNames = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        static int level;
        public static string[] names { get { return (string[])levelNames.Clone(); } }
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = Mathf.Clamp(index, 0, levelNames.Length - 1); }
        public static void IncreaseLevel() { SetQualityLevel(level + 1); }
        public static void DecreaseLevel() { SetQualityLevel(level - 1); }
        public static int antiAliasing { get; set; }
        public static AnisotropicFiltering anisotropicFiltering { get; set; }
        public static float shadowDistance { get; set; }
        public static ShadowQuality shadows { get; set; }
        public static ShadowResolution shadowResolution { get; set; }
        public static int pixelLightCount { get; set; }
        public static int vSyncCount { get; set; }
        public static float lodBias { get; set; }
        public static int masterTextureLimit { get; set; }
        public static bool softVegetation { get; set; }
        internal static void HostReset()
        {
            level = 3; antiAliasing = 0; anisotropicFiltering = AnisotropicFiltering.Enable; shadowDistance = 40f;
            shadows = ShadowQuality.All; shadowResolution = ShadowResolution.Medium; pixelLightCount = 2; vSyncCount = 1; lodBias = 1f;
            masterTextureLimit = 0; softVegetation = false;
        }
        static QualitySettings() { HostReset(); }
    }
}
