// Stand-in for the engine's (Unity's) UI components that the scripts use (UnityEngine.UI Text and Slider, Canvas,
// RectTransform): they keep the values set; nothing is drawn.
namespace UnityEngine
{
    public class RectTransform : Component
    {
        public Vector3 localScale { get => transform.localScale; set => transform.localScale = value; }
        public Vector2 sizeDelta;
    }

    public class Canvas : Behaviour
    {
        public Rect pixelRect => new Rect(0f, 0f, Screen.width, Screen.height);
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => GetComponent<RectTransform>() ?? gameObject.AddComponent<RectTransform>();
    }

    public class Slider : Behaviour
    {
        public float value;
    }
}
