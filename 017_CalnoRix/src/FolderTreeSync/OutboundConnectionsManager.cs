/*
 * Manages outbound agent connections. An agent registers a callback under a subscription id, and
 * each connect, reconnect or extension request waits up to 30 seconds for that callback before
 * asking the information source engine to open the connection. When a connect request names a
 * computer that is not yet outbound ready, the manager first submits a tree update setting the
 * flag. It then waits up to 60 seconds for the folder-tree-updated event to confirm it, and
 * _addedOutboundReadyComputers links that wait to the event handler. Tree changes and disconnects
 * remove computer records, and capacity usage is the sum of connected-source weight and
 * reservation weight, with any excess over a requested level handed to the engine to disconnect.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using log4net;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Data;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Exceptions;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.CoreComponents;
using TreeItemExtensions = CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Extensions.TreeItemExtensions;

namespace FolderTreeSync
{
    /// <summary>
    /// Serves agent connection requests and also reports capacity usage through GetProgress and
    /// SetHeartbeatInterval.
    /// </summary>
    internal class OutboundConnectionsManager : IAgentConnectionService, IProgressReporter
    {
        private static readonly ILog _log = LogManager.GetLogger("OutboundConnectionsManager");

        private readonly IInformationSourceEngine _informationSourceEngine;
        private readonly IComputersComponent _computersComponent;
        private readonly ITreeItemUpdateDispatcher _treeItemUpdateDispatcher;
        private readonly IRepositoryTree _repositoryTree;
        private readonly IReservationSource _connectionReservationsManager;
        private readonly IOperationFailureLogger _outboundConnectionErrorReporter;
        private readonly IAgentSettingsComponent _agentSettingsComponent;

        /// <summary>
        /// Hands a callback from RegisterAgentCallback to GetAgentCallback. Both sides use
        /// GetOrAdd, so whichever arrives first creates the completion source and the other finds
        /// the same one, whatever the order of arrival.
        /// </summary>
        private readonly ConcurrentDictionary<string, TaskCompletionSource<IAgentCallback>>
            _subscribedCallbacksByAgentId = new ConcurrentDictionary<string, TaskCompletionSource<IAgentCallback>>();

        /// <summary>
        /// Keyed by computer ObjectGuid. An entry exists only while MarkComputerAsOutboundReady is
        /// waiting, and OnFolderTreeUpdated completes and removes it when the matching tree change
        /// arrives.
        /// </summary>
        private readonly ConcurrentDictionary<string, TaskCompletionSource<bool>> _addedOutboundReadyComputers =
            new ConcurrentDictionary<string, TaskCompletionSource<bool>>();

        public OutboundConnectionsManager(IInformationSourceEngine informationSourceEngine,
            IComputersComponent computersComponent,
            ITreeItemUpdateDispatcher treeItemUpdateDispatcher,
            IRepositoryTree repositoryTree, IReservationSource connectionReservationsManager,
            IOperationFailureLogger outboundConnectionErrorReporter,
            IAgentSettingsComponent agentSettingsComponent)
        {
            _informationSourceEngine =
                informationSourceEngine ?? throw new ArgumentNullException(nameof(informationSourceEngine));
            _computersComponent = computersComponent ?? throw new ArgumentNullException(nameof(computersComponent));
            _treeItemUpdateDispatcher = treeItemUpdateDispatcher ??
                                        throw new ArgumentNullException(nameof(treeItemUpdateDispatcher));
            _repositoryTree = repositoryTree ?? throw new ArgumentNullException(nameof(repositoryTree));
            _connectionReservationsManager = connectionReservationsManager ??
                                             throw new ArgumentNullException(nameof(connectionReservationsManager));
            _outboundConnectionErrorReporter = outboundConnectionErrorReporter ??
                                               throw new ArgumentNullException(nameof(outboundConnectionErrorReporter));
            _agentSettingsComponent = agentSettingsComponent ??
                                      throw new ArgumentNullException(nameof(agentSettingsComponent));

            // These handlers remove computer records and complete pending outbound-ready waits, so
            // they must be attached before any request is served.
            _informationSourceEngine.ComputerDisconnected += OnComputerDisconnected;
            _treeItemUpdateDispatcher.FolderTreeUpdated += OnFolderTreeUpdated;
        }

        public async Task RegisterAgentCallback(string subscriptionId, IAgentCallback callback)
        {
            _log.Info("event_name=ProcessingSubscribeAgentForCallbacksRequest subscriptionId=" + subscriptionId);

            // May pick up a source that a waiting GetAgentCallback already created. SetResult
            // throws if the source was already completed, for example when the same subscription
            // id registers twice before its entry is removed.
            var taskCompletionSource =
                _subscribedCallbacksByAgentId.GetOrAdd(subscriptionId, _ => new TaskCompletionSource<IAgentCallback>());
            taskCompletionSource.SetResult(callback);

            _log.Info("event_name=SubscribedAgentForCallbacks subscriptionId=" + subscriptionId);
            // The method does not return until the callback signals cancellation, so the
            // registration call stays open for the callback's whole lifetime.
            await callback.AwaitCancellation();
            _subscribedCallbacksByAgentId.TryRemove(subscriptionId, out _);
        }

        public async Task<ConnectComputerResult> ConnectComputer(string reservationId, string subscriptionId,
            string computerName)
        {
            _log.Info($"event_name=ProcessingConnectRequest reservationId={reservationId} computerName={computerName}");
            // Stays null if the failure happens before the reservation is parsed, so the failure
            // logger can receive a null guid.
            string computerGuid = null;

            try
            {
                // A null root folder means the configuration has not been loaded; the same guard
                // opens all three request methods.
                if (_repositoryTree.GetRootFolder() == null)
                    throw new InvalidOperationException("Configuration was not yet loaded");

                // Overwrites the computerName parameter with the name stored in the reservation,
                // so the caller's value is used only in the first log line.
                if (!_connectionReservationsManager.TryParseReservation(reservationId, out computerGuid,
                        out computerName))
                    throw new InvalidOperationException($"Reservation is unknown: {reservationId}");

                // Looks up an existing record by guid and falls back to creating one from the
                // configured computer with that name.
                var computerRecord = GetComputerRecord(computerGuid, computerName);

                if (!TreeItemExtensions.IsOutboundReadyComputer(computerRecord.oComputerItem,
                        _agentSettingsComponent))
                {
                    _log.Info($"event_name=MarkingComputerAsOutboundReady computerGuid={computerGuid} computerName={computerName}");
                    // The wait result inside MarkComputerAsOutboundReady is only logged, so the
                    // connection attempt continues even after a 60-second timeout.
                    await MarkComputerAsOutboundReady(computerRecord);
                }

                var agentCallback = await GetAgentCallback(subscriptionId);
                // Fresh connections go to the engine with this flag false; ReconnectComputer
                // passes the same record type with it true.
                computerRecord.IsReconnectEstablished = false;
                var outboundConnectionTask =
                    _informationSourceEngine.AddOutboundComputerConnection(computerRecord, agentCallback);

                _log.Info(
                    $"event_name=WaitingForOpeningOutboundConnection reservationId={reservationId} computerGuid={computerGuid} computerName={computerName}");
                // Any failure to establish the connection surfaces here and reaches the catch
                // below.
                var connection = await outboundConnectionTask.EstablishConnectionTask;
                var connectionId = connection.Id.ToString();
                _log.Info(
                    $"event_name=ConnectedComputer reservationId={reservationId} connectionId={connectionId} computerName={computerRecord.sName} reservationId={reservationId}");

                return new ConnectComputerResult { ConnectionId = connectionId };
            }
            catch (Exception e)
            {
                _outboundConnectionErrorReporter.LogOperationFailureDetails(
                    "Failed to create outbound connection for computer", computerGuid, computerName, e);
                // A bare throw keeps the original stack trace after the failure details are
                // logged.
                throw;
            }
        }

        public async Task<string> ExecuteCommand(string extensionId, string subscriptionId, string computerName)
        {
            _log.Info($"event_name=ConnectingExtension extension_id={extensionId} computer_name={computerName}");
            try
            {
                if (_repositoryTree.GetRootFolder() == null)
                    throw new InvalidOperationException("Configuration was not yet loaded");

                // Unlike ConnectComputer, this path never sets the outbound-ready flag; the
                // computer must already carry it or the request is rejected.
                var computer = _computersComponent.TryGetComputerByName(computerName);
                if (computer == null)
                    throw new ComputerNotFoundInConfigurationException();

                if (!TreeItemExtensions.IsOutboundReadyComputer(computer, _agentSettingsComponent))
                    throw new InvalidOperationException("Computer is not outbound ready! Computer Name: " + computerName + ".");

                var agentCallback = await GetAgentCallback(subscriptionId);
                // new Guid throws a FormatException if ObjectGuid is not a valid guid string, and
                // that exception is logged and rethrown like any other.
                var connection = await _informationSourceEngine.InitializeOutboundExtensionConnection(extensionId,
                    new Guid(computer.ObjectGuid), agentCallback);
                _log.Info($"event_name=ExtensionConnected extension_id={extensionId} computer_name={computerName} connection_id={connection.Id}");

                return connection.Id.ToString();
            }
            catch (Exception e)
            {
                // Extension failures are only logged here, at Info level with the exception, and
                // not sent to the operation failure logger.
                _log.Info($"event_name=ExtensionConnectionFault extension_id={extensionId} computer_name={computerName}", e);
                throw;
            }
        }

        public async Task<ConnectComputerResult> ReconnectComputer(string computerName, string subscriptionId)
        {
            _log.Info($"event_name=ProcessingReconnectRequest computerName={computerName}");
            string computerGuid = null;
            try
            {
                if (_repositoryTree.GetRootFolder() == null)
                    throw new InvalidOperationException("Configuration was not yet loaded");

                // Throws if the name is not configured, and returns null if the computer has no
                // record in the repository tree. Reconnect never creates a record.
                var computerRecord = GetTreeComputerRecord(computerName);

                // A missing record is treated as "not reconnecting" and takes the dedicated catch
                // branch below, which skips the failure logger.
                if (computerRecord?.oComputerItem == null)
                    throw new ComputerNotReconnectingException();

                computerGuid = computerRecord.oGuid.ToString();

                if (!TreeItemExtensions.IsOutboundReadyComputer(computerRecord.oComputerItem, _agentSettingsComponent))
                    throw new ComputerNotMarkedAsOutboundReadyException();

                var agentCallback = await GetAgentCallback(subscriptionId);

                // Tells the engine this connection resumes an existing session rather than a fresh
                // connect.
                computerRecord.IsReconnectEstablished = true;
                var outboundConnectionTask =
                    _informationSourceEngine.AddOutboundComputerConnection(computerRecord, agentCallback);
                _log.Info($"event_name=WaitingForOpeningOutboundConnection computerGuid={computerGuid} computerName={computerName}");
                var connection = await outboundConnectionTask.EstablishConnectionTask;
                var connectionId = connection.Id.ToString();

                _log.Info($"event_name=ReconnectedComputer connectionId={connectionId} computerName={computerRecord.sName}");

                return new ConnectComputerResult { ConnectionId = connectionId };
            }
            catch (ComputerNotReconnectingException)
            {
                _log.Info($"event_name=ReconnectFailedDueToComputerNotInReconnectingState computerName={computerName}");
                throw;
            }
            catch (Exception e)
            {
                _outboundConnectionErrorReporter.LogOperationFailureDetails("Failed to reconnect computer",
                    computerGuid, computerName, e);
                throw;
            }
        }

        private async Task<IAgentCallback> GetAgentCallback(string subscriptionId)
        {
            // Example: if the agent registered at t=0 and a request arrives at t=5, the completed
            // task wins WhenAny immediately. With no registration, the 30-second delay wins and
            // the request throws.
            var callbackSource = _subscribedCallbacksByAgentId.GetOrAdd(subscriptionId, _ => new TaskCompletionSource<IAgentCallback>());
            if (await Task.WhenAny(callbackSource.Task, Task.Delay(TimeSpan.FromSeconds(30))) !=
                callbackSource.Task)
            {
                // Dropping the unfilled source lets a later registration create a fresh one
                // instead of completing a source nobody awaits.
                _subscribedCallbacksByAgentId.TryRemove(subscriptionId, out _);
                throw new InvalidOperationException("Callback is not subscribed");
            }

            // Removing the entry on success hands each registered callback to one request only;
            // the next request with the same id waits for a new registration.
            _subscribedCallbacksByAgentId.TryRemove(subscriptionId, out _);
            var callback = await callbackSource.Task;
            return callback;
        }

        private paMachineRecord GetComputerRecord(string computerGuid, string computerName)
        {
            // The cast throws InvalidCastException if a record exists for the guid but is not a
            // paMachineRecord.
            var record = _repositoryTree.FindRecordByGuid(computerGuid);
            if (record != null)
                return (paMachineRecord)record;

            var computerTreeItem = _computersComponent.TryGetComputerByName(computerName);
            if (computerTreeItem == null)
                throw new ComputerNotFoundInConfigurationException();

            // Reached only when no record exists for the reservation's guid, so ConnectComputer
            // can work for computers that never had a record.
            return _repositoryTree.CreateComputerRecord(computerTreeItem);
        }

        private paMachineRecord GetTreeComputerRecord(string computerName)
        {
            var computer = _computersComponent.TryGetComputerByName(computerName);
            if (computer == null)
                throw new ComputerNotFoundInConfigurationException();

            // A missing record casts to null here and is not treated as an error inside this
            // method.
            return (paMachineRecord)_repositoryTree.FindRecordByGuid(computer.ObjectGuid);
        }

        private async Task MarkComputerAsOutboundReady(paMachineRecord machineRecord)
        {
            var result =
                new TaskCompletionSource<bool>();
            // Registered before SubmitChanges so that a tree event raised during or right after
            // the submit finds the entry. The indexer replaces any earlier pending source for the
            // same guid.
            _addedOutboundReadyComputers[machineRecord.ObjectGuid] = result;

            var update = _treeItemUpdateDispatcher.InitializeUpdate();
            update.UpdateItem<cuComputerTreeItem>(machineRecord.oComputerItem, o => o.SetOutboundReady(true));

            await _treeItemUpdateDispatcher.SubmitChanges(update, false, null, false);

            _log.Info($"event_name=WaitingForOutboundReadyUpdate computerGuid={machineRecord.ObjectGuid} computerName={machineRecord.sName}");
            // Waits at most 60 seconds for OnFolderTreeUpdated to call SetResult; updatedItem is
            // true only if the event arrived in time.
            var updatedItem = await Task.WhenAny(result.Task, Task.Delay(TimeSpan.FromSeconds(60))) == result.Task;

            _log.Info($"event_name=FinishedWaitingForOutboundReadyUpdate result={updatedItem} computerGuid={machineRecord.ObjectGuid} computerName={machineRecord.sName}");

            // Removes the entry even after a timeout. A late event then takes the else branch in
            // OnFolderTreeUpdated and removes the record instead of completing the wait.
            _addedOutboundReadyComputers.TryRemove(machineRecord.ObjectGuid, out _);
        }

        private void OnFolderTreeUpdated(object sender, FolderTreeUpdatedEventArgs e)
        {
            // When outbound communication is disabled, neither outbound-ready changes nor site
            // changes are acted on, and pending waits are left to time out.
            if (!_agentSettingsComponent.AgentSettings.EnableOutboundCommunication)
                return;

            foreach (var computerWithOutboundReadyChange in e.ComputersWithOutboundReadyChanges)
            {
                // A cleared flag means the computer no longer takes outbound connections, so its
                // record is dropped.
                if (!computerWithOutboundReadyChange.OutboundReady)
                {
                    _log.Info($"event_name=RemovingComputerDueToUnsetOutboundReady computerGuid={computerWithOutboundReadyChange.ObjectGuid} computerName={computerWithOutboundReadyChange.sName}");
                    _repositoryTree.RemoveComputerRecord(computerWithOutboundReadyChange);
                    continue;
                }

                // A pending entry means this change came from MarkComputerAsOutboundReady. The
                // computer's inbound connection is removed because it will now connect outbound,
                // and then the waiting task is released.
                if (_addedOutboundReadyComputers.TryRemove(computerWithOutboundReadyChange.ObjectGuid,
                        out var taskCompletionSource))
                {
                    _log.Info($"event_name=DisconnectingInboundConnectionForOutboundReadyComputer computerGuid={computerWithOutboundReadyChange.ObjectGuid} computerName={computerWithOutboundReadyChange.sName}");
                    var computerRecord = (paMachineRecord)_repositoryTree.FindRecordByGuid(computerWithOutboundReadyChange.ObjectGuid);
                    if (computerRecord != null)
                    {
                        _informationSourceEngine.TryRemoveInboundComputerConnection(computerRecord);
                    }
                    else
                    {
                        _log.Warn($"event_name=CanNotDisconnectInboundConnectionForOutboundReadyComputer computerGuid={computerWithOutboundReadyChange.ObjectGuid} computerName={computerWithOutboundReadyChange.sName}");
                    }

                    taskCompletionSource.SetResult(true);
                }
                else
                {
                    _log.Info($"event_name=RemovingOutboundReadyComputer computerGuid={computerWithOutboundReadyChange.ObjectGuid} computerName={computerWithOutboundReadyChange.sName}");
                    _repositoryTree.RemoveComputerRecord(computerWithOutboundReadyChange);
                }
            }
            
            // Only computer items are considered. Outbound-ready computers whose site changed lose
            // their current outbound connection, and a success message is logged only when the
            // engine actually removed one.
            foreach (var monitorClusterSiteChangeItem in e.MonitorClusterSiteChanged.OfType<cuComputerTreeItem>())
            {
                if (monitorClusterSiteChangeItem.OutboundReady)
                {
                    _log.Info($"event_name=DisconnectingOutboundConnectionForSiteChanged computerGuid={monitorClusterSiteChangeItem.ObjectGuid} computerName={monitorClusterSiteChangeItem.sName}");
                    var computerRecord =
                        (paMachineRecord)_repositoryTree.FindRecordByGuid(monitorClusterSiteChangeItem.ObjectGuid);

                    if (computerRecord != null && _informationSourceEngine.TryRemoveOutboundComputerConnection(computerRecord))
                    {
                        _log.Info($"event_name=RemovingOutboundConnectedComputerForSiteChanged computerGuid={monitorClusterSiteChangeItem.ObjectGuid} computerName={monitorClusterSiteChangeItem.sName}");
                    }
                }
            }
        }
        
        /// <summary>
        /// Only outbound-ready computers lose their record on disconnect; other computers keep
        /// theirs.
        /// </summary>
        private void OnComputerDisconnected(object sender, MachineRecordEventArgs e)
        {
            var computerRecord = e.Record;
            if (TreeItemExtensions.IsOutboundReadyComputer(computerRecord.oComputerItem, _agentSettingsComponent))
            {
                _log.Info($"event_name=RemoveComputerUponOutboundDisconnect computerGuid={computerRecord.ObjectGuid} computerName={computerRecord.sName}");
                // Removes the record by its configuration tree item, cast to the computer type.
                _repositoryTree.RemoveComputerRecord((cuComputerTreeItem)computerRecord.TreeItemConfiguration);
            }
        }

        public void SetHeartbeatInterval(float desiredUsage)
        {
            var currentTotalUsage = GetProgress();
            _log.Info($"event_name=DisconnectExcessiveComputersRequest desiredUsage={desiredUsage} totalUsage={currentTotalUsage}");

            // Example: total usage 12.5 with desired 10 gives 2.5, which is passed to the engine
            // as the amount to disconnect. A desired value at or above current usage leaves
            // nothing to do.
            var leftToDisconnect = currentTotalUsage - desiredUsage;

            if (leftToDisconnect <= 0)
            {
                _log.Info($"event_name=NoExcessiveOutboundComputers");
                return;
            }
            
            _informationSourceEngine.DisconnectExcessiveOutboundComputers(leftToDisconnect);
        }

        public float GetProgress()
        {
            // Usage counts both live connections and reservations not yet connected. For example,
            // 8 from sources plus 1.5 from reservations reports 9.5.
            var usageForSources = _informationSourceEngine.GetTotalWeightForConnectedSources();
            var usageForReservations = _connectionReservationsManager.GetReservationWeight();
            
            var totalUsage = usageForSources + usageForReservations;
            _log.Debug($"event_name=TotalCapacityUsage totalUsage={totalUsage} usageByConnectedSources={usageForSources:N2} usageByReservations={usageForReservations:N2}");

            return totalUsage;
        }
    }
}
