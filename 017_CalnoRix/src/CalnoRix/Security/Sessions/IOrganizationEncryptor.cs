using System;
using System.IO;
using System.Security.Cryptography;

namespace CalnoRix.Security.Sessions
{
    /// <summary>
    /// Encrypts and decrypts data with the keys of the signed-in organization (or of the private
    /// instance): strings as Base64 text, byte arrays, and streams.
    /// </summary>
    public interface IOrganizationEncryptor : IDisposable
    {
        string EncryptString(string plainText);

        string DecryptString(string cyperText);

        byte[] Encrypt(byte[] arr);

        byte[] Decrypt(byte[] arr);

        CryptoStream GetEncryptoCryptoStream(Stream stream);

        CryptoStream GetDecryptoCryptoStream(Stream stream);
    }
}
