// Stand-in for TextMeshPro (namespace TMPro): text components that keep their text and colour.
// Nothing is drawn.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    /// <summary>Text on a UI canvas.</summary>
    public class TextMeshProUGUI : TMP_Text { }

    /// <summary>Text placed in the world, such as a ship's name over its health bar.</summary>
    public class TextMeshPro : TMP_Text { }
}
