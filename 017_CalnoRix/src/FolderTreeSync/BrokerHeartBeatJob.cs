/*
 * Sends a heartbeat to the broker discovery service announcing this cluster node's site and
 * outbound server address, on the 30-second interval the job reports to its RepetitiveJob base.
 * DoJob checks three gates in order (configuration revision, agent settings, outbound server
 * status) and returns with a debug log at the first one that fails. Otherwise it builds a request
 * from the local node's site ID and an address derived from its monitor client configuration, then
 * blocks on the async service call. Any exception on that path is logged as an error and not
 * rethrown.
 */
using System;
using System.Threading;

using ZalriVio.BrokerDiscovery.Client;
using ZalriVio.BrokerDiscovery.Contracts;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.Client.Base;
using ZalriVio.ConfigurationModels.Models.AgentSettings;

using log4net;

using CalnoRix.Configuration.Services;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Extensions;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;

namespace FolderTreeSync
{
    internal class BrokerHeartBeatJob : RepetitiveJob
    {
        private static readonly ILog _logger = LogManager.GetLogger("BrokerHeartBeatReporter");

        private readonly MonitorCluster _monitorCluster;
        private readonly IOutboundAgentServerStatusProvider _outboundAgentServerStatusProvider;
        private readonly IServiceClientFactory<IBrokerDiscoveryServiceClient> _serviceClientFactory;
        private readonly IMonitorClientsComponent _monitorClientsComponent;
        private readonly IAgentSettingsComponent _agentSettingsComponent;
        private readonly IOutboundAddressesProvider _outboundAddressesProvider;
        private readonly IPublicConfiguration _publicConfiguration;

        /// <summary>
        /// Read on each access, so each run uses whatever node the cluster currently reports as
        /// local.
        /// </summary>
        private ClusterNode LocalNode => _monitorCluster.LocalNode;

        public BrokerHeartBeatJob(
            MonitorCluster monitorCluster,
            IOutboundAgentServerStatusProvider outboundAgentServerStatusProvider,
            IServiceClientFactory<IBrokerDiscoveryServiceClient> serviceClientFactory,
            IMonitorClientsComponent monitorClientsComponent,
            IAgentSettingsComponent agentSettingsComponent,
            IOutboundAddressesProvider outboundAddressesProvider,
            IPublicConfiguration publicConfiguration)
        {
            // All seven dependencies are required; a null one fails construction with an
            // ArgumentNullException naming the parameter.
            _monitorCluster = monitorCluster
                              ?? throw new ArgumentNullException(nameof(monitorCluster));
            _outboundAgentServerStatusProvider = outboundAgentServerStatusProvider
                                                 ?? throw new ArgumentNullException(nameof(outboundAgentServerStatusProvider));
            _serviceClientFactory = serviceClientFactory
                                    ?? throw new ArgumentNullException(nameof(serviceClientFactory));
            _monitorClientsComponent = monitorClientsComponent
                                       ?? throw new ArgumentNullException(nameof(monitorClientsComponent));
            _agentSettingsComponent = agentSettingsComponent
                                      ?? throw new ArgumentNullException(nameof(agentSettingsComponent));
            _outboundAddressesProvider = outboundAddressesProvider
                                         ?? throw new ArgumentNullException(nameof(outboundAddressesProvider));
            _publicConfiguration = publicConfiguration
                                   ?? throw new ArgumentNullException(nameof(publicConfiguration));
        }

        protected override TimeSpan GetJobInterval() => TimeSpan.FromSeconds(30);

        protected override void DoJob(CancellationToken token)
        {
            // Revision 1 or below skips the heartbeat before agent settings or server status are
            // read.
            if (!_publicConfiguration.OutboundCommunicationFeatureIsSupported())
            {
                _logger.Debug($"event_name=SkippingBrokerHeartBeatDueToRevision revision={_publicConfiguration.Revision}");
                return;
            }

            if (!_agentSettingsComponent.AgentSettings.EnableOutboundCommunication)
            {
                _logger.Debug("event_name=SkippingBrokerHeartBeatDueToDisabledOutboundCommunication");
                return;
            }

            // Any status other than Running skips this run; the check is repeated on the next
            // interval.
            if (_outboundAgentServerStatusProvider.ServerStatus != OutboundServerStatus.Running)
            {
                _logger.Debug("event_name=SkippingBrokerHeartBeatDueToServerStatus");
                return;
            }

            // A new ID is made for each run, passed to the service call and written into the
            // success log.
            var correlationId = Guid.NewGuid();

            // Declared outside the try so the failure log can report it. It stays null if the
            // failure happens before or while the node's site ID is parsed.
            Guid? siteId = null;

            try
            {
                // Obtained inside the try so that a factory failure is logged like any other
                // heartbeat failure.
                var serviceClient = _serviceClientFactory.GetServiceClient();

                // A null SiteId throws ArgumentNullException and a malformed one throws
                // FormatException, and both land in the catch below.
                siteId = new Guid(LocalNode.SiteId);

                // GetNodeAddress throws if the node has no monitor client configuration; otherwise
                // the public DNS name or FQDN is turned into the outbound server address.
                var request = new BrokerHeartBeatRequest
                {
                    SiteId = siteId,
                    BrokerAddress = _outboundAddressesProvider.GetOutboundServerAddress(
                        LocalNode.GetNodeAddress(_monitorClientsComponent)),
                };

                // The response is discarded. GetAwaiter().GetResult() rethrows the task's original
                // exception rather than an AggregateException.
                var _ = serviceClient.BrokerHeartBeat(
                    request,
                    correlationId,
                    token)
                    .GetAwaiter()
                    .GetResult();

                _logger.Debug($"event_name=BrokerHeartBeatSucceeded correlation_id={correlationId}");
            }
            catch (Exception ex)
            {
                // The exception is logged with the site ID and swallowed, so the heartbeat is
                // simply retried on the next interval.
                _logger.Error(
                    $"event_name=BrokerHeartBeatFailed site_id={siteId}",
                    ex);
            }
        }
    }
}
