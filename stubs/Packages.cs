// Stand-in of the Unity engine's packages for this project: TextMesh Pro, UI, Rendering and
// SceneManagement, with only what the scripts in src/ and the start in example/ call.
using System.Collections.Generic;
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.Rendering
{
    public class Volume : MonoBehaviour { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<string, System.Action> scenes = new Dictionary<string, System.Action>();
        static System.Action pending;

        /// <summary>Host side: the build settings, a scene's name and what builds it.</summary>
        public static void AddScene(string sceneName, System.Action build) => scenes[sceneName] = build;

        /// <summary>The scene loads at the start of the next frame.</summary>
        public static void LoadScene(string sceneName)
        {
            if (!scenes.TryGetValue(sceneName, out pending))
            {
                Debug.Log($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings.");
            }
        }

        /// <summary>Destroys all that is not kept with DontDestroyOnLoad, then builds the scene.</summary>
        internal static void LoadPending()
        {
            var build = pending;
            pending = null;
            if (build != null)
            {
                foreach (var o in Engine.objects.FindAll(o => !o.kept))
                {
                    Object.Destroy(o);
                }
                build();
            }
        }
    }
}
