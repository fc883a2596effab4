// Stand-in for the Unity engine: the PNG writing behind Texture2D.EncodeToPNG and the PNG reading behind Resources.Load.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    internal static class Png
    {
        static readonly byte[] s_Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        static uint[] s_Crc;

        // 8-bit RGB or RGBA, rows top first (the texture keeps them bottom first), filter none.
        internal static byte[] Encode(Texture tex, bool alpha)
        {
            int bpp = alpha ? 4 : 3;
            var raw = new byte[(tex.width * bpp + 1) * tex.height];
            int o = 0;
            for (int y = tex.height - 1; y >= 0; y--)
            {
                raw[o++] = 0;
                for (int x = 0; x < tex.width; x++)
                {
                    Color c = tex.m_Pixels[y * tex.width + x];
                    raw[o++] = Byte(c.r);
                    raw[o++] = Byte(c.g);
                    raw[o++] = Byte(c.b);
                    if (alpha)
                    {
                        raw[o++] = Byte(c.a);
                    }
                }
            }
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true))
            {
                z.Write(raw, 0, raw.Length);
            }
            var header = new byte[13];
            BigEndian(header, 0, (uint)tex.width);
            BigEndian(header, 4, (uint)tex.height);
            header[8] = 8;
            header[9] = (byte)(alpha ? 6 : 2);
            var png = new MemoryStream();
            png.Write(s_Signature, 0, 8);
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        // 8-bit grey, grey+alpha, RGB, RGBA or palette, not interlaced; anything else gives null.
        internal static Texture2D Decode(byte[] data)
        {
            int w = 0, h = 0, type = 0, depth = 0, interlace = 0;
            byte[] palette = null;
            var idat = new MemoryStream();
            for (int p = 8; p + 8 <= data.Length;)
            {
                int len = (int)ReadBigEndian(data, p);
                string kind = Encoding.ASCII.GetString(data, p + 4, 4);
                if (kind == "IHDR")
                {
                    w = (int)ReadBigEndian(data, p + 8);
                    h = (int)ReadBigEndian(data, p + 12);
                    depth = data[p + 16];
                    type = data[p + 17];
                    interlace = data[p + 20];
                }
                else if (kind == "PLTE")
                {
                    palette = new byte[len];
                    Array.Copy(data, p + 8, palette, 0, len);
                }
                else if (kind == "IDAT")
                {
                    idat.Write(data, p + 8, len);
                }
                p += 12 + len;
            }
            int channels = type == 0 ? 1 : type == 2 ? 3 : type == 3 ? 1 : type == 4 ? 2 : type == 6 ? 4 : 0;
            if (depth != 8 || interlace != 0 || channels == 0 || (type == 3 && palette == null))
            {
                return null;
            }
            var raw = new MemoryStream();
            idat.Position = 0;
            using (var z = new ZLibStream(idat, CompressionMode.Decompress))
            {
                z.CopyTo(raw);
            }
            byte[] b = raw.ToArray();
            int stride = w * channels;
            var prev = new byte[stride];
            var cur = new byte[stride];
            bool alpha = type == 4 || type == 6;
            var tex = new Texture2D(w, h, alpha ? TextureFormat.RGBA32 : TextureFormat.RGB24, false);
            for (int row = 0; row < h; row++)
            {
                int at = row * (stride + 1);
                int filter = b[at];
                for (int i = 0; i < stride; i++)
                {
                    int left = i >= channels ? cur[i - channels] : 0;
                    int up = prev[i];
                    int upLeft = i >= channels ? prev[i - channels] : 0;
                    int pred = filter == 1 ? left : filter == 2 ? up : filter == 3 ? (left + up) / 2 : filter == 4 ? Paeth(left, up, upLeft) : 0;
                    cur[i] = (byte)(b[at + 1 + i] + pred);
                }
                int y = h - 1 - row;
                for (int x = 0; x < w; x++)
                {
                    int i = x * channels;
                    Color c;
                    if (type == 3)
                    {
                        int k = cur[i] * 3;
                        c = new Color(palette[k] / 255f, palette[k + 1] / 255f, palette[k + 2] / 255f, 1f);
                    }
                    else if (channels <= 2)
                    {
                        c = new Color(cur[i] / 255f, cur[i] / 255f, cur[i] / 255f, channels == 2 ? cur[i + 1] / 255f : 1f);
                    }
                    else
                    {
                        c = new Color(cur[i] / 255f, cur[i + 1] / 255f, cur[i + 2] / 255f, channels == 4 ? cur[i + 3] / 255f : 1f);
                    }
                    tex.m_Pixels[y * w + x] = c;
                }
                (prev, cur) = (cur, prev);
            }
            return tex;
        }

        static int Paeth(int a, int b, int c)
        {
            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }

        static byte Byte(float v)
        {
            return (byte)Math.Round(Math.Clamp(v, 0f, 1f) * 255f);
        }

        static void Chunk(Stream s, string kind, byte[] data)
        {
            var buf = new byte[data.Length + 12];
            BigEndian(buf, 0, (uint)data.Length);
            Encoding.ASCII.GetBytes(kind, 0, 4, buf, 4);
            Array.Copy(data, 0, buf, 8, data.Length);
            BigEndian(buf, data.Length + 8, Crc(buf, 4, data.Length + 4));
            s.Write(buf, 0, buf.Length);
        }

        static uint Crc(byte[] b, int start, int count)
        {
            if (s_Crc == null)
            {
                var table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    table[n] = c;
                }
                s_Crc = table;
            }
            uint crc = 0xFFFFFFFFu;
            for (int i = start; i < start + count; i++)
            {
                crc = s_Crc[(crc ^ b[i]) & 0xFF] ^ (crc >> 8);
            }
            return crc ^ 0xFFFFFFFFu;
        }

        static void BigEndian(byte[] b, int at, uint v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        static uint ReadBigEndian(byte[] b, int at)
        {
            return (uint)(b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3]);
        }
    }
}
