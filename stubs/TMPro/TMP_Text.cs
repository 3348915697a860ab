// Stand-in for TextMesh Pro's text components: they hold their text and colour. Nothing is drawn
// here.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
