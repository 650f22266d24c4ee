/*
 * Keeps track of agent connections to monitored computers in a dictionary keyed by computer id and
 * connection direction, and reports how failed connections end up. Lookups, connects and removals
 * all lock on connectedComputers, so a computer has at most one entry per direction.
 * ConnectComputer records the new connectivity state first and then starts two background tasks:
 * one opens the agent link and one obtains the information source. When the second task finishes,
 * the entry is removed again. Error handling turns the type of each failure into a client state
 * and a last-error message on the connection state.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using FolderTreeSync;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources.CitrixConnectionFailureLogs;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources.CitrixLicensing;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound;
using CalnoRix.ZalriVio.Client.Exceptions;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.LinuxDC;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.Services;

namespace CalnoRix.ZalriVio.Client.InformationSources
{
	public partial class InformationSourceEngine : IInformationSourceEngine
	{
		/// <summary>
		/// Returns true when the Linux source state manager lists at least one Linux computer under
		/// the given id. The id string must parse as a Guid, or the Guid constructor throws.
		/// </summary>
		public bool ConnectedLinuxComputersByGuid(string ldcGuid)
		{
			return Enumerable.Any(linuxDCSourceStateManager.GetLinuxComputers(new Guid(ldcGuid)), (paLinuxComputerRecord x) => true);
		}

		protected static Guid GetComputerConnectionId(paMachineRecord computer)
		{
			return computer.oGuid;
		}

		private static AgentConnectionKey CreateConnectionKey(paMachineRecord computer, ConnectionType connectionType)
		{
			return new AgentConnectionKey(GetComputerConnectionId(computer), connectionType);
		}

		/// <summary>
		/// Only inbound entries are looked up here. With connectIfNotConnecting false, a computer
		/// that is not already registered yields null and no connection is attempted.
		/// </summary>
		protected virtual InformationSourceTask GetComputerInformationSourceTask(ExtensionSourceChannelState state, Guid connectionId, string computerName, bool connectIfNotConnecting)
		{
			ConnectionType connectionType = ConnectionType.Inbound;
			object obj = connectedComputers;
			lock (obj)
			{
				AgentConnectivityState agentConnectivityState;
				if (connectedComputers.TryGetValue(new AgentConnectionKey(connectionId, connectionType), out agentConnectivityState))
				{
					return agentConnectivityState.InformationSourceTask;
				}
			}
			if (!connectIfNotConnecting)
			{
				return null;
			}
			// The record is looked up by id first, and by NetBios name only if that fails. If
			// neither finds a machine record, the method returns null.
			paMachineRecord paMachineRecord = recordsDB.GetRecord("Computers", connectionId.ToString()) as paMachineRecord;
			if (paMachineRecord == null)
			{
				paMachineRecord = (recordsDB.QueryRecordsByPropertyValue("Computers", "NetBios", computerName).FirstOrDefault<paRecord>() as paMachineRecord);
				if (paMachineRecord == null)
				{
					return null;
				}
				// A record found by name can carry a different id than connectionId, so the
				// dictionary is checked again under that record's own id before a second
				// connection is started.
				obj = connectedComputers;
				lock (obj)
				{
					AgentConnectivityState agentConnectivityState2;
					if (connectedComputers.TryGetValue(new AgentConnectionKey(GetComputerConnectionId(paMachineRecord), connectionType), out agentConnectivityState2))
					{
						return agentConnectivityState2.InformationSourceTask;
					}
				}
			}
			// ConnectToComputer checks the dictionary again under the lock, so a connection
			// registered after the checks above is reused rather than duplicated.
			state.SetStatus(ExtensionConnectionState.StartingAgent, null, null);
			return ConnectToComputer(paMachineRecord);
		}

		/// <summary>
		/// Before the engine is started, this returns InformationSourceTask.Canceled instead of
		/// throwing. An existing inbound entry is returned as it is, and otherwise a new connection
		/// is registered while the lock is still held.
		/// </summary>
		public InformationSourceTask ConnectToComputer(paMachineRecord computer)
		{
			object obj = connectedComputers;
			InformationSourceTask result;
			lock (obj)
			{
				Guid computerConnectionId = GetComputerConnectionId(computer);
				if (!started)
				{
					result = InformationSourceTask.Canceled;
				}
				else
				{
					AgentConnectivityState agentConnectivityState;
					if (connectedComputers.TryGetValue(new AgentConnectionKey(computerConnectionId, ConnectionType.Inbound), out agentConnectivityState))
					{
						result = agentConnectivityState.InformationSourceTask;
					}
					else
					{
						result = ConnectComputer(computer, computerConnectionId, ConnectionType.Inbound, EstablishInboundAgentConnection);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Unlike the inbound path, this throws when the engine is not started. The callback is
		/// wrapped in a context object whose ConnectAgent becomes the connect function.
		/// </summary>
		public virtual InformationSourceTask AddOutboundComputerConnection(paMachineRecord computer, IAgentCallback agentCallback)
		{
			AgentCallbackContext context = new AgentCallbackContext();
			context.engine = this;
			context.callback = agentCallback;
			if (!started)
			{
				throw new InvalidOperationException("InformationSourceEngine is not started");
			}
			Guid computerConnectionId = GetComputerConnectionId(computer);
			object obj = connectedComputers;
			lock (obj)
			{
				if (!connectedComputers.ContainsKey(new AgentConnectionKey(computerConnectionId, ConnectionType.Outbound)))
				{
					return ConnectComputer(computer, computerConnectionId, ConnectionType.Outbound, new Func<AgentConnectivityState, Task<AgentConnection>>(context.ConnectAgent));
				}
			}
			// A second outbound request for the same computer is refused. The existing connection
			// is disconnected synchronously and then the exception is thrown, so a later call can
			// register afresh.
			log.Error(string.Format("event_name=RemovingExistingOutboundConnection connectionId={0} computerName={1}", computerConnectionId, computer.sName));
			string text;
			this.DisconnectComputer(computer, ConnectionType.Outbound, out text, null).GetAwaiter().GetResult();
			throw new InvalidOperationException("Computer is already connected");
		}

		/// <summary>
		/// Both callers invoke this while holding the lock on connectedComputers, and that lock
		/// guards the dictionary writes here. The state is stored before the tasks start, so
		/// concurrent lookups already find the pending task.
		/// </summary>
		private InformationSourceTask ConnectComputer(paMachineRecord computer, Guid connectionId, ConnectionType connectionType, Func<AgentConnectivityState, Task<AgentConnection>> establishAgentConnection)
		{
			ComputerConnectionClosure closure = new ComputerConnectionClosure();
			closure.connectFunc = establishAgentConnection;
			closure.engine = this;
			closure.connectionId = connectionId;
			closure.computerRecord = computer;
			closure.informationSourceTask = new InformationSourceTask();
			closure.connectivityState = new AgentConnectivityState(closure.computerRecord, closure.informationSourceTask, connectionType, this.monitorWeightService, this.agentsStateRepository);
			closure.connectionKey = new AgentConnectionKey(closure.connectionId, connectionType);
			log.Debug(string.Format("event_name=AddUpdateConnectedComputers connectionId={0} computerName={1}", closure.connectionId, closure.computerRecord.sName));
			this.connectedComputers[closure.connectionKey] = closure.connectivityState;
			closure.informationSourceTask.EstablishConnectionTask = Task.Run<AgentConnection>(new Func<Task<AgentConnection>>(closure.InvokeConnectFunc));
			closure.informationSourceTask.InformationStreamCloseTask = Task.Run<AgentInformationSource>(new Func<Task<AgentInformationSource>>(closure.GetInformationSource));
			// When the information stream task completes, whether by success, fault or
			// cancellation, the closure removes this computer's entry from the dictionary.
			closure.informationSourceTask.InformationStreamCloseTask.GetAwaiter().OnCompleted(new Action(closure.RemoveConnectedComputer));
			this.connectedComputers[closure.connectionKey] = closure.connectivityState;
			return closure.informationSourceTask;
		}

		public bool TryRemoveInboundComputerConnection(paMachineRecord computer)
		{
			return this.RemoveConnection(GetComputerConnectionId(computer), ConnectionType.Inbound);
		}

		public bool TryRemoveOutboundComputerConnection(Guid connectionId)
		{
			return this.RemoveConnection(connectionId, ConnectionType.Outbound);
		}

		public bool TryRemoveOutboundComputerConnection(paMachineRecord computer)
		{
			return this.TryRemoveOutboundComputerConnection(GetComputerConnectionId(computer));
		}

		/// <summary>
		/// Returns true only when an entry with this id and direction exists and disconnection was
		/// started. Otherwise it returns false.
		/// </summary>
		private bool RemoveConnection(Guid connectionId, ConnectionType connectionType)
		{
			object obj = connectedComputers;
			lock (obj)
			{
				AgentConnectivityState agentConnectivityState;
				if (connectedComputers.TryGetValue(new AgentConnectionKey(connectionId, connectionType), out agentConnectivityState) && agentConnectivityState.ConnectionType == connectionType)
				{
					string text;
					DisconnectComputer(agentConnectivityState.Computer, connectionType, out text, null);
					return true;
				}
			}
			return false;
		}

		private AgentConnectionBuilder CreateConnectionBuilder(IConnectionState connectionState, ConnectionType connectionType)
		{
			// The builder is tagged with the extension connection id, so the resulting agent
			// connection can be matched back to its connection state.
			AgentConnectionBuilder agentConnectionBuilder = global::FolderTreeSync.AgentConnectionBuilderExtensions.CreateAgentConnectionBuilder(connectionState.TreeItem, connectionType, this.agentsManger.DeploymentProvider, false);
			agentConnectionBuilder.AdditionalInfo.ExtensionConnectionId = connectionState.ExtensionConnectionGuid;
			return agentConnectionBuilder;
		}

		private Task<AgentConnection> CreateOutboundConnection(cuComputerTreeItem cuComputer, IAgentCallback agentCallback)
		{
			AgentConnectionBuilder agentConnectionBuilder = this.CreateOutboundAgentConnectionBuilder(cuComputer, ConnectionType.Outbound);
			// The callback receives the builder's connection id before the connection is created,
			// so it knows its id from the start.
			agentCallback.AssignConnectionId(agentConnectionBuilder.ConnectionId.ToString());
			return this.agentsManger.ConnectionsProvider.CreateOutboundAgentConnection(agentConnectionBuilder, agentCallback);
		}

		private void HandleConnectionEstablished(IConnectionState connectionState, AgentConnection connection)
		{
			this.ApplyFrameworkConfiguration(connectionState, connection);
			this.agentsManger.DeploymentProvider.ClearDotNetIssues(connectionState.oGuid);
		}

		/// <summary>
		/// The framework code is written only when none is stored yet. For example, stored 0 with
		/// the connection reporting 4 sets 4, while stored 2 is left as it is whatever the
		/// connection reports.
		/// </summary>
		private void ApplyFrameworkConfiguration(IConnectionState connectionState, AgentConnection connection)
		{
			int frameworkCode = connectionState.TreeItem.FrameworkTypeCode;
			int newFrameworkCode = (int)connection.KnownFrameworkVersion;
			if (frameworkCode == 0 && newFrameworkCode != 0)
			{
				this.configAdapter.ApplyConfigurationChangesAsync<cuComputerTreeItem>(connectionState.TreeItem, delegate(cuComputerTreeItem t)
				{
					t.FrameworkTypeCode = newFrameworkCode;
				});
			}
		}

		/// <summary>
		/// The exception is always stored on the state. The flag records whether a more specific
		/// message was already set, and without it the final SetLastError(ex) would overwrite that
		/// message.
		/// </summary>
		private void HandleConnectionError(IConnectionState connectionState, Exception ex)
		{
			connectionState.ConnectionException = ex;
			bool flag = false;
			OldVersionException ex2 = ex as OldVersionException;
			if (ex2 != null)
			{
				// For an outdated agent, the version that was found is applied and the state
				// becomes OldVersion or OutboundOldVersion depending on the exception's direction.
				// The flag stays false, so the exception itself becomes the last error.
				connectionState.ApplyVersion(ex2.VersionFound);
				connectionState.UpdateState((ex2.ConnectionType == ConnectionType.Inbound) ? eClientState.OldVersion : eClientState.OutboundOldVersion, null, this.recordsDB);
			}
			else
			{
				// A cancelled connection counts as a disconnect rather than an error. The
				// connection type is reset to None and the method returns early.
				if (ex is OperationCanceledException)
				{
					connectionState.SetLastError(ex);
					connectionState.UpdateState(eClientState.Disconnected, new ConnectionType?(ConnectionType.None), this.recordsDB);
					return;
				}
				DuplicateAgentConnectionException ex3 = ex as DuplicateAgentConnectionException;
				if (ex3 != null)
				{
					// The existing connection's id is looked up in the repository tree to name the
					// other folder. If no record is found, the second path in the message is
					// empty.
					paRepositoryRecord paRepositoryRecord = this.repositoryTree.FindRecordByGuid(ex3.ExistingConnection.Id.ToString());
					string sFolderPath = null;
					if (paRepositoryRecord != null)
					{
						sFolderPath = paRepositoryRecord.sFolderPath;
					}
					connectionState.SetLastError(string.Concat(new string[]
					{
						"Machine ",
						connectionState.TreeItem.sFQDN,
						" appears to be in more than one folder\r\nFirst: ",
						connectionState.TreeItem.Path,
						"\r\nSecond: ",
						sFolderPath
					}));
					flag = true;
				}
				else
				{
					FaultException<ExceptionDetail> faultException = ex as FaultException<ExceptionDetail>;
					// A WCF fault with a non-empty detail message reports that message instead of
					// the generic fault text.
					if (faultException != null && faultException.Detail != null && !string.IsNullOrEmpty(faultException.Detail.Message))
					{
						connectionState.SetLastError(faultException.Detail.Message);
						flag = true;
					}
				}
				// Every exception that is not an old-version or cancellation failure ends in the
				// Error state, including duplicate connections and faults.
				connectionState.UpdateState(eClientState.Error, null, this.recordsDB);
			}
			if (!flag)
			{
				connectionState.SetLastError(ex);
			}
		}

		private void SetupMachineSource(InformationSourceTask task, AgentConnectivityState state, paMachineRecord computer, AgentInformationSource informationSource)
		{
			MachineSourceEventHandler machineSourceEventHandler;
			// Linux records get the Linux handler and weight calculator. All other machines get
			// the general handler, which also resolves Citrix cluster and license usage services.
			if (computer is paLinuxComputerRecord)
			{
				machineSourceEventHandler = new LinuxSourceEventHandler(this.recordsDB, this, this.eventLogController, this.eventLogEnabled, new LinuxMachineWeightCalculator(), this.monitorWeightService, ServiceDirector.GetService<ITreeItemUpdateDispatcher>(), ServiceDirector.GetService<IAgentEventLogSettingsComponent>());
			}
			else
			{
				machineSourceEventHandler = new MachineSourceEventHandler(this.recordsDB, this, this.eventLogController, this.eventLogEnabled, new MachineWeightCalculator(), this.monitorWeightService, ServiceDirector.GetService<ITreeItemUpdateDispatcher>(), ServiceDirector.GetService<IAgentEventLogSettingsComponent>(), ServiceDirector.GetService<ICitrixClusterQueryDataProvider>(), ServiceDirector.GetService<ILicenseUsageService>());
			}
			// The disconnect event is subscribed before SetupSource runs, so a disconnect raised
			// during setup still reaches RaiseMachineRecordChanged.
			machineSourceEventHandler.ComputerDisconnected += this.RaiseMachineRecordChanged;
			machineSourceEventHandler.SetupSource(state, informationSource, task);
		}
	}
}
