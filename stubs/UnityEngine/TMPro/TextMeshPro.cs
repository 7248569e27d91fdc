// Stand-in for Unity's TextMesh Pro package: the text components keep their text, size, colour and alignment;
// nothing is drawn.
namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft = 257,
        Center = 514
    }

    public abstract class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text = "";
        public float fontSize = 36f;
        public TextAlignmentOptions alignment = TextAlignmentOptions.TopLeft;
    }

    // Text in the world.
    public class TextMeshPro : TMP_Text
    {
    }

    // Text on a canvas.
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
