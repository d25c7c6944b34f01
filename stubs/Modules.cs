// A plain stand-in for the Unity engine's UI, event system and scene management, not the engine:
// the members that src/ calls, and what a host reads back.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public float fillAmount = 1;
        public Color color = Color.white;
    }

    public class Slider : Behaviour
    {
        public float value;
    }

    public class Text : Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public GameObject firstSelectedGameObject;

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;

        void Start() => SetSelectedGameObject(firstSelectedGameObject);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>The scene is loaded at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;

        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
    }
}
