/*
 * Keeps an in-memory record of each agent connection's state and information sources, keyed by
 * connection ID and type. A separate error history is keyed by computer name and connection type.
 * Each map is guarded by a lock on itself. Changes replace the stored AgentStateData with the
 * value returned by its UpdateState, AddInformationSource or Remove methods. Source changes are
 * ignored for connections that have no state entry. Readers receive new dictionaries built under
 * the lock instead of the live maps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using State = CalnoRix.ZalriVio.Client.AgentsManagement.Connections.AgentConnectionStatus;

namespace FolderTreeSync
{
    internal static class AgentConnectionStatusMapping
    {
        /// <summary>
        /// Created and Opening both map to Connecting. Any value outside the five handled members
        /// throws NotSupportedException.
        /// </summary>
        public static AgentState ToAgentState(this AgentConnectionStatus source)
        {
            switch (source)
            {
                case State.Created:
                case State.Opening:
                    return AgentState.Connecting;
                case State.Opened:
                    return AgentState.Connected;
                case AgentConnectionStatus.Closing:
                    return AgentState.Disconnecting;
                case AgentConnectionStatus.Closed:
                    return AgentState.Disconnected;
                default:
                    throw new NotSupportedException($"Agent connection status is not supported: {source}");
            }
        }
    }

    internal class AgentStateRepository : IAgentsStateRepository
    {
        private static readonly ILog Log = LogManager.GetLogger("AgentsStateRepository");

        /// <summary>
        /// The clock supplies every stored timestamp, so tests can control state, source and error
        /// times.
        /// </summary>
        private readonly ISystemClock _systemClock;
        /// <summary>
        /// Holds the state for each connection. The key is built from the connection ID and type
        /// only, so the computer name does not affect which entry is hit.
        /// </summary>
        private readonly
            Dictionary<AgentConnectionKey, AgentStateData>
            _agentsState =
                new Dictionary<AgentConnectionKey, AgentStateData>();

        /// <summary>
        /// Errors are keyed by computer name and connection type, unlike agent state. They are
        /// locked separately, so error traffic does not block state updates.
        /// </summary>
        private readonly
            Dictionary<AgentErrorsKey, AgentErrorHistory> _agentsErrors =
                new Dictionary<AgentErrorsKey, AgentErrorHistory>();

        public AgentStateRepository(ISystemClock systemClock)
        {
            _systemClock = systemClock ?? throw new ArgumentNullException(nameof(systemClock));
        }

        public void UpdateAgentState(
            AgentConnectionIdentity connectionIdentity,
            AgentState state)
        {
            lock (_agentsState)
            {
                var key = new AgentConnectionKey(connectionIdentity.ConnectionId, connectionIdentity.ConnectionType);
                AgentStateData agentState;
                if (_agentsState.TryGetValue(key, out agentState))
                {
                    // A repeated state is a no-op: the timestamp is not refreshed and nothing is
                    // logged.
                    if (agentState.State == state)
                        return;

                    agentState = agentState.UpdateState(connectionIdentity.ComputerName, state, _systemClock.UtcNow);
                }
                else
                {
                    // A Disconnected report for an unknown connection creates no entry. A
                    // Disconnected report for a known connection is stored, and the entry is
                    // removed only by RemoveAgentState.
                    if (state == AgentState.Disconnected)
                        return;

                    agentState = new AgentStateData(connectionIdentity.ComputerName, state, _systemClock.UtcNow);
                }

                Log.Debug(
                    $"event_name=UpdatedAgentState connection_id={connectionIdentity.ConnectionId} connection_type={connectionIdentity.ConnectionType} computer_name={connectionIdentity.ComputerName} state={state}");
                // UpdateState's return value is stored back, since the dictionary entry is not
                // changed in place.
                _agentsState[key] = agentState;
            }
        }

        public void AddInformationSource(AgentConnectionIdentity connectionIdentity, InformationSourceInfo informationSourceInfo)
        {
            lock (_agentsState)
            {
                var key = new AgentConnectionKey(connectionIdentity.ConnectionId, connectionIdentity.ConnectionType);
                // Sources reported for a connection with no state entry are dropped silently. The
                // connection must first get a state through UpdateAgentState.
                if (_agentsState.TryGetValue(key, out var agentState))
                {
                    Log.Debug($"event_name=AddedInformationSource connection_id={connectionIdentity.ConnectionId} connection_type={connectionIdentity.ConnectionType} computer_name={connectionIdentity.ComputerName} information_source_id={informationSourceInfo.Id} information_source_type={informationSourceInfo.Type} information_source_name={informationSourceInfo.Name}");
                    var informationSourceData =
                        new InformationSourceData(informationSourceInfo, _systemClock.UtcNow);
                    // The source is stamped with the clock's current time when it is added, not
                    // when the agent created it.
                    _agentsState[key] = agentState.AddInformationSource(informationSourceData);
                }
            }
        }

        public void RemoveInformationSource(AgentConnectionIdentity connectionIdentity, Guid sourceId)
        {
            lock (_agentsState)
            {
                var key = new AgentConnectionKey(connectionIdentity.ConnectionId, connectionIdentity.ConnectionType);
                if (_agentsState.TryGetValue(key, out var agentState))
                {
                    Log.Debug($"event_name=RemovedInformationSource connection_id={connectionIdentity.ConnectionId} connection_type={connectionIdentity.ConnectionType} computer_name={connectionIdentity.ComputerName} information_source_id={sourceId}");
                    // If the connection is unknown, nothing is changed and nothing is logged. What
                    // happens for an unknown source ID is left to RemoveInformationSource.
                    _agentsState[key] = agentState.RemoveInformationSource(sourceId);
                }
            }
        }

        public void RemoveAllInformationSources(AgentConnectionIdentity connectionIdentity)
        {
            lock (_agentsState)
            {
                var key = new AgentConnectionKey(connectionIdentity.ConnectionId, connectionIdentity.ConnectionType);
                if (_agentsState.TryGetValue(key, out var agentState))
                {
                    Log.Debug($"event_name=RemovedAllInformationSources connection_id={connectionIdentity.ConnectionId} connection_type={connectionIdentity.ConnectionType} computer_name={connectionIdentity.ComputerName}");
                    _agentsState[key] = agentState.RemoveAllInformationSources();
                }
            }
        }

        public void RemoveAgentState(AgentConnectionIdentity connectionIdentity)
        {
            lock (_agentsState)
            {
                // The removal is logged even when the key is absent. Dictionary.Remove on a
                // missing key simply returns false.
                Log.Debug($"event_name=RemovedAgentState connection_id={connectionIdentity.ConnectionId} connection_type={connectionIdentity.ConnectionType} computer_name={connectionIdentity.ComputerName}");
                var key = new AgentConnectionKey(connectionIdentity.ConnectionId, connectionIdentity.ConnectionType);
                _agentsState.Remove(key);
            }
        }

        public IReadOnlyDictionary<AgentConnectionKey, AgentStateData> GetAgentsState()
        {
            lock (_agentsState)
            {
                // A copy is made under the lock, so callers can enumerate it without holding the
                // lock. Later repository changes do not alter the copy's set of keys.
                return new Dictionary<AgentConnectionKey, AgentStateData>(_agentsState);
            }
        }

        public void AddAgentError(string computerName, ConnectionType connectionType, string error, IReadOnlyDictionary<string, string> errorDetails)
        {
            lock (_agentsErrors)
            {
                Log.Debug($"event_name=AddedAgentError computer_name={computerName} connection_type={connectionType} error='{error}'");
                var key = new AgentErrorsKey(computerName, connectionType);
                // The history is created lazily, on the first error for a computer name and
                // connection type.
                if (!_agentsErrors.TryGetValue(key, out var errors))
                {
                    errors = new AgentErrorHistory();
                    _agentsErrors.Add(key, errors);
                }
                // Errors accumulate here until RemoveAgentErrors drops them; nothing in this class
                // trims them otherwise.
                errors.Add(new AgentErrorData(error, errorDetails, _systemClock.UtcNow));
            }
        }

        /// <summary>
        /// Takes a map shaped like GetAgentErrors output. For each key still present, only the
        /// listed errors are passed to RemoveErrors, and keys already gone are skipped.
        /// </summary>
        public void RemoveAgentErrors(IReadOnlyDictionary<AgentErrorsKey, IReadOnlyCollection<AgentErrorData>> errors)
        {
            lock (_agentsErrors)
            {
                foreach (var kvp in errors)
                {
                    if (_agentsErrors.TryGetValue(kvp.Key, out var agentErrors))
                    {
                        agentErrors.RemoveErrors(kvp.Value);
                        if (agentErrors.HasErrors)
                        {
                            continue;
                        }
                        // A history left without errors is dropped, so GetAgentErrors does not
                        // return empty entries for that key.
                        _agentsErrors.Remove(kvp.Key);
                    }
                }
            }
        }

        public IReadOnlyDictionary<AgentErrorsKey, IReadOnlyCollection<AgentErrorData>> GetAgentErrors()
        {
            lock (_agentsErrors)
            {
                // ToList copies each history under the lock, so the returned collections stay
                // fixed while new errors arrive.
                return _agentsErrors.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.ToList());
            }
        }
    }
}
