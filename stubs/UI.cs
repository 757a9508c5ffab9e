// Stand-in for Unity's UI components (not the real engine): Canvas, TextAnchor, and UnityEngine.UI's Image, Text, Button, Slider, ScrollRect.
using System.Globalization;

namespace UnityEngine
{
    public class Canvas : Behaviour { }

    public enum TextAnchor { UpperLeft, MiddleLeft, MiddleCenter }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
        public override string ToString() =>
            "Image(" + (sprite != null ? sprite.name : "none") + ", fill " + fillAmount.ToString("0.##", CultureInfo.InvariantCulture) + ")";
    }

    public class Text : Graphic
    {
        public string text = "";
        public TextAnchor alignment;
        public override string ToString() => text ?? "";
    }

    public class Selectable : Behaviour
    {
        public Image image;
    }

    public class Button : Selectable { }

    public class Slider : Behaviour
    {
        /// <summary>
        /// Stores any number as given, with no 0..1 clamping and no onValueChanged event, unlike
        /// Unity's Slider.
        /// </summary>
        public float value;
    }

    public class ScrollRect : Behaviour
    {
        public bool vertical = true;
    }
}
