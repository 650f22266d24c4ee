using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;

namespace CalnoRix.Security
{
    /// <summary>
    /// Compression of message bodies (GZip) and salted encryption of short texts: a fresh random
    /// salt is put before the text and encrypted with it under the product's own key
    /// (AESStringEncryptor), so the same text never gives the same cipher text.
    /// </summary>
    public static class Security
    {
        private const int SaltLength = 8;

        public static byte[] Zip(byte[] data)
        {
            using (var output = new MemoryStream())
            {
                using (var zip = new GZipStream(output, CompressionMode.Compress))
                    zip.Write(data, 0, data.Length);
                return output.ToArray();
            }
        }

        public static byte[] UnZip(byte[] data)
        {
            using (var zip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
            using (var output = new MemoryStream())
            {
                zip.CopyTo(output);
                return output.ToArray();
            }
        }

        public static string EncryptWithSalt(string text)
        {
            byte[] salt = new byte[SaltLength / 2];
            using (var random = RandomNumberGenerator.Create())
                random.GetBytes(salt);
            return new AESStringEncryptor().Encrypt(AESStringEncryptor.BytesToHexString(salt) + text);
        }

        /// <summary>
        /// Null when the text was not made by EncryptWithSalt.
        /// </summary>
        public static string DecryptSalted(string encrypted)
        {
            string salted = new AESStringEncryptor().Decrypt(encrypted);
            return salted.Length < SaltLength ? null : salted.Substring(SaltLength);
        }
    }
}
