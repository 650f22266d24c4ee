using CalnoRix.ZalriVio.Security;
using System.Runtime.Serialization;
using System.Security;

namespace CalnoRix.ZalriVio.Client.WcfMonitor.Contracts
{
    /// <summary>
    /// One Active Directory domain the monitor connects to, as the console sends it: the domain,
    /// the key chain item of its credentials and, when the credentials travel with it, their user
    /// and password.
    /// </summary>
    [DataContract]
    public class MonitorDomainIdentity : CalnoRix.Common.ISiteItem
    {
        [DataMember]
        public string ConfigKey { get; set; }

        [DataMember]
        public string ComputerDomainFQDN { get; set; }

        [DataMember]
        public string FriendlyName { get; set; }

        [DataMember]
        public bool IsPrimary { get; set; }

        [DataMember]
        public bool IsTenant { get; set; }

        [DataMember]
        public string KeyChainId { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string UserDomainFQDN { get; set; }

        [DataMember]
        public PasswordString Password { get; set; }

        [DataMember]
        public string SiteId { get; set; }

        [DataMember]
        public string SiteName { get; set; }

        [DataMember]
        public bool IsAssociatedWithDeletedSite { get; set; }

        public void SetPassword(SecureString password)
        {
            Password = PasswordString.Create(password);
        }
    }
}
