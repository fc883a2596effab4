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
            byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(text));
            var sb = new StringBuilder(32);
            foreach (byte b in hash)
                sb.Append(b.ToString("x2"));
            return sb.ToString();
        }
    }
}
