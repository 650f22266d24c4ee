/*
 * Handles three jobs for agent connections that share state guarded by syncRoot. The first is a
 * snapshot loop for active mode: it drains pending connections from connectionsByKey, collects
 * their snapshots, and repeats about every 30 seconds until no new ones have arrived. The second
 * opens a channel for a connection. If that fails and a deployment provider is available, it
 * connects outbound first and tries again. The third gets a new connection id by connecting an
 * outbound extension and returning the id that the connect produces.
 */
using log4net;
using CalnoRix.ZalriVio.AgentManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections.TransportProtocols;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections.TransportProtocols.Grpc;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections.TransportProtocols.WebSocket;
using CalnoRix.ZalriVio.Client.PerfRow;
using CalnoRix.ZalriVio.Client.PerfRow.UpdateRunners;
using CalnoRix.ZalriVio.ZalriVio.BatchDeployment;
using CalnoRix.ZalriVio.LucyAgents;
using CalnoRix.Fibular.Client.PerfRow;
using CalnoRix.Http;
using CalnoRix.OsLite;
using CalnoRix.Pa.SmartMaster.Client.Instructions;
using CalnoRix.SmartMaster.Client.Gui.Agents;
using CalnoRix.SmartMaster.Core;
using CalnoRix.SmartMaster.Core.Agents;
using CalnoRix.SmartMaster.Core.Authentication;
using CalnoRix.SmartMaster.Core.Configuration;
using CalnoRix.SmartMaster.Core.Configuration.Enums;
using CalnoRix.SmartMaster.Core.Execution;
using CalnoRix.SmartMaster.Core.ScriptExecutions;
using CalnoRix.WinLite;
using SplunkReporter;
using SplunkReporter.EventsGathering.Guards;
using SplunkReporter.EventsGathering.Providers;
using SplunkReporter.Exceptions;
using SplunkReporter.Extensions;
using SplunkReporter.Span.Factories;
using SplunkReporter.Span.Loggers;
using SplunkReporter.Span.Models;
using SplunkReporter.Span.RelatedServices;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using static CalnoRix.ZalriVio.Client.AgentsManagement.Connections.AgentConnection;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Connections
{
    public partial class AgentConnectionProvider : IAgentConnectionProvider, IRepetitiveJob, IDisposable
    {
        /// <summary>
        /// Runs as long as pending connections keep arriving. isDebugEnabled is set to false on
        /// every exit path: inactive mode, nothing new pending, cancellation, or failure.
        /// </summary>
        private async Task collectActiveConnectionsSnapshotsAsync(CancellationToken CancellationToken)
        {
            lock (syncRoot)
            {
                // When not in active mode, nothing is collected and the flag is cleared straight
                // away.
                if (!IsActiveMode)
                {
                    isDebugEnabled = false;
                    return;
                }
            }

            bool collectionComplete = false;
            List<AgentConnection> connections;
            try
            {
                log.Debug("event_name=StartedCollectingConnectionsSnapshots");
                do
                {
                    CancellationToken.ThrowIfCancellationRequested();
                    lock (syncRoot)
                    {
                        // The map is copied and cleared under the lock, so connections added
                        // during the slow collection wait in the map for the next pass instead of
                        // being lost or handled twice.
                        connections = new List<AgentConnection>(connectionsByKey.Values);
                        connectionsByKey.Clear();
                    }

                    log.Debug(string.Format("event_name=CollectingConnectionsSnapshots connectionsCount={0}", connections.Count));
                    Stopwatch stopwatch = Stopwatch.StartNew();
                    await collectSnapshotsAsync(connections, CancellationToken);
                    stopwatch.Stop();
                    log.Debug(string.Format("event_name=CollectedConnectionsSnapshots connectionsCount={0} time={1}", connections.Count, stopwatch.ElapsedMilliseconds));

                    CancellationToken.ThrowIfCancellationRequested();
                    // Passes are paced to about 30 seconds. If collection took 12 seconds, the
                    // loop waits 18. If it took 35, the remainder is negative and the next check
                    // runs at once.
                    TimeSpan remaining = TimeSpan.FromSeconds(30).Subtract(stopwatch.Elapsed);
                    if (remaining.TotalMilliseconds > 0)
                    {
                        await Task.Delay(remaining, CancellationToken);
                    }

                    lock (syncRoot)
                    {
                        // The emptiness check and clearing the flag happen in the same lock, so no
                        // connection can be added between them. Anything that arrived during
                        // collection or the wait keeps the loop going.
                        if (connectionsByKey.Count == 0)
                        {
                            isDebugEnabled = false;
                            collectionComplete = true;
                        }
                    }
                }
                while (!collectionComplete);
            }
            catch (OperationCanceledException)
            {
                // On cancellation the flag is cleared, and connections from the current pass get
                // no error callback.
                lock (syncRoot)
                {
                    isDebugEnabled = false;
                }
            }
            catch (Exception ex)
            {
                log.Error("An error occurred while collecting snapshots for active mode connections.", ex);
                lock (syncRoot)
                {
                    isDebugEnabled = false;
                    // Only the connections still pending in the map are drained here and given the
                    // error. The list from the failing pass is replaced, so those connections are
                    // not passed to HandleConnectionError.
                    connections = new List<AgentConnection>(connectionsByKey.Values);
                    connectionsByKey.Clear();
                }

                foreach (AgentConnection connection in connections)
                {
                    connection.HandleConnectionError(ex, null);
                }
            }

            log.Debug("event_name=FinishedCollectingConnectionsSnapshots");
        }

        /// <summary>
        /// Returns the same connection object once its channel is configured. On any failure it
        /// releases the connection and rethrows. In every case the finally block removes this
        /// call's entry from connectionRequests.
        /// </summary>
        private async Task<AgentConnection> tryGetConnectionAsync(IAgentDeploymentProvider DeploymentProvider, AgentConnection Connection)
        {
            IAgentChannel channel = null;
            try
            {
                Stopwatch stopwatch = Stopwatch.StartNew();

                bool deploymentProviderChecked = checkDeploymentProvider(DeploymentProvider);
                // Local connections, and connections whose deployment provider passes the check,
                // make one attempt with false as the last argument. All others make one attempt
                // with true.
                if (Connection is LocalAgentConnection || deploymentProviderChecked)
                {
                    channel = await tryOpenChannelAsync(Connection, 1, 1000, false);
                }
                else
                {
                    channel = await tryOpenChannelAsync(Connection, 1, 1000, true);
                }

                stopwatch.Stop();
                log.Debug($"After 'TryOpenChannel' ,Elapsed time: {stopwatch.ElapsedMilliseconds}ms");
                if (channel == null)
                {
                    // With no deployment provider there is no outbound fallback, so a failed first
                    // attempt ends in an exception.
                    if (DeploymentProvider == null)
                    {
                        throw new Exception($"Failed to open channel to {Connection.DnsName} on port {Connection.Port}");
                    }

                    // After the outbound connect, the channel is retried up to 5 times instead of
                    // once.
                    await connectOutboundIfRequiredAsync(Connection, DeploymentProvider);
                    channel = await tryOpenChannelAsync(Connection, 5, 1000, true);
                }

                await ConfigureChannelAsync(Connection, channel);

                return Connection;
            }
            catch
            {
                ReleaseConnection(Connection);

                // The key is unregistered only when a channel was actually obtained, because no
                // key mapping exists without one.
                if (channel != null)
                {
                    UnregisterConnectionKey(channel, Connection.ConnectionKey);
                }

                throw;
            }
            finally
            {
                lock (syncRoot)
                {
                    ConnectionEntry existingEntry;
                    if (connectionRequests.TryGetValue(Connection.ConnectionKey, out existingEntry))
                    {
                        // The reference comparison removes the entry only if it still belongs to
                        // this request. A newer request stored under the same key is left alone.
                        if ((object)Connection == existingEntry.Connection)
                        {
                            connectionRequests.Remove(Connection.ConnectionKey);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The given ids and monitor address are copied into a context that performs the connect. A
        /// failure is logged with those values and rethrown unchanged to the caller.
        /// </summary>
        private async Task<string> getNewConnectionId(string existingConnectionId, string extensionId, string monitorAddress)
        {
            OutboundExtensionContext context = new OutboundExtensionContext();
            context.Provider = this;
            context.existingConnectionId = existingConnectionId;
            context.extensionId = extensionId;
            context.monitorAddress = monitorAddress;
            try
            {
                log.Info("Connecting outbound extension. Extension ID: " + context.extensionId + "; Monitor Address: " + context.monitorAddress + "; Existing Connection ID " + context.existingConnectionId + ".");
                string newConnectionId = await context.ConnectAsync();
                log.Info("Outbound extension has been connected. Extension ID: " + context.extensionId + "; Monitor Address: " + context.monitorAddress + "; New Connection ID " + newConnectionId + ".");
                return newConnectionId;
            }
            catch (Exception ex)
            {
                log.Error("Fault when connecting outbound extension. Extension ID: " + context.extensionId + "; Monitor Address: " + context.monitorAddress + "; Existing Connection ID " + context.existingConnectionId + ".", ex);
                throw;
            }
        }
    }
}
