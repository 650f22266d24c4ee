/*
 * Picks cluster nodes for agents that connect outbound. GetEndpoint returns a broker from the
 * agent's site. BuildConnection runs on a broker: it checks that outbound connections are
 * possible, picks the least loaded monitor in the site and reserves a connection on it.
 * ApplyEndpointSettings passes an agent's connection error to the node whose outbound address
 * matches the endpoint. A monitor's load is its ActualUsage plus the weight this broker has sent
 * it and recorded in a shared dictionary. That dictionary is reached only under a lock on itself,
 * and its entries are cleared once the node is seen again.
 */
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using log4net;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Broker;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Exceptions;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Extensions;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Communication.Outbound;
using CalnoRix.ZalriVio.CoreComponents;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

/*
 * Behavior of BrokerManager:
 *  * A monitor's "weight" is the records it manages, divided by its capacity
 *  * A monitor's weight increases for each pending allocation
 *  * There's no guarantee which monitor is returned in weight ties
 */
namespace FolderTreeSync
{
    internal class BrokerManager : IMonitorEndpointProvider
    {
        private static readonly ILog Log = LogManager.GetLogger("BrokerManager");

        private readonly MonitorCluster _monitorCluster;
        private readonly IPublicConfiguration _publicConfiguration;
        private readonly IComputersComponent _computersComponent;
        private readonly IMonitorClientsComponent _monitorClientsComponent;
        private readonly IOutboundAddressesProvider _outboundAddressesProvider;
        private readonly IOperationFailureLogger _outboundConnectionErrorReporter;
        private readonly IAgentSettingsComponent _agentSettingsComponent;
        private readonly IBrokerStatsInspector _brokerStatsInspector;

        /// <summary>
        /// Keyed by node ID. Each entry holds the sum of computer weights this broker has sent to
        /// that node since the entry's timestamp. Every read or write happens inside lock
        /// (_pendingWeights), because several allocations may run at once.
        /// </summary>
        private readonly Dictionary<string, WeightEntry> _pendingWeights = new Dictionary<string, WeightEntry>();

        public BrokerManager(
            MonitorCluster monitorCluster,
            IPublicConfiguration publicConfiguration,
            IComputersComponent computersComponent,
            IMonitorClientsComponent monitorClientsComponent,
            IOutboundAddressesProvider outboundAddressesProvider,
            IOperationFailureLogger outboundConnectionErrorReporter,
            IAgentSettingsComponent agentSettingsComponent,
            IBrokerStatsInspector brokerStatsInspector)
        {
            // Each dependency is checked here, so a missing one fails when the object is built
            // rather than on a later call.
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
        /// Gets a broker of the agent's site.
        /// </summary>
        /// <param name="computerName">Name of computer agent</param>
        /// <returns>Outbound endpoint of the broker to connect to</returns>
        public MonitorEndpointData GetEndpoint(string computerName)
        {
            // Stays null until the computer is found, so a failure from the lookup is reported
            // with a null guid.
            string objectGuid = null;
            try
            {
                Log.Info("Getting broker for site " + computerName + " ...");

                cuComputerTreeItem computer = _computersComponent.TryGetComputerByName(computerName);
                if (computer == null)
                {
                    throw new ComputerNotFoundInConfigurationException();
                }

                objectGuid = computer.ObjectGuid;
                // Takes the site's nodes that carry the Broker role. The order that Randomize
                // gives decides which broker comes first, so repeated calls can give different
                // brokers.
                var broker = _monitorCluster.Nodes
                    .GetNodesForSite(computer.SiteId)
                    .Where(node => HasRole(node, eRole.Broker))
                    .Randomize()
                    .FirstOrDefault();

                if (broker == null)
                {
                    // The message gives the node count of the whole cluster, across every site,
                    // not just this site.
                    throw new InvalidOperationException($"There are no brokers available in the cluster for site {computer.SiteId}. Cluster size: {_monitorCluster.Nodes.GetNodes().Count()}");
                }

                Log.Info("Picked broker " + broker.ID + " (" + broker.BaseAddress + ") for site " + computer.SiteId);
                return new MonitorEndpointData(GetOutboundAddress(broker));
            }
            catch (Exception ex)
            {
                // Every failure in this method, including a computer that is not found, is
                // reported with the guid and name, then rethrown unchanged.
                _outboundConnectionErrorReporter.LogOperationFailureDetails("Failed to get broker for computer agent", objectGuid, computerName, ex);
                throw;
            }
        }

        /// <summary>
        /// Allocates a monitor connection for the agent, avoiding the given monitors where possible.
        /// </summary>
        /// <param name="computerName">Name of computer agent</param>
        /// <param name="endpointsToAvoid">Monitors the agent should not be sent to</param>
        /// <returns>Endpoint of the picked monitor and the reservation made on it</returns>
        public MonitorConnectionData BuildConnection(string computerName, IReadOnlyCollection<MonitorEndpointData> endpointsToAvoid)
        {
            string objectGuid = null;
            try
            {
                // The stopwatch spans the checks, the monitor choice and the remote reservation.
                // Only successful runs reach AppendReservationDuration, because a throw skips it.
                var stopWatch = new Stopwatch();
                stopWatch.Start();

                Log.Info($"Allocating monitor connection for agent at {computerName}. Monitors to avoid: [{string.Join(", ", endpointsToAvoid.Select(endpoint => endpoint.ServerAddress))}] ...");

                // Perform validations and throw exceptions if needed
                if (!_computersComponent.IsLoaded)
                {
                    throw new InternalErrorException("Configuration is not loaded yet");
                }

                if (!_publicConfiguration.OutboundCommunicationFeatureIsSupported())
                {
                    throw new RevisionNotSupportedException($"Outbound connection is not supported for configuration revision {_publicConfiguration.Revision}", _publicConfiguration.Revision);
                }

                // The active role mask of the local node is cast to eRole. Allocation is refused
                // unless this node is acting as a broker right now.
                if (!((eRole)_monitorCluster.Controller.RoleManager.GetRoleActivator().GetActiveRoleMask()).HasFlag(eRole.Broker))
                {
                    throw new InternalErrorException("Current node is not a broker");
                }

                if (!_agentSettingsComponent.AgentSettings.EnableOutboundCommunication)
                {
                    throw new OutboundCommunicationDisabledException();
                }

                cuComputerTreeItem computer = _computersComponent.TryGetComputerByName(computerName);
                if (computer == null)
                {
                    throw new ComputerNotFoundInConfigurationException();
                }

                objectGuid = computer.ObjectGuid;
                // Site IDs are compared without regard to case. A broker serves only computers
                // from its own site.
                if (!string.Equals(computer.SiteId, _monitorCluster.LocalNode.SiteId, StringComparison.OrdinalIgnoreCase))
                {
                    throw new WrongSiteException("Broker from site " + _monitorCluster.LocalNode.SiteId + " cannot connect computer from site " + computer.SiteId);
                }

                // Pick monitor
                ClusterNode clusterNode = SelectMonitor(computer.SiteId, endpointsToAvoid);
                if (clusterNode == null)
                {
                    throw new InternalErrorException($"There are no outbound-ready monitors available in the cluster. Cluster size: {_monitorCluster.Nodes.GetNodes().Count()}");
                }

                // The pending weight is added before the remote reservation call, so concurrent
                // selections already count this allocation. If ReserveConnection throws, the added
                // weight stays until the entry goes stale.
                var weight = computer.GetWeight();
                Log.Info($"Picked monitor {clusterNode.BaseAddress} ({clusterNode.CurrentUsage:N0} / {clusterNode.Capacity:N0}) for agent at {computerName} (weight: {weight:F1})");
                AddPendingWeight(clusterNode, weight);

                string reservationId = clusterNode.GetConnectionReservationService().Proxy.ReserveConnection(computer.ObjectGuid, computer.sName, weight);
                stopWatch.Stop();

                _brokerStatsInspector.AppendReservationDuration(stopWatch.Elapsed);

                string address = GetOutboundAddress(clusterNode);
                return new MonitorConnectionData
                {
                    MonitorEndpoint = new MonitorEndpointData(address),
                    ReservationId = reservationId,
                };
            }
            catch (OutboundCommunicationDisabledException)
            {
                // Disabled outbound communication, an unsupported revision and internal errors are
                // logged as warnings and skip the failure reporter. These catches must stay above
                // catch (Exception), or they would never be reached.
                Log.Warn("event_name=OutboundCommunicationDisabled computerName=" + computerName);
                throw;
            }
            catch (RevisionNotSupportedException revisionException)
            {
                Log.Warn($"event_name=OutboundConnectionNotSupportedForOldRevision computerName={computerName} revision={revisionException.Revision}");
                throw;
            }
            catch (InternalErrorException internalException)
            {
                // This also covers the case where no monitor is ready, raised by the selection
                // step as an InternalErrorException.
                Log.Warn("event_name=OutboundEnvironmentIsNotReadyException message=" + internalException.Message);
                throw;
            }
            catch (Exception ex)
            {
                // ComputerNotFound, WrongSite and failures of the reservation call itself land
                // here.
                _outboundConnectionErrorReporter.LogOperationFailureDetails("Failed to allocate outbound connection for computer", objectGuid, computerName, ex);
                throw;
            }
        }

        public void ApplyEndpointSettings(MonitorEndpointData endpoint, string computerName, string errorCode, string agentError)
        {
            // Searches nodes in all sites and takes the first one whose computed outbound address
            // is exactly equal to the endpoint's ServerAddress. Endpoints built by
            // GetOutboundAddress therefore match.
            ClusterNode clusterNode = _monitorCluster.Nodes
                .GetNodes()
                .FirstOrDefault(node => GetOutboundAddress(node) == endpoint.ServerAddress);

            if (clusterNode == null)
            {
                Log.Error("event_name=FailedToReportErrorForEstablishingConnectionDueToUnknownNode serverAddress=" + endpoint.ServerAddress + " computerName=" + computerName + " agentError=" + agentError);
                // An unknown address is logged and thrown before any remote call is made.
                throw new InvalidOperationException("Monitor node is unknown");
            }

            try
            {
                // A failure of the remote report is logged with the same fields plus the
                // exception, then rethrown.
                clusterNode.GetConnectionReservationService().Proxy.ReportErrorForEstablishingConnection(computerName, errorCode, agentError);
            }
            catch (Exception ex)
            {
                Log.Error("event_name=FailedToReportErrorForEstablishingConnection serverAddress=" + endpoint.ServerAddress + " computerName=" + computerName + " agentError=" + agentError, ex);
                throw;
            }
        }

        private string GetOutboundAddress(ClusterNode clusterNode)
        {
            // The node's address is resolved through the monitor clients component and then mapped
            // to its outbound form. All address matching in this class uses this mapping.
            return _outboundAddressesProvider.GetOutboundServerAddress(ClusterNodeExtensions.GetNodeAddress(clusterNode, _monitorClientsComponent));
        }

        private ClusterNode SelectMonitor(string siteId, IReadOnlyCollection<MonitorEndpointData> endpointsToAvoid)
        {
            // A ready monitor has the Monitoring role, a running outbound agent server and a
            // capacity above zero. The capacity check also keeps the later division by Capacity
            // from dividing by zero.
            var readyMonitors = _monitorCluster.Nodes.GetNodesForSite(siteId)
                .Where(node => HasRole(node, eRole.Monitoring))
                .Where(node => node.OutboundAgentServerIsRunning)
                .Where(node => node.Capacity > 0f)
                .ToList();

            // Drops monitors whose outbound address matches any endpoint to avoid. With an empty
            // avoid list, All is true, so every ready monitor is kept.
            var preferredMonitors = readyMonitors
                .Where(node => endpointsToAvoid.All(endpoint => endpoint.ServerAddress != GetOutboundAddress(node)))
                .ToList();

            // If every ready monitor is avoided, the avoided ones are used anyway. Example: usage
            // 40 plus pending 20 on capacity 100 gives 0.6, and usage 20 on capacity 50 gives 0.4,
            // so the second is picked. Returns null when no monitor is ready.
            return (!preferredMonitors.Any() ? readyMonitors : preferredMonitors)
                .OrderBy(node => GetTotalWeight(node) / node.Capacity)
                .FirstOrDefault();
        }

        private static bool HasRole(ClusterNode clusterNode, eRole role)
        {
            return clusterNode.Role.HasFlag(role);
        }

        private float GetTotalWeight(ClusterNode clusterNode)
        {
            // A stale entry is ignored here but left in place. AddPendingWeight resets it on the
            // next allocation to that node.
            lock (_pendingWeights)
            {
                var pendingWeight = 0.0f;
                if (_pendingWeights.TryGetValue(clusterNode.ID, out var weightEntry)
                    && !IsStale(weightEntry, clusterNode))
                {
                    pendingWeight = weightEntry.WeightSum;
                }

                // ActualUsage is used here, while the log line in BuildConnection shows
                // CurrentUsage.
                return clusterNode.ActualUsage + pendingWeight;
            }
        }

        private void AddPendingWeight(ClusterNode clusterNode, float weight)
        {
            lock (_pendingWeights)
            {
                // Example: the entry started at T and the node's LastSeen is later than T. The sum
                // goes back to 0 and the timestamp to now, so only weight added from now on is
                // counted.
                ResetIfStale(clusterNode);
                if (!_pendingWeights.TryGetValue(clusterNode.ID, out var weightEntry))
                {
                    // A new entry starts at zero with the current UTC time. The line below then
                    // adds the weight, the same as for an existing entry.
                    weightEntry = new WeightEntry
                    {
                        WeightSum = 0.0f,
                        Timestamp = DateTime.UtcNow,
                    };
                    _pendingWeights.Add(clusterNode.ID, weightEntry);
                }

                // WeightEntry is a class, so changing the instance from TryGetValue updates the
                // stored entry without writing it back.
                weightEntry.WeightSum += weight;
            }
        }

        private void ResetIfStale(ClusterNode clusterNode)
        {
            // Has no lock of its own. It is called only from AddPendingWeight, inside that
            // method's lock.
            if (_pendingWeights.TryGetValue(clusterNode.ID, out var weightEntry)
                && IsStale(weightEntry, clusterNode))
            {
                weightEntry.WeightSum = 0.0f;
                weightEntry.Timestamp = DateTime.UtcNow;
            }
        }

        private static bool IsStale(WeightEntry weightEntry, ClusterNode clusterNode)
        {
            // An entry is stale once the node's LastSeen is later than the time the entry was
            // started or last reset. From then on only ActualUsage counts toward the load.
            return weightEntry.Timestamp < clusterNode.LastSeen;
        }

        /// <summary>
        /// A mutable reference type, so entries can be changed in place inside the dictionary.
        /// Thread safety comes from the owner's lock, not from this type.
        /// </summary>
        private class WeightEntry
        {
            private float _weightSum;

            private DateTime _timestamp;

            public float WeightSum
            {
                get
                {
                    return _weightSum;
                }
                set
                {
                    _weightSum = value;
                }
            }

            public DateTime Timestamp
            {
                get
                {
                    return _timestamp;
                }
                set
                {
                    _timestamp = value;
                }
            }
        }
    }
}
