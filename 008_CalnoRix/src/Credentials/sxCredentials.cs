using System.Management;
using System.Security;
using CalnoRix.Core.CalnoRix.Crypto.PasswordStore;
using CalnoRix.Security;

namespace CalnoRix.Credentials
{
    /// <summary>
    /// Credentials held in memory; the password is kept only as a secure string.
    /// </summary>
    public class sxCredentials : IsxCredential
    {
        private SecureString _password = new SecureString();

        public sxCredentials()
        {
        }

        public string UserName { get; set; }

        public string UserDomain { get; set; }

        /// <summary>
        /// Null is an empty password.
        /// </summary>
        public void SetPassword(string password)
        {
            _password = PasswordStore.StringToSecureString(password);
        }

        public void SetPassword(SecureString password)
        {
            _password = password == null ? new SecureString() : password.Copy();
        }

        public string GetPlainPassword()
        {
            return PasswordStore.SecureStringToString(_password);
        }

        public bool HasPassword()
        {
            return _password.Length > 0;
        }

        public bool KeepOriginalPassword { get; set; }

        public SecureString GetSecurePassword()
        {
            return _password.Copy();
        }

        public void ApplyDomainCredentials(ConnectionOptions options)
        {
            options.Username = libSecureStream.SecureDirectory.GetAccountName(this);
            options.SecurePassword = GetSecurePassword();
        }
    }
}
