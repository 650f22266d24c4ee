/*
 * Keeps per-computer reference counts of inbound and outbound agent connections, so that a shared
 * connection to a data collector is closed only when its last user releases it. The connect
 * overrides and the reuse lookup raise a counter under one lock, and the release paths lower it.
 * The private disconnect helper asks the connections provider to drop a link only when the count
 * for that id and direction falls to zero. ConnectToExtensionSource tries each configured data
 * collector for an extension in turn, choosing inbound or outbound through
 * GetComputerInformationSourceTask. It then releases the connection the source used once the
 * source ends. An optional tree filter decides which extension connections this engine may serve.
 */
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Extensions;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Exceptions;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.PasswordAndCreds;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Folders;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.Services;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources
{
    public partial class InformationSourceEngineCluster : InformationSourceEngine, IClusterDataSourceEngine
    {
        
        /// <summary>
        /// Stays null until ApplyTreeFilter is called; while null, AllowConnectToExtension admits
        /// every extension connection.
        /// </summary>
        private ITreeFilter filter;
        private readonly IComputersComponent computersComponent;
        private readonly IAgentSettingsComponent agentSettingsComponent;
        private readonly IAdvancedSettingsComponent advancedSettingsComponent;
        private readonly IConnectionSettingsProvider connectionSettingsProvider;
        
        /// <summary>
        /// Open-connection counts keyed by the string form of a computer or agent id, one
        /// dictionary per direction. Both dictionaries are read and written only while holding
        /// guard.
        /// </summary>
        private readonly Dictionary<string, int> inboundConnectionCounter = new Dictionary<string, int>();
        private readonly Dictionary<string, int> outboundConnectionCounter = new Dictionary<string, int>();

        /// <summary>
        /// Serialises every access to the two counter dictionaries.
        /// GetComputerInformationSourceTask(Guid, ConnectionType) also takes it while already
        /// holding the connectedComputers lock.
        /// </summary>
        protected object guard = new object();
        
        public InformationSourceEngineCluster(InformationSourceEngineArgs args, ILinuxRecordsHandler linuxRecordsHandler) : base(args, linuxRecordsHandler)
        {
            // The engine keeps these components from args for later use: computer lookup, outbound
            // readiness, site mode and the first-attempt delay.
            computersComponent = args.ComputersComponent;
            agentSettingsComponent = args.AgentSettingsComponent;
            advancedSettingsComponent = args.AdvancedSettingsComponent;
            connectionSettingsProvider = args.ConnectionSettingsProvider;
        }

        #region Utilities

        /// <summary>
        /// Adds one reference for id in the dictionary for the given direction. An id not yet
        /// present starts at 1, so the first connect gives a count of 1 and a second gives 2. Any
        /// connection type other than Inbound or Outbound is ignored.
        /// </summary>
        private void IncrementConnectionCounter(string id, ConnectionType connectionType)
        {
            lock (guard)
            {
                if (connectionType == ConnectionType.Inbound)
                {
                    var currentCounter = inboundConnectionCounter.TryGetValue(id, out var value) ? value + 1 : 1;
                    inboundConnectionCounter[id] = currentCounter;
                }
                else if (connectionType == ConnectionType.Outbound)
                {
                    var currentCounter = outboundConnectionCounter.TryGetValue(id, out var value) ? value + 1 : 1;
                    outboundConnectionCounter[id] = currentCounter;
                }
            }
        }

        /// <summary>
        /// Removes one reference and returns the new count. The count never goes below zero: a
        /// missing id or a stored 0 is written as 0, so the entry is created if it was absent. For
        /// example, 2 becomes 1 and then 0, and a further call still returns 0. A type other than
        /// Inbound or Outbound returns 0 and stores nothing.
        /// </summary>
        private int DecrementConnectionCounter(string id, ConnectionType connectionType)
        {
            lock (guard)
            {
                if (connectionType == ConnectionType.Inbound)
                {
                    inboundConnectionCounter[id] = inboundConnectionCounter.TryGetValue(id, out var value) && value > 0 ? value - 1 : 0;
                    return inboundConnectionCounter[id];
                }
                else if (connectionType == ConnectionType.Outbound)
                {
                    outboundConnectionCounter[id] = outboundConnectionCounter.TryGetValue(id, out var value) && value > 0 ? value - 1 : 0;
                    return outboundConnectionCounter[id];
                }

                return 0;
            }
        }

        #endregion

        /// <summary>
        /// Counts the inbound reference against the tree item's object guid before the base connect
        /// runs, so the count is raised whatever that connect later returns.
        /// </summary>
        protected override Task<AgentConnection> EstablishInboundAgentConnection(IConnectionState state)
        {
            IncrementConnectionCounter(state.TreeItem.ObjectGuid, ConnectionType.Inbound);
            
            return base.EstablishInboundAgentConnection(state);
        }
        
        /// <summary>
        /// Calls the base inbound method rather than this class's override, so the fallback path is
        /// not counted twice. The single increment below then uses the direction the returned
        /// connection really has, and an inbound fallback is counted as inbound.
        /// </summary>
        protected override async Task<AgentConnection> EstablishOutboundConnectionForExtension(IConnectionState state)
        {
            AgentConnection computer;
            try
            {
                computer = await base.EstablishOutboundConnectionForExtension(state);
            }
            catch (NotSupportedException)
            {
                // if outbound is not supported, fallback to inbound connection
                computer = await base.EstablishInboundAgentConnection(state);
            }

            // A null result adds no reference, so there is nothing to release later for a failed
            // connect.
            if (computer != null)
            {
                IncrementConnectionCounter(state.TreeItem.ObjectGuid, computer.ConnectionType);
            }

            return computer;
        }

        /// <summary>
        /// Lowers the counter for the computer's connection id in the given direction before the
        /// base class performs the disconnect.
        /// </summary>
        protected override Task DisconnectComputer(paMachineRecord computer, ConnectionType connectionType,
            out string failedReason, Exception faultException = null)
        {
            var count = DecrementConnectionCounter(
                GetComputerConnectionId(computer).ToString(),
                connectionType
            );

            return base.DisconnectComputer(computer, connectionType, out failedReason, faultException);
        }

        /// <summary>
        /// Records the outbound reference for the computer's connection id before the base class
        /// registers the connection.
        /// </summary>
        public override InformationSourceTask AddOutboundComputerConnection(paMachineRecord computer, IAgentCallback agentCallback)
        {
            IncrementConnectionCounter(
                GetComputerConnectionId(computer).ToString(),
                ConnectionType.Outbound
            );

            return base.AddOutboundComputerConnection(computer, agentCallback);
        }

        /// <summary>
        /// Returns only after the extension source has ended or failed. Each exit path runs the
        /// finally block, releases the connection reference, sets the final status and calls
        /// TaskCompleted.
        /// </summary>
        protected override async Task ConnectToExtensionSource(ExtensionSourceChannelState state)
        {
            // repo or hypervisor containing the selected connection to extension
            IExtensionConnectionRecord connection = state.ExtensionConnection;

            try
            {
                try
                {
                    Exception failReason = null;
                    int connectedCount = 0;

                    // The configured delay is applied only before the first recorded attempt on
                    // this connection record; later reconnects start at once.
                    if (!connection.HadConnectAttempts)
                    {
                        await Task.Delay(this.connectionSettingsProvider.DelayOnFirstExtensionConnectionAttempt);
                    }

                    connection.IncrementConnectionAttempts();

                    // Alternatives are tried in the order the state returns them. A failed
                    // alternative stores its exception in failReason and moves on, so only the
                    // last failure survives to be reported if nothing connects.
                    foreach (IExtensionViaSettings currentExtensionVia in state.GetConnectionsAlternatives())
                    {
                        if (state.IsCanceled()) break;

                        state.SetStatus(ExtensionConnectionState.Connecting_Outbound);

                        Guid connectionId = new Guid(currentExtensionVia.ObjectGuid);

                        AgentConnection connectedAgent;

                        // An empty guid selects the local agent connection; any other guid names a
                        // data collector to be reached inbound or outbound.
                        if (connectionId != Guid.Empty)
                        {
                            InformationSourceTask connectionTask;

                            try
                            {
                                connectionTask = GetComputerInformationSourceTask(
                                    state, 
                                    connectionId, 
                                    currentExtensionVia.DisplayName, 
                                    currentExtensionVia.StartAgent);
                            }
                            catch (OutboundExtensionException ex)
                            {
                                failReason = ex;
                                continue;
                            }

                            // Null means the computer is unknown or reuse-only mode found no
                            // existing connection. Either way this collector is skipped with a
                            // readable message.
                            if (connectionTask == null)
                            {
                                failReason = new Exception("Data collector " + currentExtensionVia.DisplayName +
                                             " is unavailable. Please choose a different data collector");
                                continue;
                            }

                            try
                            {
                                connectedAgent = await connectionTask.EstablishConnectionTask;
                                if (connectedAgent == null)
                                {
                                    continue;
                                }

                                // select new agent
                                if (connectedAgent.Id.ToString() != currentExtensionVia.ObjectGuid)
                                {
                                    if (connectedAgent.NetBios == currentExtensionVia.DisplayName)
                                    {
                                        currentExtensionVia.ObjectGuid = connectedAgent.Id.ToString();

                                        var repoCnn = repositoryTree.FindRecordByGuid(connection.oGuid);
                                        configAdapter.ApplyConfigurationChangesAsync(repoCnn.TreeItemConfiguration); 
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                InformationSourceEngine.log.Warn($"event_name=EstablishConnectionTask message=\"{ex.Message}\"", ex);
                                failReason = ex;
                                continue;
                            }

                            // Re-checked after the await, because cancellation may arrive while
                            // the connection is being established.
                            if (state.IsCanceled()) break;
                        }
                        else
                        {
                            connectedAgent = agentsManger.ConnectionsProvider.LocalConnection;
                            if (!connectedAgent.IsOpened)
                            {
                                continue;
                            }
                        }

                        // Counts every alternative that reached a usable agent, whether or not the
                        // source then starts successfully.
                        connectedCount++;

                        try
                        {
                            await state.StartInformationSourceAsync(connectedAgent);
                        }
                        catch (AgentBWException ex)
                        {
                            failReason = ex;
                            state.IsFaulted = true;
                            state.LastException = ex;
                            continue;
                        }
                        catch (OutboundExtensionException ex)
                        {
                            failReason = ex;
                            continue;
                        }

                        var extensionSource = state.InformationSource;

                        // A credentials error from the extension itself is thrown out of the loop
                        // at once. A different data collector would present the same credentials,
                        // so trying further alternatives would not help.
                        if (extensionSource != null && extensionSource.IsFaulted &&
                            extensionSource.FaultException is ExtensionConnectionException connectionException &&
                            CredentialsHelper.IsCredentialsError(connectionException.ErrorCode))
                        {
                            throw connectionException;
                        }
                    }

                    // A recorded fault wins over connectedCount, so a faulted run always ends in
                    // the error handlers below.
                    if (state.IsFaulted)
                        throw state.LastException;

                    // With no alternative reaching a usable agent, the last stored failure is
                    // raised, or a generic message if no alternative produced one.
                    if (connectedCount == 0)
                        throw failReason ?? new Exception("Could not find suitable connection option.");
                }
                catch (AgentBWException ex)
                {
                    // AgentBWException sets the Error_Information status. Every other exception,
                    // including a rethrown credentials error, sets ExtensionFault with its message
                    // and is logged.
                    state.HandleConnectionError(ex);
                    state.SetStatus(ExtensionConnectionState.Error_Information);
                }
                catch (Exception ex)
                {
                    state.HandleConnectionError(ex);
                    state.SetStatus(ExtensionConnectionState.ExtensionFault, ex.Message);
                    InformationSourceEngine.log.Error($"event_name=ExtensionFault", ex);
                }
            }
            finally
            {
                // If a source exists, SourceDisconnected is queued on that source's connection so
                // it runs in order with the connection's other actions. Otherwise it is called
                // directly.
                var informationSource = state.InformationSource;
                if (informationSource != null)
                {
                    informationSource.Connection.EnqueueAction((ZalriVioInformationSource)informationSource, new Action(state.SourceDisconnected), CancellationToken.None);
                }
                else
                {
                    state.SourceDisconnected();
                }
            }

            // Releases the reference taken when this source's connection was obtained. With no
            // source or no connection the id is Guid.Empty, and the helper then returns without
            // doing anything.
            await DisconnectComputer(
                state?.InformationSource?.Connection?.Id ?? Guid.Empty,
                state?.InformationSource?.Connection?.ConnectionType ?? default(ConnectionType));

            // A faulted run keeps its error status unless it was canceled; every other run is
            // reset to Ready.
            if (!state.IsFaulted || state.IsCanceled())
            {
                state.SetStatus(ExtensionConnectionState.Ready);
            }

            state.TaskCompleted();
        }


        /// <summary>
        /// Releases one reference and closes the provider connection only when the count reaches
        /// zero. For example, with two extensions sharing one outbound collector at count 2, the
        /// first release leaves 1 and the link open, and the second reaches 0 and disconnects.
        /// </summary>
        private async Task DisconnectComputer(Guid computerId, ConnectionType direction)
        {
            if (computerId == Guid.Empty)
                return;

            if (DecrementConnectionCounter(computerId.ToString(), direction) == 0)
            {
                await agentsManger.ConnectionsProvider.Disconnect(computerId, direction, out var error);
            }
        }

        /// <summary>
        /// Decides the connection direction for a data collector, reuses a live connection when one
        /// exists, and otherwise starts a new connection. Returns null when the computer is
        /// unknown, or when no connection exists and connectIfNotConnecting is false.
        /// </summary>
        protected override InformationSourceTask GetComputerInformationSourceTask(ExtensionSourceChannelState state, Guid connectionId, string computerName, bool connectIfNotConnecting)
        {
            // connectionId can be both zalrivio agent id or ad object guid, depending on how connection was created
            // for fixed host it's ad object, for dynamically created connection - agent id
            if (!computersComponent.TryGetComputerById(connectionId.ToString(), out cuComputerTreeItem item))
            {
                InformationSourceEngine.log.Warn(
                    $"event_name=GetComputerInformationSourceTask message=\"Computer with Id = {connectionId} doesn't exist in ComputersComponent.\"");
                return null;
            }

            var isOutboundReadyAgent = item.IsOutboundReadyComputer(agentSettingsComponent);
            var isLinuxConnection = state is LinuxComputerSourceChannelState;

            var isOutboundServerRunning = ServiceDirector
                .GetService<IOutboundAgentServerStatusProvider>()
                .ServerStatus == OutboundServerStatus.Running;

            ConnectionType connectionType;
            // Direction rules: Linux channels always use inbound. A non-Linux, outbound-ready
            // computer uses outbound when the outbound server is Running and falls back to inbound
            // otherwise. Every other computer uses inbound.
            if (!isLinuxConnection && isOutboundReadyAgent)
            {
                if (isOutboundServerRunning)
                {
                    connectionType = ConnectionType.Outbound;
                }
                else
                {
                    InformationSourceEngine.log.Warn($"event_name=FallbackToInboundConnectionForExtension computer_name={computerName}");
                    
                    connectionType = ConnectionType.Inbound;
                }
            }
            else
            {
                connectionType = ConnectionType.Inbound;
            }

            log.Info($"event_name=ExtensionConnectionTypeIsSelected computer_name={computerName} connection_type={connectionType} " +
                     string.Format("is_linux_connection={0} is_computer_outbound_ready={1} is_grpc_server_alive={2}",
                         isLinuxConnection,
                         isOutboundReadyAgent,
                         isOutboundServerRunning));

            state.SetStatus(ExtensionConnectionState.SelectingTarget,
                connectionType: connectionType);

            // This first lookup, by the id as given, runs even in reuse-only mode. A hit also adds
            // a counter reference through the private overload.
            var existingTask = GetComputerInformationSourceTask(
                connectionId, 
                connectionType
            );

            if (existingTask != null)
            {
                return existingTask;
            }

            if (!connectIfNotConnecting)
            {
                InformationSourceEngine.log.Warn(
                    $"event_name=GetComputerInformationSourceTask message=\"Computer with Id = {connectionId} shouldn't try to connect since \"connectIfNotConnecting\" flag is {connectIfNotConnecting}.\"");
                return null;
            }

            // The second lookup, by the computer's object guid, covers a connection registered
            // under the other kind of id named in the comment above.
            existingTask = GetComputerInformationSourceTask(
                Guid.Parse(item.ObjectGuid), 
                connectionType
            );

            if (existingTask != null)
            {
                 return existingTask;
            }
            string extensionSiteId = GetExtensionSiteId(state.ExtensionConnection);
            // The comparison ignores case. A null extension site differs from any non-null
            // collector site and reaches the check below. A mismatch is fatal when the connection
            // is outbound outside MSA mode, or in any direction in independent site mode;
            // otherwise the connection proceeds.
            if (!string.Equals(extensionSiteId, item.SiteId, StringComparison.OrdinalIgnoreCase))
            {
                if ((connectionType == ConnectionType.Outbound && !advancedSettingsComponent.Object.IsMsaMode) || advancedSettingsComponent.Object.IsIndependentSiteMode)
                {
                    InformationSourceEngine.log.Error($"event_name=ExtensionSiteMismatchException extension_site={extensionSiteId} data_collector_site={item.SiteId}");
                    throw new ExtensionSiteMismatchException("Mismatch detected: Data collector and extension are assigned to different sites. Ensure both are configured for the same site.");
                }
            }
            state.SetStatus(connectionType == ConnectionType.Outbound ? ExtensionConnectionState.Connecting_Outbound : ExtensionConnectionState.Connecting_Inbound,
                connectionType: connectionType);

            // The connect is started but not awaited here. The caller awaits
            // EstablishConnectionTask, and the counter is raised inside the chosen override.
            var connectionTaskRun = connectionType == ConnectionType.Outbound
                ? EstablishOutboundConnectionForExtension(new ConnectViaState(item, state))
                : EstablishInboundAgentConnection(new ConnectViaState(item, state));

            return new InformationSourceTask {EstablishConnectionTask = connectionTaskRun};
        }

        /// <summary>
        /// Walks up through parent folders and returns the first non-blank SiteId found on a
        /// record's connection configuration. The walk stops, returning null, when a record is not
        /// a paFolderRecord or its parent is not an extension connection record.
        /// </summary>
        private static string GetExtensionSiteId(IExtensionConnectionRecord record)
        {
            IExtensionConnectionRecord currentRecord = record;

            while (currentRecord != null)
            {
                string siteId = currentRecord.Connection?.TreeItemConfiguration?.SiteId;

                if (!string.IsNullOrWhiteSpace(siteId))
                {
                    return siteId;
                }

                currentRecord = (currentRecord as paFolderRecord)?.Parent as IExtensionConnectionRecord;
            }

            return null;
        }

        /// <summary>
        /// Looks up a registered connection by id and direction under the connectedComputers lock.
        /// An entry that exists but is not Connected is logged and treated as absent.
        /// </summary>
        private InformationSourceTask GetComputerInformationSourceTask(Guid connectionId, ConnectionType connectionType)
        {
            InformationSourceTask informationSourceTask;
            lock (connectedComputers)
            {
                if (!connectedComputers.TryGetValue(
                    new AgentConnectionKey(connectionId, connectionType),
                    out var connectivityState))
                {
                    return null;
                }

                if (connectivityState.CurrentState != eClientState.Connected)
                {
                    InformationSourceEngine.log.Error($"event_name=connectedComputersContainsNotConnectedComputer connectionId={connectionId} computerName={connectivityState?.Computer?.sName} lastUpdateTimestamp={connectivityState?.Computer?.LastUpdateTimestamp}");
                    return null;
                }

                // A successful lookup hands the caller a shared connection, so a reference is
                // added here. The caller must release it later through one of the disconnect
                // paths.
                IncrementConnectionCounter(connectionId.ToString(), connectionType);

                informationSourceTask = connectivityState.InformationSourceTask;
            }

            return informationSourceTask;
        }

        public override Task<ExtensionConnectionInfo> ValidateHypervisorConnectionSettings(
            VMConnectionSettings connectionSettings, IExtensionViaSettings connectionViaSettings, ExtensionTypes ExtensionType)
        {
            // Runs on the thread pool and resolves an inbound connection to the selected data
            // collector before asking the provider to validate the hypervisor settings.
            var task = Task.Run(async () =>
            {
                var guid = new Guid(connectionViaSettings.ObjectGuid);

                ExtensionConnectionInfo result;

                #region Change selected data collector if needed

                bool autoTryOtherInbound = false;

                // An existing inbound connection is used as it is. Otherwise a temporary
                // connection is opened only when StartAgent is set and the computer is known, and
                // each failing case throws RemoteAgentIsNotRunning.
                if (!agentsManger.ConnectionsProvider.TryGetConnection(guid, ConnectionType.Inbound,
                    out AgentConnection connection))
                {
                    if (!connectionViaSettings.StartAgent)
                    {
                        throw new ExtensionConnectionException("The remote agent is not running.", ExtensionErrorReason.RemoteAgentIsNotRunning);
                    }

                    if (!computersComponent.TryGetComputerById(guid.ToString(), out cuComputerTreeItem connectedComputer))
                    {
                        throw new ExtensionConnectionException("The remote agent is not running.", ExtensionErrorReason.RemoteAgentIsNotRunning);
                    }

                    connection = await EstablishInboundAgentConnection(new ValidateViaState(connectedComputer));

                    if (connection == null)
                    {
                        throw new ExtensionConnectionException("The remote agent is not running.", ExtensionErrorReason.RemoteAgentIsNotRunning);
                    }

                    // Marks the connection as opened here, so its reference, counted by the
                    // inbound override, is released after validation.
                    autoTryOtherInbound = true;
                }
                
                #endregion

                result = await agentsManger.ConnectionsProvider.ValidateExtensionConnectionSettings(connection, connectionSettings);

                if (autoTryOtherInbound)
                {
                    // Releases the temporary reference; the link closes only if no other user
                    // holds it.
                    await DisconnectComputer(guid, ConnectionType.Inbound);
                }

                return result;
            });
            return task;
        }
        

        /// <summary>
        /// Disconnects both directions through the provider directly, without reading or changing
        /// the reference counters.
        /// </summary>
        public async Task DisconnectOnTreeItemRemoved(Guid compId)
        {
            await agentsManger.ConnectionsProvider.Disconnect(compId, ConnectionType.Inbound, out var error);
            await agentsManger.ConnectionsProvider.Disconnect(compId, ConnectionType.Outbound, out error);
        }

        /// <summary>
        /// With no filter every extension connection is allowed; otherwise the filter decides
        /// whether this record is assigned to the engine.
        /// </summary>
        protected override bool AllowConnectToExtension(IExtensionConnectionRecord hypervisor)
        {
            if (filter == null)
            {
                return true;
            }

            return filter.IsExtensionConnectionAssigned(hypervisor);
        }

        /// <summary>
        /// Replaces any previous filter; passing null turns filtering off.
        /// </summary>
        public void ApplyTreeFilter(ITreeFilter filter)
        {
            this.filter = filter;
        }

        public ITreeFilter GetTreeFilter()
        {
            return filter;
        }
    }
}
