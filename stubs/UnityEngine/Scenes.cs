// Stands in for the Unity engine: scene loading, over the scenes that the host registered.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// The scene changes at the end of the frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            EngineHost.s_NextScene = sceneName;
        }

        /// <summary>
        /// The scene changes at the end of the first frame in which allowSceneActivation is true.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            EngineHost.s_Loading = new AsyncOperation() { m_SceneName = sceneName };
            return EngineHost.s_Loading;
        }
    }

    public static class SceneUtility
    {
        /// <summary>
        /// The scene's place in the build order, -1 for a name that the host did not register.
        /// </summary>
        public static int GetBuildIndexByScenePath(string scenePath) => EngineHost.s_Scenes.FindIndex(s => s.Name == scenePath);
    }
}
