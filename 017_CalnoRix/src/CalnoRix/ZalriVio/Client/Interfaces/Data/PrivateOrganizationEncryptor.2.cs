/*
 * Encrypts and decrypts data with the base class's EncryptDecrypt routine and its alg object.
 * Strings are sent as UTF-16 bytes and returned as Base64 text. Byte arrays pass straight through,
 * and streams are wrapped in write-mode CryptoStreams.
 */
using CalnoRix.Configuration.Security;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Runtime.Remoting.Messaging;

namespace CalnoRix.ZalriVio.Client.Interfaces.Data
{
    public class PrivateOrganizationEncryptor : InstanceEncryptionDataRederer, IDisposable
    {
        public PrivateOrganizationEncryptor(string instanceName) : base(instanceName)
        {
        }

        /// <summary>
        /// Encoding.Unicode is UTF-16, so "ab" becomes 4 bytes before encryption, and DecryptString
        /// must decode with the same encoding.
        /// </summary>
        public string EncryptString(string plainText)
        {
            Byte[] source = Encoding.Unicode.GetBytes(plainText);
            return Convert.ToBase64String(EncryptDecrypt(source, false, true));
        }

        /// <summary>
        /// Convert.FromBase64String throws FormatException when the input is not valid Base64.
        /// </summary>
        public string DecryptString(string cyperText)
        {
            Byte[] source = Convert.FromBase64String(cyperText);
            Byte[] decrypt = EncryptDecrypt(source, false, false);
            return Encoding.Unicode.GetString(decrypt);
        }

        /// <summary>
        /// Releases nothing itself.
        /// </summary>
        public void Dispose()
        {
            
        }

        public byte[] Encrypt(byte[] arr)
        {
            return EncryptDecrypt(arr, false, true);
        }

        public byte[] Decrypt(byte[] arr)
        {
            return EncryptDecrypt(arr, false, false);
        }

        /// <summary>
        /// Bytes written to the returned stream are encrypted into the given stream, and the final
        /// block is written only when the CryptoStream is flushed with FlushFinalBlock or disposed.
        /// </summary>
        public CryptoStream GetEncryptoCryptoStream(Stream stream)
        {
            return new CryptoStream(stream, alg.CreateEncryptor(), CryptoStreamMode.Write);
        }

        /// <summary>
        /// Also in write mode: ciphertext is written to the returned stream, and plaintext arrives
        /// in the given stream.
        /// </summary>
        public CryptoStream GetDecryptoCryptoStream(Stream stream)
        {
            return new CryptoStream(stream, alg.CreateDecryptor(), CryptoStreamMode.Write);
        }
    }
}
