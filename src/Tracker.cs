using UnityEngine;

namespace Survival
{
    /// <summary>
    /// Marks its object on the map; GUIManager draws a marker with this color and, when set, this
    /// sprite.
    /// </summary>
    public class Tracker : MonoBehaviour
    {
        public Color color;
        public Sprite sprite;
    }
}
