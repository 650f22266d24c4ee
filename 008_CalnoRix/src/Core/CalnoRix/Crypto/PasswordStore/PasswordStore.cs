using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using CalnoRix.Common;
using CalnoRix.Services;

namespace CalnoRix.Core.CalnoRix.Crypto.PasswordStore
{
    /// <summary>
    /// Encrypts and decrypts stored passwords by EncryptionType: PaCommon through
    /// PasswordRegularEncryptor (the key is not used), SecurityUtils through the
    /// IPasswordUserEncryptor service (the default PasswordUserEncryptor when none is set) with
    /// the key given, Private with DPAPI for the current user (the key, when given, is the
    /// entropy). The decrypt calls give null and set error when the data can't be read.
    /// </summary>
    public static class PasswordStore
    {
        public static string GetPasswordEncrypted(string password, EncryptionType encryptionType, string key)
        {
            switch (encryptionType)
            {
                case EncryptionType.PaCommon:
                    return PasswordRegularEncryptor.EncryptString(password);
                case EncryptionType.SecurityUtils:
                    return GetUserEncryptor().EncryptString(password, key);
                default:
                    return Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(password), Entropy(key), DataProtectionScope.CurrentUser));
            }
        }

        public static string GetPasswordEncrypted(SecureString password, EncryptionType encryptionType, string key)
        {
            if (encryptionType == EncryptionType.SecurityUtils)
                return GetUserEncryptor().EncryptSecureString(password, key);
            return GetPasswordEncrypted(SecureStringToString(password), encryptionType, key);
        }

        public static string DecryptPassword(string encryptedPassword, EncryptionType encryptionType, string key, ref string error)
        {
            try
            {
                switch (encryptionType)
                {
                    case EncryptionType.PaCommon:
                        return PasswordRegularEncryptor.DecryptString(encryptedPassword);
                    case EncryptionType.SecurityUtils:
                        string sError;
                        string password = GetUserEncryptor().DecryptString(encryptedPassword, key, out sError);
                        if (!string.IsNullOrEmpty(sError))
                            error = sError;
                        return password;
                    default:
                        return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(encryptedPassword), Entropy(key), DataProtectionScope.CurrentUser));
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return null;
            }
        }

        public static SecureString DecryptSecureStringPassword(string encryptedPassword, EncryptionType encryptionType, string key, ref string error)
        {
            if (encryptionType == EncryptionType.SecurityUtils)
            {
                SecureString password = GetUserEncryptor().DecryptSecureString(encryptedPassword, key);
                if (password == null)
                    error = "Error during decrypt password";
                return password;
            }
            string plain = DecryptPassword(encryptedPassword, encryptionType, key, ref error);
            return plain == null ? null : StringToSecureString(plain);
        }

        /// <summary>
        /// Null gives an empty string.
        /// </summary>
        public static string SecureStringToString(SecureString value)
        {
            if (value == null)
                return string.Empty;
            IntPtr bstr = Marshal.SecureStringToBSTR(value);
            try
            {
                return Marshal.PtrToStringBSTR(bstr);
            }
            finally
            {
                Marshal.ZeroFreeBSTR(bstr);
            }
        }

        /// <summary>
        /// Null gives an empty secure string.
        /// </summary>
        public static SecureString StringToSecureString(string value)
        {
            SecureString secure = new SecureString();
            foreach (char c in value ?? string.Empty)
                secure.AppendChar(c);
            return secure;
        }

        private static IPasswordUserEncryptor GetUserEncryptor()
        {
            return ServiceDirector.TryGetService<IPasswordUserEncryptor>() ?? new PasswordUserEncryptor();
        }

        private static byte[] Entropy(string key)
        {
            return string.IsNullOrEmpty(key) ? null : Encoding.UTF8.GetBytes(key);
        }
    }
}
