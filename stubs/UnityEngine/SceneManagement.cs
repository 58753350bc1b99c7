// Stand-in for UnityEngine.SceneManagement: the one scene is loaded by the host through EngineLoop.LoadScene.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { name = "Main", buildIndex = 0 }; }
    }
}
