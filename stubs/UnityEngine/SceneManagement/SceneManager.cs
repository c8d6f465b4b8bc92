// Stand-in for UnityEngine.SceneManagement: scenes are the host's registered builders.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal string sceneName;
        internal int index;
        public string name { get { return sceneName; } }
        public int buildIndex { get { return index; } }
        public bool isLoaded { get { return sceneName == Engine.activeScene; } }
        public bool IsValid() { return index >= 0; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { sceneName = Engine.activeScene, index = Engine.activeSceneIndex }; }
        public static int sceneCountInBuildSettings { get { return Engine.scenes.Count; } }
        public static void LoadScene(string sceneName) { Engine.RequestLoad(sceneName); }
        public static void LoadScene(int sceneBuildIndex) { Engine.RequestLoad(sceneBuildIndex); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.RequestLoad(sceneName); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.RequestLoad(sceneName); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Engine.RequestLoad(sceneBuildIndex); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Engine.RequestLoad(sceneName); }
    }
}
