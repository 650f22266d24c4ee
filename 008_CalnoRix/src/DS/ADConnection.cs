using System;
using System.DirectoryServices;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.Security;

namespace CalnoRix.DS
{
    /// <summary>
    /// How the program reaches one domain: the domain's FQDN and the key of the primary key chain
    /// item that holds the account to bind with. A connection without a key binds as the
    /// process's own account.
    /// </summary>
    [Serializable]
    public class ADConnection
    {
        public ADConnection()
        {
        }

        public ADConnection(string fqdn, string credentialKey)
        {
            FQDN = fqdn;
            CredentialKey = credentialKey;
        }

        public string FQDN { get; set; }

        public string CredentialKey { get; set; }

        public bool IsPrimary { get; set; }

        public string SiteId { get; set; }

        public string SiteName { get; set; }

        public bool IsAssociatedWithDeletedSite { get; set; }

        /// <summary>
        /// The friendly name of the key chain item, or null when there is none.
        /// </summary>
        public string FriendlyName
        {
            get
            {
                KeyChainItem item = GetKeyChainItem();
                return item == null ? null : item.FriendlyName;
            }
        }

        public bool HasCredentials
        {
            get { return !string.IsNullOrEmpty(CredentialKey); }
        }

        /// <summary>
        /// Only a connection that is not the primary one may run without credentials: the primary
        /// connection names the account the monitor works with.
        /// </summary>
        public bool AllowNoCredential()
        {
            return !IsPrimary;
        }

        /// <summary>
        /// A domain is named, and the connection either needs no credentials or its key is found
        /// in the key chain.
        /// </summary>
        public bool IsFullySet()
        {
            if (string.IsNullOrEmpty(FQDN))
                return false;

            if (!HasCredentials)
                return AllowNoCredential();

            return GetCredntials() != null;
        }

        /// <summary>
        /// The credentials of the key chain item, or null when the connection has no key or the
        /// key is not in the chain.
        /// </summary>
        public IsxCredential GetCredntials()
        {
            KeyChainItem item = GetKeyChainItem();
            return item == null ? null : item.Creds;
        }

        /// <summary>
        /// Makes the entry bind with the connection's account; without credentials it keeps the
        /// account it has.
        /// </summary>
        public void ApplyCredential(DirectoryEntry oEntry)
        {
            IsxCredential cred = GetCredntials();
            if (cred == null)
                return;

            oEntry.Username = libSecureStream.SecureDirectory.GetAccountName(cred);
            oEntry.Password = cred.GetPlainPassword();
            oEntry.AuthenticationType = AuthenticationTypes.Secure;
        }

        private KeyChainItem GetKeyChainItem()
        {
            if (!HasCredentials)
                return null;

            return KeyChainFactory.PrimaryChain.GetItem(CredentialKey);
        }

        public override string ToString()
        {
            return FQDN + (HasCredentials ? " (" + CredentialKey + ")" : string.Empty);
        }
    }
}
