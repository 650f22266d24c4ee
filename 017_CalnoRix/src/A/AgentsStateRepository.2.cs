/*
 * Keeps in-memory agent connection states and pending agent errors for later reporting. States are
 * keyed by connection id and connection type, errors by computer name and connection type, and
 * each dictionary is locked on itself, so state calls and error calls never wait on each other.
 * State changes store the AgentStateData returned by its update, add and remove methods back into
 * the dictionary under the lock. Readers get new dictionaries built inside the lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting;

namespace A
{
    internal class AgentsStateRepository : IAgentsStateRepository
    {
        private static readonly ILog Log = LogManager.GetLogger("AgentsStateRepository");
        
        /// <summary>
        /// Supplies the UTC timestamps given to new states, state changes, information sources and
        /// errors.
        /// </summary>
        private readonly ISystemClock _systemClock;

        /// <summary>
        /// Guarded by locking on this dictionary itself; every state method takes that lock.
        /// </summary>
        private readonly Dictionary<AgentConnectionKey, AgentStateData> _agentStates =
            new Dictionary<AgentConnectionKey, AgentStateData>();

        /// <summary>
        /// One container per computer name and connection type pair, created on the first error for
        /// that pair; guarded by locking on this dictionary itself.
        /// </summary>
        private readonly Dictionary<AgentErrorsKey, FPS> _agentErrors = new Dictionary<AgentErrorsKey, FPS>();

        public AgentsStateRepository(ISystemClock systemClock)
        {
            _systemClock = systemClock ?? throw new ArgumentNullException("systemClock");
        }

        public void UpdateAgentState(AgentConnectionIdentity connectionIdentity, AgentState state)
        {
            lock (_agentStates)
            {
                AgentConnectionKey agentConnectionKey =
                    new AgentConnectionKey(connectionIdentity.ConnectionId, connectionIdentity.ConnectionType);

                if (_agentStates.TryGetValue(agentConnectionKey, out AgentStateData agentStateData))
                {
                    // Repeating the current state is a no-op, so nothing is logged and the stored
                    // entry keeps the time of the real change.
                    if (agentStateData.State == state)
                    {
                        return;
                    }

                    // Example: an entry in Connecting that receives Connected is replaced by
                    // UpdateState called with this call's computer name, Connected and the current
                    // UTC time; the return value, not the old entry, is what gets stored below.
                    agentStateData = agentStateData.UpdateState(connectionIdentity.ComputerName, state, _systemClock.UtcNow);
                }
                else
                {
                    // A Disconnected report for a connection never seen is dropped, so unknown
                    // closed connections leave no entry; any other state creates one.
                    if (state == AgentState.Disconnected)
                        return;

                    agentStateData = new AgentStateData(connectionIdentity.ComputerName, state, _systemClock.UtcNow);
                }

                Log.Debug(
                    $"event_name=UpdatedAgentState connection_id={connectionIdentity.ConnectionId} connection_type={connectionIdentity.ConnectionType} computer_name={connectionIdentity.ComputerName} state={state}");

                // The indexer covers both paths: it replaces an existing entry or adds the new
                // one.
                _agentStates[agentConnectionKey] = agentStateData;
            }
        }

        public void AddInformationSource(AgentConnectionIdentity connectionIdentity,
            InformationSourceInfo informationSourceInfo)
        {
            lock (_agentStates)
            {
                AgentConnectionKey agentConnectionKey =
                    new AgentConnectionKey(connectionIdentity.ConnectionId, connectionIdentity.ConnectionType);

                // Information sources only attach to connections already stored; for an unknown
                // key the call does nothing and logs nothing.
                if (_agentStates.TryGetValue(agentConnectionKey, out AgentStateData agentStateData))
                {
                    Log.Debug(
                        $"event_name=AddedInformationSource connection_id={connectionIdentity.ConnectionId} connection_type={connectionIdentity.ConnectionType} computer_name={connectionIdentity.ComputerName} information_source_id={informationSourceInfo.Id} information_source_type={informationSourceInfo.Type} information_source_name={informationSourceInfo.Name}");

                    InformationSourceData information_source_data =
                        new InformationSourceData(informationSourceInfo, _systemClock.UtcNow);

                    _agentStates[agentConnectionKey] = agentStateData.AddInformationSource(information_source_data);
                }
            }
        }

        public void RemoveInformationSource(AgentConnectionIdentity connectionIdentity, Guid sourceId)
        {
            lock (_agentStates)
            {
                AgentConnectionKey agentConnectionKey =
                    new AgentConnectionKey(connectionIdentity.ConnectionId, connectionIdentity.ConnectionType);

                // As when adding, an unknown connection is ignored without logging.
                if (_agentStates.TryGetValue(agentConnectionKey, out AgentStateData agentStateData))
                {
                    Log.Debug(
                        $"event_name=RemovedInformationSource connection_id={connectionIdentity.ConnectionId} connection_type={connectionIdentity.ConnectionType} computer_name={connectionIdentity.ComputerName} information_source_id={sourceId}");

                    _agentStates[agentConnectionKey] = agentStateData.RemoveInformationSource(sourceId);
                }
            }
        }

        public void RemoveAllInformationSources(AgentConnectionIdentity connectionIdentity)
        {
            lock (_agentStates)
            {
                AgentConnectionKey agentConnectionKey =
                    new AgentConnectionKey(connectionIdentity.ConnectionId, connectionIdentity.ConnectionType);

                // An unknown connection is ignored; for a known one the entry returned by
                // RemoveAllInformationSources replaces the stored one.
                if (_agentStates.TryGetValue(agentConnectionKey, out AgentStateData agentStateData))
                {
                    Log.Debug(
                        $"event_name=RemovedAllInformationSources connection_id={connectionIdentity.ConnectionId} connection_type={connectionIdentity.ConnectionType} computer_name={connectionIdentity.ComputerName}");

                    _agentStates[agentConnectionKey] = agentStateData.RemoveAllInformationSources();
                }
            }
        }

        public void RemoveAgentState(AgentConnectionIdentity connectionIdentity)
        {
            lock (_agentStates)
            {
                // Logs before removing, so the debug line appears even when the connection was
                // never stored; Dictionary.Remove on a missing key just returns false.
                Log.Debug(
                    $"event_name=RemovedAgentState connection_id={connectionIdentity.ConnectionId} connection_type={connectionIdentity.ConnectionType} computer_name={connectionIdentity.ComputerName}");

                AgentConnectionKey key = new AgentConnectionKey(connectionIdentity.ConnectionId,
                    connectionIdentity.ConnectionType);

                _agentStates.Remove(key);
            }
        }

        public IReadOnlyDictionary<AgentConnectionKey, AgentStateData> GetAgentsState()
        {
            lock (_agentStates)
            {
                // Returns a new dictionary copied under the lock, so callers can enumerate it
                // while other threads keep adding and removing connections.
                return new Dictionary<AgentConnectionKey, AgentStateData>(_agentStates);
            }
        }

        public void AddAgentError(string computerName, ConnectionType connectionType, string error,
            IReadOnlyDictionary<string, string> errorDetails)
        {
            lock (_agentErrors)
            {
                Log.Debug(
                    $"event_name=AddedAgentError computer_name={computerName} connection_type={connectionType} error='{error}'");

                AgentErrorsKey agentErrorsKey = new AgentErrorsKey(computerName, connectionType);

                // The first error for a pair creates and registers its container; later errors for
                // the same pair reuse it.
                if (!_agentErrors.TryGetValue(agentErrorsKey, out FPS fps))
                {
                    fps = new FPS();
                    _agentErrors.Add(agentErrorsKey, fps);
                }

                // Each error is stamped with the clock's UTC time at the moment it is added, then
                // passed to the container's Z.
                fps.Z(new AgentErrorData(error, errorDetails, _systemClock.UtcNow));
            }
        }

        public void RemoveAgentErrors(
            IReadOnlyDictionary<AgentErrorsKey, IReadOnlyCollection<AgentErrorData>> errors)
        {
            lock (_agentErrors)
            {
                foreach (KeyValuePair<AgentErrorsKey, IReadOnlyCollection<AgentErrorData>> error in errors)
                {
                    // Keys no longer present are skipped. For a present key the reported
                    // collection is passed to the container's L, and the key is removed when S
                    // reads false afterwards, so a later GetAgentErrors omits it.
                    if (_agentErrors.TryGetValue(error.Key, out FPS fps))
                    {
                        fps.L(error.Value);
                        if (!fps.S)
                        {
                            _agentErrors.Remove(error.Key);
                        }
                    }
                }
            }
        }

        public IReadOnlyDictionary<AgentErrorsKey, IReadOnlyCollection<AgentErrorData>> GetAgentErrors()
        {
            lock (_agentErrors)
            {
                // Builds a fresh dictionary under the lock with each container's P result as the
                // value; an empty repository yields an empty dictionary, which
                // ReportAgentErrorsAsync treats as nothing to send.
                return _agentErrors.ToDictionary(x => x.Key, y => y.Value.P());
            }
        }
    }
}
