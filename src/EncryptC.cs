/*
 * Encrypts text with AES under the SHA-256 of a key string, writes the random IV before the cipher
 * text, and reverses this from base64; callers base64-encode Encryption's raw bytes before handing
 * them to Decryption.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace User32
{
    // AES keyed by the SHA-256 of the key string; a random IV leads the cipher text.
    public static class EncryptC
    {
        public static byte[] Encryption(string text, string key)
        {
            using (Aes aes = Aes.Create())
            {
                // The 32-byte hash makes this AES-256.
                aes.Key = KeyOf(key);
                using (MemoryStream ms = new MemoryStream())
                {
                    // The IV goes first so Decryption can read it back from the front.
                    ms.Write(aes.IV, 0, aes.IV.Length);
                    using (CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] plain = Encoding.UTF8.GetBytes(text);
                        cs.Write(plain, 0, plain.Length);
                    }
                    // Read only after the CryptoStream is disposed, which flushes the final padded
                    // block.
                    return ms.ToArray();
                }
            }
        }

        public static string Decryption(string base64, string key)
        {
            byte[] data = Convert.FromBase64String(base64);
            using (Aes aes = Aes.Create())
            {
                // BlockSize is 128 bits, so the first 16 bytes are the IV; a 48-byte input leaves
                // 32 bytes of cipher text.
                byte[] iv = new byte[aes.BlockSize / 8];
                Array.Copy(data, iv, iv.Length);
                aes.Key = KeyOf(key);
                aes.IV = iv;
                using (ICryptoTransform dec = aes.CreateDecryptor())
                {
                    byte[] plain = dec.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }

        static byte[] KeyOf(string key)
        {
            using (SHA256 sha = SHA256.Create())
            {
                return sha.ComputeHash(Encoding.UTF8.GetBytes(key));
            }
        }
    }
}
