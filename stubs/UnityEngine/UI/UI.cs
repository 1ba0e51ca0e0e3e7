// Stand-in for the Unity engine's UI (not the engine): labels, images and sliders keep what the
// game sets; nothing draws them.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;

        public int fontSize = 14;
    }

    public class Image : Graphic
    {
        public Sprite overrideSprite;
    }

    public class Slider : MonoBehaviour
    {
        public float value;
    }
}
