// Stand-in for UnityEngine.UI (Unity UI): Graphic and Image, holding their values. Plain replacement so the game's code runs.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }
}
