using System.Management;
using System.Security;

namespace CalnoRix.Security
{
    /// <summary>
    /// A Windows account's credentials: user, domain and password.
    /// </summary>
    public interface IsxCredential
    {
        string UserName { get; set; }

        string UserDomain { get; set; }

        void SetPassword(string password);

        void SetPassword(SecureString password);

        string GetPlainPassword();

        SecureString GetSecurePassword();

        bool HasPassword();

        /// <summary>
        /// Set when the password is left empty on purpose: the stored password stays.
        /// </summary>
        bool KeepOriginalPassword { get; set; }

        /// <summary>
        /// Makes a WMI connection log on with these credentials ("domain\user" and the password).
        /// </summary>
        void ApplyDomainCredentials(ConnectionOptions options);
    }
}
