// Stand-in for UnityEngine.Time: simulated frame time driven by the host's frame loop.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float fixedTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float timeSinceLevelLoad { get; internal set; }
        public static int frameCount { get; internal set; }

        internal static void BeginFrame(float delta)
        {
            frameCount++;
            unscaledTime += delta;
            // deltaTime has no upper limit here, unlike Unity, which caps it by
            // Time.maximumDeltaTime.
            deltaTime = delta * timeScale;
            time += deltaTime;
            timeSinceLevelLoad += deltaTime;
        }

        internal static void HostReset()
        {
            time = deltaTime = unscaledTime = fixedTime = timeSinceLevelLoad = 0f;
            fixedDeltaTime = 0.02f; timeScale = 1f; frameCount = 0;
        }
    }
}
