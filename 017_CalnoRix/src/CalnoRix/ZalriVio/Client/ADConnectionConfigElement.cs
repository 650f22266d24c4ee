using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// One Active Directory domain that the monitor reads, with the key of the shared credentials
    /// it reads it with. Keyed by Key; the primary domain is held apart in PrimaryADConnection.
    /// </summary>
    public class ADConnectionConfigElement : IKeyedItem
    {
        public ADConnectionConfigElement() { }

        public ADConnectionConfigElement(MonitorDomainIdentity identity, string resourceId)
        {
            Key = identity.ConfigKey;
            ResourceId = resourceId;
            UpdateData(identity);
        }

        [ConfigAttribute(NotNull = true, IsCollectionKey = true, IsShouldAudit = false)]
        public string Key { get; set; }

        [ConfigAttribute(IsShouldAudit = false)]
        public string ResourceId { get; set; }

        [ConfigAttribute(AuditName = "Domain")]
        public string DomainFQDN { get; set; }

        [ConfigAttribute(AuditName = "Credentials")]
        public string CredentialsId { get; set; }

        [ConfigAttribute(IsShouldAudit = false)]
        public bool IsPrimary { get; set; }

        [ConfigAttribute(IsShouldAudit = false)]
        public bool IsTenant { get; set; }

        [ConfigAttribute(IsShouldAudit = false)]
        public string SiteId { get; set; }

        [ConfigAttribute(AuditName = "Site")]
        public string SiteName { get; set; }

        [ConfigAttribute(IsShouldAudit = false)]
        public bool IsAssociatedWithDeletedSite { get; set; }

        public string GetKey() => Key;

        public void FillFromModel(ADConnectionModel model)
        {
            Key = model.Key;
            ResourceId = model.ResourceId;
            DomainFQDN = model.DomainFQDN;
            CredentialsId = model.CredentialsId;
            IsPrimary = model.IsPrimary;
            IsTenant = model.IsTenant;
            SiteId = model.SiteId;
            SiteName = model.SiteName;
            IsAssociatedWithDeletedSite = model.IsAssociatedWithDeletedSite;
        }

        /// <summary>
        /// The primary flag comes from the slot the element is read from, not from the element.
        /// </summary>
        public ADConnectionModel ToModel(bool isPrimary = false)
            => new ADConnectionModel(Key, ResourceId, DomainFQDN, CredentialsId, isPrimary, IsTenant, SiteId, SiteName, IsAssociatedWithDeletedSite);

        public MonitorDomainIdentity ConvertToMonitorDomainIdentity(bool isPrimary)
            => new MonitorDomainIdentity
            {
                ConfigKey = Key,
                ComputerDomainFQDN = DomainFQDN,
                KeyChainId = CredentialsId,
                IsPrimary = isPrimary,
                IsTenant = IsTenant,
                SiteId = SiteId,
                SiteName = SiteName,
                IsAssociatedWithDeletedSite = IsAssociatedWithDeletedSite
            };

        public void UpdateData(MonitorDomainIdentity identity)
        {
            DomainFQDN = identity.ComputerDomainFQDN;
            CredentialsId = identity.KeyChainId;
            IsPrimary = identity.IsPrimary;
            IsTenant = identity.IsTenant;
            SiteId = identity.SiteId;
            SiteName = identity.SiteName;
            IsAssociatedWithDeletedSite = identity.IsAssociatedWithDeletedSite;
        }
    }
}
