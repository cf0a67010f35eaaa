/*
 * Symmetric encryption of text with a key string: the key is derived from the string (SHA-256),
 * a fresh IV leads each cipher, and only the same key string gives the text back.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class Rijndael
{
    public byte[] Encrypt(string text, string key)
    {
        using (Aes aes = CreateAes(key))
        {
            aes.GenerateIV();
            using (MemoryStream cipher = new MemoryStream())
            {
                cipher.Write(aes.IV, 0, aes.IV.Length);
                using (CryptoStream stream = new CryptoStream(cipher, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] plain = Encoding.UTF8.GetBytes(text);
                    stream.Write(plain, 0, plain.Length);
                }
                return cipher.ToArray();
            }
        }
    }

    // a wrong key fails the padding check (a CryptographicException) or gives other bytes
    public string Decrypt(byte[] cipher, string key)
    {
        using (Aes aes = CreateAes(key))
        {
            byte[] iv = new byte[aes.BlockSize / 8];
            System.Array.Copy(cipher, iv, iv.Length);
            aes.IV = iv;
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                byte[] plain = decryptor.TransformFinalBlock(cipher, iv.Length, cipher.Length - iv.Length);
                return Encoding.UTF8.GetString(plain);
            }
        }
    }

    private static Aes CreateAes(string key)
    {
        Aes aes = Aes.Create();
        aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
        return aes;
    }
}
