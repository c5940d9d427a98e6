// Stand-in for TextMesh Pro (not its maker's code): a UI text component holding its text; nothing is drawn.
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        public string text = string.Empty;
    }
}
