// Stand-in for the Unity engine: Texture, Texture2D (keeps its pixels, reads, packs, encodes PNG), TextureFormat, RenderTexture.
using System;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4
    }

    public class Texture : Object
    {
        // Row by row from the bottom, as Unity keeps them.
        internal Color[] m_Pixels = new Color[0];

        public int width { get; private set; }

        public int height { get; private set; }

        internal void Resize(int w, int h, Color fill)
        {
            width = w;
            height = h;
            m_Pixels = new Color[w * h];
            Array.Fill(m_Pixels, fill);
        }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// depth is ignored in this stub, while Unity gives the texture a depth buffer with that
        /// many bits.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
            name = "";
            Resize(width, height, new Color(0f, 0f, 0f, 0f));
        }

        public static RenderTexture active { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        /// <summary>
        /// mipChain is ignored: this stub keeps a single level, while Unity builds a mipmap chain
        /// when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            name = "";
            format = textureFormat;
            Resize(width, height, Opaque(new Color(0f, 0f, 0f, 0f)));
        }

        public TextureFormat format { get; private set; }

        public Color[] GetPixels()
        {
            return (Color[])m_Pixels.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            if (colors.Length != m_Pixels.Length)
            {
                throw new ArgumentException("SetPixels called with invalid number of pixels in the array");
            }
            for (int i = 0; i < colors.Length; i++)
            {
                m_Pixels[i] = Opaque(colors[i]);
            }
        }

        // Pixels outside the texture are ignored.
        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height)
            {
                m_Pixels[y * width + x] = Opaque(color);
            }
        }

        // The pixels are kept on this side only; there is nothing to upload.
        public void Apply()
        {
        }

        // Copies the rectangle from RenderTexture.active, or from the screen (blank, black) when none is active.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture src = RenderTexture.active;
            int sw = src != null ? src.width : Screen.width;
            int sh = src != null ? src.height : Screen.height;
            int x0 = (int)source.x, y0 = (int)source.y;
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = x0 + x, sy = y0 + y, dx = destX + x, dy = destY + y;
                    if (sx >= 0 && sy >= 0 && sx < sw && sy < sh && dx >= 0 && dy >= 0 && dx < width && dy < height)
                    {
                        m_Pixels[dy * width + dx] = Opaque(src != null ? src.m_Pixels[sy * sw + sx] : new Color(0f, 0f, 0f, 1f));
                    }
                }
            }
        }

        // Places the textures in rows, in order, resizes this texture to the power-of-two atlas that
        // holds them and returns each one's rectangle in 0..1 atlas coordinates.
        public Rect[] PackTextures(Texture2D[] textures, int padding)
        {
            int area = 0, widest = 0;
            foreach (Texture2D t in textures)
            {
                if (t != null)
                {
                    area += (t.width + padding) * (t.height + padding);
                    widest = Math.Max(widest, t.width);
                }
            }
            int w = Pow2(Math.Max(widest, (int)Math.Ceiling(Math.Sqrt(area))));
            var at = new int[textures.Length, 2];
            int px = 0, py = 0, row = 0;
            for (int i = 0; i < textures.Length; i++)
            {
                Texture2D t = textures[i];
                if (t == null)
                {
                    continue;
                }
                if (px > 0 && px + t.width > w)
                {
                    px = 0;
                    py += row + padding;
                    row = 0;
                }
                at[i, 0] = px;
                at[i, 1] = py;
                px += t.width + padding;
                row = Math.Max(row, t.height);
            }
            int h = Pow2(py + row);
            Resize(w, h, Opaque(new Color(0f, 0f, 0f, 0f)));
            var rects = new Rect[textures.Length];
            for (int i = 0; i < textures.Length; i++)
            {
                Texture2D t = textures[i];
                if (t == null)
                {
                    continue;
                }
                for (int y = 0; y < t.height; y++)
                {
                    for (int x = 0; x < t.width; x++)
                    {
                        m_Pixels[(at[i, 1] + y) * w + at[i, 0] + x] = Opaque(t.m_Pixels[y * t.width + x]);
                    }
                }
                rects[i] = new Rect((float)at[i, 0] / w, (float)at[i, 1] / h, (float)t.width / w, (float)t.height / h);
            }
            return rects;
        }

        public byte[] EncodeToPNG()
        {
            return Png.Encode(this, format != TextureFormat.RGB24);
        }

        static int Pow2(int n)
        {
            int p = 1;
            while (p < n)
            {
                p *= 2;
            }
            return p;
        }

        // A format without alpha reads back opaque.
        Color Opaque(Color c)
        {
            if (format == TextureFormat.RGB24)
            {
                c.a = 1f;
            }
            return c;
        }
    }
}
