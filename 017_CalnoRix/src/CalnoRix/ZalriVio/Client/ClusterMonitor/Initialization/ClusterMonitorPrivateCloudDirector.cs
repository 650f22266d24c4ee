/*
 * Adapts the private-cloud monitor director to the cluster monitor. Session providers it returns
 * carry the cluster controller given at construction, and client identifiers created in the
 * ClusterLogger context carry the local monitor's id.
 */
using System;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager.ClusterAgent.OutOfProc;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director;
using Calnorix.ZalriVio.Master.Client;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Initialization
{
    public class ClusterMonitorPrivateCloudDirector : BelmeZo.MonitorPrivateCloudDirector
    {
        private IClusterController mClusterController;
        public ClusterMonitorPrivateCloudDirector(paConsoleEngine engine, IClusterController clusterController) :
            base(engine)
        {
            mClusterController = clusterController;
        }

        public override CalnoRix.ZalriVio.SessionProviders.IZalriVioSessionProvider GetSessionProvider()
        {
            return new ClusterMonitorPrivateSessionProvider(engine, mClusterController);
        }

        public override Identifier CreateClientIdentifier(CalnoRix.ZalriVio.Client.Interfaces.Impl.ZalriVioSession session)
        {
            CloudDirector.log.Debug("CreateClientIdentifier");

            // Starts from the base identifier and overrides MonitorId only in the ClusterLogger
            // context; when no local monitor is found, the base value stays. Guid.Parse throws
            // FormatException if the monitor's ClientId is not a GUID string.
            Identifier Idt = base.CreateClientIdentifier(session);
            if (CalnoRix.ZalriVio.paExecutionContext.CurrentContext == CalnoRix.ZalriVio.paContext.ClusterLogger)
            {
                var monitorConfig = CalnoRix.ZalriVio.Client.Login.ServiceMonitorInfo.FindLocalMonitor(engine.MonitorClientsComponent.Model);
                if (monitorConfig != null)
                {
                    Idt.MonitorId = Guid.Parse(monitorConfig.ClientId);
                }
                CloudDirector.log.Debug($"CreateClientIdentifier , monitorid{Idt.MonitorId}");
            }
            return Idt;
        }
    }
}
