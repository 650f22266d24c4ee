/*
 * Carries one keychain entry's settings as plain settable properties with no logic: its
 * credentials, cloud and SSH flags, sharing state and the site it is tied to. The empty
 * constructor leaves every property at its default.
 */
using CalnoRix.ZalriVio.Client.PasswordAndCreds;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;

namespace CalnoRix.ZalriVio.ADConnections
{
    public class KeyChainOneItemConfig
    {
        public string Key { get; set; }
        public string FriendlyName { get; set; }
        public CustomCredsInfo CustomCredsInfo { get; set; }
        public bool isCloud { get; set; }
        public KeyChainCloudCredentialType CloudCredentialType { get; set; }
        public string MonitorId { get; set; }
        public bool IsSSH { get; set; }
        public bool isShared { get; set; }
        public long TimeStamp { get; set; }
        public string SiteId { get; set; }
        public bool IsAssociatedWithToDeletedSite { get; set; }
        public string SiteName { get; set; }
        public KeyChainOneItemConfig()
        {

        }
    }
}
