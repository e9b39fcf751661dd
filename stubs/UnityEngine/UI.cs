/*
 * Stand-in for the Unity engine's UI: the values the scripts set, with nothing drawn.
 */
namespace UnityEngine {
    public class CanvasGroup : Component {
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.UI {
    public class Image : Component {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class RawImage : Component {
        public Texture texture;
    }

    public class Text : Component {
        public string text = "";
    }

    public class GridLayoutGroup : Component {
        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing;
    }

    public class ScrollRect : Component {
        public float verticalNormalizedPosition = 1f;
    }
}
