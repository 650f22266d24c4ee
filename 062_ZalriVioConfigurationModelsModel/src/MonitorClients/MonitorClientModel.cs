using System;
using ZalriVio.ConfigurationModels.Abstractions;

namespace ZalriVio.ConfigurationModels.Models.MonitorClients
{
    /// <summary>
    /// A monitor (cluster node) of the organization: where it is reached, which site and template
    /// it serves and how much it can take.
    /// </summary>
    public class MonitorClientModel : IEquatable<MonitorClientModel>, ICoreKeyedModel
    {
        public MonitorClientModel(
            string servrFQDN,
            string domainFQDN,
            string publicDNSName,
            string netBios,
            int port,
            string clientId,
            string organizationId,
            string organizationName,
            string clusterSite,
            float clusterNodeCapacity,
            string clusterTemplate,
            bool isMspMode,
            bool isIgnoreSolveSSLErrorsCOP = false,
            bool isTenantDomain = false,
            bool manuallyConfiguredCapacity = false)
        {
            ServrFQDN = servrFQDN;
            DomainFQDN = domainFQDN;
            PublicDNSName = publicDNSName;
            NetBios = netBios;
            Port = port;
            ClientId = clientId;
            OrganizationId = organizationId;
            OrganizationName = organizationName;
            ClusterSite = clusterSite;
            ClusterNodeCapacity = clusterNodeCapacity;
            ClusterTemplate = clusterTemplate;
            IsMspMode = isMspMode;
            IsIgnoreSolveSSLErrorsCOP = isIgnoreSolveSSLErrorsCOP;
            IsTenantDomain = isTenantDomain;
            ManuallyConfiguredCapacity = manuallyConfiguredCapacity;
        }

        /// <summary>
        /// This is static, so it is not compared in Equals.
        /// </summary>
        public static int ConfigurationVersion => 1;

        public string ServrFQDN { get; }

        public string DomainFQDN { get; }

        public string PublicDNSName { get; }

        public string NetBios { get; }

        public int Port { get; }

        /// <summary>
        /// The monitor's id, and the model's key.
        /// </summary>
        public string ClientId { get; }

        public string OrganizationId { get; }

        public string OrganizationName { get; }

        public string ClusterSite { get; }

        public float ClusterNodeCapacity { get; }

        public string ClusterTemplate { get; }

        public bool IsMspMode { get; }

        public bool IsIgnoreSolveSSLErrorsCOP { get; }

        public bool IsTenantDomain { get; }

        /// <summary>
        /// Set when the capacity was given by hand; the monitor then keeps it instead of computing it
        /// from its cores and memory.
        /// </summary>
        public bool ManuallyConfiguredCapacity { get; }

        public string GetKey() => ClientId;

        public override bool Equals(object obj)
        {
            return Equals(obj as MonitorClientModel);
        }

        public bool Equals(MonitorClientModel other)
        {
            if (other == null) { return false; }
            if (ReferenceEquals(this, other)) { return true; }
            return ServrFQDN == other.ServrFQDN && DomainFQDN == other.DomainFQDN && PublicDNSName == other.PublicDNSName &&
                   NetBios == other.NetBios && Port == other.Port && ClientId == other.ClientId &&
                   OrganizationId == other.OrganizationId && OrganizationName == other.OrganizationName &&
                   ClusterSite == other.ClusterSite && ClusterNodeCapacity == other.ClusterNodeCapacity &&
                   ClusterTemplate == other.ClusterTemplate && IsMspMode == other.IsMspMode &&
                   IsIgnoreSolveSSLErrorsCOP == other.IsIgnoreSolveSSLErrorsCOP && IsTenantDomain == other.IsTenantDomain &&
                   ManuallyConfiguredCapacity == other.ManuallyConfiguredCapacity;
        }

        public override int GetHashCode()
        {
            return ClientId?.GetHashCode() ?? 0;
        }
    }
}
