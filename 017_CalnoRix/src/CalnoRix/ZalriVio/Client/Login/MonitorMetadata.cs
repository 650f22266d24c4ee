/*
 * Holds the monitor service settings that ServiceMonitorInfo loads from and saves to the registry,
 * with optional install settings in MonitorInstallationMetadata. The offline password exists only
 * in encrypted form in _OfflineEncryptedPassword. OfflinePassword encrypts on set and decrypts on
 * every get, each time with a new AESUserStringEncryptor.
 */
using CalnoRix.Security;
using System;

namespace CalnoRix.ZalriVio.Client.Login
{
    [Serializable]
    public class MonitorMetadata
    {
        /// <summary>
        /// Internal so ServiceMonitorInfo can copy the ciphertext to and from the registry
        /// directly, without a decrypt and re-encrypt round trip through OfflinePassword.
        /// </summary>
        internal string _OfflineEncryptedPassword;

        public MonitorMetadata()
        {
        }


        public string ComputerName { get; set; }
        public Guid OrgId { get; set; }
        public bool IsOnline { get; set; }
        public int Port { get; set; }
        public bool InstallMark { get; set; }
        public string PrimaryDomainIdentity { get; set; }
        public string TenantDomainIdentity { get; set; }
        public bool IsTenantDomainMode { get; set; }
        public string AlternateDNSSuffix { get; set; }
        public string ServerFQDN { get; set; }

        /// <summary>
        /// Represents monitor password in case of Offline mode
        /// Only encrypted value avalable from saved object
        /// </summary>
        public string OfflinePassword
        {
            get
            {
                AESStringEncryptor decryptor = new AESUserStringEncryptor();
                return decryptor.Decrypt(_OfflineEncryptedPassword);
            }
            set
            {
                AESStringEncryptor encryptor = new AESUserStringEncryptor();
                _OfflineEncryptedPassword = encryptor.Encrypt(value);
            }
        }
        public Guid CreatingMonitorUserId { get; set; }

        public string IisAuthAccount { get; set; }
        public bool IsMspMode { get; set; }
        public string Mak { get; set; }
        public string SiteId { get; set; }
        public bool IsAssociatedWithDeletedSite { get; set; }

        /// <summary>
        /// Null means no install settings; SetServiceMonitorInfo then writes only Enabled = 0 under
        /// the Install subkey.
        /// </summary>
        public MonitorInstallationMetadata InstallationMetadata { get; set; } = null;
    }

    [Serializable]
    public class MonitorInstallationMetadata
    {
        public MonitorInstallationMetadata()
        {
        }

        /// <summary>
        /// GetMetadata sets this true only when the stored value is exactly 1.
        /// </summary>
        public bool Enabled { get; set; }
        public string Template { get; set; }
        public string SiteName { get; set; }
        public string OrgAdmin { get; set; }
        public string PublicDNSName { get; set; }
        public string InternalDNSName { get; set; }
        public int Capacity { get; set; }
        public string UserInfraID { get; set; }
        public string Provider { get; set; }
    }
}
