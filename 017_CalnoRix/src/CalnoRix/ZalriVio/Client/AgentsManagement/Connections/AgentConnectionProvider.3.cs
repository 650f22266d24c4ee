/*
 * Opens outbound connections to agents and later closes them, keeping the provider's connection
 * registry and pending request entries consistent. One path builds a new AgentConnection from a
 * builder, registers it and passes it to outbound initialization. Another path serves an
 * extension: it reuses a local connection when this cluster node owns the agent, and otherwise
 * asks the owning node to connect and then looks up the returned connection ID locally. Channel
 * setup reads the agent's info first, because the callback, version and certificate choice all
 * depend on it. Registry changes on failure, cleanup and disconnect are made under syncRoot.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.Eventing.Reader;
using System.Diagnostics.Tracing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.Core.General.Abstractions;
using FolderTreeSync;
using log4net;
using Polly;
using Polly.Timeout;
using Polly.Wrap;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.AgentsManagement.OutboundExtensions;
using CalnoRix.ZalriVio.Client.AgentsManagement.OutboundExtensions.Contracts;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Entities.Agent;
using CalnoRix.ZalriVio.Instructions.Abstractions;
using CalnoRix.ZalriVio.Instructions.Contracts;
using CalnoRix.ZalriVio.Instructions.Manager;
using System.Security.Authentication;
using System.ServiceModel;
using ZalriVio.Configuration.Common.Client.Exceptions;
using ZalriVio.Configuration.Common.Shared;
using ZalriVio.Configuration.Contracts.Messages;
using ZalriVioEvents.Lib;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Client.MP;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound;
using CalnoRix.ZalriVio.Infrastructure.Common.Agent.Tasks;
using CalnoRix.ZalriVio.Infrastructure.Common.Client;
using CalnoRix.ZalriVio.Infrastructure.Common.Compoennts;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.Entities.Data.cuStore;
using CalnoRix.Logger;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Connections
{
    public partial class AgentConnectionProvider : IAgentConnectionProvider, IRepetitiveJob, IDisposable
    {

        /// <summary>
        /// Registers the new connection before initialization so it is already tracked while the
        /// outbound setup runs; the result is whatever InitializeOutboundConnection returns.
        /// </summary>
        public async Task<AgentConnection> EstablishOutboundConnection(IAgentCallback cb, AgentConnectionBuilder connectionBuilder)
        {
            // The builder gets the provider's task factory before the connection is constructed,
            // so the factory is already set when the constructor receives the builder.
            connectionBuilder.TaskFactory = informationSourceTaskFactory;
            var agentConnection = new AgentConnection(connectionBuilder, 
                false, this, agentConfigurationManager, verboseSettingsProvider, agentDataZipUploadService
                )
            {
            };
            RegisterConnection(agentConnection);
            return await InitializeOutboundConnection(agentConnection, cb);
        }

        /// <summary>
        /// The connection argument is used only for cleanup: it is released when any step fails,
        /// and the finally block clears its pending request entry whether the call succeeds or
        /// fails.
        /// </summary>
        public async Task<AgentConnection> EstablishOutboundConnection(string agentComputerName, 
            Guid? extensionId, AgentConnection connection)
        {
            try
            {
                log.Info($"Establishing outbound connection for the extension using intermediate monitor. Extension ID: {extensionId}; Agent Name: {agentComputerName}.");

                // The lookup runs before the extension ID check, so a failing lookup is reported
                // ahead of a missing ID.
                var connectionInfo = outboundConnectionInfoProvider.GetAgentOutboundConnectionInfo(agentComputerName);

                // A missing ID goes through the catch block like any other failure: the connection
                // is released, the error is logged and reported, and the exception is rethrown.
                if (!extensionId.HasValue)
                {
                    throw new Exception($"Extension connection GUID is empty.");
                }

                var thisMonitor = clusterController.Cluster.LocalNode;
                var thisMonitorFullName = ClusterNodeExtensions.GetNodeAddress(thisMonitor, monitorClientsComponent);

                // This short cut applies only when this node owns the agent's outbound connection
                // and a connection keyed by the agent's computer ID already exists. Guid.Parse
                // throws a FormatException if ComputerId is not a GUID, and the catch block
                // handles that.
                if (connectionInfo.NodeId == clusterController.Cluster.LocalNode.ID && TryGetConnection(Guid.Parse(connectionInfo.ComputerId), ConnectionType.Outbound, out var agentConnectionInternal))
                {
                    return agentConnectionInternal;
                }

                // In the remote case the owning node returns a connection ID. That ID must already
                // be registered in this provider when the call returns, or the lookup below fails.
                var connectionResult = await RegisterClusterAgentAsync(clusterController.Cluster, connectionInfo.NodeId, connectionInfo.ComputerName, connectionInfo.ComputerId, thisMonitorFullName, extensionId.Value);

                if (!TryGetConnection(connectionResult, ConnectionType.Outbound, out var agentConnectionExternal))
                {
                    throw new Exception($"Connection between Agent \"{agentComputerName}\" and Monitor \"{thisMonitorFullName}\" and monitor doesn't exist in {nameof(AgentConnectionProvider)}.");
                }

                log.Info($"Outbound connection for the extension using intermediate monitor has been established. Extension ID: {extensionId}; Agent Name: {agentComputerName}; Connection ID: {connectionResult}.");

                return agentConnectionExternal;
            }
            catch (Exception ex)
            {
                ReleaseConnection(connection);

                // The wrapped NotSupportedException is what gets logged and reported. The bare
                // throw below rethrows the exception that was originally caught.
                if (ex.Message.Contains("Callback type is not supported"))
                {
                    ex = new NotSupportedException("Extension outbound feature is not supported due to"
                                                   + " compatibility issue (most likely agent version is less than 9.1).", ex);
                }

                string errorMessage = $"Fault when establishing outbound connection for the extension using intermediate monitor. Extension ID: {extensionId}; Agent Name: {agentComputerName}.";

                log.Error(errorMessage, ex);
                // If no stats controller is available, reporting is skipped.
                StatsController.GetController()?.ReportError("OutboundConnectionError", "OutboundConnection", errorMessage, ex);

                throw;
            }
            finally
            {
                //Removing connection key, as no more object holds it
                lock (syncRoot)
                {
                    // The entry is removed only if it still holds this same connection object. A
                    // newer request stored under the same key is left alone.
                    if (connectionRequests.TryGetValue(connection.ConnectionKey, out var item) &&
                        ReferenceEquals(connection, item.Connection))
                    {
                        connectionRequests.Remove(connection.ConnectionKey);
                    }
                }
            }
        }

        /// <summary>
        /// Sends the extension request to the named node's outbound extension service and parses
        /// the returned ConnectionId as a GUID. A non-GUID response throws at the parse.
        /// </summary>
        private async Task<Guid> RegisterClusterAgentAsync(IMonitorCluster cluster, string monitorName, string agentComputerName, string agentComputerId, string sourceMonitorName, Guid extensionId)
        {
            var client = cluster.GetNode(monitorName).GetOutboundExtensionService();
            var request = new EstablishOutboundConnectionForExtensionRequest
            {
                AgentComputerName = agentComputerName,
                AgentComputerId = agentComputerId,
                SourceMonitorFullName = sourceMonitorName,
                ExtensionId = extensionId.ToString()
            };

            try
            {
                var response = await client.Proxy.EstablishOutboundConnectionForExtension(request);

                var connectionId = Guid.Parse(response.ConnectionId);

                return connectionId;
            }
            catch (FaultException<ExceptionDetail> faultException)
            {
                // A WCF fault becomes a plain Exception carrying the remote detail message, or a
                // fixed message when there is no detail. Other exceptions propagate unchanged.
                throw new Exception(faultException.Detail?.Message ?? $"Fault when establishing outbound connection for the extension.");
            }
        }

        private async Task ConfigureAgentChannelAsync(AgentConnection item, IAgentChannel agentChannel)
        {
            // Get peer info
            
            var cuAgentInfo = await agentChannel.GetAgentInfoAsync();
            
            // Generate outbond callback
            SetAgentConnectionCallback(item, cuAgentInfo);

            // Get outbound client certificate (if configured on monitor)
            item.AgentVersion = cuAgentInfo.Version;
            var userInfo = BuildUserInfo();
            AgentChannelInfo agentChannelInfo;
            // A non-empty ClientCertificateMode means the channel info comes from the certificate
            // path, which talks to the agent channel. Otherwise the info is built locally from the
            // connection and agent info.
            if (!string.IsNullOrEmpty(cuAgentInfo.ClientCertificateMode))
            {
                agentChannelInfo =
                    await GetOutboundClientCertificate(
                        agentChannel, cuAgentInfo, userInfo);
            }
            else
            {
                agentChannelInfo = CreateAgentChannelInfo(item, agentChannel, cuAgentInfo, userInfo);
            }

            // The channel opens only after the callback and version have been set on the
            // connection.
            item.OpenChannel(agentChannelInfo);
        }

        /// <summary>
        /// Close failures are logged and swallowed, so release, request cleanup and disposal always
        /// run afterwards.
        /// </summary>
        public async Task DisconnectAgent(AgentConnection connection)
        {
            log.Debug($"event_name=ConnectionDisconnecting connectionKey={connection?.ConnectionKey}");

            // A connection with an empty ID is treated as local, and the stack trace is logged to
            // show which caller disconnects it.
            if (connection.Id == Guid.Empty)
            {
                DebugLog.Info("Local connection is being diconnected \r\n" + new StackTrace());
            }

            try
            {
                await connection.CloseAsync();
            }
            catch (AggregateException aex)
            {
                // Flattening puts nested inner exceptions into a single level before logging.
                log.Error("An error occurred while closing an agent connection.", aex.Flatten());
            }
            catch (Exception ex)
            {
                log.Error("An error occurred while closing an agent connection.", ex);
            }


            //To allow the addition of new connections
            lock (syncRoot)
            {
                // Release and disconnect-task removal share the syncRoot lock, so other code that
                // holds this lock never sees one change without the other.
                ReleaseConnection(connection);
                log.Debug($"event_name=disconnectTasks_Remove connectionKey={connection?.ConnectionKey}");
                var monitorDisconnectTasks = disconnectTasks.Remove(connection.ConnectionKey);
            }

            log.Debug($"event_name=connectionDisposing connectionKey={connection?.ConnectionKey}");
            // Disposal happens outside the lock, after the connection has been removed from the
            // provider's tracking.
            connection.Dispose();
            log.Debug($"event_name=connectionDisposed connectionKey={connection?.ConnectionKey}");
        }
    }
}
