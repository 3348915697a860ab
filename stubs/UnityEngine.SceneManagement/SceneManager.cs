// Stand-in for UnityEngine.SceneManagement: scenes load by name from those registered with
// Host.AddScene.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Host.LoadScene(sceneName);
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = Host.ActiveScene };
        }
    }
}
