// Stand-in for the art assets of UnityEngine (Sprite, Texture, Texture2D, RenderTexture, AudioClip, Font, Material, TextureFormat): blank objects with no pixels or samples.
using System;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24
    }

    public sealed class Sprite : Object
    {
        internal Sprite()
        {
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // Arguments are ignored, unlike Unity, whose sprite keeps its texture and rect.
            return new Sprite();
        }
    }

    public class Texture : Object
    {
        internal int m_Width;
        internal int m_Height;

        internal Texture()
        {
        }

        public int width
        {
            get { return m_Width; }
        }

        public int height
        {
            get { return m_Height; }
        }
    }

    public sealed class Texture2D : Texture
    {
        internal Texture2D()
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Width = width;
            m_Height = height;
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public byte[] EncodeToPNG()
        {
            // Unity returns the PNG-encoded pixels; this stub gives an empty array.
            return Array.Empty<byte>();
        }
    }

    public class RenderTexture : Texture
    {
        internal RenderTexture()
        {
        }

        public static RenderTexture active { get; set; }
    }

    public sealed class AudioClip : Object
    {
        internal AudioClip()
        {
        }
    }

    public class Material : Object
    {
        internal Material()
        {
        }
    }

    public sealed class Font : Object
    {
        internal Font()
        {
        }

        public Material material { get; } = new Material();
    }
}
