/*
 * Keeps in-memory agent connection states and pending agent errors for the reporter to read, and
 * guards each dictionary with its own lock. State entries are keyed by connection id and type. On
 * each change the stored entry is replaced with the value returned by AgentStateData's update
 * methods, and information source changes only touch agents that are already present. Errors are
 * grouped by computer name and connection type and timestamped from the injected clock. They are
 * handed out as copied snapshots, so a caller can report them and later remove exactly those
 * through RemoveAgentErrors.
 */
using System;
using FolderTreeSync;
using System.Collections.Generic;
using System.Linq;
using log4net;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting;

namespace A
{
    internal class AgentsStateRepository : IAgentsStateRepository
    {
        #region Constructors

        public AgentsStateRepository(ISystemClock systemClock)
        {
            _systemClock = systemClock ?? throw new ArgumentNullException(nameof(systemClock));
        }

        #endregion

        #region Private fields

        private static readonly ILog Logger = LogManager.GetLogger("AgentsStateRepository");

        /// <summary>
        /// Keyed by connection id and type only, while the computer name lives in the value. This
        /// dictionary is also the lock object for every state method.
        /// </summary>
        private readonly Dictionary<AgentConnectionKey, AgentStateData> _agentsState =
            new Dictionary<AgentConnectionKey, AgentStateData>();

        /// <summary>
        /// Serves as the lock for the error methods, so state updates and error updates never wait
        /// on each other.
        /// </summary>
        private readonly Dictionary<AgentErrorsKey, AgentErrorHistory> _agentErrors =
            new Dictionary<AgentErrorsKey, AgentErrorHistory>();

        private readonly ISystemClock _systemClock;

        #endregion

        #region Public methods

        public void UpdateAgentState(AgentConnectionIdentity connectionIdentity, AgentState state)
        {
            lock (_agentsState)
            {
                var agentKey = new AgentConnectionKey(connectionIdentity.ConnectionId, connectionIdentity.ConnectionType);

                // Note that the monitor process process might not send information source changes properly so we should ignore notifications when nothing was changed.
                if (_agentsState.TryGetValue(agentKey, out var agentState))
                {
                    // A repeated notification carrying the same state returns early, so the stored
                    // timestamp and computer name stay unchanged.
                    if (agentState.State == state)
                    {
                        return;
                    }

                    // A real change records the current clock time and passes the computer name
                    // along with the new state.
                    agentState = agentState.UpdateState(connectionIdentity.ComputerName, state, _systemClock.UtcNow);
                }
                else
                {
                    if (state == AgentState.Disconnected)
                    {
                        // The agent is no longer with us. (There is no need to update)
                        // NOTE: One of important reasons to ignore the change is to prevent adding already removed agents from the dictionary.
                        return;
                    }

                    // Any state other than Disconnected for an unknown key creates a new entry,
                    // Connecting included.
                    agentState = new AgentStateData(connectionIdentity.ComputerName, state, _systemClock.UtcNow);
                }

                // Only reached when an entry was created or its state actually changed.
                Logger.Debug(
                    $"event_name=UpdatedAgentState connection_id={connectionIdentity.ConnectionId} connection_type={connectionIdentity.ConnectionType} computer_name={connectionIdentity.ComputerName} state={state}");
                _agentsState[agentKey] = agentState;
            }
        }

        public void AddInformationSource(AgentConnectionIdentity connectionIdentity,
            InformationSourceInfo informationSourceInfo)
        {
            lock (_agentsState)
            {
                var agentKey = new AgentConnectionKey(connectionIdentity.ConnectionId, connectionIdentity.ConnectionType);

                // Unknown connections are skipped without logging, so a source reported before the
                // agent's first state update is not kept.
                if (_agentsState.TryGetValue(agentKey, out var agentState))
                {
                    Logger.Debug(
                        $"event_name=AddedInformationSource connection_id={connectionIdentity.ConnectionId} connection_type={connectionIdentity.ConnectionType} computer_name={connectionIdentity.ComputerName} information_source_id={informationSourceInfo.Id} information_source_type={informationSourceInfo.Type} information_source_name={informationSourceInfo.Name}");

                    // The source's timestamp is the moment it is added here, not any time carried
                    // by the notification.
                    var informationSourceData = new InformationSourceData(informationSourceInfo, _systemClock.UtcNow);
                    _agentsState[agentKey] = agentState.AddInformationSource(informationSourceData);
                }
            }
        }

        public void RemoveInformationSource(AgentConnectionIdentity connectionIdentity, Guid sourceId)
        {
            lock (_agentsState)
            {
                var agentKey = new AgentConnectionKey(connectionIdentity.ConnectionId, connectionIdentity.ConnectionType);

                if (_agentsState.TryGetValue(agentKey, out var agentState))
                {
                    Logger.Debug(
                        $"event_name=RemovedInformationSource connection_id={connectionIdentity.ConnectionId} connection_type={connectionIdentity.ConnectionType} computer_name={connectionIdentity.ComputerName} information_source_id={sourceId}");
                    _agentsState[agentKey] = agentState.RemoveInformationSource(sourceId);
                }
            }
        }

        public void RemoveAllInformationSources(AgentConnectionIdentity connectionIdentity)
        {
            lock (_agentsState)
            {
                var agentKey = new AgentConnectionKey(connectionIdentity.ConnectionId, connectionIdentity.ConnectionType);

                if (_agentsState.TryGetValue(agentKey, out var agentState))
                {
                    Logger.Debug(
                        $"event_name=RemovedAllInformationSources connection_id={connectionIdentity.ConnectionId} connection_type={connectionIdentity.ConnectionType} computer_name={connectionIdentity.ComputerName}");
                    _agentsState[agentKey] = agentState.RemoveAllInformationSources();
                }
            }
        }

        public void RemoveAgentState(AgentConnectionIdentity connectionIdentity)
        {
            lock (_agentsState)
            {
                // Logged even when the key is absent, because removing a missing key from a
                // Dictionary just returns false.
                Logger.Debug(
                    $"event_name=RemovedAgentState connection_id={connectionIdentity.ConnectionId} connection_type={connectionIdentity.ConnectionType} computer_name={connectionIdentity.ComputerName}");
                var agentKey = new AgentConnectionKey(connectionIdentity.ConnectionId, connectionIdentity.ConnectionType);
                // Once removed, a later Disconnected update for this connection is ignored by
                // UpdateAgentState, so the entry stays gone.
                _agentsState.Remove(agentKey);
            }
        }

        public IReadOnlyDictionary<AgentConnectionKey, AgentStateData> GetAgentsState()
        {
            lock (_agentsState)
            {
                // Returns a new dictionary, so callers can enumerate it outside the lock while
                // updates continue.
                return new Dictionary<AgentConnectionKey, AgentStateData>(_agentsState);
            }
        }

        public void AddAgentError(string computerName, CalnoRix.ZalriVio.ConnectionType connectionType, string error, IReadOnlyDictionary<string, string> errorDetails)
        {
            lock (_agentErrors)
            {
                Logger.Debug($"event_name=AddedAgentError computer_name={computerName} connection_type={connectionType} error='{error}'");

                var agentsErrorsKey = new AgentErrorsKey(computerName, connectionType);
                // The first error for a computer and type creates its history, and later errors
                // append to that same history.
                if (!_agentErrors.TryGetValue(agentsErrorsKey, out var agentsErrorsData))
                {
                    agentsErrorsData = new AgentErrorHistory();
                    _agentErrors.Add(agentsErrorsKey, agentsErrorsData);
                }

                // Timestamped with the clock time at which the error is stored.
                var agentErrorData = new AgentErrorData(error, errorDetails, _systemClock.UtcNow);
                agentsErrorsData.Add(agentErrorData);
            }
        }

        public void RemoveAgentErrors(IReadOnlyDictionary<AgentErrorsKey, IReadOnlyCollection<AgentErrorData>> errors)
        {
            lock (_agentErrors)
            {
                // Each key from the caller's snapshot is looked up again, and groups that are no
                // longer present are skipped.
                foreach (var newError in errors)
                {
                    if (_agentErrors.TryGetValue(newError.Key, out var agentsErrorsData))
                    {
                        agentsErrorsData.RemoveErrors(newError.Value);
                        // A group whose history is left without errors is dropped, so a fully
                        // reported group does not linger as an empty entry.
                        if (!agentsErrorsData.HasErrors)
                        {
                            _agentErrors.Remove(newError.Key);
                        }
                    }
                }
            }
        }

        public IReadOnlyDictionary<AgentErrorsKey, IReadOnlyCollection<AgentErrorData>> GetAgentErrors()
        {
            lock (_agentErrors)
            {
                // Each history is copied into a new list, so the snapshot is not changed by later
                // AddAgentError calls.
                return _agentErrors.ToDictionary(item => item.Key, item => item.Value.ToList());
            }
        }

        #endregion
    }
}
