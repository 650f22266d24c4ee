/*
 * Protects and unprotects token text with Windows DPAPI for the current user. EncryptToken returns
 * raw bytes, but DecryptToken expects those bytes Base64-encoded, so callers must encode between
 * the two.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace paConsole.UI.LoginWizards
{
    public class EncryptProvider : IEncryptProvider
    {

        public byte[] EncryptToken(string jwt)
        {
           return ProtectedData.Protect(Encoding.Unicode.GetBytes(jwt), null, DataProtectionScope.CurrentUser);
        }

        public string DecryptToken(string decryptedToken)
        {
            var bytesForCurrentUser = ProtectedData.Unprotect(Convert.FromBase64String(decryptedToken), null,
                DataProtectionScope.CurrentUser);
            return Encoding.Unicode.GetString(bytesForCurrentUser);
        }
    }
}
