/*
 * Creates inbound and outbound agent connections, opens an agent information source over an
 * established connection, and runs actions through an extension's inbound connection. Connections
 * are either built through a connection builder and EstablishConnectionFromBuilder, or initialized
 * from an outbound extension connection already held by the agents manager's connection provider.
 * OpenAgentSourceAsync awaits the connection task carried by an InformationSourceTask. On each
 * failure path it marks that task failed or canceled and throws OperationCanceledException;
 * otherwise it initializes the computer record, sets up the machine source, registers the agent
 * with the weight service and opens the source.
 */
using System;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.Factories;
using CalnoRix.ZalriVio.Client.Helpers;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.UniqueID;
using CalnoRix.ZalriVio.Instructions;
using log4net;
using paClient.Core.Outbound;
using ProtoBuf;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound;

namespace CalnoRix.ZalriVio.Client.InformationSources
{
    public partial class InformationSourceEngine : IInformationSourceEngine
    {
        /// <summary>
        /// Builds an inbound builder from the state's tree item and leaves establishment and its
        /// bookkeeping to EstablishConnectionFromBuilder.
        /// </summary>
        public async Task<AgentConnection> CreateInboundConnectionAsync(IConnectionState connectionState)
        {
            AgentConnectionBuilder connectionBuilder = this.CreateConnectionBuilder(connectionState.TreeItem, ConnectionType.Inbound);
            AgentConnection connection = await this.EstablishConnectionFromBuilder(connectionState, connectionBuilder).ConfigureAwait(false);

            return connection;
        }

        /// <summary>
        /// Unlike the builder-based overload, creates the connection directly from the tree item
        /// with the given callback, then calls HandleConnectionEstablished itself.
        /// </summary>
        public async Task<AgentConnection> CreateOutboundConnectionAsync(IConnectionState connectionState, IAgentCallback agentCallback)
        {
            AgentConnection connection = await this.CreateOutboundConnection(connectionState.TreeItem, agentCallback).ConfigureAwait(false);
            this.HandleConnectionEstablished(connectionState, connection);

            return connection;
        }

        /// <inheritdoc />
        public async Task<AgentConnection> CreateOutboundConnectionAsync(IConnectionState connectionState)
        {
            // Passes the whole connection state, not just its tree item, to
            // CreateConnectionBuilder.
            AgentConnectionBuilder connectionBuilder = this.CreateConnectionBuilder(connectionState, ConnectionType.Outbound);
            AgentConnection connection = await this.EstablishConnectionFromBuilder(connectionState, connectionBuilder).ConfigureAwait(false);

            return connection;
        }

        /// <summary>
        /// All three checks run before the callback is touched, so when any of them throws, the
        /// callback has not been given a connection ID.
        /// </summary>
        public async Task<AgentConnection> CreateOutboundConnectionAsync(System.Guid connectionId, string monitorExtensionId, IAgentCallback agentCallback)
        {
            // The dictionary is locked only while its keys are read for an existing outbound entry
            // with this ID.
            lock (this.connectedComputers)
            {
                if (this.connectedComputers.ContainsKey(new AgentConnectionKey(connectionId, ConnectionType.Outbound)))
                {
                    throw new InvalidOperationException($"The connection already exists! Connection ID: {connectionId}.");
                }
            }

            // The Guid constructor throws a FormatException when monitorExtensionId is not a valid
            // GUID string.
            var extensionState = this.GetExtensionChannelState(new System.Guid(monitorExtensionId));
            if (extensionState == null)
            {
                throw new InvalidOperationException($"The extension is not assigned to the monitor! Extension ID: {monitorExtensionId}.");
            }

            // The new connection is initialized from an outbound connection already registered
            // under the same ID rather than built from scratch.
            if (this.agentsManger.ConnectionsProvider.TryGetConnection(connectionId, ConnectionType.Outbound, out AgentConnection extensionConnection) == false)
            {
                throw new InvalidOperationException($"The extension connection is not assigned to the monitor! Extension ID: {monitorExtensionId}; Connection ID: {connectionId}.");
            }

            // The callback learns the connection ID, in its string form, before the connection is
            // initialized.
            agentCallback.AssignConnectionId(connectionId.ToString());

            AgentConnection connection = await this.agentsManger.ConnectionsProvider.InitializeOutboundConnection(extensionConnection, agentCallback).ConfigureAwait(false);

            return connection;
        }

        /// <summary>
        /// Open a computer agent source asynchronously.
        /// </summary>
        /// <param name="connectionState">The connection state used in the monitor.</param>
        /// <param name="informationSourceTask">The task the process the operation.</param>
        /// <returns>
        /// A task that represents the asynchronous operation.
        /// The task result is an <see cref="AgentInformationSource"/> instance.
        /// </returns>
        internal async Task<AgentInformationSource> OpenAgentSourceAsync(AgentConnectivityState connectionState, InformationSourceTask informationSourceTask)
        {
            paMachineRecord computerRecord = connectionState.Computer;
            // The awaited connection is null when establishment failed or was canceled.
            AgentConnection connection = await informationSourceTask.EstablishConnectionTask.ConfigureAwait(false);

            log.Debug($"event_name=OpenAgentSourceAsync connectionKey={connection?.ConnectionKey}");

            AgentInformationSource agentSource = null;

            if (connection == null)
            {
                // An error has occurred...
                if (connectionState.ConnectionException != null)
                {
                    // Whether the task ends failed or canceled depends only on whether the state
                    // recorded a connection exception.
                    informationSourceTask.SetFailed(connectionState.ConnectionException);
                }
                else
                {
                    informationSourceTask.SetCanceled();
                }

                // ...or a cancellation was requested by the user.
                throw new OperationCanceledException();
            }

            // When no new source can be created, the out value is handed to the exception that
            // fails the task.
            if (!connection.TryCreateNewAgentSource(computerRecord, out agentSource))
            {
                informationSourceTask.SetFailed(new InformationSourceAlreayConnectedException(agentSource));

                throw new OperationCanceledException();
            }

            // Set the agent info on the computer record
            this.InitializeComputerRecord(computerRecord, connection.AgentInfo);

            this.SetupMachineSource(informationSourceTask, connectionState, computerRecord, agentSource);

            // A missing weight service counts as acceptance; only an explicit false from AddAgent
            // rejects the agent, and this happens after the machine source was set up.
            if (!(this.monitorWeightService?.AddAgent(computerRecord) ?? true))
            {
                log.Warn($"message=\"can't connect to agent due to defensive mode\" agent_id={computerRecord.ObjectName}");

                informationSourceTask.SetFailed(new ApplicationException($"Monitor is in defensive mode, can't connect to agent {computerRecord.ObjectName}"));

                throw new OperationCanceledException();
            }

            // Wait for the connection and heartbeat to start..
            await agentSource.OpenAsync().ConfigureAwait(false);

            // If the connection has failed, disconnect the computer.
            if (agentSource.IsFaulted)
            {
                // An error while disconnecting is logged rather than rethrown, so the faulted
                // source is still returned to the caller.
                try
                {
                    // The out result of DisconnectComputer is discarded; the source's fault
                    // exception is passed along as the reason.
                    await this.DisconnectComputer(computerRecord, connectionState.ConnectionType, out _, agentSource.FaultException).ConfigureAwait(false);
                }
                catch (Exception e)
                {
                    log.Warn($"Error transitioning a failed source ({computerRecord.ID}) to disconnected state: {e}");
                }
            }

            // The source is returned whether it opened normally or faulted.
            return agentSource;
        }

        internal async Task<ActionInvocationContext> ExecuteActionAsync(IExtensionConnectionRecord oConnection, paAction action)
        {
            // Find channel state for the given extension connection
            ExtensionSourceChannelState channelState = this.GetExtensionChannelState(oConnection.oGuid);

            // Callers get a plain Exception both when the extension has no channel state and when
            // its inbound connection is missing.
            if (channelState == null)
            {
                throw new Exception("No state found for the provided extension");
            }

            // The inbound connection is looked up by the GUID of the channel's current
            // alternative.
            string inboundConnectionId = channelState.CurrentAlternative.ObjectGuid;
            if (!this.agentsManger.ConnectionsProvider.TryGetConnection(new System.Guid(inboundConnectionId), ConnectionType.Inbound, out AgentConnection agentConnection))
            {
                throw new Exception("Agent connection not found");
            }

           // The invocation context comes straight from the agent connection's StartActionAsync.
           return await agentConnection.StartActionAsync(action).ConfigureAwait(false); 
        }
    }
}
