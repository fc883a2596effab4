using System;
using System.Security.Cryptography;
using System.Text;

namespace Assets.USecurity
{
    /// <summary>
    /// AES (CBC, PKCS7) of a UTF-8 text; the key's SHA-256 is the AES key, a random IV is written
    /// before the cipher text; the whole is given as Base64.
    /// </summary>
    public static class AES
    {
        public static string Encrypt(string text, string key)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
                aes.GenerateIV();
                byte[] plain = Encoding.UTF8.GetBytes(text);
                byte[] cipher = aes.EncryptCbc(plain, aes.IV);
                byte[] all = new byte[aes.IV.Length + cipher.Length];
                Buffer.BlockCopy(aes.IV, 0, all, 0, aes.IV.Length);
                Buffer.BlockCopy(cipher, 0, all, aes.IV.Length, cipher.Length);
                return Convert.ToBase64String(all);
            }
        }
    }
}
