using CalnoRix.ZalriVio.Client;
using ZalriVio.ConfigurationModels.Models.MonitorClients;

namespace CalnoRix.ZalriVio.CoreComponents
{
    /// <summary>
    /// A monitor's legacy configuration element as the monitor clients component's model, field by
    /// field.
    /// </summary>
    public static class MonitorClientsModelExtensions
    {
        public static MonitorClientModel ToModel(this dorveTiaClientConfig client)
        {
            if (client == null)
            {
                return null;
            }

            return new MonitorClientModel(client.ServrFQDN, client.DomainFQDN, client.PublicDNSName, client.NetBios,
                client.Port, client.ClientId, client.OrganizationId, client.OrganizationName, client.ClusterSite,
                client.ClusterNodeCapacity, client.ClusterTemplate, client.IsMspMode, client.IsIgnoreSolveSSLErrorsCOP,
                client.IsTenantDomain, client.ManuallyConfiguredCapacity);
        }
    }
}
