// Stand-in for TextMesh Pro: text components that hold their text.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : Behaviour
    {
        public string text = string.Empty;
    }

    public class TextMeshProUGUI : Behaviour
    {
        public string text = string.Empty;
    }
}
