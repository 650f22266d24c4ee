/*
 * Holds in-memory agent state per connection and error history per computer, behind two
 * independent locks, one per dictionary. State entries are keyed by connection id and connection
 * type. Every change replaces the stored AgentStateData with the value returned by its
 * UpdateState, AddInformationSource, RemoveInformationSource or RemoveAllInformationSources
 * method, stamped from the injected ISystemClock. Errors are keyed by computer name and connection
 * type and accumulate until RemoveAgentErrors takes out the reported ones. Readers get copies
 * built under the lock, so they can iterate without holding it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting;
using AgentErrorHistory = global::FolderTreeSync.AgentErrorHistory;

namespace paClient.Core.Infrastructure.AgentsManagement.AgentStateReporting
{
	internal class AgentsStateRepository : IAgentsStateRepository
	{
		private static readonly ILog log = LogManager.GetLogger("AgentsStateRepository");
		private readonly ISystemClock _systemClock;
		/// <summary>
		/// Guarded by locking on itself; every method that reads or writes this map takes that
		/// lock.
		/// </summary>
		private readonly Dictionary<AgentConnectionKey, AgentStateData> _agentsState = new Dictionary<AgentConnectionKey, AgentStateData>();
		/// <summary>
		/// Guarded by its own lock, separate from the state map, so error reporting does not
		/// contend with state updates.
		/// </summary>
		private readonly Dictionary<AgentErrorsKey, AgentErrorHistory> _agentErrors = new Dictionary<AgentErrorsKey, AgentErrorHistory>();

		public AgentsStateRepository(ISystemClock systemClock)
		{
			// A null clock fails at construction rather than at the first timestamp.
			_systemClock = systemClock ?? throw new ArgumentNullException(nameof(systemClock));
		}

		public void UpdateAgentState(AgentConnectionIdentity connectionIdentity, AgentState state)
		{
			lock (_agentsState)
			{
				var key = new AgentConnectionKey(connectionIdentity.ConnectionId, connectionIdentity.ConnectionType);
				if (_agentsState.TryGetValue(key, out var currentState))
				{
					// If the reported state equals the stored one, nothing is written or logged
					// and the existing entry is kept unchanged.
					if (currentState.State == state)
					{
						return;
					}
					currentState = currentState.UpdateState(connectionIdentity.ComputerName, state, _systemClock.UtcNow);
				}
				else
				{
					// An unknown connection reporting Disconnected creates no entry, so
					// disconnects from connections never seen leave the map unchanged.
					if (state == AgentState.Disconnected)
					{
						return;
					}

					currentState = new AgentStateData(connectionIdentity.ComputerName, state, _systemClock.UtcNow);
				}

				log.Debug(
					$"event_name=UpdatedAgentState connection_id={connectionIdentity.ConnectionId} connection_type={connectionIdentity.ConnectionType} computer_name={connectionIdentity.ComputerName} state={state}");
				_agentsState[key] = currentState;
			}
		}

		public void AddInformationSource(AgentConnectionIdentity connectionIdentity, InformationSourceInfo informationSourceInfo)
		{
			lock (_agentsState)
			{
				var key = new AgentConnectionKey(connectionIdentity.ConnectionId, connectionIdentity.ConnectionType);
				// Sources are added only to connections that already have a state entry; for an
				// unknown connection the call neither changes nor logs anything.
				if (_agentsState.TryGetValue(key, out var currentState))
				{
					log.Debug(
						$"event_name=AddedInformationSource connection_id={connectionIdentity.ConnectionId} connection_type={connectionIdentity.ConnectionType} computer_name={connectionIdentity.ComputerName} information_source_id={informationSourceInfo.Id} information_source_type={informationSourceInfo.Type} information_source_name={informationSourceInfo.Name}");
					var source = new InformationSourceData(informationSourceInfo, _systemClock.UtcNow);
					_agentsState[key] = currentState.AddInformationSource(source);
				}
			}
		}

		public void RemoveInformationSource(AgentConnectionIdentity connectionIdentity, Guid sourceId)
		{
			lock (_agentsState)
			{
				var key = new AgentConnectionKey(connectionIdentity.ConnectionId, connectionIdentity.ConnectionType);
				// Unknown connections are ignored here, as in AddInformationSource.
				if (_agentsState.TryGetValue(key, out var currentState))
				{
					log.Debug(
						$"event_name=RemovedInformationSource connection_id={connectionIdentity.ConnectionId} connection_type={connectionIdentity.ConnectionType} computer_name={connectionIdentity.ComputerName} information_source_id={sourceId}");
					_agentsState[key] = currentState.RemoveInformationSource(sourceId);
				}
			}
		}

		public void RemoveAllInformationSources(AgentConnectionIdentity connectionIdentity)
		{
			lock (_agentsState)
			{
				var key = new AgentConnectionKey(connectionIdentity.ConnectionId, connectionIdentity.ConnectionType);
				// Clears the sources of a known connection while keeping its state entry; unknown
				// connections are ignored.
				if (_agentsState.TryGetValue(key, out var currentState))
				{
					log.Debug(
						$"event_name=RemovedAllInformationSources connection_id={connectionIdentity.ConnectionId} connection_type={connectionIdentity.ConnectionType} computer_name={connectionIdentity.ComputerName}");
					_agentsState[key] = currentState.RemoveAllInformationSources();
				}
			}
		}

		public void RemoveAgentState(AgentConnectionIdentity connectionIdentity)
		{
			lock (_agentsState)
			{
				// Logs before removing, even when no entry exists; removing a missing key just
				// returns false.
				log.Debug(
					$"event_name=RemovedAgentState connection_id={connectionIdentity.ConnectionId} connection_type={connectionIdentity.ConnectionType} computer_name={connectionIdentity.ComputerName}");
				var key = new AgentConnectionKey(connectionIdentity.ConnectionId, connectionIdentity.ConnectionType);
				_agentsState.Remove(key);
			}
		}

		public IReadOnlyDictionary<AgentConnectionKey, AgentStateData> GetAgentsState()
		{
			lock (_agentsState)
			{
				// A shallow copy of the map taken under the lock, so later updates do not appear
				// in it.
				return new Dictionary<AgentConnectionKey, AgentStateData>(_agentsState);
			}
		}

		public void AddAgentError(string computerName, ConnectionType connectionType, string error, IReadOnlyDictionary<string, string> errorDetails)
		{
			lock (_agentErrors)
			{
				log.Debug($"event_name=AddedAgentError computer_name={computerName} connection_type={connectionType} error='{error}'");
				var key = new AgentErrorsKey(computerName, connectionType);
				// The first error for a key creates its history. For example, two calls for the
				// same computer and connection type give one entry holding two AgentErrorData,
				// each with its own timestamp.
				if (!_agentErrors.TryGetValue(key, out var errors))
				{
					errors = new AgentErrorHistory();
					_agentErrors.Add(key, errors);
				}

				errors.Add(new AgentErrorData(error, errorDetails, _systemClock.UtcNow));
			}
		}

		/// <summary>
		/// Takes the same shape that GetAgentErrors returns, so a caller can remove exactly the
		/// errors it has read. Keys no longer present are skipped, and a history left empty is
		/// dropped so the key disappears from later snapshots.
		/// </summary>
		public void RemoveAgentErrors(IReadOnlyDictionary<AgentErrorsKey, IReadOnlyCollection<AgentErrorData>> errors)
		{
			lock (_agentErrors)
			{
				foreach (var error in errors)
				{
					if (_agentErrors.TryGetValue(error.Key, out var errorList))
					{
						errorList.RemoveErrors(error.Value);
						if (!errorList.HasErrors)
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
				// Materialises each list with ToList inside the lock so the result does not depend
				// on later changes.
				return _agentErrors.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.ToList());
			}
		}
	}
}
