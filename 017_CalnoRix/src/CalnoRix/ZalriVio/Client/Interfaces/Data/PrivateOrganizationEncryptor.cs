/*
 * Encrypts and decrypts strings, byte arrays and streams for a named instance, using the base
 * class's EncryptDecrypt method and its alg algorithm object. Strings go through UTF-16 bytes and
 * Base64, so only text made by EncryptString round-trips through DecryptString.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using CalnoRix.Configuration.Security;
using CalnoRix.General;
using CalnoRix.Security.Sessions;

namespace CalnoRix.ZalriVio.Client.Interfaces.Data
{
    public class PrivateOrganizationEncryptor : InstanceEncryptionDataRederer, IOrganizationEncryptor, IDisposable
    {
        public PrivateOrganizationEncryptor(string instanceName) : base(instanceName)
        {
        }

        /// <summary>
        /// Example: "ab" becomes four UTF-16 bytes, which are encrypted and then returned as Base64
        /// text.
        /// </summary>
        public string EncryptString(string plainText)
        {
            byte[] arr = Encoding.Unicode.GetBytes(plainText);

            return Convert.ToBase64String(this.EncryptDecrypt(arr, false, true));
        }

        public string DecryptString(string cyperText)
        {
            // Text that is not valid Base64 makes Convert.FromBase64String throw FormatException
            // before any decryption runs.
            byte[] arr = Convert.FromBase64String(cyperText);
            byte[] decVal = this.EncryptDecrypt(arr, false, false);
            return Encoding.Unicode.GetString(decVal);
        }

        public void Dispose()
        {
        }

        public byte[] Encrypt(Byte[] arr)
        {
            return this.EncryptDecrypt(arr, false, true);
        }

        public byte[] Decrypt(Byte[] arr)
        {
            return this.EncryptDecrypt(arr, false, false);
        }

        public CryptoStream GetEncryptoCryptoStream(Stream stream)
        {
            return new CryptoStream(stream, this.alg.CreateEncryptor(), CryptoStreamMode.Write);
        }

        public CryptoStream GetDecryptoCryptoStream(Stream stream)
        {
            // In write mode, ciphertext written to the returned stream comes out as plain bytes in
            // the wrapped stream, and the final block is only written when the CryptoStream is
            // flushed or disposed.
            return new CryptoStream(stream, this.alg.CreateDecryptor(), CryptoStreamMode.Write);
        }
    }
}
