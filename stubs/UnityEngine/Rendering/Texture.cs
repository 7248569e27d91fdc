// Stand-in for Unity's engine: Texture, Texture2D (pixels kept), RenderTexture (with the pool of temporary ones),
// Sprite, Graphics.Blit and GL.Clear. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGBA32 = 4,
        ARGB32 = 5
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        ARGBHalf = 2
    }

    public enum FilterMode
    {
        Bilinear = 1
    }

    public class Texture : Object
    {
        public int width;
        public int height;
        public FilterMode filterMode = FilterMode.Bilinear;
    }

    public sealed class Texture2D : Texture
    {
        readonly Color[] pixels_;

        /// <summary>
        /// The format and mipChain arguments are ignored; Unity keeps them as the texture's format
        /// and mip count.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels_ = new Color[width * height];
        }

        // Coordinates outside the texture repeat, as with Unity's default wrap mode.
        int Index(int x, int y)
        {
            return ((y % height + height) % height) * width + (x % width + width) % width;
        }

        public void SetPixel(int x, int y, Color color) { pixels_[Index(x, y)] = color; }

        public void SetPixels32(int x, int y, int blockWidth, int blockHeight, Color32[] colors)
        {
            for (int j = 0; j < blockHeight; ++j)
                for (int i = 0; i < blockWidth; ++i)
                    SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }

        /// <summary>
        /// Empty: Unity uploads the pixels to the graphics card here.
        /// </summary>
        public void Apply()
        {
        }
    }

    public sealed class RenderTexture : Texture
    {
        static readonly List<RenderTexture> free_ = new List<RenderTexture>();

        public static RenderTexture active { get; set; }

        public int depth;
        public RenderTextureFormat format;

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }

        // A released texture of the same kind is handed out again, as Unity's pool does.
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            free_.RemoveAll(t => t == null);
            var texture = free_.Find(t => t.width == width && t.height == height && t.depth == depthBuffer && t.format == format);
            if (texture == null)
                return new RenderTexture(width, height, depthBuffer, format);
            free_.Remove(texture);
            return texture;
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp != null && !free_.Contains(temp))
                free_.Add(temp);
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        /// <summary>
        /// The pivot is ignored; a Unity sprite keeps it.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public static class Graphics
    {
        // Draws nothing; the destination becomes the active target, as after Unity's blit.
        public static void Blit(Texture source, RenderTexture dest, Material mat = null, int pass = -1)
        {
            RenderTexture.active = dest;
        }
    }

    public static class GL
    {
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
        {
        }
    }
}
