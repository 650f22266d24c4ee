/*
 * Recurring job that, every 30 seconds, tells the broker discovery service the address where this
 * node accepts outbound agent connections for its site. Each run first checks that the
 * configuration revision supports outbound communication, that outbound communication is enabled
 * and that the local outbound agent server is running. If any check fails, the beat is skipped
 * with only a debug log. The heartbeat is sent synchronously, and any failure is logged and
 * swallowed inside DoJob.
 */
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ConfigurationModels.Abstractions;
using log4net;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Extensions;
using CalnoRix.ZalriVio.ConfigurationModels.Settings;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.Configuration.Services;
using System;
using System.Threading;
using ZalriVio.BrokerDiscovery.Client;
using ZalriVio.BrokerDiscovery.Contracts;
using CalnoRix.ZalriVio.Client.Interfaces;
using FolderTreeSync;

namespace paClient.Core.MonitorManagement
{
    /// <summary>
    /// Every 30 seconds reports to the broker discovery service that this node is an outbound ready broker for its site
    /// </summary>
    internal partial class BrokerHeartBeatReporter : RepetitiveJob
    {
        private static readonly ILog Log = LogManager.GetLogger("BrokerHeartBeatReporter");
        
        private readonly MonitorCluster _monitorCluster;
        private readonly IOutboundAgentServerStatusProvider _outboundAgentServerStatusProvider;
        private readonly IServiceClientFactory<IBrokerDiscoveryServiceClient> _serviceClientFactory;
        private readonly IMonitorClientsComponent _monitorClientsComponent;
        private readonly IAgentSettingsComponent _agentSettingsComponent;
        private readonly IOutboundAddressesProvider _outboundAddressesProvider;
        private readonly IPublicConfiguration _publicConfiguration;

        public BrokerHeartBeatReporter(
            MonitorCluster monitorCluster,
            IOutboundAgentServerStatusProvider outboundAgentServerStatusProvider,
            IServiceClientFactory<IBrokerDiscoveryServiceClient> serviceClientFactory,
            IMonitorClientsComponent monitorClientsComponent,
            IAgentSettingsComponent agentSettingsComponent,
            IOutboundAddressesProvider outboundAddressesProvider,
            IPublicConfiguration publicConfiguration)
        {
            _monitorCluster =
                monitorCluster ?? throw new ArgumentNullException(nameof(monitorCluster));
            _outboundAgentServerStatusProvider = outboundAgentServerStatusProvider ??
                                                 throw new ArgumentNullException(
                                                     nameof(outboundAgentServerStatusProvider));
            _serviceClientFactory =
                serviceClientFactory ?? throw new ArgumentNullException(nameof(serviceClientFactory));
            _monitorClientsComponent =
                monitorClientsComponent ?? throw new ArgumentNullException(nameof(monitorClientsComponent));
            _agentSettingsComponent =
                agentSettingsComponent ?? throw new ArgumentNullException(nameof(agentSettingsComponent));
            _outboundAddressesProvider =
                outboundAddressesProvider ?? throw new ArgumentNullException(nameof(outboundAddressesProvider));
            _publicConfiguration =
                publicConfiguration ?? throw new ArgumentNullException(nameof(publicConfiguration));
        }

        /// <summary>
        /// Read on every access, so each beat uses whatever LocalNode the cluster holds at that
        /// moment.
        /// </summary>
        private ClusterNode Node => _monitorCluster.LocalNode;

        protected override TimeSpan GetJobInterval()
        {
            // A fixed interval that no setting feeds into.
            return TimeSpan.FromSeconds(30);
        }

        protected override void DoJob(CancellationToken token)
        {
            if (!_publicConfiguration.OutboundCommunicationFeatureIsSupported())
            {
                Log.Debug($"event_name=SkippingBrokerHeartBeatDueToRevision revision={_publicConfiguration.Revision}");
                return;
            }

            if (!_agentSettingsComponent.AgentSettings.EnableOutboundCommunication)
            {
                Log.Debug("event_name=SkippingBrokerHeartBeatDueToDisabledOutboundCommunication");
                return;
            }

            if (_outboundAgentServerStatusProvider.ServerStatus != OutboundServerStatus.Running)
            {
                Log.Debug("event_name=SkippingBrokerHeartBeatDueToServerStatus");
                return;
            }

            // Each beat gets a new correlation id, which is passed with the request and logged on
            // success.
            var correlationId = Guid.NewGuid();
            // Declared outside the try so the failure log can include it; it stays null when the
            // failure happens before or during parsing of the site id.
            Guid? siteId = null;
            try
            {
                var client = _serviceClientFactory.GetServiceClient();
                // The Guid constructor throws if SiteId is null or not a GUID string; that error
                // is caught below like any other failure.
                siteId = new Guid(Node.SiteId);
                // The address sent is the local node's address, mapped through the outbound
                // addresses provider.
                var request = new BrokerHeartBeatRequest
                {
                    SiteId = siteId,
                    BrokerAddress = _outboundAddressesProvider.GetOutboundServerAddress(Node.GetNodeAddress(_monitorClientsComponent))
                };
                // GetAwaiter().GetResult() blocks until the call finishes and rethrows the
                // original exception rather than an AggregateException.
                client.BrokerHeartBeat(request, correlationId, token)
                    .GetAwaiter()
                    .GetResult();
                Log.Debug($"event_name=BrokerHeartBeatSucceeded correlation_id={correlationId}");
            }
            catch (Exception e)
            {
                // The error is logged with the site id and not rethrown, so a failed beat ends
                // DoJob normally.
                Log.Error($"event_name=BrokerHeartBeatFailed site_id={siteId}", e);
            }
        }
    }
}
