/*
 * Wraps the platform DES provider to turn UTF-8 text into Base64 ciphertext and back. The IV is
 * fixed when the object is built, and a key string is given on each call. Both methods derive the
 * 8-byte key the same way, so text encrypted with a given key and IV decrypts with that same pair.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;


public class DES
{
    /// <summary>
    /// IV passed to every encryptor and decryptor. The provider's default mode is CBC, which
    /// expects an 8-byte IV, one DES block.
    /// </summary>
    byte[] keyvi;

    public DES(byte[] keyvi)
    {
        this.keyvi = keyvi;
    }

    /// <summary>
    /// 加密函数
    /// </summary>
    /// <param name="normalTxt">明文</param>
    /// <param name="EncryptKey">秘钥</param>
    public string DesEncrypt(string normalTxt, string EncryptKey)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(normalTxt);
        // The key is left-padded with '0' and cut to 8 characters: "abc" becomes "00000abc", and
        // "abcdefghij" becomes "abcdefgh". Non-ASCII characters take several UTF-8 bytes, so such
        // keys are longer than 8 bytes.
        byte[] rgbKey = Encoding.UTF8.GetBytes(EncryptKey.PadLeft(8, '0').Substring(0, 8));
        using (MemoryStream mStream = new MemoryStream())
        {

            using DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider();
            using ICryptoTransform encryptor = cryptoProvider.CreateEncryptor(rgbKey, keyvi);
            using CryptoStream cStream = new CryptoStream(mStream, encryptor, CryptoStreamMode.Write);
            cStream.Write(bytes, 0, bytes.Length);
            // Writes the last PKCS7-padded block; without it the final bytes would be missing from
            // mStream.
            cStream.FlushFinalBlock();

            ///转换为字符串后返回
            return Convert.ToBase64String(mStream.ToArray());
        }
    }

    /// <summary>
    /// 解密函数
    /// </summary>
    /// <param name="securityTxt">密文</param>
    /// <param name="EncryptKey">秘钥</param>
    public string DesDecrypt(string securityTxt, string EncryptKey)
    {
        try
        {
            byte[] bytes = Convert.FromBase64String(securityTxt);
            byte[] rgbKey = Encoding.UTF8.GetBytes(EncryptKey.PadLeft(8, '0').Substring(0, 8));
            using (MemoryStream mStream = new MemoryStream())
            {
                using DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider();
                using ICryptoTransform decryptor = cryptoProvider.CreateDecryptor(rgbKey, keyvi);
                using CryptoStream cStream = new CryptoStream(mStream, decryptor, CryptoStreamMode.Write);
                cStream.Write(bytes, 0, bytes.Length);
                cStream.FlushFinalBlock();

                ///转换为字符串后返回
                return Encoding.UTF8.GetString(mStream.ToArray());
            }
        }
        catch (Exception)
        {
            // Bad Base64, a wrong key or bad padding all end here, so callers get the same empty
            // string they would get from decrypting an encrypted empty string.
            return string.Empty;
        }
    }
}
