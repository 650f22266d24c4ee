/*
 * Connects agent extensions to configured computers over outbound connections and keeps the
 * computer records in the repository tree in step with configuration and connection changes. An
 * agent's callback subscription and a later connect request meet through a dictionary of
 * TaskCompletionSources keyed by subscription id, so the two calls can arrive in either order.
 * Configuration and connection changes reach the class as events from the information source
 * engine and the tree update dispatcher, and they cause computer records to be removed or inbound
 * and outbound connections to be dropped. Capacity usage is the sum of connected-source and
 * reservation weights, and excess usage above a target is passed to the engine to disconnect.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.Communication.Grpc.v1;
using log4net;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Data;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Exceptions;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Extensions;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.CoreComponents;

namespace A
{
    /// <summary>
    /// Serves both the outbound connection requests and the agent callback subscriptions, because
    /// both sides share the subscription dictionary.
    /// </summary>
    internal class paOutboundConnectionsManager : IOutboundConnectionsManager, IAgentCallbacksManager
    {
        private static readonly ILog Logger = LogManager.GetLogger("OutboundConnectionsManager");

        private readonly IInformationSourceEngine _informationSourceEngine;
        private readonly IComputersComponent _computersComponent;
        private readonly ITreeItemUpdateDispatcher _treeItemUpdateDispatcher;
        private readonly IRepositoryTree _repositoryTree;
        private readonly IConnectionReservationsManager _connectionReservationsManager;
        private readonly IOutboundConnectionErrorReporter _outboundConnectionErrorReporter;
        private readonly IAgentSettingsComponent _agentSettingsComponent;

        /// <summary>
        /// Keyed by subscription id. Whichever of SubscribeAgentForCallbacks or GetAgentCallback
        /// runs first creates the entry through GetOrAdd, and the other side uses that same entry.
        /// </summary>
        private readonly ConcurrentDictionary<string, TaskCompletionSource<IAgentCallback>>
            _subscribeAgentForCallbackRequests =
                new ConcurrentDictionary<string, TaskCompletionSource<IAgentCallback>>();

        /// <summary>
        /// Keyed by computer ObjectGuid. A tree update that marks a computer outbound ready
        /// completes the entry with true after dropping its inbound connection. A computer with no
        /// entry here has its record removed instead.
        /// </summary>
        private readonly ConcurrentDictionary<string, TaskCompletionSource<bool>> _computersToReconnectTasks =
            new ConcurrentDictionary<string, TaskCompletionSource<bool>>();

        /// <summary>
        /// Fails fast on any null dependency, then subscribes to the two events last, so the
        /// handlers can fire as soon as construction returns.
        /// </summary>
        public paOutboundConnectionsManager(
            IInformationSourceEngine informationSourceEngine,
            IComputersComponent computersComponent,
            ITreeItemUpdateDispatcher treeItemUpdateDispatcher,
            IRepositoryTree repositoryTree,
            IConnectionReservationsManager connectionReservationsManager,
            IOutboundConnectionErrorReporter outboundConnectionErrorReporter,
            IAgentSettingsComponent agentSettingsComponent)
        {
            _informationSourceEngine = informationSourceEngine ??
                                       throw new ArgumentNullException(nameof(informationSourceEngine));
            _computersComponent = computersComponent ?? throw new ArgumentNullException(nameof(computersComponent));
            _treeItemUpdateDispatcher = treeItemUpdateDispatcher ??
                                        throw new ArgumentNullException(nameof(treeItemUpdateDispatcher));
            _repositoryTree = repositoryTree ?? throw new ArgumentNullException(nameof(repositoryTree));
            _connectionReservationsManager = connectionReservationsManager ??
                                             throw new ArgumentNullException(nameof(connectionReservationsManager));
            _outboundConnectionErrorReporter = outboundConnectionErrorReporter ??
                                               throw new ArgumentNullException(
                                                   nameof(outboundConnectionErrorReporter));
            _agentSettingsComponent = agentSettingsComponent ??
                                      throw new ArgumentNullException(nameof(agentSettingsComponent));

            _informationSourceEngine.ComputerDisconnected += OnComputerDisconnected;
            _treeItemUpdateDispatcher.FolderTreeUpdated += OnFolderTreeUpdated;
        }

        /// <summary>
        /// Stays pending for the whole life of the subscription, so the caller's call remains open
        /// until the agent callback reports cancellation, and then the entry is removed.
        /// </summary>
        public async Task SubscribeAgentForCallbacks(
            string subscriptionId,
            IAgentCallback agentCallback)
        {
            Logger.Info($"event_name=ProcessingSubscribeAgentForCallbacksRequest subscriptionId={subscriptionId}");

            var subscriptionResult = _subscribeAgentForCallbackRequests.GetOrAdd(
                subscriptionId,
                _ => new TaskCompletionSource<IAgentCallback>());

            // Completes any ConnectExtension call already waiting on this id. SetResult throws if
            // the same entry was already completed, for example by a second subscription with a
            // duplicate id that is still registered.
            subscriptionResult.SetResult(agentCallback);

            Logger.Info($"event_name=SubscribedAgentForCallbacks subscriptionId={subscriptionId}");

            await agentCallback.AwaitCancellation();

            _subscribeAgentForCallbackRequests.TryRemove(subscriptionId, out _);
        }

        /// <summary>
        /// Checks run in this order: configuration loaded, computer known by name, computer
        /// outbound ready, callback subscribed. Only then is the connection opened and its id
        /// returned as a string. Every failure is logged at Info level and rethrown unchanged.
        /// </summary>
        public async Task<string> ConnectExtension(
            string extensionId,
            string subscriptionId,
            string machineName)
        {
            Logger.Info($"event_name=ConnectingExtension extension_id={extensionId} computer_name={machineName}");

            try
            {
                // A null root folder is treated as configuration not yet loaded.
                if (_repositoryTree.GetRootFolder() == null)
                {
                    throw new InvalidOperationException("Configuration was not yet loaded");
                }

                var computer = _computersComponent.TryGetComputerByName(machineName);

                if (computer == null)
                {
                    throw new ComputerNotFoundInConfigurationException();
                }

                // Whether a computer counts as outbound ready depends on the current agent
                // settings as well as on the computer itself.
                if (!computer.IsOutboundReadyComputer(_agentSettingsComponent))
                {
                    throw new InvalidOperationException($"Computer is not outbound ready! Computer Name: {machineName}.");
                }

                // May wait up to 30 seconds for the matching subscription and throws if none
                // arrives.
                var agentCallback = await GetAgentCallback(subscriptionId);

                // A malformed ObjectGuid makes the Guid constructor throw FormatException, which
                // the catch below logs and rethrows.
                var agentConnection = await _informationSourceEngine.InitializeOutboundExtensionConnection(
                    extensionId,
                    new Guid(computer.ObjectGuid),
                    agentCallback);

                Logger.Info(
                    $"event_name=ExtensionConnected extension_id={extensionId} computer_name={machineName} connection_id={agentConnection.Id}");

                return agentConnection.Id.ToString();
            }
            catch (Exception ex)
            {
                Logger.Info($"event_name=ExtensionConnectionFault extension_id={extensionId} computer_name={machineName}",
                    ex);
                throw;
            }
        }

        /// <summary>
        /// subscriptionId may be null; ReconnectComputer calls this with null.
        /// </summary>
        public async Task<ConnectComputerResult> MakeOutboundReady(string subscriptionId, string machineGuid,
            string machineName)
        {
            var paMachineRecord = GetPaMachineRecord(machineGuid, machineName);
            return await paMachineRecord.OutboundConnectionController.MakeOutboundReady(subscriptionId);
        }

        /// <summary>
        /// Looks up the record by guid first and, only when that finds nothing, creates a record
        /// from the configured computer with the given name. A found record of another type makes
        /// the cast throw InvalidCastException.
        /// </summary>
        private paMachineRecord GetPaMachineRecord(string machineGuid, string machineName)
        {
            var record = _repositoryTree.FindRecordByGuid(machineGuid);
            if (record != null)
                return (paMachineRecord)record;

            var cuComputerTreeItem = _computersComponent.TryGetComputerByName(machineName);

            if (cuComputerTreeItem == null)
                throw new ComputerNotFoundInConfigurationException();

            return _repositoryTree.CreateComputerRecord(cuComputerTreeItem);
        }

        /// <summary>
        /// Returns null when the computer is configured but has no record under its guid, because
        /// casting null gives null.
        /// </summary>
        private paMachineRecord GetPaMachineRecordByName(string computerName)
        {
            var computer = _computersComponent.TryGetComputerByName(computerName);

            if (computer == null)
            {
                throw new ComputerNotFoundInConfigurationException();
            }

            return (paMachineRecord)_repositoryTree.FindRecordByGuid(computer.ObjectGuid);
        }

        /// <summary>
        /// The computer is made outbound ready first and its inbound connection is dropped
        /// afterwards, so the inbound link is removed only after the outbound step has finished.
        /// </summary>
        public async Task<ConnectComputerResult> ReconnectComputer(string machineGuid, string machineName)
        {
            var record = GetPaMachineRecord(machineGuid, machineName);

            var connectionComputerResult = await MakeOutboundReady(null, machineGuid, machineName);

            await TryDisconnectInboundComputerConnection(record);

            return connectionComputerResult;
        }

        /// <summary>
        /// Completes synchronously, and the engine's return value is not used.
        /// </summary>
        private async Task TryDisconnectInboundComputerConnection(paMachineRecord record)
        {
            Logger.Info(
                $"event_name=TryingDisconnectingInboundConnection computerGuid={record.ObjectGuid} computerName={record.sName}");

            _informationSourceEngine.TryRemoveInboundComputerConnection(record);
        }

        /// <summary>
        /// Does nothing at all while outbound communication is disabled in the agent settings.
        /// </summary>
        private void OnFolderTreeUpdated(object sender, FolderTreeUpdatedEventArgs e)
        {
            if (!_agentSettingsComponent.AgentSettings.EnableOutboundCommunication)
            {
                return;
            }

            foreach (var computerTreeItem in e.ComputersWithOutboundReadyChanges)
            {
                // Clearing the outbound-ready flag removes the computer's record.
                if (!computerTreeItem.OutboundReady)
                {
                    Logger.Info(
                        $"event_name=RemovingComputerDueToUnsetOutboundReady computerGuid={computerTreeItem.ObjectGuid} computerName={computerTreeItem.sName}");
                    _repositoryTree.RemoveComputerRecord(computerTreeItem);
                }
                else
                {
                    // A pending reconnect switches the computer from inbound to outbound. The
                    // waiting task is completed with true even when no record exists, so its
                    // waiter is never left hanging.
                    if (_computersToReconnectTasks.TryRemove(computerTreeItem.ObjectGuid, out var reconnectTask))
                    {
                        Logger.Info(
                            $"event_name=DisconnectingInboundConnectionForOutboundReadyComputer computerGuid={computerTreeItem.ObjectGuid} computerName={computerTreeItem.sName}");
                        var record =
                            (paMachineRecord)_repositoryTree.FindRecordByGuid(computerTreeItem.ObjectGuid);

                        if (record != null)
                        {
                            _informationSourceEngine.TryRemoveInboundComputerConnection(record);
                        }
                        else
                        {
                            Logger.Warn(
                                $"event_name=CanNotDisconnectInboundConnectionForOutboundReadyComputer computerGuid={computerTreeItem.ObjectGuid} computerName={computerTreeItem.sName}");
                        }

                        reconnectTask.SetResult(true);
                    }
                    else
                    {
                        // Outbound ready with no pending reconnect: the record is removed.
                        Logger.Info(
                            $"event_name=RemovingOutboundReadyComputer computerGuid={computerTreeItem.ObjectGuid} computerName={computerTreeItem.sName}");
                        _repositoryTree.RemoveComputerRecord(computerTreeItem);
                    }
                }
            }

            // Disconnect outbound computers from old moco if they moved to another moco 
            foreach (var computerTreeItem in e.MonitorClusterSiteChanged.OfType<cuComputerTreeItem>())
            {
                // A site change matters only for outbound-ready computers. The second log line is
                // written only when a record exists and the engine reports that it removed the
                // outbound connection.
                if (computerTreeItem.OutboundReady)
                {
                    Logger.Info(
                        $"event_name=DisconnectingOutboundConnectionForSiteChanged computerGuid={computerTreeItem.ObjectGuid} computerName={computerTreeItem.sName}");

                    var record =
                        (paMachineRecord)_repositoryTree.FindRecordByGuid(computerTreeItem.ObjectGuid);

                    if (record is not null &&
                        _informationSourceEngine.TryRemoveOutboundComputerConnection(record))
                    {
                        Logger.Info(
                            $"event_name=RemovingOutboundConnectedComputerForSiteChanged computerGuid={computerTreeItem.ObjectGuid} computerName={computerTreeItem.sName}");
                    }
                }
            }
        }

        /// <summary>
        /// The amount to free is the total usage minus the desired usage. For example, a total of
        /// 1.3 with a desired 1.0 passes about 0.3 to the engine. A total of 0.8 gives -0.2, and a
        /// total equal to the desired value gives 0, so neither disconnects anything.
        /// </summary>
        public void DisconnectExcessiveComputers(float desiredUsage)
        {
            var totalUsage = GetTotalCapacityUsage();

            Logger.Info(
                $"event_name=DisconnectExcessiveComputersRequest desiredUsage={desiredUsage} totalUsage={totalUsage}");

            var weightToFree = totalUsage - desiredUsage;

            if (weightToFree <= 0)
            {
                Logger.Info("event_name=NoExcessiveOutboundComputers");
                return;
            }

            _informationSourceEngine.DisconnectExcessiveOutboundComputers(weightToFree);
        }

        /// <summary>
        /// Only records of outbound-ready computers are removed on disconnect. The cast throws if
        /// the record's configuration is not a cuComputerTreeItem.
        /// </summary>
        private void OnComputerDisconnected(object sender, MachineRecordEventArgs e)
        {
            var record = e.Record;

            if (record.oComputerItem.IsOutboundReadyComputer(_agentSettingsComponent))
            {
                Logger.Info(
                    $"event_name=RemoveComputerUponOutboundDisconnect computerGuid={record.ObjectGuid} computerName={record.sName}");
                _repositoryTree.RemoveComputerRecord((cuComputerTreeItem)record.TreeItemConfiguration);
            }
        }

        /// <summary>
        /// Reservations count as used capacity alongside live connections. For example, 0.75 from
        /// connected sources plus 0.25 reserved gives 1.0.
        /// </summary>
        public float GetTotalCapacityUsage()
        {
            var totalUsageByConnectedSources = _informationSourceEngine.GetTotalWeightForConnectedSources();
            var totalUsageByReservations = _connectionReservationsManager.GetTotalWeightForReservations();
            var totalUsage = totalUsageByConnectedSources + totalUsageByReservations;

            Logger.Debug(
                $"event_name=TotalCapacityUsage totalUsage={totalUsage} usageByConnectedSources={totalUsageByConnectedSources:N2} usageByReservations={totalUsageByReservations:N2}");

            return totalUsage;
        }

        /// <summary>
        /// Races the subscription against a 30-second delay and removes the entry whatever the
        /// outcome. A subscription that arrives after a timeout therefore starts a fresh entry
        /// rather than completing the one that timed out.
        /// </summary>
        private async Task<IAgentCallback> GetAgentCallback(string subscriptionId)
        {
            var callbackTask = _subscribeAgentForCallbackRequests.GetOrAdd(
                subscriptionId,
                _ => new TaskCompletionSource<IAgentCallback>());

            var result = await Task.WhenAny(callbackTask.Task, Task.Delay(TimeSpan.FromSeconds(30)));

            _subscribeAgentForCallbackRequests.TryRemove(subscriptionId, out _);

            if (result == callbackTask.Task)
            {
                // The task has already completed here, so awaiting it returns the callback at
                // once, or rethrows if the task faulted.
                return await callbackTask.Task;
            }

            throw new InvalidOperationException("Callback is not subscribed");
        }
    }

    /// <summary>
    /// Immutable holder for a callback's connection id, owner id, request id and type, all set once
    /// in the constructor.
    /// </summary>
    internal class OutboundCallback
    {
        private readonly string _connectionId;
        private readonly Guid _ownerId;
        private readonly string _requestId;

        public OutboundCallback(string connectionId, Guid ownerId, string requestId, CallbackType callbackType)
        {
            _connectionId = connectionId;
            _ownerId = ownerId;
            _requestId = requestId;
            CallbackType = callbackType;
        }

        public string ConnectionId => _connectionId;

        public Guid OwnerId => _ownerId;

        public string RequestId => _requestId;

        public CallbackType CallbackType { get; }
    }
}
