// Stand-in for Unity's engine: Font and TextMesh (3D text drawn by the object's MeshRenderer); nothing is drawn.
namespace UnityEngine
{
    public enum TextAnchor
    {
        MiddleCenter = 4
    }

    public sealed class Font : Object
    {
        public Material material;
    }

    [RequireComponent(typeof(MeshRenderer))]
    public sealed class TextMesh : Component
    {
        public string text = "";
        public Font font;
        public int fontSize;
        public TextAnchor anchor;
        public Color color = Color.white;
    }
}
