using CalnoRix.Security;

namespace CalnoRix.Core.CalnoRix.Crypto.KeyChain
{
    /// <summary>
    /// One credential set of a key chain: its key, friendly name and credentials, and the monitor,
    /// site and sharing it belongs to.
    /// </summary>
    public class KeyChainItem : global::CalnoRix.Common.ISiteItem
    {
        public string Key { get; set; }

        public string FriendlyName { get; set; }

        public IsxCredential Creds { get; set; }

        public bool IsCloud { get; set; }

        public KeyChainCloudCredentialType CloudCredentialType { get; set; }

        public string MonitorId { get; set; }

        public long TimeStamp { get; set; }

        public bool IsShared { get; set; }

        public bool IsSSH { get; set; }

        public string SiteId { get; set; }

        public string SiteName { get; set; }

        public bool IsAssociatedWithDeletedSite { get; set; }

        /// <summary>
        /// Key of the item this one was copied from, or null for an original.
        /// </summary>
        public string CopiedFrom { get; set; }

        public bool IsRedundante { get; set; }

        /// <summary>
        /// Set when the security policy denies the current user this shared credential.
        /// </summary>
        public bool IsDenied { get; set; }

        /// <summary>
        /// How many times the item's credentials were obtained; the credential pickers reset it.
        /// </summary>
        public int ObtainingCount { get; set; }

        public string UserName => Creds?.UserName;

        public string UserDomain => Creds?.UserDomain;

        /// <summary>
        /// False when there are no credentials or their password is empty.
        /// </summary>
        public bool HasPassword => !string.IsNullOrEmpty(Creds?.GetPlainPassword());

        public string GetKey()
        {
            return Key;
        }

        /// <summary>
        /// "domain\user", or the user name alone when there is no domain.
        /// </summary>
        public string GetAccount()
        {
            return string.IsNullOrEmpty(UserDomain) ? UserName : UserDomain + "\\" + UserName;
        }

        /// <summary>
        /// Cloud and SSH credentials have no Windows domain, so they are named by the user alone.
        /// </summary>
        public string GetUserNameForNotOnlyWindows()
        {
            return IsCloud || IsSSH ? UserName : GetAccount();
        }

        /// <summary>
        /// What a secret box shows for the stored password: a fixed mask, never the password.
        /// </summary>
        public string DisplayPassword => HasPassword ? "********" : string.Empty;

        public string getClearTextPassword()
        {
            return Creds?.GetPlainPassword();
        }

        /// <summary>
        /// The name the item is shown by: its friendly name, else its account.
        /// </summary>
        public string DisplayName => ToString();

        public override string ToString()
        {
            return FriendlyName ?? GetAccount();
        }
    }
}
