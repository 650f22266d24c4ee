/*
 * Holds in-memory agent state per connection and error histories per computer, stamping each
 * record with the time read from the injected EBI clock. Each dictionary is guarded by a lock on
 * itself, so state calls and error calls never block each other. A state entry is created only
 * when a connection first reports a state other than Disconnected. The information-source methods
 * act only on existing entries and store back the AgentStateData their call returns. Getters hand
 * out copies made under the lock, and RemoveAgentErrors drops a history once it has no errors
 * left.
 */
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using System;
using FolderTreeSync;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using log4net;

namespace A
{
    internal class ABI: IAgentsStateRepository
    {
        /// <summary>
        /// Supplies M, the time passed into every state, information-source and error record this
        /// class creates.
        /// </summary>
        private readonly EBI m_systemClock;
        private static readonly ILog m_Logger = LogManager.GetLogger("AgentsStateRepository");
        /// <summary>
        /// Keyed by connection id and type only, so a different computer name on an existing
        /// connection updates that entry rather than adding a second one.
        /// </summary>
        private readonly Dictionary<AgentConnectionKey, AgentStateData> m_connectionsToState =
            new Dictionary<AgentConnectionKey, AgentStateData>();

        /// <summary>
        /// Keyed by computer name and connection type, and locked separately from the state
        /// dictionary.
        /// </summary>
        private readonly Dictionary<AgentErrorsKey, AgentErrorHistory> m_agentErrors = new Dictionary<AgentErrorsKey, AgentErrorHistory>();

        public ABI(EBI systemClock)
        {
            m_systemClock = systemClock ?? throw new ArgumentNullException("systemClock");
        }

        /// <summary>
        /// Records a state report for one connection; every step below runs under the state lock.
        /// </summary>
        public void UpdateAgentState(AgentConnectionIdentity connectionIdentity, AgentState state)
        {
            lock (this.m_connectionsToState)
            {
                var key = new AgentConnectionKey(connectionIdentity.ConnectionId, connectionIdentity.ConnectionType);
                if (this.m_connectionsToState.TryGetValue(key, out var stateData))
                {
                    // A repeat of the current state returns early, with no log line and no
                    // UpdateState call, so the stored record stays exactly as it was, earlier
                    // clock value included.
                    if (stateData.State == state)
                    {
                        return;
                    }

                    // UpdateState returns the record to keep, and that value is what gets written
                    // back into the dictionary below.
                    stateData = stateData.UpdateState(connectionIdentity.ComputerName, state, this.m_systemClock.M);
                }
                else
                {
                    // A Disconnected report for an unknown connection is dropped, so a connection
                    // that is only ever seen closing never gets an entry.
                    if (state == AgentState.Disconnected)
                    {
                        return;
                    }

                    stateData = new AgentStateData(connectionIdentity.ComputerName, state, this.m_systemClock.M);
                }

                m_Logger.Debug($"event_name=UpdatedAgentState " +
                               $"connection_id={connectionIdentity.ConnectionId} " +
                               $"connection_type={connectionIdentity.ConnectionType} " +
                               $"computer_name={connectionIdentity.ComputerName} " +
                               $"state={state}");

                // The indexer both inserts a new key and replaces an existing one, covering both
                // branches above.
                this.m_connectionsToState[key] = stateData;
            }
        }

        public void AddInformationSource(AgentConnectionIdentity connectionIdentity, InformationSourceInfo informationSourceInfo)
        {
            lock (this.m_connectionsToState)
            {
                var key = new AgentConnectionKey(connectionIdentity.ConnectionId, connectionIdentity.ConnectionType);
                // Unknown connections are ignored without logging; UpdateAgentState must have
                // created the entry first for the source to be kept.
                if (this.m_connectionsToState.TryGetValue(key, out var state))
                {
                    m_Logger.Debug($"event_name=AddedInformationSource " +
                                   $"connection_id={connectionIdentity.ConnectionId} " +
                                   $"connection_type={connectionIdentity.ConnectionType} " +
                                   $"computer_name={connectionIdentity.ComputerName} " +
                                   $"information_source_id={informationSourceInfo.Id} " +
                                   $"information_source_type={informationSourceInfo.Type} " +
                                   $"information_source_name={informationSourceInfo.Name}");
                    var informationSourceData = new InformationSourceData(informationSourceInfo, this.m_systemClock.M);
                    // The record returned by AddInformationSource replaces the stored one, with
                    // the source stamped by the current clock value.
                    this.m_connectionsToState[key] = state.AddInformationSource(informationSourceData);
                }
            }
        }

        public void RemoveInformationSource(AgentConnectionIdentity connectionIdentity, Guid sourceId)
        {
            lock (this.m_connectionsToState)
            {
                var key = new AgentConnectionKey(connectionIdentity.ConnectionId, connectionIdentity.ConnectionType);
                if (this.m_connectionsToState.TryGetValue(key, out var state))
                {
                    m_Logger.Debug($"event_name=RemovedInformationSource " +
                                   $"connection_id={connectionIdentity.ConnectionId} " +
                                   $"connection_type={connectionIdentity.ConnectionType} " +
                                   $"computer_name={connectionIdentity.ComputerName} " +
                                   $"information_source_id={sourceId}");
                    this.m_connectionsToState[key] = state.RemoveInformationSource(sourceId);
                }
            }
        }

        public void RemoveAllInformationSources(AgentConnectionIdentity connectionIdentity)
        {
            lock (this.m_connectionsToState)
            {
                var key = new AgentConnectionKey(connectionIdentity.ConnectionId, connectionIdentity.ConnectionType);
                if (this.m_connectionsToState.TryGetValue(key, out var state))
                {
                    m_Logger.Debug($"event_name=RemovedAllInformationSources " +
                                   $"connection_id={connectionIdentity.ConnectionId} " +
                                   $"connection_type={connectionIdentity.ConnectionType} " +
                                   $"computer_name={connectionIdentity.ComputerName}");
                    this.m_connectionsToState[key] = state.RemoveAllInformationSources();
                }
            }
        }

        /// <summary>
        /// Logs even when the key is absent; Dictionary.Remove on a missing key just returns false.
        /// </summary>
        public void RemoveAgentState(AgentConnectionIdentity connectionIdentity)
        {
            lock (this.m_connectionsToState)
            {
                m_Logger.Debug($"event_name=RemovedAgentState " +
                               $"connection_id={connectionIdentity.ConnectionId} " +
                               $"connection_type={connectionIdentity.ConnectionType} " +
                               $"computer_name={connectionIdentity.ComputerName}");
                var key = new AgentConnectionKey(connectionIdentity.ConnectionId, connectionIdentity.ConnectionType);
                this.m_connectionsToState.Remove(key);
            }
        }

        public IReadOnlyDictionary<AgentConnectionKey, AgentStateData> GetAgentsState()
        {
            lock (this.m_connectionsToState)
            {
                // Copying under the lock lets callers enumerate the result while other threads
                // keep changing the repository.
                return new Dictionary<AgentConnectionKey, AgentStateData>(this.m_connectionsToState);
            }
        }

        public void AddAgentError(string computerName, ConnectionType connectionType, string error,
            IReadOnlyDictionary<string, string> errorDetails)
        {
            lock (this.m_agentErrors)
            {
                m_Logger.Debug($"event_name=AddedAgentError " +
                               $"computer_name={computerName} " +
                               $"connection_type={connectionType} " +
                               $"error='{error}'");
                var key = new AgentErrorsKey(computerName, connectionType);
                // The first error for a computer name and connection type creates its history.
                if (!this.m_agentErrors.TryGetValue(key, out var data))
                {
                    data = new AgentErrorHistory();
                    this.m_agentErrors.Add(key, data);
                }

                data.Add(new AgentErrorData(error, errorDetails, this.m_systemClock.M));
            }
        }

        /// <summary>
        /// Keys with no history here are skipped. After the listed errors are removed, an emptied
        /// history is deleted so GetAgentErrors stops reporting that key.
        /// </summary>
        public void RemoveAgentErrors(IReadOnlyDictionary<AgentErrorsKey, IReadOnlyCollection<AgentErrorData>> errors)
        {
            lock (this.m_agentErrors)
            {
                foreach (var error in errors)
                {
                    if (this.m_agentErrors.TryGetValue(error.Key, out var data))
                    {
                        data.RemoveErrors(error.Value);
                        if (!data.HasErrors)
                        {
                            this.m_agentErrors.Remove(error.Key);
                        }
                    }
                }
            }
        }

        public IReadOnlyDictionary<AgentErrorsKey, IReadOnlyCollection<AgentErrorData>> GetAgentErrors()
        {
            lock (this.m_agentErrors)
            {
                // Each history is turned into a list under the lock, so the result no longer
                // changes when errors are added or removed later.
                return this.m_agentErrors.ToDictionary(x => x.Key, x => x.Value.ToList());
            }
        }
    }
}
