/*
 * Sends collected agent errors to a remote writer on behalf of the local monitor node.
 * ReportAgentErrorsAsync takes a snapshot from the repository, maps each computer and
 * connection-type group with its errors into data contracts, stamps the request with this node's
 * identity from GetMonitorInfo, awaits the writer, and only after that hands the same snapshot
 * back to the repository for removal. The constructor requires every dependency to be non-null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.AgentState.Contracts;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using log4net;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting;
using CalnoRix.ZalriVio.CoreComponents;

namespace A
{
    internal partial class AgentsStateReporter : IAgentsStateReporter
    {
        private static readonly ILog Log = LogManager.GetLogger("AgentsStateReporter");
        
        private readonly IMonitorCluster _monitorCluster;
        private readonly IAgentsStateRepository _agentsStateRepository;
        private readonly XPS _agentsStateWriter;
        private readonly IMonitorClientsComponent _monitorClientsComponent;
        private readonly ISystemClock _systemClock;

        /// <summary>
        /// Starts as an empty dictionary, so reads through ReportedAgentStates before the first
        /// assignment see no entries instead of null.
        /// </summary>
        private IReadOnlyDictionary<AgentConnectionKey, AgentStateData> _reportedAgentStates =
            new Dictionary<AgentConnectionKey, AgentStateData>();

        public AgentsStateReporter(IMonitorCluster monitorCluster, IAgentsStateRepository agentsStateRepository,
            XPS agentsStateWriter, IMonitorClientsComponent monitorClientsComponent, ISystemClock systemClock)
        {
            // Each dependency is required; a null argument throws ArgumentNullException naming
            // that parameter.
            _monitorCluster = monitorCluster ?? throw new ArgumentNullException("monitorCluster");
            _agentsStateRepository = agentsStateRepository ?? throw new ArgumentNullException("agentsStateRepository");
            _agentsStateWriter = agentsStateWriter ?? throw new ArgumentNullException("agentsStateWriter");
            _monitorClientsComponent = monitorClientsComponent ?? throw new ArgumentNullException("monitorClientsComponent");
            _systemClock = systemClock ?? throw new ArgumentNullException("systemClock");
        }

        private IReadOnlyDictionary<AgentConnectionKey, AgentStateData> ReportedAgentStates
        {
            get { return _reportedAgentStates; }
            set { _reportedAgentStates = value; }
        }

        public async Task ReportAgentErrorsAsync(CancellationToken m_StopTimerCancellationToken)
        {
            Log.Debug("event_name=ReportingAgentErrors");

            IReadOnlyDictionary<AgentErrorsKey, IReadOnlyCollection<AgentErrorData>> agentErrors =
                _agentsStateRepository.GetAgentErrors();
            // An empty snapshot sends nothing and removes nothing; the debug line below still runs
            // and logs count=0.
            if (agentErrors.Any())
            {
                // GetMonitorInfo runs while this request is built, so a missing monitor client
                // throws before anything is sent or removed.
                ReportAgentErrorsRequest request = new ReportAgentErrorsRequest
                {
                    MonitorInfo = GetMonitorInfo(),
                    AgentErrors = agentErrors.Select(x => new AgentErrorsDataContract
                    {
                        AgentConnectionInfo = new AgentConnectionInfoDataContract
                        {
                            ComputerName = x.Key.ComputerName,
                            ConnectionType = APS.Z(x.Key.ConnectionType)
                        },
                        Errors = x.Value.Select(y => new AgentErrorDataContract
                        {
                            ErrorMessage = y.Error,
                            Details = y.ErrorDetails.Select(z => new ErrorDetailsEntryDataContract
                            {
                                PropertyName = z.Key,
                                PropertyValue = z.Value
                            }).ToList(),
                            ErrorDateTime = y.Timestamp
                        }).ToList()
                    }).ToList()
                };

                // If the write throws or the token cancels it, the exception propagates before
                // RemoveAgentErrors runs, so the repository keeps these errors for a later call.
                await _agentsStateWriter.Z(request, m_StopTimerCancellationToken).ConfigureAwait(false);
                // Passes the exact snapshot that was sent rather than clearing the repository, so
                // only the reported keys and collections are handed back for removal.
                _agentsStateRepository.RemoveAgentErrors(agentErrors);
            }

            Log.Debug($"event_name=ReportedAgentErrors count={agentErrors.Count}");
        }

        /// <summary>
        /// Builds the sender identity from the cluster's local node id and the matching monitor
        /// client's ServrFQDN; throws InvalidOperationException when no client is configured for
        /// that node.
        /// </summary>
        private MonitorInfoDataContract GetMonitorInfo()
        {
            string text = _monitorCluster.LocalNodeId;
            var monitorClient = _monitorClientsComponent.GetMonitorClient(text);
            if (monitorClient == null)
            {
                throw new InvalidOperationException($"Monitor client configuration for node {text} is missing");
            }

            return new MonitorInfoDataContract
            {
                MonitorId = text,
                MonitorName = monitorClient.ServrFQDN
            };
        }
    }
}
