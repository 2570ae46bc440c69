// Stand-in for TMPro (TextMeshPro): text components holding their text and colour. Plain replacement so the game's code runs.
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text { }
}
