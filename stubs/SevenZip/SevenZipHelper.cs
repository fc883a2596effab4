// Stand-in for the SevenZip (LZMA) helper: packs and unpacks one file with .NET's own
// compression (Brotli) instead of LZMA. Unzip restores what Zip packed, byte for byte.
using System.IO;
using System.IO.Compression;

namespace SevenZip
{
    public static class SevenZipHelper
    {
        /// <summary>
        /// Compresses the file at source into a new file at target.
        /// </summary>
        public static void Zip(string source, string target)
        {
            using (FileStream input = File.OpenRead(source))
            using (FileStream output = File.Create(target))
            using (BrotliStream zip = new BrotliStream(output, CompressionLevel.Optimal))
            {
                input.CopyTo(zip);
            }
        }

        /// <summary>
        /// Restores the file that Zip packed at source into a new file at target.
        /// </summary>
        public static void Unzip(string source, string target)
        {
            using (FileStream input = File.OpenRead(source))
            using (BrotliStream unzip = new BrotliStream(input, CompressionMode.Decompress))
            using (FileStream output = File.Create(target))
            {
                unzip.CopyTo(output);
            }
        }
    }
}
