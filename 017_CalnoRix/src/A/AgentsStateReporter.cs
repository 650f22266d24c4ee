/*
 * Builds agent error reports from the agents state repository and passes them to the injected
 * writer, tagging each report with the local monitor node's id and name. ReportAgentErrorsAsync
 * takes a snapshot of pending errors and turns each computer and connection type group into a
 * contract through ConvertToAgentsErrors and ConvertToAgentError. It awaits the writer's Z call
 * and only after that removes the snapshotted errors from the repository. GetMonitorInfo resolves
 * the monitor identity afresh for every report from the cluster and the monitor client
 * configuration.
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
        #region Constructors

        /// <summary>
        /// All five dependencies are required, and a null one throws ArgumentNullException when the
        /// object is built rather than at first use.
        /// </summary>
        public AgentsStateReporter(IMonitorCluster monitorCluster, IAgentsStateRepository agentsStateRepository,
            QDV agentsStateWriter,
            IMonitorClientsComponent monitorClientsComponent, ISystemClock systemClock)
        {
            _monitorCluster = monitorCluster ?? throw new ArgumentNullException(nameof(monitorCluster));
            _agentsStateRepository = agentsStateRepository ?? throw new ArgumentNullException(nameof(agentsStateRepository));
            _agentsStateWriter = agentsStateWriter ?? throw new ArgumentNullException(nameof(agentsStateWriter));
            _monitorClientsComponent = monitorClientsComponent ?? throw new ArgumentNullException(nameof(monitorClientsComponent));
            _systemClock = systemClock ?? throw new ArgumentNullException(nameof(systemClock));
        }

        #endregion
        #region Private fields

        private static readonly ILog Logger = LogManager.GetLogger("AgentsStateReporter");
        private readonly IMonitorCluster _monitorCluster;
        private readonly IAgentsStateRepository _agentsStateRepository;
        private readonly QDV _agentsStateWriter;
        private readonly IMonitorClientsComponent _monitorClientsComponent;
        private readonly ISystemClock _systemClock;
        /// <summary>
        /// Starts as an empty dictionary, so code reading it through ReportedAgentStates gets an
        /// empty map rather than null before any assignment.
        /// </summary>
        IReadOnlyDictionary<AgentConnectionKey, AgentStateData> _reportedAgentStates =
            new Dictionary<AgentConnectionKey, AgentStateData>();

        #endregion

        #region Private function fields
        private IReadOnlyDictionary<AgentConnectionKey, AgentStateData> ReportedAgentStates { get => _reportedAgentStates; set => _reportedAgentStates = value; }
        #endregion
        #region Public methods

        public async Task ReportAgentErrorsAsync(CancellationToken cancellationToken)
        {
            Logger.Debug("event_name=ReportingAgentErrors");
            // GetAgentErrors returns copied lists, so errors added while this report is in flight
            // are not in agentErrors and are not passed to the removal below.
            var agentErrors = _agentsStateRepository.GetAgentErrors();

            // With nothing pending, no request is built and GetMonitorInfo is not called, so a
            // missing monitor client configuration does not fail an empty report.
            if (agentErrors.Any())
            {
                var updateErrorsRequest = new ReportAgentErrorsRequest
                {
                    MonitorInfo = GetMonitorInfo(),
                    AgentErrors = agentErrors.Select(error => ConvertToAgentsErrors(error.Key, error.Value)).ToList()
                };

                // Remove all errors that were reported successfully.
                await _agentsStateWriter.Z(updateErrorsRequest, cancellationToken);
                // Runs only once the Z call has completed without throwing. If it throws or is
                // cancelled, the errors stay in the repository and are picked up again by the next
                // report.
                _agentsStateRepository.RemoveAgentErrors(agentErrors);
            }

            // Count is the number of computer and connection type groups, not of single errors:
            // two errors for one computer and type log count=1.
            Logger.Debug($"event_name=ReportedAgentErrors count={agentErrors.Count}");
        }

        #endregion

        #region Private methods

        /// <summary>
        /// The key supplies the computer name, and its connection type is passed through EDV.Z.
        /// Each stored error becomes one entry in Errors, in the order the collection yields them.
        /// </summary>
        private AgentErrorsDataContract ConvertToAgentsErrors(AgentErrorsKey agentErrorsKey,
            IReadOnlyCollection<AgentErrorData> agentErrorsData)
        {
            var agentErrors = new AgentErrorsDataContract
            {
                AgentConnectionInfo = new AgentConnectionInfoDataContract
                {
                    ComputerName = agentErrorsKey.ComputerName,
                    ConnectionType = EDV.Z(agentErrorsKey.ConnectionType)
                },
                Errors = agentErrorsData.Select(ConvertToAgentError).ToList()
            };

            return agentErrors;
        }

        /// <summary>
        /// Message and timestamp are copied as they are, and the details dictionary is flattened
        /// into one name and value entry per key.
        /// </summary>
        private AgentErrorDataContract ConvertToAgentError(AgentErrorData agentErrorData)
        {
            var agentError = new AgentErrorDataContract
            {
                ErrorMessage = agentErrorData.Error,
                Details = agentErrorData.ErrorDetails.Select(detail =>
                        new ErrorDetailsEntryDataContract
                        {
                            PropertyName = detail.Key,
                            PropertyValue = detail.Value
                        })
                    .ToList(),
                ErrorDateTime = agentErrorData.Timestamp
            };

            return agentError;
        }

        /// <summary>
        /// The monitor is identified by the cluster's local node id. Its name is the ServrFQDN of
        /// that node's monitor client configuration.
        /// </summary>
        private MonitorInfoDataContract GetMonitorInfo()
        {
            var monitorId = _monitorCluster.LocalNodeId;
            var monitorClient = _monitorClientsComponent.GetMonitorClient(monitorId);
            if (monitorClient == null)
            {
                // Throwing here aborts the report before anything is sent, so the pending errors
                // are kept for a later attempt.
                throw new InvalidOperationException($"Monitor client configuration for node {monitorId} is missing");
            }

            var machineInfo = new MonitorInfoDataContract
            {
                MonitorId = monitorId,
                MonitorName = monitorClient.ServrFQDN
            };

            return machineInfo;
        }

        #endregion
    }
}
