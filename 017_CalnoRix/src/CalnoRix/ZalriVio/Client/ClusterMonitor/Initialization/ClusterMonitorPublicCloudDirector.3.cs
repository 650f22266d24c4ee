/*
 * Public-cloud director for the cluster monitor: its session provider also receives the cluster
 * layer decorator, and in cluster execution context client identifiers take both the monitor id
 * and the site id from the local monitor. Configuration services are passed through from the base
 * class unchanged.
 */
using Calnorix.ZalriVio.Master.Client;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director;
using CalnoRix.ZalriVio.Client.Login;
using CalnoRix.ZalriVio.SessionProviders;
using System.Collections.Generic;
using BelmeZo;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Initialization
{
    public class ClusterMonitorPublicCloudDirector : MonitorPublicCloudDirector
    {
        private readonly IClusterController clusterController;
        private readonly ClusterLayerDecorator decorator;

        public ClusterMonitorPublicCloudDirector(paConsoleEngine engine, IClusterController clusterController, ClusterLayerDecorator decorator) : base(engine)
        {
            this.clusterController = clusterController;
            this.decorator = decorator;

        }
        public override IZalriVioSessionProvider GetSessionProvider()
        {
            return new ClusterMonitorPublicSessionProvider(engine, clusterController, decorator);
        }
       
        public override List<CalnoRix.Configuration.Services.ServiceProviderDescriptor> GetConfigurationServices(ZalriVioSession session)
        {
            return base.GetConfigurationServices(session);
        }

        public override Identifier CreateClientIdentifier(ZalriVioSession session)
        {
            CloudDirector.log.Debug("CreateClientIdentifier");
            var id = base.CreateClientIdentifier(session);
            if (paExecutionContext.CurrentContext == paContext.Cluster)
            {
                var localMonitor = ServiceMonitorInfo.FindLocalMonitor(engine.MonitorClientsComponent.Model);
                if (localMonitor != null)
                {
                    id.MonitorId = System.Guid.Parse(localMonitor.ClientId);
                    // Runs only when a local monitor exists, after the monitor id is set; a
                    // monitor with no site leaves SiteId as the base left it.
                    UpdateSiteOnIdentifier(id, localMonitor.ClusterSite);
                }
                CloudDirector.log.Debug($"CreateClientIdentifier , monitorid{id.MonitorId}");
            }

            return id;
        }

        public override void UpdateSiteOnIdentifier(Identifier identifier, string siteId)
        {
            // Null or empty site ids are ignored; any other value must parse as a GUID, or
            // Guid.Parse throws a FormatException.
            if (!string.IsNullOrEmpty(siteId))
                identifier.SiteId = System.Guid.Parse(siteId); 
        }
    }
}
