using System.Security.Cryptography;
using System.Text;

namespace Assets.USecurity
{
    public static class Md5
    {
        /// <summary>
        /// The MD5 of the text's UTF-8 bytes, as lower-case hex.
        /// </summary>
        public static string ComputeHash(string text)
        {
            return System.Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text)));
        }
    }
}
