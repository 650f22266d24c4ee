/*
 * Reports agent connection state and agent errors through an RPC client. Each AgentStateReporter
 * call tags its logs with a new correlation id, and it logs and then rethrows
 * BaseProtobufClientException. FullStateReporter reads one snapshot from AgentStateProvider and
 * sends either every agent or only the differences from ReportedAgentStates. ReportedAgentStates
 * holds the snapshot from the last send that completed. It is replaced only after
 * UpdateAgentsState returns, so after a failed send the next delta is computed again against the
 * older baseline.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.AgentState.Client;
using ZalriVio.AgentState.Contracts;
using ZalriVio.Client.Base;
using CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections.Providers;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.Utils;
using CalnoRix.ZalriVio.Logging;
using CalnoRix.ZalriVio.Protocol;
using CalnoRix.ZalriVio.Utilities;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Reporting
{
    /// <summary>Uses the RPC mechanism to report agent errors and agent's state.</summary>
    internal partial class AgentStateReporter : AgentMetricsReporter
    {
        /// <summary>
        /// Exceptions from the client other than BaseProtobufClientException propagate without the
        /// failure log line.
        /// </summary>
        private async Task ReportAgentErrors(IReadOnlyCollection<AgentConnectionKey> connnectionKeys)
        {
            var client = GetClient();
            // A fresh id per call ties the start, success and failure log lines of one request
            // together.
            var correlationId = Guid.NewGuid();

            Log.Debug($"event_name=ReportingAgentErrors correlation_id={correlationId}");
            
            try
            {
                await client.ReportAgentErrors(connnectionKeys, correlationId).ConfigureAwait(false);

                Log.Debug($"event_name=ReportedAgentErrors correlation_id={correlationId}");
            }
            catch (BaseProtobufClientException ex)
            {
                Log.Error($"event_name=ReportAgentErrorsFailed status_code={ex.StatusCode} correlation_id={correlationId}", ex);
                // A plain throw keeps the original stack trace and leaves retrying to the caller.
                throw;
            }
        }

        /// <summary>
        /// The client receives the state dictionary, the correlation id and the connection keys.
        /// </summary>
        private async Task ReportAgentsState(IReadOnlyDictionary<AgentConnectionKey, AgentStateData> agentsState, UpdateType updateType, IReadOnlyCollection<AgentConnectionKey> connectionKeys)
        {
            var client = GetClient();
            var correlationId = Guid.NewGuid();

            Log.Debug($"event_name=UpdatingAgentsState correlation_id={correlationId}");
            
            try
            {
                await client.UpdateAgentsState(agentsState, correlationId, connectionKeys).ConfigureAwait(false);

                Log.Debug($"event_name=UpdatedAgentsState correlation_id={correlationId}");
            }
            catch (BaseProtobufClientException ex)
            {
                Log.Error($"event_name=UpdateAgentsStateFailed status_code={ex.StatusCode} correlation_id={correlationId}", ex);
                throw;
            }
        }
    }

    /// <summary>
    /// Reports the full state.
    /// </summary>
    internal partial class FullStateReporter : AgentStateReporterBase
    {
        /// <summary>
        /// An empty Delta returns without a request and leaves the baseline as it is. A Full update
        /// is sent even when the list is empty.
        /// </summary>
        private async Task ReportFullState(ICollection<AgentStateDataContract> agentStates, UpdateType updateType, IReadOnlyDictionary<AgentConnectionKey, AgentStateData> originalAgentsState, IReadOnlyCollection<AgentConnectionKey> connectionKeys)
        {
            if (updateType == UpdateType.Delta && !agentStates.Any())
            {
                return;
            }

            // ToList copies the contracts into the request, so later changes to the passed
            // collection do not affect it.
            var request = new UpdateAgentsStateRequest
            {
                MonitorInfo = GetMonitorInfo(),
                AgentStates = agentStates.ToList(),
                UpdateType = updateType
            };

            await agentStateClient.UpdateAgentsState(request, connectionKeys).ConfigureAwait(false);

            // The baseline becomes the provider snapshot rather than the list that was sent, so
            // the next delta compares against every current agent. If the send throws, this line
            // is never reached.
            ReportedAgentStates = originalAgentsState;
        }

        /// <summary>
        /// Reports the full state.
        /// </summary>
        internal async Task ReportFullState(IReadOnlyCollection<AgentConnectionKey> connectionKeys)
        {
            Log.Info("event_name=ReportingFullAgentsState");

            // This one snapshot is used both to build the contracts and as the new baseline, so
            // the two stay consistent.
            var agentsState = AgentStateProvider.GetAgentsState();

            // ToList runs the projection once, writing each per-agent debug line before sending,
            // and it supplies Count for the final log line.
            var agentStates = agentsState.Select(
                kv =>
                {
                    Log.Debug($"event_name=ReportingFullAgentState agent_guid={kv.Key.AgentGuid} agent_user_session_guid={kv.Key.AgentUserSessionGuid}");

                    return AgentStateContractMapper.GetAgentStateDataContract(kv);
                }).ToList();

            await ReportFullState(agentStates, UpdateType.Full, agentsState, connectionKeys).ConfigureAwait(false);

            Log.Info($"event_name=ReportedFullAgentsState count={agentStates.Count}");
        }

        /// <summary>
        /// Reports the partial state.
        /// </summary>
        public async Task ReportPartialState(IReadOnlyCollection<AgentConnectionKey> connectionKeys)
        {
            Log.Debug("event_name=ReportingAgentsStateDelta");

            var agentsState = AgentStateProvider.GetAgentsState();

            var agentStates = new List<AgentStateDataContract>();

            // For example, with baseline {A, B} and current {A changed, C}, A is sent because it
            // differs and C because it is new. B then gets a Terminated entry below, for three
            // entries in all. With no changes the list stays empty and the delta is skipped.
            foreach (var currentState in agentsState)
            {
                //Full comparison - not just the timestamp - because in the same reported timestamp a connection can be established/terminated,
                //in the same timestamp the id might become the id of an info source and vice versa
                if (ReportedAgentStates.TryGetValue(currentState.Key, out var previousState) && currentState.Value.Equals(previousState))
                {
                    continue;
                }

                agentStates.Add(AgentStateContractMapper.GetAgentStateDataContract(currentState));
            }

            // Agents that were in the last reported snapshot but are missing now are reported as
            // terminated.
            foreach (var previousState in ReportedAgentStates)
            {
                if (agentsState.ContainsKey(previousState.Key))
                {
                    continue;
                }

                // The termination entry has no information sources, and its timestamp is the
                // current UTC time rather than the agent's last state time.
                agentStates.Add(new AgentStateDataContract
                {
                    AgentConnectionInfo = AgentStateContractMapper.GetAgentConnectionInfoDataContract(previousState),
                    State =  ConnectionState.Terminated,
                    StateUpdateTimestamp = SystemTime.UtcNow,
                    InformationSources = Array.Empty<InformationSourceInfoDataContract>()
                });
            }

            // agentsState is passed on so it becomes the baseline once this delta has been sent.
            await ReportFullState(agentStates, UpdateType.Delta, agentsState, connectionKeys).ConfigureAwait(false);

            Log.Debug($"event_name=ReportedAgentsStateDelta count={agentStates.Count}");
        }
    }
}
