/*
 * Chooses cluster nodes for agents that connect outbound. BorrowMonitorServerConnection gives a
 * caller the address of a broker node in its computer's site. AllocateConnection, run on a broker,
 * checks readiness, picks the least loaded outbound-ready monitoring node in the same site,
 * records the weight locally and asks that node to reserve a connection.
 * ReportErrorForEstablishingConnection forwards a failure to the node owning a given outbound
 * address. Load is reported usage plus weight this instance has handed a node since the node was
 * last seen, tracked in _weightSumByMonitor under a lock.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using ZalriVio.ClusterMonitor.Shared.Objects;
using log4net;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.ConfigurationModels.Tree;
using CalnoRix.ZalriVio.Communication.Outbound;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Exceptions;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Extensions;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.Configuration.Helpers;
using CalnoRix.ZalriVio.Client.Extensions;
using ZalriVio.ConfigurationModels.Abstractions;
using CalnoRix.ZalriVio.ConfigurationModels.Settings;
using ZalriVio.ClusterMonitor.Shared.DataStructure;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Broker
{
    internal class MonitorAllocator : IMonitorAllocator
    {
        private static readonly ILog Log = LogManager.GetLogger("BrokerManager");

        private readonly MonitorCluster _monitorCluster;
        private readonly IPublicConfiguration _publicConfiguration;
        private readonly IComputersComponent _computersComponent;
        private readonly IMonitorClientsComponent _monitorClientsComponent;
        private readonly IOutboundAddressesProvider _outboundAddressesProvider;
        private readonly IOutboundConnectionErrorReporter _outboundConnectionErrorReporter;
        private readonly IAgentSettingsComponent _agentSettingsComponent;
        private readonly IBrokerStatsInspector _brokerStatsInspector;

        /// <summary>
        /// Per-monitor tally of the weight this instance has allocated. Timestamp marks when the
        /// current tally started, not the last addition, and is compared with the node's LastSeen
        /// to decide when the tally is stale.
        /// </summary>
        private class MonitorUsageInfo
        {
            public float WeightSum
            {
                get;
                set;
            }

            public DateTime Timestamp
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Keyed by ClusterNode.ID; every read and write happens under a lock on this dictionary.
        /// </summary>
        private readonly Dictionary<string, MonitorUsageInfo> _weightSumByMonitor =
            new Dictionary<string, MonitorUsageInfo>();

        public MonitorAllocator(MonitorCluster monitorCluster, IPublicConfiguration publicConfiguration,
            IComputersComponent computersComponent, IMonitorClientsComponent monitorClientsComponent,
            IOutboundAddressesProvider outboundAddressesProvider,
            IOutboundConnectionErrorReporter outboundConnectionErrorReporter,
            IAgentSettingsComponent agentSettingsComponent, IBrokerStatsInspector brokerStatsInspector)
        {
            _monitorCluster = monitorCluster ?? throw new ArgumentNullException(nameof(monitorCluster));
            _publicConfiguration = publicConfiguration ?? throw new ArgumentNullException(nameof(publicConfiguration));
            _computersComponent = computersComponent ?? throw new ArgumentNullException(nameof(computersComponent));
            _monitorClientsComponent = monitorClientsComponent ?? throw new ArgumentNullException(nameof(monitorClientsComponent));
            _outboundAddressesProvider = outboundAddressesProvider ?? throw new ArgumentNullException(nameof(outboundAddressesProvider));
            _outboundConnectionErrorReporter = outboundConnectionErrorReporter ?? throw new ArgumentNullException(nameof(outboundConnectionErrorReporter));
            _agentSettingsComponent = agentSettingsComponent ?? throw new ArgumentNullException(nameof(agentSettingsComponent));
            _brokerStatsInspector = brokerStatsInspector ?? throw new ArgumentNullException(nameof(brokerStatsInspector));
        }

        /// <summary>
        /// used by component to get a random broker of the computer's site
        /// </summary>
        public MonitorEndpointData BorrowMonitorServerConnection(string computerName)
        {
            // Stays null if the lookup fails, so the error report goes out without a GUID.
            string computerObjectGuid = null;
            try
            {
                Log.Info($"Getting broker for site {computerName} ...");
                var computerNode = _computersComponent.TryGetComputerByName(computerName);

                if (computerNode == null)
                {
                    throw new ComputerNotFoundInConfigurationException();
                }

                computerObjectGuid = computerNode.ObjectGuid;

                // Only broker-role nodes of the computer's site qualify; after Randomize the first
                // is taken, and FirstOrDefault gives null when none qualify.
                var monitor = _monitorCluster.Nodes.GetNodesForSite(computerNode.SiteId)
                    .Where(node => HasRole(node, eRole.Broker))
                    .Randomize()
                    .FirstOrDefault();

                if (monitor == null)
                {
                    throw new InvalidOperationException(
                       $"There are no brokers available in the cluster for site {computerNode.SiteId}. Cluster size: {_monitorCluster.Nodes.GetNodes().Count()}");
                }

                Log.Info($"Picked broker {monitor.ID} ({monitor.BaseAddress}) for site {computerNode.SiteId}");
                return new MonitorEndpointData(GetOutboundServerAddress(monitor));
            }
            catch (Exception e)
            {
                // Every failure, including a computer that is not found, is reported with whatever
                // GUID is known and then rethrown unchanged.
                _outboundConnectionErrorReporter.Report(
                    "Failed to get broker for computer agent", computerObjectGuid, computerName, e);
                throw;
            }
        }
        
        /// <summary>
        /// Used by broker service to get the least used outbound ready monitor and reserve a connection on that monitor
        /// </summary>
        public MonitorConnectionData AllocateConnection(string computerName,
            IReadOnlyCollection<MonitorEndpointData> monitorsToAvoid)
        {
            string computerObjectGuid = null;
            try
            {
                // The elapsed time is recorded only when a reservation succeeds, because failures
                // leave through the catch blocks before the stats call.
                var stopwatch = new Stopwatch();
                stopwatch.Start();
                Log.Info($"Allocating monitor connection for agent at {computerName}. Monitors to avoid: [{string.Join(", ", monitorsToAvoid.Select(m => m.ServerAddress))}] ...");

                // Checks run in a fixed order: configuration loaded, revision supports outbound,
                // local node is a broker, outbound enabled, computer known, same site. The first
                // unmet condition decides which exception is thrown.
                if (!_computersComponent.IsLoaded)
                {
                    throw new AllocatorNotReadyException("Configuration is not loaded yet");
                }

                if (!_publicConfiguration.OutboundCommunicationFeatureIsSupported())
                {
                    throw new RevisionNotSupportedException($"Outbound connection is not supported for configuration revision {_publicConfiguration.Revision}", _publicConfiguration.Revision);
                }

                // The active role mask is cast to eRole and HasFlag tests only the Broker bit, so
                // other roles may be active as well.
                if (!((eRole)_monitorCluster.Controller.RoleManager.GetRoleActivator().GetActiveRoleMask())
                        .HasFlag(eRole.Broker))
                {
                    throw new AllocatorNotReadyException("Current node is not a broker");
                }

                if (!_agentSettingsComponent.AgentSettings.EnableOutboundCommunication)
                {
                    throw new OutboundCommunicationDisabledException();
                }

                var computerNode = _computersComponent.TryGetComputerByName(computerName);
                if (computerNode == null)
                {
                    throw new ComputerNotFoundInConfigurationException();
                }

                computerObjectGuid = computerNode.ObjectGuid;

                // Site ids are compared case-insensitively, and a broker only serves computers of
                // its own site.
                if (!string.Equals(computerNode.SiteId, _monitorCluster.LocalNode.SiteId, StringComparison.OrdinalIgnoreCase))
                {
                    throw new WrongSiteException($"Broker from site {_monitorCluster.LocalNode.SiteId} cannot connect computer from site {computerNode.SiteId}");
                }

                // Null here means the site has no running monitoring node with nonzero capacity,
                // even after the avoid list is ignored.
                var monitor = GetLeastUsedMonitor(computerNode.SiteId, monitorsToAvoid);
                if (monitor == null)
                {
                    throw new AllocatorNotReadyException($"There are no outbound-ready monitors available in the cluster. Cluster size: {_monitorCluster.Nodes.GetNodes().Count()}");
                }

                var weight = computerNode.GetWeight();
                Log.Info($"Picked monitor {monitor.BaseAddress} ({monitor.CurrentUsage:N0} / {monitor.Capacity:N0}) for agent at {computerName} (weight: {weight:F1})");
                // The weight is added to the local tally before the remote reservation call, so
                // another allocation running meanwhile already sees it when ranking monitors.
                AppendPotentialUsage(monitor, weight);

                var service = monitor.GetConnectionReservationService();

                // The id created on the chosen node is returned to the caller as ReservationId,
                // together with that node's outbound address.
                var connectionId =
                    service.Proxy.ReserveConnection(computerNode.ObjectGuid, computerNode.sName, weight);

                stopwatch.Stop();
                _brokerStatsInspector.AppendReservationDuration(stopwatch.Elapsed);

                var connectionData = new MonitorConnectionData
                {
                    MonitorEndpoint = new MonitorEndpointData(GetOutboundServerAddress(monitor)),
                    ReservationId = connectionId
                };

                return connectionData;
            }
            catch (OutboundCommunicationDisabledException)
            {
                // These three exception types are logged as warnings and rethrown without going
                // through the error reporter.
                Log.Warn($"event_name=OutboundCommunicationDisabled computerName={computerName}");
                throw;
            }
            catch (RevisionNotSupportedException exception)
            {
                Log.Warn($"event_name=OutboundConnectionNotSupportedForOldRevision computerName={computerName} revision={exception.Revision}");
                throw;
            }
            catch (AllocatorNotReadyException exception)
            {
                Log.Warn($"event_name=OutboundEnvironmentIsNotReadyException message={exception.Message}");
                throw;
            }
            catch (Exception exception)
            {
                // All other failures, such as an unknown computer, a wrong site or a failed remote
                // call, go to the error reporter, with the GUID if it was resolved.
                _outboundConnectionErrorReporter.Report(
                    "Failed to allocate outbound connection for computer", computerObjectGuid, computerName, exception);
                throw;
            }
        }

        /// <summary>
        /// When a monitor cannot establish an outbound connection to the agent, the error is passed on
        /// to the monitor node that serves the given endpoint
        /// </summary>
        public void ReportErrorForEstablishingConnection(MonitorEndpointData monitorEndpoint, string computerName,
            string proxyAddress,
            string errorMessage)
        {
            // Searches all cluster nodes regardless of site or role, matching each node's computed
            // outbound address against ServerAddress with ordinal string equality.
            var monitorNode =
                _monitorCluster.Nodes.GetNodes().FirstOrDefault(node =>
                    GetOutboundServerAddress(node) == monitorEndpoint.ServerAddress);

            if (monitorNode == null)
            {
                Log.Error($"event_name=FailedToReportErrorForEstablishingConnectionDueToUnknownNode serverAddress={monitorEndpoint.ServerAddress} computerName={computerName} agentError={errorMessage}");
                throw new InvalidOperationException($"Monitor node is unknown");
            }

            try
            {
                var service = monitorNode.GetConnectionReservationService();
                // Failures of the remote call are logged with the endpoint and agent error, then
                // rethrown to the caller.
                service.Proxy.ReportErrorForEstablishingConnection(computerName, proxyAddress, errorMessage);
            }
            catch (Exception exception)
            {
                Log.Error($"event_name=FailedToReportErrorForEstablishingConnection serverAddress={monitorEndpoint.ServerAddress} computerName={computerName} agentError={errorMessage}", exception);
                throw;
            }
        }

        private string GetOutboundServerAddress(ClusterNode monitorNode)
        {
            // This same mapping is used when filtering avoided monitors and when matching
            // endpoints in error reports, so all three comparisons agree.
            return _outboundAddressesProvider.GetOutboundServerAddress(monitorNode.GetMonitorEndpointData(_monitorClientsComponent));
        }

        private ClusterNode GetLeastUsedMonitor(string siteId, IReadOnlyCollection<MonitorEndpointData> monitorsToAvoid)
        {
            // A candidate must be in the site, hold the Monitoring role, have its outbound agent
            // server running and report positive Capacity. The capacity check also keeps the
            // ranking from dividing by zero.
            var monitors = _monitorCluster.Nodes.GetNodesForSite(siteId)
                .Where(node => HasRole(node, eRole.Monitoring))
                .Where(node => node.OutboundAgentServerIsRunning)
                .Where(node => node.Capacity > 0)
                .ToList();

            // An avoided monitor is dropped only while some other candidate remains; if every
            // candidate is avoided, the full list is ranked instead.
            var monitorsNotToAvoid = monitors
                .Where(node => monitorsToAvoid.All(proxy => proxy.ServerAddress != GetOutboundServerAddress(node)))
                .ToList();

            // Ranking is by load ratio. Example: A with ActualUsage 50, 10 outstanding weight and
            // Capacity 100 scores 0.6. B with 30 usage, nothing outstanding and Capacity 40 scores
            // 0.75. A is chosen. OrderBy is stable, so ties keep list order.
            return (monitorsNotToAvoid.Any() ? monitorsNotToAvoid : monitors)
                .OrderBy(connection => GetMonitorUsage(connection) / connection.Capacity)
                .FirstOrDefault();
        }

        private static bool HasRole(ClusterNode node, eRole role)
        {
            // True only when every bit of role is set in the node's Role, so a node with several
            // roles matches each of them.
            return node.Role.HasFlag(role);
        }

        /// <summary>
        /// returns the monitor's actual usage plus the weight sum of its outstanding reservations
        /// </summary>
        private float GetMonitorUsage(ClusterNode node)
        {
            // A stale tally counts as zero here but is not removed; only AppendPotentialUsage
            // resets it.
            lock (_weightSumByMonitor)
            {
                float outstandingReservations = 0;
                if (_weightSumByMonitor.TryGetValue(node.ID, out var usage) && !IsObsolete(usage, node))
                {
                    outstandingReservations = usage.WeightSum;
                }

                return node.ActualUsage + outstandingReservations;
            }
        }

        private void AppendPotentialUsage(ClusterNode node, float weight)
        {
            lock (_weightSumByMonitor)
            {
                // Once the node has been seen since the old tally began, the new weight starts a
                // fresh tally with a fresh Timestamp.
                RemoveObsolete(node);
                if (!_weightSumByMonitor.TryGetValue(node.ID, out var usage))
                {
                    usage = new MonitorUsageInfo { WeightSum = 0, Timestamp = DateTime.UtcNow };
                    _weightSumByMonitor.Add(node.ID, usage);
                }

                // Timestamp does not move on additions, so everything added to a tally is dropped
                // together. Example: a tally starts at t0 with 2.0 and gets 1.5 at t1; once
                // LastSeen passes t0, both are ignored.
                usage.WeightSum += weight;
            }
        }

        private void RemoveObsolete(ClusterNode node)
        {
            if (_weightSumByMonitor.TryGetValue(node.ID, out var monitorUsage) && IsObsolete(monitorUsage, node))
            {
                monitorUsage.WeightSum = 0;
                monitorUsage.Timestamp = DateTime.UtcNow;
            }
        }

        private static bool IsObsolete(MonitorUsageInfo info, ClusterNode node)
        {
            return info.Timestamp < node.LastSeen;
        }
    }
}
