/*
 * Exposes the local cluster node's monitor client settings as a virtual table named
 * "MonitorSettings". Discover resolves the monitor clients component and cluster controller from
 * the service directory, looks up the model for the local node's ID, and passes it through a site
 * filter keyed on ClusterSite. A missing model yields an empty sequence. DefineFields maps model
 * properties to string columns that are read from each row Discover returns.
 */
using System;
using System.Collections;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.Services;
using System.Linq;
using ZalriVio.ConfigurationModels.Models.MonitorClients;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.Info;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;

namespace CalnoRix.ZalriVio.Client.Records.DB.VirtualTables
{
    public class MonitorSettingsVirtualTable : VirtualTableBase
    {
        /// <summary>
        /// Static and lazy, so the sites helper is resolved once, on the first Discover, and is
        /// shared by every instance.
        /// </summary>
        private static readonly Lazy<IIndependentSitesHelper> _independentSitesHelper =
            new Lazy<IIndependentSitesHelper>(ServiceDirector.GetService<IIndependentSitesHelper>);

        private IMonitorClientsComponent _monitorClientsComponent;

        private IClusterController _clusterController;

        public MonitorSettingsVirtualTable()
        {
        }

        public override string Name => "MonitorSettings";

        public override IEnumerable Discover()
        {
            // Both services are resolved again on every Discover call, so these fields hold
            // whichever instances the last call resolved.
            _monitorClientsComponent = ServiceDirector.GetService<IMonitorClientsComponent>();
            _clusterController = ServiceDirector.GetService<IClusterController>();

            var monitorClientModel =
                _monitorClientsComponent.GetMonitorClient(_clusterController.Cluster.LocalNode.ID);

            // A null model means no monitor client is registered for this node, so the table has
            // no rows.
            if (monitorClientModel == null)
            {
                return Enumerable.Empty<MonitorClientModel>();
            }

            // Wrapping the single model in an array lets the site filter drop it, so the result
            // has zero or one rows.
            return SiteFilterHelper.FilterBySite<MonitorClientModel>(new[] { monitorClientModel },
                _independentSitesHelper.Value, mc => mc.ClusterSite);
        }

        protected override void DefineFields(ZalriVioTableBuilder builder)
        {
            // Every column is declared as string, so non-string properties such as Port are
            // converted with ToString.
            Define<MonitorClientModel, string>(builder, "ServrFQDN", p => p.ServrFQDN.ToString());
            Define<MonitorClientModel, string>(builder, "DomainFQDN", p => p.DomainFQDN);
            Define<MonitorClientModel, string>(builder, "PublicDNSName", p => p.PublicDNSName);
            Define<MonitorClientModel, string>(builder, "NetBios", p => p.NetBios);
            Define<MonitorClientModel, string>(builder, "Port", p => p.Port.ToString());
            Define<MonitorClientModel, string>(builder, "ClientId", p => p.ClientId);
            Define<MonitorClientModel, string>(builder, "OrganizationId", p => p.OrganizationId);
            Define<MonitorClientModel, string>(builder, "OrganizationName", p => p.OrganizationName);
            Define<MonitorClientModel, string>(builder, "ClusterSite", p => p.ClusterSite);
            Define<MonitorClientModel, string>(builder, "ClusterNodeCapacity", p => p.ClusterNodeCapacity.ToString());
            Define<MonitorClientModel, string>(builder, "ClusterTemplate", p => p.ClusterTemplate);
            Define<MonitorClientModel, string>(builder, "IsMspMode", p => p.IsMspMode.ToString());
            Define<MonitorClientModel, string>(builder, "IsIgnoreSolveSSLErrorsCOP", p => p.IsIgnoreSolveSSLErrorsCOP.ToString());
            Define<MonitorClientModel, string>(builder, "IsTenantDomain", p => p.IsTenantDomain.ToString());
        }
    }
}
