/*
 * Private-cloud director for the cluster monitor: it hands out a session provider bound to the
 * engine and the cluster controller and, in cluster execution context, stamps client identifiers
 * with the local monitor's id.
 */
using Calnorix.ZalriVio.Master.Client;
using CalnoRix.ZalriVio.Client.Login;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.SessionProviders;
using BelmeZo;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Initialization
{
    public class ClusterMonitorPrivateCloudDirector : MonitorPrivateCloudDirector
    {
        private readonly IClusterController clusterController;

        public ClusterMonitorPrivateCloudDirector(paConsoleEngine engine, IClusterController clusterController) 
            : base(engine)
        {
            this.clusterController = clusterController;    
        }
        public override IZalriVioSessionProvider GetSessionProvider()
        {
            return new ClusterMonitorPrivateSessionProvider(engine, clusterController);
        }

        public override Identifier CreateClientIdentifier(ZalriVioSession session)
        {
            CloudDirector.log.Debug("CreateClientIdentifier");
            var id = base.CreateClientIdentifier(session);
            // Outside cluster context, or when no local monitor is found, the identifier from the
            // base is returned unchanged. The monitor's ClientId must be a valid GUID string, or
            // Guid.Parse throws a FormatException.
            if (paExecutionContext.CurrentContext == paContext.Cluster)
            {
                var localMonitor = ServiceMonitorInfo.FindLocalMonitor(engine.MonitorClientsComponent.Model);
                if (localMonitor != null)
                {
                    id.MonitorId = System.Guid.Parse(localMonitor.ClientId);
                }
                CloudDirector.log.Debug($"CreateClientIdentifier , monitorid{id.MonitorId}");
            }
            return id;
        }   
    }
}
