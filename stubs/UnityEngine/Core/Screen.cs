// Stand-in for UnityEngine.Screen: a screen size the host sets.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
        internal static void HostReset() { width = 1280; height = 720; }
    }
}
