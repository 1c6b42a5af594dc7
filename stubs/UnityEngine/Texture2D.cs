// Stand-in for the Unity engine: Texture, Texture2D (pixels kept in memory; PNG read and written with the
// BigGustave package; GetPixel counts y from the bottom row, as Unity does) and Sprite.
using System;
using System.IO;
using BigGustave;

namespace UnityEngine
{
    public enum TextureFormat { ARGB32 = 5 }

    public class Texture : Object
    {
        public virtual int width { get { return 0; } }
        public virtual int height { get { return 0; } }
    }

    public class Texture2D : Texture
    {
        int m_Width, m_Height;
        Color[] m_Pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }

        /// <summary>
        /// format and mipmap are ignored in this stub, so no mipmaps are kept, while Unity honours
        /// both.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            Resize(width, height, new Color(0.8f, 0.8f, 0.8f, 1f));
        }

        // The blank placeholder for missing art: white.
        internal static Texture2D Blank(string name)
        {
            Texture2D t = new Texture2D(32, 32);
            t.Resize(32, 32, Color.white);
            t.name = name;
            return t;
        }

        void Resize(int width, int height, Color fill)
        {
            m_Width = Math.Max(1, width);
            m_Height = Math.Max(1, height);
            m_Pixels = new Color[m_Width * m_Height];
            for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = fill;
        }

        public override int width { get { return m_Width; } }
        public override int height { get { return m_Height; } }

        static int Wrap(int v, int size) { v %= size; return v < 0 ? v + size : v; }

        public Color GetPixel(int x, int y) { return m_Pixels[Wrap(y, m_Height) * m_Width + Wrap(x, m_Width)]; }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
            m_Pixels[y * m_Width + x] = color;
        }

        /// <summary>
        /// This is empty in this stub because GetPixel reads the in-memory pixels directly, while
        /// Unity's Apply uploads pixel changes to the GPU.
        /// </summary>
        public void Apply() { }

        // Reads a PNG; false (and the texture unchanged) when the bytes are not one.
        public bool LoadImage(byte[] data)
        {
            if (data == null) return false;
            Png png;
            // Only PNG is read here, while Unity's LoadImage also takes JPG data.
            try { png = Png.Open(data); }
            catch (Exception) { return false; }
            Resize(png.Width, png.Height, Color.clear);
            for (int y = 0; y < m_Height; y++)
            {
                for (int x = 0; x < m_Width; x++)
                {
                    Pixel p = png.GetPixel(x, m_Height - 1 - y);
                    m_Pixels[y * m_Width + x] = new Color(p.R / 255f, p.G / 255f, p.B / 255f, p.A / 255f);
                }
            }
            return true;
        }

        public byte[] EncodeToPNG()
        {
            PngBuilder b = PngBuilder.Create(m_Width, m_Height, true);
            for (int y = 0; y < m_Height; y++)
            {
                for (int x = 0; x < m_Width; x++)
                {
                    Color c = m_Pixels[y * m_Width + x];
                    b.SetPixel(new Pixel(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a), false), x, m_Height - 1 - y);
                }
            }
            using (MemoryStream ms = new MemoryStream())
            {
                b.Save(ms);
                return ms.ToArray();
            }
        }

        static byte ToByte(float f) { return (byte)Math.Round(Mathf.Clamp(f, 0f, 1f) * 255f); }

        // Copies screen pixels into the texture. Nothing is drawn on this screen: it reads as black.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    SetPixel(destX + x, destY + y, Color.black);
        }
    }

    public enum SpriteAlignment { Center = 0, TopLeft = 1, TopCenter = 2, TopRight = 3, LeftCenter = 4, RightCenter = 5, BottomLeft = 6, BottomCenter = 7, BottomRight = 8, Custom = 9 }

    public class Sprite : Object
    {
        Texture2D m_Texture;

        public Texture2D texture { get { return m_Texture; } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            if (texture == null) { Debug.LogError("Sprite.Create: the texture is null"); return null; }
            // This stub ignores rect, pivot and pixelsPerUnit, unlike Unity, whose sprite keeps
            // them.
            return new Sprite { m_Texture = texture };
        }

        // A blank sprite under the asked name (sprites named in views and atlases: there is no art).
        internal static Sprite Blank(string name)
        {
            Texture2D t = Texture2D.Blank(name);
            Sprite s = Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f), 100f);
            s.name = name;
            return s;
        }
    }
}
