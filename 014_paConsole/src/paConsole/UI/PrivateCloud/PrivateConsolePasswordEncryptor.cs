/*
 * Encrypts and decrypts text and SecureString values with Windows DPAPI (ProtectedData) under the
 * current user's scope, passing the UTF-8 bytes of the caller's key string as extra entropy and
 * carrying ciphertext as Base64 text. Each method catches any exception, logs it and returns null;
 * the out-parameter overload also sets an error message. So callers learn of failure by a null
 * result, not by an exception. A value decrypts only for the same Windows user and the exact same
 * key string that encrypted it.
 */
using log4net;
using System;
using System.Reflection;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using CalnoRix.Core.CalnoRix.Crypto.PasswordStore;
using CalnoRix.Common;

namespace paConsole.UI.PrivateCloud
{
    public class PrivateConsolePasswordEncryptor : IPasswordUserEncryptor
    {
        /// <summary>
        /// Shared logger for the class; every failure path below writes to it before returning
        /// null.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public PrivateConsolePasswordEncryptor()
        {
        }

        /// <summary>
        /// The result is Base64 so it can be stored as text; DecryptString reverses the steps in
        /// the opposite order: Base64 decode, Unprotect, UTF-8 decode.
        /// </summary>
        public string EncryptString(string sData, string sEncryptionKey)
        {
            try
            {
                // The key is optional entropy, not the cipher key: DPAPI derives protection from
                // the user's credentials, and Unprotect throws if different entropy is supplied,
                // which ends up as a null return.
                return Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(sData), Encoding.UTF8.GetBytes(sEncryptionKey), DataProtectionScope.CurrentUser));
            }
            catch (Exception ex)
            {
                logger.Error("Error during encrypt password in PrivateConsolePasswordEncryptor.", ex);
                return null;
            }
        }

        public string EncryptSecureString(SecureString sData, string sEncryptionKey)
        {
            try
            {
                // Same as EncryptString but takes the plaintext bytes from the SecureString
                // helper, so DecryptSecureString or DecryptString can read the result back.
                return Convert.ToBase64String(ProtectedData.Protect(SecureStringUtils.GetByteArrFromSecureString(sData), Encoding.UTF8.GetBytes(sEncryptionKey), DataProtectionScope.CurrentUser));
            }
            catch (Exception ex)
            {
                logger.Error("Error during encrypt password in PrivateConsolePasswordEncryptor.", ex);
                return null;
            }
        }

        public SecureString DecryptSecureString(string sDataHex, string sEncryptionKey)
        {
            try
            {
                // The input is decoded as Base64, matching what the Encrypt methods return; bad
                // Base64, a wrong key or another user's data all lead to a logged error and null.
                return SecureStringUtils.GetSecureStringFromByteArr(ProtectedData.Unprotect(Convert.FromBase64String(sDataHex), Encoding.UTF8.GetBytes(sEncryptionKey), DataProtectionScope.CurrentUser));
            }
            catch (Exception ex)
            {
                logger.Error("Error during decrypt password in PrivateConsolePasswordEncryptor.", ex);
                return null;
            }
        }

        public string DecryptString(string sDataHex, string sEncryptionKey)
        {
            try
            {
                var clear = ProtectedData.Unprotect(Convert.FromBase64String(sDataHex), Encoding.UTF8.GetBytes(sEncryptionKey), DataProtectionScope.CurrentUser);
                return Encoding.UTF8.GetString(clear);
            }
            catch (Exception ex)
            {
                logger.Error("Error during decrypt password in PrivateConsolePasswordEncryptor.", ex);
                return null;
            }
        }

        /// <summary>
        /// Works like DecryptString but also reports the outcome through sError: empty on success,
        /// a fixed message on failure.
        /// </summary>
        public string DecryptString(string sDataHex, string sEncryptionKey, out string sError)
        {
            try
            {
                // Set before the calls that can throw, so the out value is empty on success; the
                // catch block overwrites it.
                sError = string.Empty;
                var clear = ProtectedData.Unprotect(Convert.FromBase64String(sDataHex), Encoding.UTF8.GetBytes(sEncryptionKey), DataProtectionScope.CurrentUser);
                return Encoding.UTF8.GetString(clear);
            }
            catch (Exception ex)
            {
                logger.Error("Error during decrypt password in PrivateConsolePasswordEncryptor.", ex);
                sError = "Error during decrypt password";
                return null;
            }
        }
    }
}
