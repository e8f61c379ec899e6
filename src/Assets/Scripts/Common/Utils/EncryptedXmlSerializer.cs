/*
 * Turns text into Base64 and back: EncryptData writes a fresh random IV followed by the AES cipher
 * text of the UTF-8 bytes, and DecryptData reads that IV from the front and decrypts the rest; the
 * two share only the static key.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Assets.Scripts.Common.Utils
{
    /// <summary>
    /// Encrypts the text resources the app stores (.dat files): AES with a random IV written in
    /// front of the cipher text, as Base64.
    /// </summary>
    public static class EncryptedXmlSerializer
    {
        /// <summary>
        /// SHA-256 gives 32 bytes, so AES runs with a 256-bit key.
        /// </summary>
        private static readonly byte[] Key = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("EncryptedXmlSerializer.dat"));

        public static string EncryptData(string text)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = Key;
                aes.GenerateIV();
                using (var ms = new MemoryStream())
                {
                    ms.Write(aes.IV, 0, aes.IV.Length);
                    using (var cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        var bytes = Encoding.UTF8.GetBytes(text);
                        cs.Write(bytes, 0, bytes.Length);
                    }
                    // Disposing the CryptoStream above flushed the final padded block into ms;
                    // reading ms before that would lose it.
                    return Convert.ToBase64String(ms.ToArray());
                }
            }
        }

        public static string DecryptData(string text)
        {
            var data = Convert.FromBase64String(text.Trim());
            using (var aes = Aes.Create())
            {
                aes.Key = Key;
                // BlockSize is 128 bits, so the first 16 bytes of the data are the IV.
                var iv = new byte[aes.BlockSize / 8];
                Array.Copy(data, iv, iv.Length);
                aes.IV = iv;
                // The stream starts after the IV, so only the cipher text is decrypted.
                using (var ms = new MemoryStream(data, iv.Length, data.Length - iv.Length))
                using (var cs = new CryptoStream(ms, aes.CreateDecryptor(), CryptoStreamMode.Read))
                using (var reader = new StreamReader(cs, Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
