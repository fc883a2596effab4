/*
 * Round-trips text with non-ASCII characters through DES under one IV and key, and checks that
 * decrypting with another key, or decrypting input that is not Base64, yields an empty string
 * instead of throwing.
 */
using System.Text;
using Xunit;

public class DESTest
{
    static readonly byte[] IV = Encoding.ASCII.GetBytes("12345678");

    [Fact]
    public void EncryptThenDecryptGivesTheTextBack()
    {
        var des = new DES(IV);
        string secret = des.DesEncrypt("修仙 text", "key");
        Assert.NotEqual("修仙 text", secret);
        Assert.Equal("修仙 text", des.DesDecrypt(secret, "key"));
    }

    [Fact]
    public void WrongKeyOrNoBase64GivesEmpty()
    {
        var des = new DES(IV);
        string secret = des.DesEncrypt("some longer plain text", "key");
        Assert.Equal(string.Empty, des.DesDecrypt(secret, "otherkey"));
        Assert.Equal(string.Empty, des.DesDecrypt("not base64 !", "key"));
    }
}
