/*
 * Describes one monitor server's settings as a keyed configuration item identified by ClientId.
 * Attributes mark which properties are audited and give their audit names and categories. The
 * class also supplies its audit identity: ObjectGuid is the ClientId, ObjectType and Type are
 * fixed strings, and sName is the server FQDN. The UniqueRestriction on the class is tied to
 * ServrFQDN through the shared "SingleMonitor" name.
 */
using System;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.Auditing;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// A restriction named "SingleMonitor" with Clone scope, which members carrying
    /// RestrictionMember("SingleMonitor") take part in.
    /// </summary>
    [UniqueRestriction("SingleMonitor", RestrictionScope.Clone, ErrorDescription = "There is already an exiting monitor on that server")]
    public class dorveTiaClientConfig : IKeyedItem, IConfigurationAuditElement
    {
        String _ServrFQDN;
        String _DomainFQDN;
        String _PublicDNSName;
        String _NetBios;
        string _organizationName;
        string _clientId;
        int _Port;
        string _Organization;
        bool _IsIgnoreSolveSSLErrorsCOP;
        bool _isTenantDomain;
        /// <summary>
        /// Backs ClusterTemplate as a string value.
        /// </summary>
        private string _isClusterTemplate;
        private string _ClusterSite;
        float _ClusterNodeCapacity;
        private bool _isManuallyConfiguredCapacity;

        public dorveTiaClientConfig()
        {
        }

        [RestrictionMember("SingleMonitor")]
        [ConfigAttribute(AuditName = "Name")]
        public String ServrFQDN
        {
            get { return _ServrFQDN; }
            set { _ServrFQDN = value; }
        }
        [ConfigAttribute(IsShouldAudit = false)]
        public String DomainFQDN
        {
            get { return _DomainFQDN; }
            set { _DomainFQDN = value; }
        }
        [ConfigAttribute(AuditName = "Public DNS Name")]
        public String PublicDNSName
        {
            get { return _PublicDNSName; }
            set { _PublicDNSName = value; }
        }
        [ConfigAttribute(IsShouldAudit = false)]
        public String NetBios
        {
            get { return _NetBios; }
            set { _NetBios = value; }
        }
        [ConfigAttribute(IsShouldAudit = false)]
        public string OrganizationName
        {
            get { return _organizationName; }
            set { _organizationName = value; }
        }
        /// <summary>
        /// The collection key, which must not be null. GetKey and ObjectGuid both return it, so it
        /// identifies the item in keyed collections and in audits.
        /// </summary>
        [ConfigAttribute(NotNull = true, IsCollectionKey = true, IsShouldAudit = false)]
        public string ClientId
        {
            get { return _clientId; }
            set { _clientId = value; }
        }

        [ConfigAttribute(AuditName = "Listen on port")]
        public int Port
        {
            get { return _Port; }
            set { _Port = value; }
        }
        /// <summary>
        /// Backed by _Organization and not by _organizationName, which serves OrganizationName.
        /// </summary>
        [ConfigAttribute(IsShouldAudit = false)]
        public string OrganizationId
        {
            get { return _Organization; }
            set { _Organization = value; }
        }

        [ConfigAttribute(IsShouldAudit = false, Category = "SolVEConfiguration")]
        public bool IsIgnoreSolveSSLErrorsCOP
        {
            get { return _IsIgnoreSolveSSLErrorsCOP; }
            set { _IsIgnoreSolveSSLErrorsCOP = value; }
        }

        [ConfigAttribute(IsShouldAudit = false, Category = "SolVEConfiguration")]
        public bool IsTenantDomain
        {
            get { return _isTenantDomain; }
            set { _isTenantDomain = value; }
        }

        /// <summary>
        /// Auto-property audited as "Is Msp Mode", and unlike the other properties it has no
        /// backing field.
        /// </summary>
        [ConfigAttribute(AuditName = "Is Msp Mode")]
        public bool IsMspMode { get; set; }

        /// <summary>
        /// Read-only mirror of Port, so the two always hold the same value.
        /// </summary>
        public int ClusterPort
        {
            get { return Port; }
        }

        [ConfigAttribute(Category = "MonitorTemplateChanges")]
        public string ClusterTemplate
        {
            get { return _isClusterTemplate; }
            set { _isClusterTemplate = value; }
        }

        /// <summary>
        /// For audit output, SiteIdToNameTranslator turns the stored site id into the site name, or
        /// into "Organization" when the id matches no cluster site.
        /// </summary>
        [ConfigAttribute(Category = "MonitorSiteChanges", AuditValTranslator = typeof(SiteIdToNameTranslator), AuditName = "Site")]
        public string ClusterSite
        {
            get { return _ClusterSite; }
            set { _ClusterSite = value; }
        }

        [ConfigAttribute(Category = "MonitorCapacityChanges")]
        public float ClusterNodeCapacity
        {
            get { return _ClusterNodeCapacity; }
            set { _ClusterNodeCapacity = value; }
        }

        [ConfigAttribute(Category = "ManuallyConfiguredCapacity")]
        public bool ManuallyConfiguredCapacity
        {
            get { return _isManuallyConfiguredCapacity; }
            set { _isManuallyConfiguredCapacity = value; }
        }

        public string ObjectGuid
        {
            get { return ClientId; }
        }

        public string ObjectType
        {
            get { return "Settings"; }
        }

        public string Type
        {
            get { return "Monitor"; }
        }

        public string ObjectPath
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Falls back to an empty string when ServrFQDN is null, so the audit name is never null.
        /// </summary>
        public string sName
        {
             get { return ServrFQDN ?? ""; }
        }
        //METHODS
        public string GetKey()
        {
            return ClientId;
        }
    }
}
