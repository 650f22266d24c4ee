/*
 * Produces the audit configuration for monitor client models by clearing the builder's default
 * properties and then registering each audited field with a display label, in the order the chain
 * adds them. The client id is attached last as the object GUID rather than as a labelled field.
 */
using ZalriVio.Auditing.Models;
using ZalriVio.ConfigurationModels.Models.MonitorClients;

namespace FolderTreeSync
{
    internal class MonitorClientAuditProfile
    {
        public AuditDetailsBuilderConfig<MonitorClientModel> BuildAuditConfig()
        {
            // Defaults are cleared before any property is added, so the custom properties below
            // form the audited list built by this chain.
            AuditDetailsBuilderConfig<MonitorClientModel> baseConfig = new AuditDetailsBuilderConfig<MonitorClientModel>().ClearDefaultAuditProperties().WithEntityName("Monitor Client");
            // ServrFQDN is recorded under the plain label Name.
            AuditDetailsBuilderConfig<MonitorClientModel> withName = baseConfig.WithCustomAuditProperty<string>(x => x.ServrFQDN, "Name", true, null);
            AuditDetailsBuilderConfig<MonitorClientModel> withPublicDnsName = withName.WithCustomAuditProperty<string>(x => x.PublicDNSName, "Public DNS Name", true, null);
            AuditDetailsBuilderConfig<MonitorClientModel> withPort = withPublicDnsName.WithCustomAuditProperty<int>(x => x.Port, "Listen on port", true, null);
            AuditDetailsBuilderConfig<MonitorClientModel> withMspMode = withPort.WithCustomAuditProperty<bool>(x => x.IsMspMode, "Is Msp Mode", true, null);
            AuditDetailsBuilderConfig<MonitorClientModel> withClusterTemplate = withMspMode.WithCustomAuditProperty<string>(x => x.ClusterTemplate, "Cluster Template", true, null);
            AuditDetailsBuilderConfig<MonitorClientModel> withSite = withClusterTemplate.WithCustomAuditProperty<string>(x => x.ClusterSite, "Site", true, null);
            // Two properties are added in one statement, the manual capacity flag and then the
            // float node capacity, so withCapacity already holds both.
            AuditDetailsBuilderConfig<MonitorClientModel> withCapacity = withSite.WithCustomAuditProperty<bool>(x => x.ManuallyConfiguredCapacity, "Manually Configured Capacity", true, null).WithCustomAuditProperty<float>(x => x.ClusterNodeCapacity, "Cluster Node Capacity", true, null);
            // ClientId becomes the object GUID only after every custom property has been added.
            return withCapacity.WithObjectGuidProperty<string>(x => x.ClientId);
        }
    }
}
