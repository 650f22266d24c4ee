using System;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using CalnoRix.Common;
using log4net;

namespace CalnoRix.Core.CalnoRix.Crypto.PasswordStore
{
    /// <summary>
    /// The default password encryptor: AES under a key made from the caller's key (SHA-256 of its
    /// UTF-8 bytes), with a fresh vector written before the cipher text, all in Base64. So any
    /// machine that knows the key (the organization id) reads it back. Failures are logged and
    /// give null.
    /// </summary>
    public class PasswordUserEncryptor : IPasswordUserEncryptor
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(PasswordUserEncryptor));

        public string EncryptString(string sData, string sEncryptionKey)
        {
            try
            {
                return Encrypt(Encoding.UTF8.GetBytes(sData), sEncryptionKey);
            }
            catch (Exception ex)
            {
                _logger.Error("Error during encrypt password in PasswordUserEncryptor.", ex);
                return null;
            }
        }

        public string DecryptString(string sDataHex, string sEncryptionKey)
        {
            string sError;
            return DecryptString(sDataHex, sEncryptionKey, out sError);
        }

        public string DecryptString(string sDataHex, string sEncryptionKey, out string sError)
        {
            try
            {
                sError = string.Empty;
                return Encoding.UTF8.GetString(Decrypt(sDataHex, sEncryptionKey));
            }
            catch (Exception ex)
            {
                _logger.Error("Error during decrypt password in PasswordUserEncryptor.", ex);
                sError = "Error during decrypt password";
                return null;
            }
        }

        public string EncryptSecureString(SecureString sData, string sEncryptionKey)
        {
            byte[] data = null;
            try
            {
                data = SecureStringUtils.GetByteArrFromSecureString(sData);
                return Encrypt(data, sEncryptionKey);
            }
            catch (Exception ex)
            {
                _logger.Error("Error during encrypt password in PasswordUserEncryptor.", ex);
                return null;
            }
            finally
            {
                if (data != null)
                    Array.Clear(data, 0, data.Length);
            }
        }

        public SecureString DecryptSecureString(string sDataHex, string sEncryptionKey)
        {
            try
            {
                return SecureStringUtils.GetSecureStringFromByteArr(Decrypt(sDataHex, sEncryptionKey));
            }
            catch (Exception ex)
            {
                _logger.Error("Error during decrypt password in PasswordUserEncryptor.", ex);
                return null;
            }
        }

        private static byte[] DeriveKey(string sEncryptionKey)
        {
            using (var sha = SHA256.Create())
                return sha.ComputeHash(Encoding.UTF8.GetBytes(sEncryptionKey ?? string.Empty));
        }

        private static string Encrypt(byte[] data, string sEncryptionKey)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = DeriveKey(sEncryptionKey);
                aes.GenerateIV();
                using (var output = new MemoryStream())
                {
                    output.Write(aes.IV, 0, aes.IV.Length);
                    using (var crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                        crypto.Write(data, 0, data.Length);
                    return Convert.ToBase64String(output.ToArray());
                }
            }
        }

        private static byte[] Decrypt(string sData, string sEncryptionKey)
        {
            byte[] all = Convert.FromBase64String(sData);
            using (var aes = Aes.Create())
            {
                aes.Key = DeriveKey(sEncryptionKey);
                byte[] iv = new byte[aes.BlockSize / 8];
                Array.Copy(all, iv, iv.Length);
                aes.IV = iv;
                using (var decryptor = aes.CreateDecryptor())
                    return decryptor.TransformFinalBlock(all, iv.Length, all.Length - iv.Length);
            }
        }
    }
}
