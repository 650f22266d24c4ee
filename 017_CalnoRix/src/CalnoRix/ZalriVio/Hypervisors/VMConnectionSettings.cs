using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using CalnoRix.Communication;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.ZalriVio.Hypervisors.GPU;
using CalnoRix.ZalriVio.Hypervisors.Horizon;
using CalnoRix.ZalriVio.ValvaRex.Contracts;

namespace CalnoRix.ZalriVio.Hypervisors
{
    /// <summary>
    /// What an agent needs to connect to a hypervisor, cloud or EUC platform for a connection of
    /// the tree: its address, account and type, and the password taken from the keychain just
    /// before the settings are sent.
    /// </summary>
    [Serializable]
    public class VMConnectionSettings
    {
        public string ConnectionId { get; set; }

        public string Name { get; set; }

        public int ExtensionType { get; set; }

        public string Url { get; set; }

        public string RegionDisplayName { get; set; }

        public string User { get; set; }

        /// <summary>
        /// Null until the password is completed from the keychain.
        /// </summary>
        public string Password { get; set; }

        public bool IsPasswordSet => Password != null;

        /// <summary>
        /// Keychain preference of the connection's credentials (cloud and EUC connections).
        /// </summary>
        public string KeyForCreds { get; set; }

        public string XDCredsPreferenceId { get; set; }

        public long ChangeSetId { get; set; }

        public string Protocol { get; set; }

        public string ExcludedDatastores { get; set; }

        public string ExcludedVDisks { get; set; }

        public AwsConnectionType AwsConnectionType { get; set; }

        public long? CatalogVersion { get; set; }

        public CUExternalCatalogs Catalogs { get; set; }

        public List<FailOverItem> FailOverList { get; set; }

        public ProxySettings ProxySettings { get; set; }

        public HorizonUagSettingsData HorizonUagSettings { get; set; }

        public GpuAgentSettings GpuHostAgentSettings { get; set; }

        /// <summary>
        /// Extra credentials sent with the connection (user name, password, friendly name).
        /// </summary>
        public (string username, string password, string friendlyName)[] CredentialsCollection { get; set; }

        /// <summary>
        /// True when the agent collects with its own identity, so no password is sent.
        /// </summary>
        public bool CollectsInAgent { get; set; }

        public bool CheckXDVersionMismatch { get; set; }

        /// <summary>
        /// Null when the connection has no access gateway; otherwise whether its password is set.
        /// </summary>
        public bool? UagPasswordIsSet => HorizonUagSettings == null ? (bool?)null : HorizonUagSettings.Password != null;

        private bool _mainCredentialsAreShared;

        public bool GetMainCredentialsAreShared() => _mainCredentialsAreShared;

        /// <summary>
        /// Completes the password (and the access gateway's) from the keychain: the item of the
        /// connection's preference for its account, else any item of the account. False with the
        /// reason when one is not found.
        /// </summary>
        public bool TryCompletePasswordFromUser(out string message, out ExtensionErrorReason reason)
        {
            message = null;
            reason = ExtensionErrorReason.Undefined;
            var keyChain = KeyChainFactory.Instance;
            if (!IsPasswordSet)
            {
                var item = keyChain.FindKeyChain(User, KeyForCreds ?? XDCredsPreferenceId);
                if (item == null)
                {
                    message = $"Could not find suitable connection credentials for account {User}";
                    reason = ExtensionErrorReason.InvalidCredentials;
                    return false;
                }
                Password = item.getClearTextPassword();
                _mainCredentialsAreShared = item.IsShared;
                if (CredentialsCollection == null || CredentialsCollection.Length == 0)
                    CredentialsCollection = new[] { (item.UserName, Password, item.FriendlyName) };
            }

            if (UagPasswordIsSet == false)
            {
                var uagItem = keyChain.FindKeyChainItemInShareAndPrimaryByKey(HorizonUagSettings.KeyChainId);
                if (uagItem == null)
                {
                    message = $"Could not find suitable access gateway credentials for account {HorizonUagSettings.Username}";
                    reason = ExtensionErrorReason.InvalidUagCredentials;
                    return false;
                }
                HorizonUagSettings.Password = uagItem.getClearTextPassword();
                HorizonUagSettings.CredentialsFriendlyName = uagItem.FriendlyName;
                HorizonUagSettings.CredentialsAreShared = uagItem.IsShared;
            }
            return true;
        }

        public SecureString GetSecuredPassword()
        {
            var secure = new SecureString();
            foreach (char c in Password ?? string.Empty)
                secure.AppendChar(c);
            secure.MakeReadOnly();
            return secure;
        }
    }
}
