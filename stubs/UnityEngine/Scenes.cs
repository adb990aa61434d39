// Stand-in for the Unity engine: its UI text and scene manager.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static Dictionary<string, Action> builders = new();
        internal static string next;

        public static void LoadScene(string sceneName) => next = sceneName;
    }
}
