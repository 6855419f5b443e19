// Stand-in for Unity's UI, event system and scene management (UnityEngine.UI, UnityEngine.EventSystems,
// UnityEngine.SceneManagement). The UI components keep their state; nothing is drawn.
namespace UnityEngine.EventSystems
{
    // IsPointerOverGameObject() is true only inside Engine.Press (a UI button press).
    public class EventSystem
    {
        public static EventSystem current { get; } = new EventSystem();
        public bool IsPointerOverGameObject() => Engine.pressing;
    }

    public class PointerEventData { }

    public interface IPointerDownHandler { }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        string value = "";
        public string text { get => value; set => this.value = value ?? ""; }
    }

    public class Image : Graphic
    {
        public enum Type { Filled = 3 }
        float fill = 1f;
        public Sprite sprite { get; set; }
        public Type type { get; set; }
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
        public void SetNativeSize() { }
    }

    public class ScrollRect : Behaviour
    {
        public float verticalNormalizedPosition { get; set; } = 1f;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
        public static void LoadSceneAsync(string sceneName) { Engine.LoadScene(sceneName); }
    }
}
