/*
 * Reports the agent connection states and agent errors held in the agents-state repository through
 * IAgentStateReporter, tagging each request with the local monitor's id and server name. StopAsync
 * sends every current state as a Full update, StartAsync sends only states that differ from the
 * last reported snapshot as a Delta, and PauseAsync sends and then clears the accumulated errors.
 * The ReportedAgentStates snapshot links the two state paths: UpdateAgentStates replaces it only
 * after a send returns, so the next delta is computed against what was last sent. Until a send
 * succeeds the snapshot is empty, so a delta reports every current agent.
 */
using ZalriVio.AgentState.Contracts;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using log4net;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting;
using CalnoRix.ZalriVio.CoreComponents;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AgentConnectionInfoDataContract = ZalriVio.AgentState.Contracts.AgentConnectionInfoDataContract;
using AgentErrorDataContract = ZalriVio.AgentState.Contracts.AgentErrorDataContract;
using AgentStateDataContract = ZalriVio.AgentState.Contracts.AgentStateDataContract;
using ErrorDetailsEntryDataContract = ZalriVio.AgentState.Contracts.ErrorDetailsEntryDataContract;
using InformationSourceInfoDataContract = ZalriVio.AgentState.Contracts.InformationSourceInfoDataContract;
using MonitorInfoDataContract = ZalriVio.AgentState.Contracts.MonitorInfoDataContract;

namespace FolderTreeSync
{
    internal class AgentsStateReporter : IBackgroundWorker
    {
        private readonly IMonitorCluster _monitorCluster;

        /// <summary>
        /// Provides access to agents state.
        /// </summary>
        private readonly IAgentsStateRepository _agentsStateRepository;

        /// <summary>
        /// Receives both the state update requests and the error reports.
        /// </summary>
        private readonly IAgentStateReporter _agentsStateWriter;
        private readonly IMonitorClientsComponent _monitorClientsComponent;
        private readonly ISystemClock _systemClock;

        public AgentsStateReporter(
            IMonitorCluster monitorCluster,
            IAgentsStateRepository agentsStateRepository,
            IAgentStateReporter agentsStateWriter,
            IMonitorClientsComponent monitorClientsComponent,
            ISystemClock systemClock)
        {
            _monitorCluster = monitorCluster ?? throw new ArgumentNullException(nameof(monitorCluster));
            _agentsStateRepository = agentsStateRepository ?? throw new ArgumentNullException(nameof(agentsStateRepository));
            _agentsStateWriter = agentsStateWriter ?? throw new ArgumentNullException(nameof(agentsStateWriter));
            _monitorClientsComponent = monitorClientsComponent ?? throw new ArgumentNullException(nameof(monitorClientsComponent));
            _systemClock = systemClock ?? throw new ArgumentNullException(nameof(systemClock));
        }

        private static readonly ILog _log = LogManager.GetLogger("AgentsStateReporter");

        /// <summary>
        /// Holds the repository dictionary passed to the last UpdateAgentStates call that finished
        /// sending. StartAsync compares the current repository contents against it.
        /// </summary>
        private IReadOnlyDictionary<AgentConnectionKey, AgentStateData> ReportedAgentStates { get; set; } = new Dictionary<AgentConnectionKey, AgentStateData>();

        /// <summary>
        /// Send full agents state report.
        /// </summary>
        /// <param name="cancellationToken">Cancellation token.</param>
        public async Task StopAsync(CancellationToken cancellationToken)
        {
            _log.Info("event_name=ReportingFullAgentsState");

            var agentsState = _agentsStateRepository.GetAgentsState();

            // The whole current state is sent even when the repository is empty, because Full
            // updates are never skipped in UpdateAgentStates.
            var agentStatesToReport = agentsState
                .Select(agentState => AgentStateMappingExtensions.ToAgentStateDataContract(agentState))
                .ToList();

            await UpdateAgentStates(agentStatesToReport, UpdateType.Full, agentsState, cancellationToken);

            _log.Info($"event_name=ReportedFullAgentsState count={agentStatesToReport.Count}");
        }

        /// <summary>
        /// Send agents state change report.
        /// </summary>
        /// <param name="cancellationToken">Cancellation token.</param>
        public async Task StartAsync(CancellationToken cancellationToken)
        {
            _log.Debug("event_name=ReportingAgentsStateDelta");

            var agentsState = _agentsStateRepository.GetAgentsState();
            var agentStatesToReport = new List<AgentStateDataContract>();

            foreach (var agentState in agentsState)
            {
                // An agent is reported when it is new since the last send or when its state's
                // Equals returns false against the reported one. Unchanged agents are left out.
                if (!ReportedAgentStates.TryGetValue(agentState.Key, out var reportedAgentState)
                    || !agentState.Value.Equals(reportedAgentState))
                {
                    agentStatesToReport.Add(AgentStateMappingExtensions.ToAgentStateDataContract(agentState));
                }
            }

            // Agents that were in the last reported snapshot but are gone from the repository are
            // reported as NotInstalled, stamped with the current clock time and carrying no
            // information sources. For example, with snapshot {A, B} and current {B changed, C},
            // the request holds B, C and a NotInstalled entry for A, so the logged count is 3.
            foreach (var reportedAgentState in ReportedAgentStates)
            {
                if (!agentsState.ContainsKey(reportedAgentState.Key))
                {
                    agentStatesToReport.Add(new AgentStateDataContract
                    {
                        AgentConnectionInfo = AgentStateMappingExtensions.ToAgentConnectionInfoDataContract(reportedAgentState),
                        State = ConnectionState.NotInstalled,
                        StateUpdateTimestamp = _systemClock.UtcNow,
                        InformationSources = Array.Empty<InformationSourceInfoDataContract>(),
                    });
                }
            }

            // After this delta is sent, a removed agent such as A drops out of the snapshot, so it
            // is reported as NotInstalled only once.
            await UpdateAgentStates(agentStatesToReport, UpdateType.Delta, agentsState, cancellationToken);

            _log.Debug($"event_name=ReportedAgentsStateDelta count={agentStatesToReport.Count}");
        }

        private MonitorInfoDataContract CreateMonitorInfoDataModel()
        {
            var localMonitorId = _monitorCluster.LocalNodeId;

            var monitorClient = _monitorClientsComponent.GetMonitorClient(localMonitorId);

            // Throwing here aborts the report before anything is sent. The snapshot and stored
            // errors stay as they were, and the same changes are offered again on the next call.
            if (monitorClient == null)
            {
                throw new InvalidOperationException($"Monitor client configuration for node {localMonitorId} is missing");
            }

            return new MonitorInfoDataContract
            {
                MonitorId = localMonitorId,
                MonitorName = monitorClient.ServrFQDN,
            };
        }

        /// <summary>
        /// Send agent errors report.
        /// </summary>
        /// <param name="cancellationToken">Cancellation token.</param>
        public async Task PauseAsync(CancellationToken cancellationToken)
        {
            _log.Debug("event_name=ReportingAgentErrors");

            var allErrors = _agentsStateRepository.GetAgentErrors();

            // With no errors nothing is sent, and the monitor client lookup is skipped as well.
            if (!allErrors.Any())
            {
                _log.Debug($"event_name=ReportedAgentErrors count={allErrors.Count}");
                return;
            }

            var request = new ReportAgentErrorsRequest
            {
                MonitorInfo = CreateMonitorInfoDataModel(),
                AgentErrors = allErrors.Select(kvp => new AgentErrorsDataContract
                {
                    AgentConnectionInfo = new AgentConnectionInfoDataContract
                    {
                        ComputerName = kvp.Key.ComputerName,
                        ConnectionType = AgentStateMappingExtensions.ToAgentConnectionType(kvp.Key.ConnectionType),
                    },
                    Errors = kvp.Value.Select(e => new AgentErrorDataContract
                    {
                        ErrorMessage = e.Error,
                        Details = e.ErrorDetails.Select(detail => new ErrorDetailsEntryDataContract
                        {
                            PropertyName = detail.Key,
                            PropertyValue = detail.Value,
                        }).ToList(),
                        ErrorDateTime = e.Timestamp,
                    }).ToList(),
                }).ToList(),
            };

            // If this call throws, RemoveAgentErrors is not reached and the errors remain for a
            // later attempt.
            await _agentsStateWriter.ReportAgentErrors(request, cancellationToken);

            // Only the errors read at the start are removed, so errors added during the send are
            // kept for the next report.
            _agentsStateRepository.RemoveAgentErrors(allErrors);

            _log.Debug($"event_name=ReportedAgentErrors count={allErrors.Count}");
        }

        /// <summary>
        /// Send agents state report.
        /// </summary>
        private async Task UpdateAgentStates(
            IReadOnlyCollection<AgentStateDataContract> agentStates,
            UpdateType updateType,
            IReadOnlyDictionary<AgentConnectionKey, AgentStateData> reportedAgentStates,
            CancellationToken cancellationToken)
        {
            // An empty Delta means nothing changed, so no request is made and the snapshot is left
            // untouched.
            if (updateType == UpdateType.Delta && !agentStates.Any())
            {
                return;
            }

            var request = new UpdateAgentsStateRequest
            {
                MonitorInfo = CreateMonitorInfoDataModel(),
                AgentStates = agentStates.ToList(),
                UpdateType = updateType,
            };

            await _agentsStateWriter.UpdateAgentsState(request, cancellationToken);

            // The snapshot is replaced only after the send completes without an exception, so a
            // failed or cancelled send leaves the previous baseline in place for the next delta.
            ReportedAgentStates = reportedAgentStates;
        }
    }
}
