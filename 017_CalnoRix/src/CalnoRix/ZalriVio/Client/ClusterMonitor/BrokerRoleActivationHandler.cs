/*
 * Turns the broker role on and off for the local node. Activation is declined when the outbound
 * agent server failed to start. Otherwise it runs the base activation, registers a repeating
 * heartbeat job with the task scheduler when a broker discovery client factory is available, and
 * initialises the broker stats inspector. Deactivation stops and unregisters the heartbeat job,
 * then terminates the inspector.
 */
using System;
using ZalriVio.BrokerDiscovery.Client;
using ZalriVio.ClusterMonitor;
using FolderTreeSync;
using log4net;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Broker;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director;
using CalnoRix.ZalriVio.Client.SmartClients;
using CalnoRix.Services;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    public class BrokerRoleActivationHandler : BaseRoleActivationHandler
    {
        private static readonly ILog Logger = LogManager.GetLogger("ClusterMonitor");

        /// <summary>
        /// Null until activation builds a heartbeat job and again after deactivation; it stays null
        /// for a whole activation that had no discovery client factory.
        /// </summary>
        private BrokerHeartBeatJob _brokerHeartBeatReporter;
        private IBrokerStatsInspector _brokerStatsInspector;
        private readonly ITaskScheduler _taskScheduler;

        public BrokerRoleActivationHandler(ITaskScheduler taskScheduler)
        {
            _taskScheduler = taskScheduler ?? throw new ArgumentNullException(nameof(taskScheduler));
        }

        private BrokerHeartBeatJob BrokerHeartBeatReporter
        {
            get => _brokerHeartBeatReporter;
            set => _brokerHeartBeatReporter = value;
        }

        private IBrokerStatsInspector BrokerStatsInspector
        {
            get => _brokerStatsInspector;
            set => _brokerStatsInspector = value;
        }

        public override eRoleStatus ActivateRole(Guid roleAssignmentId)
        {
            IOutboundAgentServerStatusProvider serverProvider =
                ServiceDirector.GetService<IOutboundAgentServerStatusProvider>();
            // Only the FailedToStart status declines; any other server status continues to
            // activation.
            if (serverProvider.ServerStatus == OutboundServerStatus.FailedToStart)
            {
                Logger.Warn("Broker role activation is Declined. Outbound agent server is not started");
                return eRoleStatus.Declined;
            }

            // The base activation runs only after the server check passes, so a declined request
            // never reaches the base handler.
            base.ActivateRole(roleAssignmentId);

            paConsoleEngine engine = (paConsoleEngine)ServiceDirector.GetService<ISystem>();
            IClusterController clstrController = (IClusterController)ServiceDirector.GetService<IClusterController>();

            var brokerDiscoveryServiceClientFactory =
                CloudDirector.Director.GetBrokerDiscoveryServiceClientFactory(engine.CurrentSession);
            // Without a factory no heartbeat job is created, but activation still completes and
            // returns Accepted.
            if (brokerDiscoveryServiceClientFactory == null)
                Logger.Error("The URL for broker discovery service is not set. No heart beats will be reported");
            else
            {
                BrokerHeartBeatReporter = new BrokerHeartBeatJob(clstrController.Cluster, serverProvider,
                    brokerDiscoveryServiceClientFactory, engine.MonitorClientsComponent, engine.AgentSettingsComponent, engine.OutboundAddressesProvider, engine.PublicConfiguration);
                // The scheduler drives the repeated runs; the same instance is kept in the field
                // so deactivation can stop and remove it.
                _taskScheduler.RegisterRepetetiveJob(BrokerHeartBeatReporter);
            }

            BrokerStatsInspector = ServiceDirector.GetService<IBrokerStatsInspector>();
            BrokerStatsInspector.Init();

            Logger.Info($"Activated Broker role");
            return eRoleStatus.Accepted;
        }

        public override eRoleStatus DeActivateRole(Guid roleAssignmentId)
        {
            eRoleStatus base_status = base.DeActivateRole(roleAssignmentId);

            // Covers activations that had no discovery factory; the job is stopped, taken off the
            // scheduler, then cleared so a later activation starts fresh.
            if (BrokerHeartBeatReporter != null)
            {
                BrokerHeartBeatReporter.Stop();
                var wasRemoved = _taskScheduler.Remove(BrokerHeartBeatReporter);
                BrokerHeartBeatReporter = null;
            }

            BrokerStatsInspector.Terminate();
            Logger.Info("Deactivated Broker role");
            return eRoleStatus.Removed;
        }
    }
}
