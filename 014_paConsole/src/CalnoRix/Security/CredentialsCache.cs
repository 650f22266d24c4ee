using System;
using System.Collections.Concurrent;
using System.DirectoryServices;
using System.Security.Cryptography;
using System.Text;

namespace CalnoRix.Security
{
    /// <summary>
    /// Checks domain credentials (and domains) by binding to the directory, and remembers each
    /// result: Validate answers from what was found before, ValidateNow always binds again.
    /// </summary>
    public static class CredentialsCache
    {
        private static readonly ConcurrentDictionary<string, bool> _results = new ConcurrentDictionary<string, bool>(StringComparer.OrdinalIgnoreCase);

        public static bool Validate(IsxCredential creds)
        {
            bool valid;
            return _results.TryGetValue(KeyOf(creds), out valid) ? valid : ValidateNow(creds);
        }

        public static bool ValidateNow(IsxCredential creds)
        {
            bool valid = Bind(creds.UserDomain, creds.UserDomain + "\\" + creds.UserName, creds.GetPlainPassword());
            _results[KeyOf(creds)] = valid;
            return valid;
        }

        /// <summary>
        /// Checks that the domain answers a bind as the current user.
        /// </summary>
        public static bool ValidateNow(string domainFqdn)
        {
            bool valid = Bind(domainFqdn, null, null);
            _results[domainFqdn] = valid;
            return valid;
        }

        private static bool Bind(string domain, string account, string password)
        {
            try
            {
                using (DirectoryEntry entry = new DirectoryEntry("LDAP://" + domain, account, password, AuthenticationTypes.Secure))
                {
                    return entry.NativeObject != null;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The account and a hash of its password, so a changed password is checked again.
        /// </summary>
        private static string KeyOf(IsxCredential creds)
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(creds.GetPlainPassword() ?? string.Empty));
                return creds.UserDomain + "\\" + creds.UserName + "|" + Convert.ToBase64String(hash);
            }
        }
    }
}
