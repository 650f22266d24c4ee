/*
 * Opens agent connections and runs an extension's monitoring across its configured connection
 * alternatives. OpenAgentConnection moves a connection state to Connecting, asks the agents
 * manager's connections provider to connect, and then either reports the established connection or
 * records the error. OpenComputerInformationSource reuses an inbound connection to a computer or,
 * when allowed, starts one from the computer's record and waits until its information stream
 * opens. Monitor walks the alternatives in order, gets a connection for each, starts the
 * information source on it, and keeps the last failure so it can set an error status when nothing
 * could be started. It finishes by calling the state's disconnect and completion hooks.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.Common.Enums;
using ZalriVio.WebSocket.Grpc.Services;
using ProtosMessages;
using CalnoRix.ZalriVio.Acd;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Client.AgentsManagement.DataStreaming;
using CalnoRix.ZalriVio.Client.AgentsManagement.DataStreaming.FileTransfer;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources.DataTypes;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources.ServiceMessages;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Exceptions;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Tasks;
using CalnoRix.ZalriVio.Client.AgentsManagement.Tasks;
using CalnoRix.ZalriVio.Client.AgentsManagement.Telemetry;
using CalnoRix.ZalriVio.Client.Extensions.DataTransferProtocols;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Types;
using CalnoRix.ZalriVio.Client.Tasks;
using CalnoRix.ZalriVio.Client.Tasks.SolutionActions;
using AgentInformationSource = CalnoRix.ZalriVio.Client.AgentsManagement.Connections.AgentInformationSource;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.ZalriVio.Threading;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources.DataProcessors;
using CalnoRix.ZalriVio.OsProcesses;
using System.Threading.Tasks.Schedulers;
using ZalriVio.Common.Utilities;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Interactions;
using ZalriVio.SolutionActions.Abstractions;
using Newtonsoft.Json;
using paClient.Core;
using CalnoRix.ZalriVio.Client.Interfaces.Remote;
using CalnoRix.ZalriVio.Client.PasswordAndCreds;
using CalnoRix.ZalriVio.Client.Remote.RemoteControl;
using CalnoRix.ZalriVio.Client.Remote.RemoteControl.Messages;
using CalnoRix.ZalriVio.Client.Remote.RemoteControl.Records;
using CalnoRix.ZalriVio.Client.Tasks.SolutionActions.CustomActions.Interactions;
using CalnoRix.ZalriVio.Sync;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Interactions;
using CalnoRix.ZalriVio.Exceptions;
using ZalriVio.Configuration.Client;
using ZalriVio.Configuration.Contracts;

namespace CalnoRix.ZalriVio.Client.InformationSources
{
    public partial class InformationSourceEngine : IInformationSourceEngine
    {
        /// <summary>
        /// Returns the opened connection, or null when the attempt failed and the failure was
        /// absorbed here. The two rethrown exception types reach the caller unchanged.
        /// </summary>
        private async Task<AgentConnection> OpenAgentConnection(IConnectionState connectionDescription, AgentConnectionBuilder connectionBuilder)
        {
            AgentConnection connection = null;
            var provider = agentsManger.ConnectionsProvider;
            try
            {
                // Clears the exception kept from an earlier attempt so that a successful connect
                // does not still carry an old error.
                connectionDescription.ConnectionException = null;
                connectionDescription.UpdateState(eClientState.Connecting, connectionBuilder.ConnectionType, recordsDB);
                connection = await provider.Connect(connectionBuilder);
                HandleConnectionEstablished(connectionDescription, connection);
            }
            catch (OutboundDataCollectorIsNotConnectedException)
            {
                throw;
            }
            catch (NotSupportedException)
            {
                throw;
            }
            catch (AggregateException e)
            {
                // Handle runs for each inner exception and detaches the connection events each
                // time. Inner exceptions of the two rethrown types return false, so Handle throws
                // a new AggregateException holding only those. Any other inner failure is treated
                // as handled, is not passed to HandleConnectionError, and the method returns null.
                e.Handle(ex =>
                {
                    DetachConnectionEvents(connectionDescription);
                    if (ex is OutboundDataCollectorIsNotConnectedException || ex is NotSupportedException)
                    {
                        return false;
                    }
                    return true;
                });
            }
            catch (Exception e)
            {
                // Every other failure is recorded on the state. The returned value is null if
                // Connect threw, but it holds the connection if HandleConnectionEstablished threw
                // after a successful connect.
                HandleConnectionError(connectionDescription, e);
            }
            return connection;
        }

        /// <summary>
        /// Returns an existing inbound connection to the computer whose Guid string is given.
        /// Otherwise it starts one only when startAgent is true. A malformed paGuid makes the Guid
        /// constructor throw FormatException before any lookup.
        /// </summary>
        private async Task<AgentConnection> OpenComputerInformationSource(string paGuid, bool startAgent)
        {
            AgentConnection connection;
            if (!agentsManger.ConnectionsProvider.TryGetConnection(new Guid(paGuid), ConnectionType.Inbound, out connection))
            {
                if (!startAgent)
                {
                    throw new ExtensionConnectionException("The remote agent is not running.", ExtensionErrorReason.AgentIsNotRunning);
                }
                // The as cast turns a missing record, or a record that is not a machine record,
                // into null, and both cases are reported as the agent not running.
                var computerRecord = recordsDB.GetRecord("Computers", paGuid) as paMachineRecord;
                if (computerRecord == null)
                {
                    throw new ExtensionConnectionException("The remote agent is not running.", ExtensionErrorReason.AgentIsNotRunning);
                }
                var task = ConnectToComputer(computerRecord);
                connection = await task.EstablishConnectionTask;
                if (connection == null)
                {
                    throw new ExtensionConnectionException("The remote agent is not running.", ExtensionErrorReason.AgentIsNotRunning);
                }
                // The method returns only after the information stream task completes, but that
                // task's result is not checked here.
                await task.InformationStreamOpenTask;
            }
            return connection;
        }
        /// <summary>
        /// Tries each connection alternative in turn until the list runs out or the state is
        /// canceled. For example, with two alternatives where the first has an empty Guid and a
        /// name other than the console entry, and GetComputerInformationSourceTask returns null for
        /// the second, tryCount stays 0. The method then throws the second's "unavailable"
        /// exception, which the outer catch records with status Error.
        /// </summary>
        internal async Task Monitor(ExtensionSourceChannelState connectionDescription)
        {
            var extension = connectionDescription.ExtensionConnection;

            try
            {
                try
                {
                    Exception lastException = null;
                    var tryCount = 0;
                    // A successful alternative does not end the loop. After its source
                    // disconnects, the next alternative is tried, so only cancellation or the end
                    // of the list stops it.
                    foreach (var extensionViaSettings in connectionDescription.GetConnectionsAlternatives())
                    {
                        if (connectionDescription.IsCanceled())
                        {
                            break;
                        }
                        connectionDescription.SetStatus(ExtensionConnectionState.SelectingTarget);
                        var guid = new Guid(extensionViaSettings.ObjectGuid);
                        // An empty Guid is accepted only for the entry named "ZalriVio Console /
                        // Monitor", which stands for the local connection. Any other entry with an
                        // empty Guid is skipped with an error message.
                        if (guid == Guid.Empty)
                        {
                            if (extensionViaSettings.DisplayName != "ZalriVio Console / Monitor")
                            {
                                var errorMessage =
                                    $"Data collector {extensionViaSettings.DisplayName} has a problem, please remove and add again as a data collector";
                                lastException = new Exception(errorMessage);
                                continue;
                            }
                        }
                        AgentConnection agentConnection;
                        if (guid == Guid.Empty)
                        {
                            agentConnection = agentsManger.ConnectionsProvider.LocalConnection;
                            // A closed local connection is skipped without setting lastException,
                            // so a later failure or the generic message is what gets reported.
                            if (!agentConnection.IsOpened)
                            {
                                continue;
                            }
                        }
                        else
                        {
                            InformationSourceTask connectionTask;
                            try
                            {
                                connectionTask = GetComputerInformationSourceTask(connectionDescription, guid, extensionViaSettings.DisplayName, extensionViaSettings.StartAgent);
                            }
                            catch (Exception e)
                            {
                                // These two exception types only disqualify this alternative. Any
                                // other exception leaves the loop and ends in the outer catch with
                                // status Error.
                                if (e is OutboundDataCollectorIsNotConnectedException || e is ExtensionSiteMismatchException)
                                {
                                    lastException = e;
                                    continue;
                                }
                                throw;
                            }
                            if (connectionTask == null)
                            {
                                var errorMessage =
                                    $"Data collector {extensionViaSettings.DisplayName} is unavailable. Please choose a different data collector";
                                lastException = new Exception(errorMessage);
                                continue;
                            }

                            try
                            {
                                agentConnection = await connectionTask.EstablishConnectionTask;
                                if (agentConnection == null)
                                {
                                    // A null connection is skipped silently, leaving lastException
                                    // as it was.
                                    continue;
                                }
                                var id = agentConnection.Id;
                                // When the agent answers with a different Id but the same NetBios
                                // name as the stored display name, the entry is rebound to the new
                                // Id and the repository configuration is saved. The loop does not
                                // wait for that save.
                                if (id.ToString() != extensionViaSettings.ObjectGuid)
                                {
                                    if (agentConnection.NetBios == extensionViaSettings.DisplayName)
                                    {
                                        extensionViaSettings.ObjectGuid = agentConnection.Id.ToString();
                                        var repositoryRecord = repositoryTree.FindRecordByGuid(extension.oGuid);
                                        configAdapter.ApplyConfigurationChangesAsync(repositoryRecord.TreeItemConfiguration);
                                    }
                                }
                                var channel = await connectionTask.InformationStreamOpenTask;
                                if (channel == null)
                                {
                                    continue;
                                }
                            }
                            catch (Exception e)
                            {
                                lastException = e;
                                continue;
                            }
                            if (connectionDescription.IsCanceled())
                            {
                                break;
                            }
                            // Clears the local reference to the task once its connection and
                            // stream are in use.
                            connectionTask = null;
                        }
                        // Counts only alternatives that reached StartInformationSourceAsync.
                        // Skipped or unreachable alternatives do not count.
                        tryCount++;
                        try
                        {
                            await connectionDescription.StartInformationSourceAsync(agentConnection);
                        }
                        catch (AgentBWException e)
                        {
                            lastException = e;
                            // Marks the state faulted but keeps trying the remaining alternatives.
                            // After the loop this exception is rethrown and lands in the
                            // AgentBWException catch below.
                            connectionDescription.IsFaulted = true;
                            connectionDescription.LastException = e;
                            continue;
                        }
                        catch (OutboundExtensionException e)
                        {
                            lastException = e;
                            continue;
                        }
                        var openedSource = connectionDescription.InformationSource;
                        if (openedSource != null && openedSource.IsFaulted)
                        {
                            var connectionException = openedSource.FaultException as ExtensionConnectionException;
                            // A credentials error stops all further alternatives, because the same
                            // credentials would fail again. The exception goes to the outer catch
                            // and sets status Error.
                            if (connectionException != null && CredentialsHelper.IsCredentialsError(connectionException.ErrorCode))
                            {
                                throw connectionException;
                            }
                        }
                        // Releases this alternative's source before the next alternative is tried.
                        connectionDescription.SourceDisconnected();
                    }
                    if (connectionDescription.IsFaulted)
                    {
                        throw connectionDescription.LastException;
                    }
                    if (tryCount == 0)
                    {
                        // With no alternative started, the most recent recorded failure is
                        // reported. The generic message is used only when no failure was recorded
                        // at all, for example when the list was empty.
                        throw lastException ?? new Exception("Could not find suitable connection option.");
                    }
                    // Reached only when at least one alternative started and no fault was set, so
                    // no error is reported.
                    lastException = null;
                }
                catch (AgentBWException e)
                {
                    connectionDescription.HandleConnectionError(e);
                    // Gives a version failure its own status instead of the generic Error set by
                    // the next catch.
                    connectionDescription.SetStatus(ExtensionConnectionState.Agent_Data_Collector_Version_Not_Supported);
                }
                catch (Exception e)
                {
                    connectionDescription.HandleConnectionError(e);
                    connectionDescription.SetStatus(ExtensionConnectionState.Error);
                }
            }
            finally
            {
                var informationSource = connectionDescription.InformationSource;
                if (informationSource != null)
                {
                    // When a source exists, the disconnect is queued on that source's connection
                    // rather than run here, so it happens in order with the actions already queued
                    // for that source.
                    informationSource.Connection.EnqueueAction(informationSource, connectionDescription.SourceDisconnected, CancellationToken.None);
                }
                else
                {
                    connectionDescription.SourceDisconnected();
                }
            }
            // A faulted, uncanceled monitor keeps the Error or version status set above. Every
            // other outcome, including cancellation after a fault, shows Disconnected.
            if (!connectionDescription.IsFaulted || connectionDescription.IsCanceled())
            {
                connectionDescription.SetStatus(ExtensionConnectionState.Disconnected);
            }

            // Signals completion only after the disconnect has been handled or queued and the
            // final status has been set.
            connectionDescription.TaskCompleted();
        }
    }
}
