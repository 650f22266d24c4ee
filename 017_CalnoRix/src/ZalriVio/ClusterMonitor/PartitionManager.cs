/*
 * Assigns partitions of monitored items to cluster nodes and keeps each node's recorded usage in
 * step with the weights of the partitions it holds. Storage events (add, node change, weight
 * change, remove) feed assignment and usage updates, while public calls register and drop nodes,
 * move partitions and forward tree-item changes to the divider. Once this instance becomes
 * coordinator, timers run assignment pulses, a usage alignment pass and inbound rebalancing, all
 * undone through a shared disposable container on exit or Stop. The registered-node dictionary,
 * the pulse flag and the usage fix all run under one lock, with each node's stored id string also
 * serving as a per-node lock. Initialize has to run before coordinator work, because the settings,
 * sites helper and controller it stores are used there.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using ZalriVio.ConfigurationModels.Agents;
using FolderTreeSync;
using log4net;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Extensions;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterConfiguration;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterHealthCheck;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager.Leader;
using CalnoRix.ZalriVio.Client.Observables;
using DBEvents = CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Instructions.Interfaces;
using CalnoRix.ZalriVio.Records.DB;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Extensions;
using CalnoRix.ZalriVio.Stats;


namespace ZalriVio.ClusterMonitor
{
    /// <summary>
    /// Acts as the cluster component that owns partition allocation, and is passed to the assigner
    /// as the rebalance host in every assign call.
    /// </summary>
    public class PartitionManager : ClusterComponent, IPartitionManager, IRebalanceHost
	{
        /// <summary>
        /// 300000 ms, five minutes, used as both the first delay and the period of the usage
        /// alignment timer once activated.
        /// </summary>
        private const int CheckAndFixNodesCurrentUsageTimerInterval = 300000;
        /// <summary>
        /// 60000 ms, one minute, the first delay and period of the assignment pulse.
        /// </summary>
        private const int AssignPartitionsPulseInterval = 60000;

        /// <summary>
        ///     We want to make sure that the assign partitions code is not being executed twice at the same time
        /// </summary>
        private bool _assigningPartitionsInProgress;

        /// <summary>
        /// All log output from this class goes to the logger named "ClusterMonitor".
        /// </summary>
        private readonly ILog _log = LogManager.GetLogger("ClusterMonitor");
        private readonly MonitorCluster _cluster;
        /// <summary>
        /// The "Coordinator" database from the cluster catalog; every transaction, query and bulk
        /// update here targets it.
        /// </summary>
        private readonly IRecordsDB _partitionRecordsDb;
        /// <summary>
        /// Maps each monitored node id to itself; the stored value is what AssignPartition and the
        /// assignment pulse lock on for that node, so the entry added at registration is the object
        /// locked.
        /// </summary>
        private readonly Dictionary<string, string> _monitoredNodes;
        private readonly PartitionStorage _partitionStorage;
        private readonly IPartitionDivider _divider;
        /// <summary>
        /// Guards the node dictionary, the whole assignment pulse and the usage alignment pass, so
        /// these never overlap.
        /// </summary>
        private readonly object _monitoredNodesLock = new object();
        private IAgentSettingsComponent _agentSettings;
        private IAdvancedSettingsComponent _advancedSettingsComponent;
        private IComputersComponent _computersComponent;
        private IIndependentSitesHelper _independentSitesHelper;
        private IPartitionAssigner _assigner;
        private IClusterPartitionHandler _partitionHandler;
        private Timer _assignPartitionsPulse;
        /// <summary>
        /// Collects the undo actions registered in EnterCoordinatorState; they run when the
        /// membership state exits or Stop is called.
        /// </summary>
        private DisposableContainer _disposables;
        private IClusterController _controller;
        /// <summary>
        /// Set on entering coordinator state and cleared by a registered undo action; the item and
        /// repository methods do nothing while it is false.
        /// </summary>
        private bool _isCoordinator;
        private Timer _checkAndFixNodesCurrentUsageTimer;
        private Timer _inboundRebalanceTimer;
        private InboundRebalancer _inboundRebalancer;
        private IUsageAligner _usageAligner;

        /// <summary>
        /// Subscribes to the storage events here, so partition changes drive assignment and usage
        /// updates from construction on; the coordinator timers are only created later in
        /// EnterCoordinatorState.
        /// </summary>
        public PartitionManager(PartitionStorage partitionStorage, MonitorCluster cluster, IPartitionAssigner assigner, IPartitionDivider divider)
        {
            _cluster = cluster;
            // Cached once; the same catalog entry is looked up again in a few methods below.
            _partitionRecordsDb = cluster.DBCatalog["Coordinator"];
            _partitionStorage = partitionStorage;
            _divider = divider;
            _usageAligner = new UsageAligner(StatsController.GetController());
            _assigner = assigner;
            _partitionStorage.OnAdd += _partitionStorage_OnAdd;
            _partitionStorage.OnUpdate += _partitionStorage_OnUpdate;
            _partitionStorage.OnRemove += _partitionStorage_OnRemove;
            _monitoredNodes = new Dictionary<string, string>();
            _disposables = new DisposableContainer();
        }

        /// <summary>
        /// The undo action that stops this timer reads it through this property when it runs, so it
        /// sees the timer created after the action was registered.
        /// </summary>
        private Timer CheckAndFixNodesCurrentUsageTimer { get => _checkAndFixNodesCurrentUsageTimer; set => _checkAndFixNodesCurrentUsageTimer = value; }

        /// <summary>
        /// A newly added partition is offered to all monitored nodes, because the null second
        /// argument leaves node selection to the assigner.
        /// </summary>
        private void _partitionStorage_OnAdd(object sender, paRecord args)
        {
            var paritionAccessor = new PartitionDataAccessor(args);
            AssignPartition(paritionAccessor, null);
        }

        /// <summary>
        /// The branches are exclusive: an update that changes NodeObjectGuid goes only to
        /// UpdateRecord, even if Weight changed in the same update.
        /// </summary>
        private void _partitionStorage_OnUpdate(object sender, DBEvents.UpdateRecordEventArgs args)
        {
            if (args.Results.AffectedProperties.Contains("NodeObjectGuid"))
            {
                UpdateRecord(args);
            }
            else if (args.Results.AffectedProperties.Contains(nameof(PartitionDataAccessor.Weight)))
            {
                UpdateParitionWeight(args);
            }
        }

        /// <summary>
        /// Passing 0 as new and the full weight as old removes the whole weight from the owner; a
        /// partition of weight 2.5 on node A gives UpdateUsage(A, -2.5).
        /// </summary>
        private void _partitionStorage_OnRemove(object sender, paRecord args)
        {
            var paritionAccessor = new PartitionDataAccessor(args);
            _log.Debug($"Partition removed:{paritionAccessor.PartitionId} ,{paritionAccessor.Weight}");
            UpdateParitionWeight(paritionAccessor, 0F, paritionAccessor.Weight);
        }

        /// <summary>
        /// The new weight comes from the update context and the old one from the update results;
        /// when no old value is found, Convert.ToSingle of null yields 0, so the full new weight is
        /// added. Example: old 1.0, new 3.0 adds 2.0 to the node.
        /// </summary>
        private void UpdateParitionWeight(DBEvents.UpdateRecordEventArgs args)
        {
            var paritionAccessor = new PartitionDataAccessor(args.Record);
            object oldValue;
            object newValue = args.Context.HashTable["Weight"];

            bool resultFound = args.Results.TryGetOldValue("Weight", out oldValue);
            _log.Debug($"partition {paritionAccessor.PartitionId} oldweight:{oldValue} newWeight:{newValue} partitionweight:{paritionAccessor.Weight} ");
            UpdateParitionWeight(paritionAccessor, Convert.ToSingle(newValue), Convert.ToSingle(oldValue));
        }

        /// <summary>
        /// Only the difference is applied, and only when the partition has a node; unallocated
        /// partitions carry no usage.
        /// </summary>
        private void UpdateParitionWeight(PartitionDataAccessor paritionAccessor, float newValue, float oldValue)
        {
            if (!string.IsNullOrEmpty(paritionAccessor.NodeId))
            {
                _partitionStorage.UpdateUsage(paritionAccessor.NodeId, newValue - oldValue);
            }
        }

        /// <summary>
        /// Copies the partition's new node id onto every PartitionToRecord row of that partition in
        /// one transaction, so each item follows its partition to the new node.
        /// </summary>
        private void UpdateRecord(DBEvents.UpdateRecordEventArgs args)
        {
            PartitionDataAccessor updatedParitionAccessor = new PartitionDataAccessor(args.Record);

            IEnumerable<paRecord> paritionContent = _partitionStorage.GetPartitionContent(updatedParitionAccessor.PartitionId);
            DBTransaction transaction = _partitionRecordsDb.CreateTransaction(DBTransactionType.None);
            foreach (paRecord record in paritionContent)
            {
                //Update the partition to record nodeid
                var pRecord = new PartitionToRecordAccessor(record);
                bool destinationIsSet = !string.IsNullOrEmpty(pRecord.NodeId);
                bool newDestinationIsSet = !string.IsNullOrEmpty(updatedParitionAccessor.NodeId);
                PartitionStats stats = _partitionStorage.Stats;
                // Every row counts as one data-source operation, even when its node does not
                // change.
                Interlocked.Increment(ref stats.DataSourceOperations);
                // The allocated count moves only when a row switches between having and lacking a
                // node: row null and partition on "A" adds one, row "A" and partition on "B"
                // leaves it unchanged, row "A" and partition unassigned subtracts one.
                if (destinationIsSet != newDestinationIsSet)
                {
                    if (newDestinationIsSet)
                    {
                        Interlocked.Increment(ref stats.AllocatedDataSources);
                    }
                    else
                    {
                        Interlocked.Decrement(ref stats.AllocatedDataSources);
                    }
                }

                pRecord.NodeId = updatedParitionAccessor.NodeId;
                // Row updates are only queued here; all of them are written together by the commit
                // after the loop.
                transaction.Update(pRecord.GetDirtyData());
            }

            transaction.Commit();
            _log.Debug("Update partitions completed");
        }

        /// <summary>
        /// A non-null singleNode limits the candidates to that node, which is how MovePartition and
        /// the explicit assign target one node; the assigner makes the final choice.
        /// </summary>
        private void AssignPartition(PartitionDataAccessor partition, string singleNode = null)
        {
            if (singleNode != null)
            {
                _assigner.Assign(new[] { singleNode }, partition.GetRecord(), this);
            }
            else
            {
                _assigner.Assign(_monitoredNodes.Values, partition.GetRecord(), this);
            }
        }

        /// <summary>
        /// Returns false and changes nothing when the name is null or not registered; the check
        /// runs under the global lock and the write under the node's own lock, so writes for one
        /// node do not interleave with that node's pulse assignment.
        /// </summary>
        public bool AssignPartition(int partitionId, string nodeName)
        {
            PartitionDataAccessor partition = _partitionStorage.GetPartition(partitionId);
            string node;
            lock (_monitoredNodesLock)
            {
                if (nodeName == null || !_monitoredNodes.TryGetValue(nodeName, out node))
                {
                    _log.Warn($"event_name=AssignPartitionSkipped partition={partitionId} node={nodeName} reason=NodeIsNotRegisteredForMonitoring");
                    return false;
                }
            }

            lock (node)
            {
                _log.Debug($" Assigning Partition {partitionId}  to {nodeName}");
                DBTransaction transaction = _partitionRecordsDb.CreateTransaction(DBTransactionType.None);
                // The node and status are committed before stats and usage change, so the node's
                // usage grows by the partition weight only after the allocation is stored.
                partition.NodeId = nodeName;
                partition.Status = PartitionStatus.Allocated;
                transaction.Update(partition.GetDirtyData());
                transaction.Commit();
                Interlocked.Increment(ref _partitionStorage.Stats.PartitionOperations);
                Interlocked.Increment(ref _partitionStorage.Stats.AllocatedPartitions);
                _partitionStorage.UpdateUsage(nodeName, partition.Weight);
                return true;
            }
        }

        /// <summary>
        /// Registering a node twice keeps one entry and skips the storage registration, but still
        /// triggers assignment; the result is always true.
        /// </summary>
        public bool RegisterNode(string nodeid)
        {
            _log.Info($" {nodeid} is registered for monitoring");
            float loadPerNodeUnit;
            lock (_monitoredNodesLock)
            {
                if (!_monitoredNodes.ContainsKey(nodeid))
                {
                    _monitoredNodes.Add(nodeid, nodeid);
                    _partitionStorage.RegisterNode(nodeid);
                }
            }

            // Computed outside the lock because it reads storage and the cluster template
            // settings, then handed to the assigner as the per-node load share.
            loadPerNodeUnit = CalculateLoadPerNodeUnit();
            lock (_monitoredNodesLock)
            {
                _assigner.Assign(nodeid, this, loadPerNodeUnit);
            }

            return true;
        }

        /// <summary>
        /// Loads the partition by key from the coordinator database; any exception during
        /// deallocation is turned into false.
        /// </summary>
        public bool RemovePartition(string partition)
        {
            var partitionRecord = new PartitionDataAccessor(partition, _partitionRecordsDb);
            try
            {
                DeallocatePartition(partitionRecord);
                return true;
            }
            catch (Exception)
            { 
                return false;
            }
        }

        /// <summary>
        /// The node leaves the dictionary before its partitions are reassigned, so the reassignment
        /// at the end offers them only to the remaining nodes.
        /// </summary>
        public void DeAllocateLoad(string nodeId)
        {
            lock (_monitoredNodesLock)
            {
                _monitoredNodes.Remove(nodeId);
                _partitionStorage.DeregisterNode(nodeId);
            }

            _log.Info($"DeAllocateLoad for  {nodeId} ");
            var partitions = _partitionRecordsDb.QueryRecordsByPropertyValue(nameof(Partition), "NodeObjectGuid", nodeId);
            // Each partition is first set pending with its weight taken off the old node, then
            // offered to all remaining monitored nodes.
            foreach (var partition in partitions)
            {
                PartitionDataAccessor partitionRecord = new PartitionDataAccessor(partition);
                DeallocatePartition(partitionRecord);
                AssignPartition(partitionRecord, null);
            }
        }

        /// <summary>
        /// Checks run in order: the partition exists, it is already on the target (then true with
        /// no change), the target node exists, and it is in the same site; only then is the
        /// partition freed and offered to the target alone.
        /// </summary>
        public bool MovePartition(int partitionId, out string errMsg, string nodeId = null)
        {
            errMsg = null;
            var partition = _partitionRecordsDb.QueryRecordsByPropertyValue(nameof(Partition), nameof(PartitionDataAccessor.PartitionId), partitionId).FirstOrDefault();
            if (partition == null)
            {
                errMsg = $"partition {partitionId} does not exist.";
                return false;
            }

            var partitionAccessor = new PartitionDataAccessor(partition);
            // The comparison ignores case and treats two nulls as equal, so a pending partition
            // with a null target returns true without any change.
            if (string.Compare(partitionAccessor.NodeId, nodeId, true) == 0)
            {
                return true;
            }

            if (nodeId == null || _cluster.GetNode(nodeId) == null)
            {
                errMsg = $"target nodeId {nodeId} does not exist.";
                return false;
            }
            else if (string.Compare(partitionAccessor.SiteId, _cluster.GetNode(nodeId)?.SiteId, true) != 0)
            {
                errMsg = $"the target node {nodeId} belongs to different siteId than current partition belongs to.";
                return false;
            }

            // Freeing first takes the weight off the old node and marks the partition pending, so
            // if the target refuses it the partition stays pending rather than on the old node.
            DeallocatePartition(partitionAccessor);
            AssignPartition(partitionAccessor, nodeId);
            // Success is judged by re-reading storage: the partition has to be Allocated and on
            // the target node.
            var newPartitionAssignment = _partitionStorage.GetPartition(partitionId);
            if (newPartitionAssignment == null
                || newPartitionAssignment.Status != PartitionStatus.Allocated
                || string.Compare(newPartitionAssignment.NodeId, nodeId, true) != 0)
            {
                errMsg = $"target node {nodeId} did not accept partition {partitionId}; it stays pending until the next assignment pulse.";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only partitions that are not already Allocated can be assigned here; the existence and
        /// site checks match MovePartition.
        /// </summary>
        public bool AssignPartition(int partitionId, out string errMsg, string nodeId = null)
        {
            errMsg = null;
            var partition = _partitionRecordsDb.QueryRecordsByPropertyValue(nameof(Partition), nameof(PartitionDataAccessor.PartitionId), partitionId).FirstOrDefault();
            if (partition == null)
            {
                errMsg = $"partition {partitionId} does not exist.";
                return false;
            }

            var partitionAccessor = new PartitionDataAccessor(partition);
            if (partitionAccessor.Status == PartitionStatus.Allocated)
            {
                errMsg = $"partition {partitionId} is already allocated to node {partitionAccessor.NodeId}.";
                return false;
            }

            if (nodeId == null || _cluster.GetNode(nodeId) == null)
            {
                errMsg = $"target nodeId {nodeId} is not valid.";
                return true;
            }
            else if (string.Compare(partitionAccessor.SiteId, _cluster.GetNode(nodeId)?.SiteId, true) != 0)
            {
                errMsg = $"the target node {nodeId} belongs to different siteId than current partition belongs to.";
                return false;
            }

            AssignPartition(partitionAccessor, nodeId);
            return true;
        }

        /// <summary>
        /// Returns false only when the id is not found; otherwise the partition is freed and left
        /// pending.
        /// </summary>
        public bool DeallocatePartition(int partitionId, out string err)
        {
            err = null;
            var partitionItem = _partitionRecordsDb.QueryRecordsByPropertyValue(nameof(Partition), nameof(PartitionDataAccessor.PartitionId), partitionId).FirstOrDefault();
            if (partitionItem == null) { err = $"PatitionId = {partitionId} was not found."; return false; }
            var partitionAccessor = new PartitionDataAccessor(partitionItem);
            DeallocatePartition(partitionAccessor);
            return true;
        }

        /// <summary>
        /// Clears the node, sets Pending, updates stats and commits, and only then removes the
        /// weight from the previous node. Example: weight 3 on node A lowers A's usage by 3.
        /// </summary>
        private void DeallocatePartition(PartitionDataAccessor partition)
        {
            _log.Debug($"Remove partition allocation {partition.PartitionId} ");
            DBTransaction transaction = _partitionRecordsDb.CreateTransaction(DBTransactionType.None);
            string oldNodeId = partition.NodeId;
            partition.NodeId = null;
            partition.Status = PartitionStatus.Pending;
            Interlocked.Increment(ref _partitionStorage.Stats.PartitionOperations);
            var allocatedPartitions = Interlocked.Decrement(ref _partitionStorage.Stats.AllocatedPartitions);
            transaction.Update(partition.GetDirtyData());
            transaction.Commit();
            _partitionStorage.UpdateUsage(oldNodeId, -partition.Weight);
        }

        /// <summary>
        /// On the first load the divider splits the whole tree into partitions; on later loads it
        /// syncs the existing ones. A null site filter means no site filtering.
        /// </summary>
        public void LoadRepository(cuFolderTreeConfiguration tree)
        {
            if (IsCoordinator())

            {
                // Get site filter if independent site mode is enabled
                string siteFilter = GetSiteFilter();
                if (!_partitionStorage.HasPartitions)
                {
                    _log.Debug($"LoadRepository siteFilter={siteFilter}");
                    _divider.Divide(tree, siteFilter);
                    _log.Debug("Load Repository Complete");
                    return;
                }

                _divider.SyncRepostory(tree, siteFilter);
            }
        }

        /// <summary>
        /// Outbound-ready computers are kept out of partitioning, and in independent site mode
        /// items of other sites are ignored.
        /// </summary>
        public void AddItem(cuTreeItem item, string nodeId = null)
        {
            if (IsCoordinator())
            {
                if (!item.IsOutboundReadyComputer(_agentSettings))
                {
                    // In independent site mode, check if item belongs to our site
                    if (_independentSitesHelper.IsIndependentSiteMode && !IsItemInOurSite(item.SiteId))
                    {
                        _log.Debug($"Skipping AddItem {item.ObjectGuid} - not in our site");
                        return;
                    }

                    _divider.AddRecord(item, nodeId);
                }
            }
        }

        /// <summary>
        /// Unlike AddItem, no site check is made before removing from the divider.
        /// </summary>
        public void RemoveItem(cuTreeItem item)
        {
            if (IsCoordinator())
            {
                if (!item.IsOutboundReadyComputer(_agentSettings)) _divider.RemoveRecord(item);
            }
        }

        /// <summary>
        /// The site-change cases apply only in independent site mode when the site changed: leaving
        /// our site removes, entering adds, and staying outside does nothing; every other case,
        /// including non-independent mode, moves the record.
        /// </summary>
        public void UpdateItem(cuTreeItem item, bool siteIdChanged, string nodeId = null)
        {
            if (IsCoordinator())
            {
                if (!item.IsOutboundReadyComputer(_agentSettings))
                {
                    // In independent site mode, check if item belongs to our site
                    // Need to handle site changes: item may have moved into or out of our site
                    if (_independentSitesHelper.IsIndependentSiteMode && siteIdChanged)
                    {
                        // Check if item is currently in our partitions
                        bool itemIsInOurPartitions = _partitionStorage.GetPartitionForItem(item.ObjectGuid) != null;
                        bool itemShouldBeInOurSite = IsItemInOurSite(item.SiteId);

                        if (itemIsInOurPartitions && !itemShouldBeInOurSite)
                        {
                            // Item is leaving our site - remove it
                            _log.Debug($"UpdateItem: removing {item.ObjectGuid} - moving out of our site");
                            _divider.RemoveRecord(item);
                            return;
                        }

                        if (!itemIsInOurPartitions && itemShouldBeInOurSite)
                        {
                            // Item is entering our site - add it
                            _log.Debug($"UpdateItem: adding {item.ObjectGuid} - moving into our site");
                            _divider.AddRecord(item, nodeId);
                            return;
                        }

                        // Item not in our partitions and shouldn't be - nothing to do
                        if (!itemShouldBeInOurSite)
                        {
                            _log.Debug($"Skipping UpdateItem {item.ObjectGuid} - not in our site");
                            return;
                        }
                    }

                    // Reached when the site did not change, when not in independent site mode, or
                    // when the item is in our partitions and stays in our site.
                    _divider.MoveRecord(item, siteIdChanged, nodeId);
                }
            }
        }

        /// <summary>
        /// Throws on a null item before anything else. Outbound-ready computers are taken out of
        /// partitioning; others are added, after a 10 second delay when outbound communication is
        /// enabled.
        /// </summary>
        public void HandleUpdateOfOutboundReady(cuComputerTreeItem computerTreeItem)
        {
            if (computerTreeItem == null)
            {
                throw new ArgumentNullException(nameof(computerTreeItem));
            }

            _log.Debug(
                $"event_name=HandlingUpdateOfOutboundReady computerName={computerTreeItem.sName} enableOutboundCommunication={_agentSettings.AgentSettings.EnableOutboundCommunication} outboundReady={computerTreeItem.OutboundReady}");

            if (!IsCoordinator())
            {
                _log.Debug("event_name=SkippingHandleUpdateOfOutboundReadyDueToNonCoordinator");
                return;
            }

            // In independent site mode, skip computers from other sites
            if (_independentSitesHelper.IsIndependentSiteMode && !IsItemInOurSite(computerTreeItem.SiteId))
            {
                _log.Debug($"event_name=SkippingHandleUpdateOfOutboundReadyDueToNotOurSite computerName={computerTreeItem.sName}");
                return;
            }

            if (computerTreeItem.IsOutboundReadyComputer(_agentSettings))
            {
                _log.Debug($"event_name=RemovingComputerFromPartitionDivider computerName={computerTreeItem.sName}");
                _divider.RemoveRecord(computerTreeItem);
            }
            else if (_agentSettings.AgentSettings.EnableOutboundCommunication)
            {
                // The task is started and not awaited, so the method returns before the add
                // happens and this method does not observe failures inside the task.
                Task task = Task.Run(async () =>
                {
                    _log.Debug(
                        $"event_name=DelayBeforeAddingComputerToPartitionDivider computerName={computerTreeItem.sName}");
                    const int DelayToWaitForDownloads = 10;
                    await Task.Delay(TimeSpan.FromSeconds(DelayToWaitForDownloads)).ConfigureAwait(false);
                    // The computer is looked up again by name after the delay; it is added only if
                    // it still exists and is still not outbound-ready, but the original item
                    // object is what gets added.
                    cuComputerTreeItem resultComputer = _computersComponent.TryGetComputerByName(computerTreeItem.sName);
                    if (resultComputer != null && !resultComputer.IsOutboundReadyComputer(_agentSettings))
                    {
                        _log.Debug($"event_name=AddingComputerToPartitionDivider computerName={computerTreeItem.sName}");
                        _divider.AddRecord(computerTreeItem);
                    }
                });
            }
            else
            {
                _log.Debug($"event_name=AddingComputerToPartitionDivider computerName={computerTreeItem.sName}");
                _divider.AddRecord(computerTreeItem);
            }
        }

        public void SyncPartitions()
        {
        }

        public void StopSyncing()
        {
        }

        /// <summary>
        /// Looks up the PartitionToRecord row whose key is the item id and wraps it in an accessor.
        /// </summary>
        public PartitionToRecordAccessor GetPartitionForItem(string item)
        {
            return new PartitionToRecordAccessor(_cluster.DBCatalog["Coordinator"].GetRecord("PartitionToRecord", item));
        }

        /// <summary>
        /// Orphan assignments are cleared before storage starts, and each resource's undo action is
        /// registered next to its creation, so exiting the state stops everything. All timers are
        /// created dormant and started only in the activation callback.
        /// </summary>
        public override void EnterCoordinatorState(MembershipState state)
        {
            ValidateCoordinatorSchema();
            // The stop action is registered before Start, so a failure later in this method still
            // leaves a way to stop storage.
            _disposables.Add(() => _partitionStorage.Stop());
            _partitionStorage.Start();
            // The lambda reads the field when it runs, so it reaches the timer created on the next
            // line.
            _disposables.Add(() => _assignPartitionsPulse.Change(Timeout.Infinite, Timeout.Infinite));
            _assignPartitionsPulse = new Timer(AssignPartitionsPulse, this, Timeout.Infinite, Timeout.Infinite);
            _disposables.Add(() => _isCoordinator = false);
            _isCoordinator = true;
            _disposables.Add(() => CheckAndFixNodesCurrentUsageTimer.Change(Timeout.Infinite, Timeout.Infinite));
            _checkAndFixNodesCurrentUsageTimer = new Timer(CheckAndFixNodesCurrentUsage, null, Timeout.Infinite, Timeout.Infinite);
            _inboundRebalancer = new InboundRebalancer(_cluster, _partitionStorage, this, _agentSettings, _advancedSettingsComponent, _independentSitesHelper, StatsController.GetController());
            _inboundRebalanceTimer = new Timer(_inboundRebalancer.Tick, null, Timeout.Infinite, Timeout.Infinite);
            // This timer is disposed on exit, while the pulse and usage timers are only stopped.
            _disposables.Add(_inboundRebalanceTimer);
            _disposables.Add(() => _inboundRebalancer.Reset());

            // On activation the pulse fires every 60 s, usage alignment every 300 s and the
            // rebalancer at its own interval, each first firing one interval after activation.
            state.OnActivation(() =>
            {
                _assignPartitionsPulse.Change(AssignPartitionsPulseInterval, AssignPartitionsPulseInterval);
                _checkAndFixNodesCurrentUsageTimer.Change(CheckAndFixNodesCurrentUsageTimerInterval, CheckAndFixNodesCurrentUsageTimerInterval);
                _inboundRebalanceTimer.Change(InboundRebalancer.TickInterval, InboundRebalancer.TickInterval);
            });
            state.DisposeOnExit(_disposables);
            // Runs one alignment pass right away on the calling thread; the coordinator flag is
            // already set, so the pass is not skipped.
            CheckAndFixNodesCurrentUsage(null);
        }

        /// <summary>
        /// Resets partitions and PartitionToRecord rows whose node id is not among the Nodes
        /// records, compared ignoring case, so nothing stays assigned to a node the coordinator no
        /// longer knows.
        /// </summary>
        public override void ValidateCoordinatorSchema()
        {
            base.ValidateCoordinatorSchema();
            var database = _cluster.DBCatalog["Coordinator"];
            var parsedNodes = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            database.Query("Nodes").ForEach(c => parsedNodes.Add(c.ID));
            var orphans = database.Query("Partition").Select(c => new PartitionDataAccessor(c)).Where(c => !parsedNodes.Contains(c.NodeId));
            var updates = new List<ZalriVioRecordData>();
            orphans.ForEach(c =>
            {
                c.NodeId = null;
                c.Status = PartitionStatus.Pending;
                updates.Add(c.GetDirtyData());
            });
            _log.Debug($"Orphaans:{orphans.Count()}");
            var orphannodes = database.Query("PartitionToRecord").Select(c => new PartitionToRecordAccessor(c)).Where(c => !parsedNodes.Contains(c.NodeId));
            orphannodes.ForEach(c =>
            {
                c.NodeId = null;
                updates.Add(c.GetDirtyData());
            });
            _log.Debug($"Orphaans:{orphannodes.Count()}");
            foreach (var update in updates)
            {
                _log.Debug("partition :" + update.GetPropertyValueOrDefault("NodeObjectGuid", null));
            }

            // Both kinds of reset rows are written in a single bulk update.
            database.BulkUpdate(updates);
        }

        /// <summary>
        /// Timer callback that runs entirely under the node lock; the flag makes a nested call
        /// return at once.
        /// </summary>
        private void AssignPartitionsPulse(object state)
        {
            _log.Debug("AssignPartitionsPulse ");
            lock (_monitoredNodesLock)
            {
                if (_assigningPartitionsInProgress)
                    return;
                _assigningPartitionsInProgress = true;
                // Runs the capacity shortage handler, then sheds load from overloaded nodes before
                // pending partitions are handed out.
                _partitionHandler?.ApplyPartition(_partitionStorage);

                ReallocateDataSourceLoadIfOverCapacity();
                if (_partitionStorage.GetPendingPartition().Any())
                {
                    // Nodes are visited from least to most used, so lighter nodes get the first
                    // chance at pending partitions; nodes missing from the cluster sort last.
                    var registeredNodes = _partitionStorage.GetRegisteredNodes().OrderBy(GetNodeCurrentUsage);
                    foreach (string nodeid in registeredNodes)
                    {
                        try
                        {
                            // A node registered in storage but absent from the dictionary makes
                            // the indexer throw; the catch logs it and the loop moves on to the
                            // next node.
                            lock (_monitoredNodes[nodeid])
                            {
                                _assigner.Assign(nodeid, this, 1.0F);
                            }
                        }
                        catch (Exception e)
                        {
                            _log.Debug($"failed to assign partition for node {nodeid}", e);
                        }
                    }
                }

                _assigningPartitionsInProgress = false;
            }
        }

        /// <summary>
        /// For each overloaded node, frees partitions to cover the excess and, if that is not
        /// enough, asks the node to drop outbound agents; errors are logged and not thrown so the
        /// pulse can go on.
        /// </summary>
        private void ReallocateDataSourceLoadIfOverCapacity()
        {
            try
            {
                var nodesWithOverLoad = GetDesiredNodesCapacity();
                if (nodesWithOverLoad.Count > 0)
                {
                    foreach (NodeState nodeWithOverload in nodesWithOverLoad)
                    {
                        // The excess is actual usage minus desired capacity. Example: usage 120
                        // and capacity 100 give 20; partitions of 15 and 8 are freed, leaving -3,
                        // so no agents are dropped; with only the 15 partition, 5 remains and
                        // agents are dropped.
                        var diff = AggregateWeight(nodeWithOverload.NodeAccess, nodeWithOverload.NodeAccess.ActualUsage - nodeWithOverload.Weight);
                        if (diff > 0F)
                        {
                            // The amount passed is the node's desired capacity, not the remaining
                            // excess.
                            DisconnectAgents(nodeWithOverload.NodeAccess, nodeWithOverload.Weight);
                        }
                    }
                }
            }
            catch (Exception err)
            {
                _log.Error("Failed to reallocate data source load.", err);
            }
        }

        /// <summary>
        /// Copies each monitor's configured capacity onto its node record, matched by client id to
        /// node id ignoring case, writes the changed records in one bulk update, and returns nodes
        /// whose actual usage is above that capacity. Without a monitor configuration listener it
        /// returns an empty list and writes nothing.
        /// </summary>
        private List<NodeState> GetDesiredNodesCapacity()
        {
            var nodesWithOverLoad = new List<NodeState>();
            var monitorConfigurationListener = _controller.FindComponent<IMonitorsConfigurationListener>();
            if (monitorConfigurationListener != null)
            {
                Dictionary<string, NodeDataAccessor> nodesRecords =
                    _partitionRecordsDb
                        .Query("Nodes")
                        .Select(c => new NodeDataAccessor(c))
                        .ToDictionary(c => c.Id, StringComparer.OrdinalIgnoreCase);

                var monitors = monitorConfigurationListener.GetMonitors();
                var itemsChanged = new List<NodeDataAccessor>();
                foreach (var monitor in monitors)
                {
                    if (!nodesRecords.TryGetValue(monitor.ClientId, out var currentNode)) continue;

                    var desiredCapacity = monitor.ClusterNodeCapacity;
                    if (desiredCapacity != currentNode.Capacity)
                    {
                        currentNode.Capacity = desiredCapacity;
                        itemsChanged.Add(currentNode);
                    }

                    if (currentNode.ActualUsage > desiredCapacity)
                    {
                        nodesWithOverLoad.Add(new NodeState { NodeAccess = currentNode, Weight = desiredCapacity });
                    }
                }

                if (itemsChanged.Count > 0)
                {
                    _partitionRecordsDb.BulkUpdate(itemsChanged.Select(c => c.GetDirtyData()));
                }
            }

            return nodesWithOverLoad;
        }

        /// <summary>
        /// Frees the node's partitions heaviest first until the remaining amount reaches zero or
        /// below, and returns that remainder, which is negative when the last freed partition
        /// overshoots.
        /// </summary>
        private float AggregateWeight(NodeDataAccessor node, float weightToAggregate)
        {
            string nodeId = node.Id;
            var partitions = _partitionRecordsDb
                .QueryRecordsByPropertyValue(nameof(Partition), "NodeObjectGuid", nodeId)
                .Select(c => new PartitionDataAccessor(c))
                .OrderByDescending(c => c.Weight)
                .ToList();
            foreach (PartitionDataAccessor partition in partitions)
            {
                weightToAggregate = weightToAggregate - partition.Weight;
                DeallocatePartition(partition);
                if (weightToAggregate <= 0)
                {
                    break;
                }
            }

            return weightToAggregate;
        }

        /// <summary>
        /// Calls the OutboundConnectionService on the node itself to drop outbound agents worth the
        /// given load.
        /// </summary>
        private void DisconnectAgents(NodeDataAccessor node, float agentsLoadToDisconnect)
        {
            var cNode = _controller.Cluster.GetNode(node.Id);
            cNode.GetOrCreateClient<IOutboundConnectionsService>("OutboundConnectionService", true).Proxy.DisconnectOutboundAgents(agentsLoadToDisconnect);
        }

        /// <summary>
        /// Total load divided by summed monitor capacity. Example: load 40 and capacity 100 give
        /// 0.4 per capacity unit.
        /// </summary>
        private float CalculateLoadPerNodeUnit()
        {
            float totalMonitorsCapacity = PartitionStorage.TotalLoad / GetMonitorsCapacity();
            return totalMonitorsCapacity;
        }

        /// <summary>
        /// Runs the same undo actions as leaving coordinator state.
        /// </summary>
        public override void Stop()
        {
            _disposables.Dispose();
        }

        public PartitionStorage PartitionStorage => _partitionStorage;

        /// <summary>
        /// Combines three checks: pending partitions per site, capacity of Ready nodes against
        /// pending weight, and capacity of Disconnected nodes against it; each check's message
        /// stays empty when there is nothing to report.
        /// </summary>
        public HealthCheckStatusReport Validate()
        {
            HealthCheckStatusReport incident = HealthCheckStatusReport.DefaultStatusReport;
            incident.ManagerName = eHealthCheckManager.PartitionManager;
            incident.AddCheckReport(ValidateAllPartitionsAreAssignedToSomeNode());
            incident.AddCheckReport(GetOverUsageHealthCheckReport(eHealthCheckType.EnoughCapacityInConfiguredMonitors, eNodeState.Ready));
            incident.AddCheckReport(GetOverUsageHealthCheckReport(
                                        eHealthCheckType.EnoughCapacityInJoinedMonitors,
                                        eNodeState.Disconnected));
            return incident;
        }

        public void AutoFix(HealthCheckStatusReport incident)
        {
        }

        /// <summary>
        /// Groups pending partitions by site ignoring case and writes one line per site that is
        /// found in the cluster's site list; a failure becomes message text and an error log entry
        /// instead of an exception.
        /// </summary>
        private HealthCheckSingleReport ValidateAllPartitionsAreAssignedToSomeNode()
        {
            var partitionsResult = new HealthCheckSingleReport();
            partitionsResult.Type = eHealthCheckType.AllPartitionsAreAssigned;
            var sb = new StringBuilder();
            try
            {
                var pendingPartitions = _partitionStorage.GetPendingPartition().Select(c => new PartitionDataAccessor(c));
                if (!pendingPartitions.Any()) { return partitionsResult; }

                var pendingSites = pendingPartitions.GroupBy(c => c.SiteId, StringComparer.InvariantCultureIgnoreCase);
                foreach (var pendingSite in pendingSites)
                {
                    var site = _cluster.Sites.FirstOrDefault(clusterSite => string.Equals(clusterSite.SiteId, pendingSite.Key, StringComparison.InvariantCultureIgnoreCase));
                    if (site != null)
                    {
                        sb.AppendLine($"Site name: {site.SiteName} has {pendingSite.Count()} pending partitions.");
                    }
                }
            }
            catch (Exception err)
            {
                string error = $"Failed to execute health check: all partitions are assigned";
                sb.AppendLine($"{error}, due to {err.Message}");
                _log.Error(error, err);
            }

            partitionsResult.ErrorMessage = sb.ToString();
            return partitionsResult;
        }

        /// <summary>
        /// For each site with pending partitions, sums the Capacity of that site's nodes in the
        /// given state. Example: pending weight 50 against capacity 30 adds a line for that site.
        /// </summary>
        private HealthCheckSingleReport GetOverUsageHealthCheckReport(eHealthCheckType reportType, eNodeState nodesState)
        {
            var capacity = new HealthCheckSingleReport();
            capacity.Type = reportType;
            var sb = new StringBuilder();
            try
            {
                var pendingParitions = _partitionStorage.GetPendingPartition().Select(c => new PartitionDataAccessor(c));
                if (!pendingParitions.Any()) { return capacity; }

                var pendingSites = pendingParitions.GroupBy(c => c.SiteId);
                foreach (var pendingSite in pendingSites)
                {
                    string siteId = pendingSite.Key;
                    float sitesNodesCapacities = _cluster
                                                 .Nodes
                                                 .GetNodes()
                                                 .Where(
                                                     c => string.Equals(c.SiteId, siteId, StringComparison.InvariantCultureIgnoreCase) && c.State == nodesState)
                                                 .Select(c => new NodeDataAccessor(c.NodeRecord))
                                                 .Sum(c => c.Capacity);
                    float pendingWeight = pendingSite.Sum(c => c.Weight);
                    var site = _cluster.Sites.FirstOrDefault(clusterSite => string.Equals(clusterSite.SiteId, siteId, StringComparison.InvariantCultureIgnoreCase));
                    if (site != null && sitesNodesCapacities < pendingWeight)
                    {
                        sb.AppendLine(string.Format("Site '{0}' has pending partitions. Monitors sites capacity: {1}, partitions capacity: {2}",
                                                    site.SiteName,
                                                    sitesNodesCapacities,
                                                    pendingWeight));
                    }
                }
            }
            catch (Exception err)
            {
                string error = $"Failed to execute health check: capacity in monitors for nodes state '{nodesState}'";
                sb.AppendLine($"{error}, {err.Message}");
                _log.Error(error, err);
            }

            capacity.ErrorMessage = sb.ToString();
            return capacity;
        }

        /// <summary>
        /// Stores the controller and system providers used by coordinator work, pulse shedding and
        /// item handling, and creates the capacity shortage handler run at the start of each pulse.
        /// </summary>
        public void Initialize(IClusterController controller, CalnoRix.ZalriVio.Client.ISystem system)
        {
            _controller = controller;
            _agentSettings = system.GetProvider<IAgentSettingsComponent>();
            _advancedSettingsComponent = system.GetProvider<IAdvancedSettingsComponent>();
            _computersComponent = system.GetProvider<IComputersComponent>();
            _independentSitesHelper = system.GetProvider<IIndependentSitesHelper>();
            _partitionHandler = new ClusterCapacityShortageReporter(controller, system.GetProvider<IClusterSitesComponent>(), system.GetProvider<IMonitorClientsComponent>());
        }

        public bool IsCoordinator() => _isCoordinator;

        /// <summary>
        /// Moves only if the partition is still Allocated on the expected source, compared ignoring
        /// case; otherwise it fails without changes. The weight is read before the move so the log
        /// shows the moved amount.
        /// </summary>
        public bool TryMovePartition(int partitionId, string expectedSourceNodeId, string targetNodeId, out string error)
        {
            error = null;
            var partition = _partitionStorage.GetPartition(partitionId);
            if (partition == null)
            {
                error = $"partition {partitionId} does not exist.";
                return false;
            }

            if (partition.Status != PartitionStatus.Allocated
                || !string.Equals(partition.NodeId, expectedSourceNodeId, StringComparison.OrdinalIgnoreCase))
            {
                error = $"partition {partitionId} is no longer allocated to {expectedSourceNodeId} (status={partition.Status}, node={partition.NodeId}).";
                return false;
            }

            var weight = partition.Weight;
            if (!MovePartition(partitionId, out error, targetNodeId))
            {
                return false;
            }

            _log.Info($"event_name=PartitionMoved partition={partitionId} weight={weight} from={expectedSourceNodeId} to={targetNodeId}");
            return true;
        }

        /// <summary>
        /// Calculates monitors capacity as the sum of the configured cluster node capacity
        /// of all potential nodes that have the monitoring role
        /// </summary>
        /// <returns>Monitors desired capacity</returns>
        private float GetMonitorsCapacity()
        {
            // Only potential nodes whose cluster template grants the Monitoring role count toward
            // capacity.
            ITemplateActivator tempalteActivator = _controller.RoleManager.TemplateActivator;
            ZalriVio.ConfigurationModels.Models.MonitorClients.MonitorClientModel[] monitorsNodes =
                _cluster.PotentialNodes
                        .Where(c => tempalteActivator.HasRole(c.ClusterTemplate, eRole.Monitoring))
                        .ToArray();
            // With no monitoring nodes the capacity is 0.
            if (monitorsNodes.Length == 0)
            {
                return 0f;
            }

            return monitorsNodes.Sum(c => c.ClusterNodeCapacity);
        }

        /// <summary>
        /// Used as the timer callback and called once directly on entering coordinator state; it
        /// does nothing when not coordinator. It runs under the node lock, so it never overlaps a
        /// pulse, and the records the aligner returns are written in one bulk update.
        /// </summary>
        private void CheckAndFixNodesCurrentUsage(object state)
        {
            lock (_monitoredNodesLock)
            {
                if (!IsCoordinator()) { return; }
                try
                {
                    var partitionStorageDB = _cluster.DBCatalog["Coordinator"];
                    var updatedPartitions = _usageAligner.AlignPartitionsWeight(partitionStorageDB);
                    partitionStorageDB.BulkUpdate(updatedPartitions);
                }
                catch (Exception e)
                {
                    _log.Error($"Exception in {nameof(CheckAndFixNodesCurrentUsage)}.", e);
                    StatsController.GetController()?.ReportError(nameof(CheckAndFixNodesCurrentUsage), nameof(PartitionManager), null, e);
                }
            }
        }

        /// <summary>
        /// Checks if an item belongs to our site when in independent site mode.
        /// </summary>
        private bool IsItemInOurSite(string itemSiteId)
        {
            // Compares ignoring case; an item with a null site matches only when the current site
            // id is also null.
            return string.Equals(itemSiteId, _independentSitesHelper.CurrentSiteId, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Gets the site filter for divider operations when in independent site mode.
        /// Returns null if not in independent site mode (no filtering).
        /// </summary>
        private string GetSiteFilter()
        {
            return _independentSitesHelper.IsIndependentSiteMode ? _independentSitesHelper.CurrentSiteId : null;
        }

        /// <summary>
        /// A node missing from the cluster gets int.MaxValue, so the pulse visits it last.
        /// </summary>
        private float GetNodeCurrentUsage(string nodeId)
        {
            if (_cluster.GetNode(nodeId) == null)
            {
                return int.MaxValue;
            }

            return new NodeDataAccessor(_cluster.GetNode(nodeId).NodeRecord).CurrentUsage;
        }
    }
}
