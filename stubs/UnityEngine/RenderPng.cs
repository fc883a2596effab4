// Stand-in for the Unity engine: the PNG writing behind Texture2D.EncodeToPNG.
using System;
using System.Buffers.Binary;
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
                    Color32 c = tex.m_Pixels[y * tex.width + x];
                    raw[o++] = c.r;
                    raw[o++] = c.g;
                    raw[o++] = c.b;
                    if (alpha)
                    {
                        raw[o++] = c.a;
                    }
                }
            }
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true))
            {
                z.Write(raw, 0, raw.Length);
            }
            var header = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(header, tex.width);
            BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), tex.height);
            header[8] = 8;
            // Only colour type 2 (RGB) or 6 (RGBA) is written, whatever the texture's format;
            // Unity instead encodes single-channel red textures such as R8 or RFloat as grayscale
            // PNG.
            header[9] = (byte)(alpha ? 6 : 2);
            var png = new MemoryStream();
            png.Write(s_Signature, 0, 8);
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream s, string kind, byte[] data)
        {
            var buf = new byte[data.Length + 12];
            BinaryPrimitives.WriteInt32BigEndian(buf, data.Length);
            Encoding.ASCII.GetBytes(kind, 0, 4, buf, 4);
            Array.Copy(data, 0, buf, 8, data.Length);
            BinaryPrimitives.WriteUInt32BigEndian(buf.AsSpan(data.Length + 8), Crc(buf, 4, data.Length + 4));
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
    }
}
