// A plain stand-in for Unity's scene manager, UI and TextMesh Pro.
namespace UnityEngine.SceneManagement {
    public static class SceneManager {
        public static Dictionary<string, Action> scenes = new(); // what the host builds under each name
        /// <summary>
        /// Runs the host's builder in a later frame instead of loading a built scene.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName) => PlayerLoop.loading = new() { scene = sceneName };
    }
}

namespace UnityEngine.UI {
    public class Image : Component { public Sprite sprite; public Color color; public float fillAmount = 1; }

    public class Button : Component {
        public class ButtonClickedEvent {
            Action listeners;
            public void AddListener(Action call) => listeners += call;
            public void Invoke() => listeners?.Invoke();
        }

        public ButtonClickedEvent onClick = new();

        internal override Component Copy() => new Button();
    }
}

namespace TMPro {
    public class TextMeshProUGUI : UnityEngine.Component { public string text; }
}
