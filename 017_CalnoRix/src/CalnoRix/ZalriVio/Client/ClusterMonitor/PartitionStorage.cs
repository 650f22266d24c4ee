/*
 * Tracks partitions and the records assigned to them in a records database, keeping a running
 * weight total, the highest partition number and counters for monitoring. Partitions live as
 * "Partition" records and their assigned records as "PartitionToRecord" rows keyed by record id.
 * Create, add, update and remove calls write those rows and then change the owning partition's
 * weight through AlocatePartition. That step removes a partition whose weight would fall to zero
 * or below once it has no other content. Observers on both record types turn database changes into
 * the class's events, and Start must run before the partition weight and index track changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using log4net;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using CalnoRix.ZalriVio.Client.Observables;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Extensions;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.Services;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    public class PartitionStorage
    {
        public event EventHandler<paRecord> OnAdd;
        public event EventHandler<paRecord> OnRemove;
        public event EventHandler<ZalriVio.Client.Observables.DBEvents.UpdateRecordEventArgs> OnUpdate;

        public event EventHandler<paRecord> OnContentAdd;
        public event EventHandler<paRecord> OnContentRemove;

        /// <summary>
        /// The constructor always overwrites this, with 5 when no value is passed.
        /// </summary>
        public int MaxPartitionWeight = 50;

        IRecordsDB _db;

        /// <summary>
        /// Per-node buckets whose SyncRoot serializes CurrentUsage read-modify-writes in
        /// UpdateUsage; the dictionary itself is locked only for lookup and membership changes.
        /// </summary>
        private readonly Dictionary<string, WeightBucket> _allocatedNodes = new Dictionary<string, WeightBucket>();
        /// <summary>
        /// Per-partition buckets whose SyncRoot serializes weight changes in AlocatePartition, so
        /// two concurrent changes to one partition cannot read the same old weight.
        /// </summary>
        private readonly Dictionary<int, WeightBucket> _allocatedPartitions = new Dictionary<int, WeightBucket>();
        private readonly ILog _log = LogManager.GetLogger("ClusterMonitor");
        /// <summary>
        /// Guards _partitionWeight, which the observer callbacks update as floats; _partitionIndex
        /// is changed with Interlocked instead.
        /// </summary>
        private readonly object _operationLock = new object();

        /// <summary>
        /// Observes "Partition" records and is created in Start.
        /// </summary>
        private DBRecordObservable _partitionContentObserver;
        /// <summary>
        /// Observes "PartitionToRecord" records from construction onward and only forwards their
        /// adds and removes.
        /// </summary>
        private DBRecordObservable _partitionObserver;

        private float _partitionWeight;
        private int _partitionIndex;
        private StatModel<PartitionStats> _statModel;
        private PartitionStats _stats;

        public PartitionStorage(IRecordsDB recordsDB, int maxPartitionWeight = 5)
        {
            _db = recordsDB;

            _partitionObserver = _db.CreateRecordObservable(new ResourceDescriptor("PartitionToRecord", RecordsDBQueryType.Records));
            _partitionObserver.Stats.Owner = "Partition";
            _partitionObserver.OnAdd(PartitionContentObserver_OnAdd);
            _partitionObserver.OnRemove(PartitionContentObserver_OnRemove);
            _partitionObserver.Activate();

            MaxPartitionWeight = maxPartitionWeight;

            BuildStats();
        }

        public float TotalLoad => _partitionWeight;

        public PartitionStats Stats
        {
            get { return _stats; }
            private set { _stats = value; }
        }

        public int LastPartitionID => _partitionIndex;

        /// <summary>
        /// Queries the database on every read instead of using any cached count.
        /// </summary>
        public bool HasPartitions => _db.Query(new ResourceDescriptor("Partition", RecordsDBQueryType.Records)).Count > 0;

        private void BuildStats()
        {
            // The model reads its values from PartitionStats; it stays disabled until Start and is
            // registered only when a stats controller service is available.
            _statModel = new ModelBuilder<PartitionStats>().Module("components").Name("repo")
                .AppendKeyValue("DSAlloc", m => m.AllocatedDataSources)
                .AppendKeyValue("DS", m => m.AvailableDataSources)
                .AppendKeyValue("DSOp", m => m.DataSourceOperations)
                .AppendKeyValue("Partitions", m => m.AvailablePartitions)
                .AppendKeyValue("PartitionsAlloc", m => m.AllocatedPartitions)
                .AppendKeyValue("PartitionOp", m => m.PartitionOperations)
                .BuildStatModel();
            _statModel.Enable = false;
            ServiceDirector.TryGetService<IStatsController>()?.AddStat(_statModel);
            // Stats refers to the model's state object, so the Interlocked counter updates below
            // feed the published stats directly.
            Stats = _statModel.State;
        }

        public DBTransaction CreatePartitionTrans()
        {
            return _db.CreateTransaction();
        }

        /// <summary>
        /// Snapshot handler: replays each existing partition record through the add path, so each
        /// one adds its weight and bumps the partition index.
        /// </summary>
        private void initilaizeState(IList<paRecord> initialRecords)
        {
            foreach (paRecord initialRecord in initialRecords)
            {
                PartitionRecord_OnAdd(new ZalriVio.Client.Observables.DBEvents.AddRecordEventArgs(initialRecord));
            }
        }

        public void Start()
        {
            // Counters are reset from the database before the model is enabled.
            Stats.Reset(_db);
            _statModel.Enable = true;

            _partitionWeight = GetAllPartitionsTotalWeight();
            _partitionIndex = GetLastPartition();
            // The highest existing PartitionId seeds the static partition counter; with no
            // partitions it is 0.
            Partition.PartitionIncrement = _partitionIndex;

            _partitionContentObserver = _db.CreateRecordObservable(new ResourceDescriptor("Partition", RecordsDBQueryType.Records));
            _partitionContentObserver.Stats.Owner = "Partition";
            // The snapshot handler is registered before Activate so existing records pass through
            // initilaizeState.
            _partitionContentObserver.OnSnapshot(initilaizeState);
            _partitionContentObserver.OnAdd(PartitionRecord_OnAdd);
            _partitionContentObserver.OnRemove(PartitionRecord_OnRemove);
            _partitionContentObserver.OnUpdate(PartitionRecord_OnUpdate);
            _partitionContentObserver.Activate();
        }

        public void Stop()
        {
            _statModel.Enable = false;

            _partitionContentObserver?.Dispose();
        }

        /// <summary>
        /// Applies only the change in weight to the running total: an old weight of 2 and a new one
        /// of 5 add 3. OnUpdate is raised whether or not Weight changed.
        /// </summary>
        private void PartitionRecord_OnUpdate(ZalriVio.Client.Observables.DBEvents.UpdateRecordEventArgs obj)
        {
            if (obj.Results.AffectedProperties.Contains("Weight"))
            {
                object previousWeight;
                obj.Results.TryGetOldValue("Weight", out previousWeight);

                var accessor = new PartitionDataAccessor(obj.Record);
                float weightDiff = accessor.Weight;
                weightDiff = -(float) previousWeight + weightDiff;

                lock (_operationLock)
                {
                    _partitionWeight += weightDiff;
                }
            }

            OnUpdate?.Invoke(this, obj);
        }

        /// <summary>
        /// Raises OnAdd for a partition created inside a caller-supplied transaction, where
        /// CreatePartition does not raise it; it uses the first "Partition" record with that
        /// PartitionId.
        /// </summary>
        internal void RaisePartitionAdded(int partitionID)
        {
            var partitionContent = _db.QueryRecordsByPropertyValue("Partition", "PartitionId", partitionID);

            OnAdd(this, partitionContent.First());
        }

        /// <summary>
        /// No transaction is passed to CreatePartition here, so each partition commits on its own
        /// and raises OnAdd.
        /// </summary>
        internal void CreatePartitions(List<Partition> initialPartitions)
        {
            DBTransaction trans = _db.CreateTransaction();

            foreach (Partition partition in initialPartitions)
            {
                CreatePartition(partition);
            }

            trans.Commit();
        }

        /// <summary>
        /// With a transaction supplied, the caller must commit it and raise OnAdd, for example
        /// through RaisePartitionAdded; without one, the partition and its content commit together
        /// here.
        /// </summary>
        public void CreatePartition(Partition partition, DBTransaction trans = null, string nodeId = null)
        {
            bool standalone = false;

            // create standalone transaction if not specified as part of parameter
            if (trans == null)
            {
                trans = _db.CreateTransaction();
                standalone = true;
            }

            // Create partition record
            var accessor = new PartitionDataAccessor(Guid.NewGuid().ToString(), _db);
            accessor.PartitionId = partition.PartitionId;
            // New partitions start as Pending, which is what GetPendingPartition selects.
            accessor.Status = PartitionStatus.Pending;
            accessor.Weight = partition.Weight;
            accessor.SiteId = partition.SiteId;

            trans.AddRecord(accessor.GetRecord());

            // Register this partition to allocation
            RegisterAllocation(partition.PartitionId);
            Interlocked.Increment(ref Stats.AvailablePartitions);

            // Create content records
            foreach (PartitionRecord partitionRecord in partition.Records)
            {
                // updateWeight is false because the partition's weight was already set from
                // partition.Weight; adding each record's weight again would count it twice.
                AddPartitionContent(partition.PartitionId, partitionRecord.RecordID, partitionRecord.ItemType, partitionRecord.Name, partitionRecord.Weight, false, node: nodeId, trans: trans);
            }

            if (standalone)
            {
                trans.Commit();
                // Fetched after commit so OnAdd receives the stored record, not the accessor's
                // in-memory copy.
                paRecord parentRecord = _db.GetRecord("Partition", accessor.Id);
                OnAdd?.Invoke(this, parentRecord);
            }
        }

        /// <summary>
        /// Removes one content row and takes recordWeight off its partition. If that leaves the
        /// partition with no positive weight and no other content, AlocatePartition deletes the
        /// partition and the partition counters drop as well.
        /// </summary>
        public void RemovePartitionContent(string recordId, float recordWeight)
        {
            DBTransaction trans = _db.CreateTransaction(DBTransactionType.SourceUpdates);

            paRecord record = _db.GetRecord("PartitionToRecord", recordId);
            if (record == null)
            {
                _log.Error("Did not find record id " + recordId + " to remove from recordsDB");
                return;
            }

            // This removal is committed only at the end, so while AlocatePartition runs the row
            // may still appear in the partition's content query.
            trans.RemoveRecord("PartitionToRecord", recordId);

            var contentAccessor = new PartitionToRecordAccessor(record);

            var nodeId = contentAccessor.NodeId;

            Interlocked.Decrement(ref Stats.AvailableDataSources);
            Interlocked.Increment(ref Stats.DataSourceOperations);

            if (!string.IsNullOrEmpty(nodeId))
            {
                Interlocked.Decrement(ref Stats.AllocatedDataSources);
            }

            // A false result means the partition record itself was deleted; a node id on the
            // content row marks the partition as allocated too.
            if (!AlocatePartition(contentAccessor.PartitionId, recordId, -recordWeight))
            {
                Interlocked.Decrement(ref Stats.AvailablePartitions);
                Interlocked.Increment(ref Stats.PartitionOperations);

                if (!string.IsNullOrEmpty(nodeId))
                {
                    Interlocked.Decrement(ref Stats.AllocatedPartitions);
                }
            }

            trans.Commit();
        }

        /// <summary>
        /// Replaces a content row's weight and moves the partition weight by the difference: old 4,
        /// new 6 gives weightDiff -2, so +2 is passed to AlocatePartition.
        /// </summary>
        public void UpdatePartitionContent(string recordId, float recordWeight)
        {
            DBTransaction trans = _db.CreateTransaction(DBTransactionType.SourceUpdates);

            paRecord record = _db.GetRecord("PartitionToRecord", recordId);
            if (record == null)
            {
                _log.Error("Did not find record id " + recordId + " to update recordsDB");
                return;
            }

            var recordAccessor = new PartitionToRecordAccessor(record);

            var nodeId = recordAccessor.NodeId;

            var weightDiff = recordAccessor.Weight - recordWeight;
            recordAccessor.Weight = recordWeight;

            // Only the changed fields are written, through the transaction; the partition weight
            // change in AlocatePartition goes straight to the database.
            trans.Update(recordAccessor.GetDirtyData());

            // Allocate new partition weight
            var success = AlocatePartition(recordAccessor.PartitionId, recordId, -weightDiff);

            trans.Commit();
        }

        /// <summary>
        /// With updateWeight, the partition's weight grows by recordweight right away, outside the
        /// transaction.
        /// </summary>
        public void AddPartitionContent(int partitionId, string recordId, eItemType itemType, string name, float recordweight, bool updateWeight = false, string node = null, DBTransaction trans = null)
        {
            bool standalone = false;

            // create standalone transaction if not specified as part of parameter
            if (trans == null)
            {
                trans = _db.CreateTransaction();
                standalone = true;
            }

            AddPartitionContentInternal(partitionId, recordId, itemType, trans, name, recordweight, node);

            // Raise parent weight
            if (updateWeight)
            {
                AlocatePartition(partitionId, recordId, recordweight);
            }

            if (standalone)
            {
                trans.Commit();
            }
        }

        /// <summary>
        /// recordId becomes the content row's id, which later lookups by record id in GetRecord and
        /// GetPartitionForItem depend on. A non-empty node id also counts the data source as
        /// allocated.
        /// </summary>
        private void AddPartitionContentInternal(int partitionId, string recordId, eItemType itemType, DBTransaction trans, string name, float recordweight, string nodeId = null)
        {
            // Create partition record
            var recordAccessor = new PartitionToRecordAccessor(recordId, _db);
            recordAccessor.PartitionId = partitionId;

            recordAccessor.NodeId = nodeId;

            recordAccessor.Weight = recordweight;
            recordAccessor.Name = name;
            recordAccessor.ItemType = itemType;

            trans.AddRecord(recordAccessor.GetRecord());

            Interlocked.Increment(ref Stats.AvailableDataSources);
            Interlocked.Increment(ref Stats.DataSourceOperations);

            if (!string.IsNullOrEmpty(nodeId))
            {
                Interlocked.Increment(ref Stats.AllocatedDataSources);
            }
        }

        private void PartitionContentObserver_OnAdd(ZalriVio.Client.Observables.DBEvents.AddRecordEventArgs obj)
        {
            OnContentAdd?.Invoke(this, obj.Record);
        }

        private void PartitionContentObserver_OnRemove(ZalriVio.Client.Observables.DBEvents.RemoveRecordEventArgs obj)
        {
            OnContentRemove?.Invoke(this, obj.Record);
        }

        /// <summary>
        /// Each added partition adds its weight to the total and raises the partition index by one;
        /// no OnAdd event is raised here.
        /// </summary>
        private void PartitionRecord_OnAdd(ZalriVio.Client.Observables.DBEvents.AddRecordEventArgs obj)
        {
            lock (_operationLock)
            {
                _partitionWeight += new PartitionDataAccessor(obj.Record).Weight;
            }

            Interlocked.Increment(ref _partitionIndex);
        }

        /// <summary>
        /// Subtracts the removed partition's weight before OnRemove, so handlers see the reduced
        /// TotalLoad.
        /// </summary>
        private void PartitionRecord_OnRemove(ZalriVio.Client.Observables.DBEvents.RemoveRecordEventArgs obj)
        {
            lock (_operationLock)
            {
                _partitionWeight -= new PartitionDataAccessor(obj.Record).Weight;
            }

            OnRemove?.Invoke(this, obj.Record);
        }

        public IEnumerable<paRecord> GetPartitionContent(int partitionId)
        {
            var partitionContent = _db.QueryRecordsByPropertyValue("PartitionToRecord", "PartitionId", partitionId);

            return partitionContent;
        }

        public PartitionDataAccessor GetPartition(int partitionId)
        {
            var records = _db.QueryRecordsByPropertyValue("Partition", "PartitionId", partitionId);

            // Returns null when no partition has this id; with several matches the first is used.
            if (records.Count == 0)
            {
                return null;
            }
            return new PartitionDataAccessor(records.First());
        }

        public PartitionDataAccessor GetLastPartitionForSite(string siteId)
        {
            var records = _db.QueryRecordsByPropertyValue("Partition", "SiteId", siteId);

            if (records.Count == 0)
            {
                return null;
            }
            // Orders by PartitionId and returns the highest-numbered partition for the site.
            return new PartitionDataAccessor(records.OrderBy(x => new PartitionDataAccessor(x).PartitionId).Last());
        }

        public PartitionDataAccessor GetLastPartitionForNode(string nodeId)
        {
            // Matches on the "NodeObjectGuid" property of partition records.
            var records = _db.QueryRecordsByPropertyValue("Partition", "NodeObjectGuid", nodeId);

            if (records.Count == 0)
            {
                return null;
            }
            return new PartitionDataAccessor(records.OrderBy(x => new PartitionDataAccessor(x).PartitionId).Last());
        }

        public IEnumerable<paRecord> GetPendingPartition()
        {
            // Materialized with ToArray, so GetPendingPartitionsTotalWeight iterates a fixed set.
            var partitionValueList = _db.QueryRecordsByPropertyValue("Partition", "Status", PartitionStatus.Pending).ToArray();
            return partitionValueList;
        }

        public float GetPendingPartitionsTotalWeight()
        {
            return GetPendingPartition().Sum(x => new PartitionDataAccessor(x).Weight);
        }

        public float GetAllPartitionsTotalWeight()
        {
            return GetAllPartitions().Sum(x => x.Weight);
        }

        /// <summary>
        /// Lazy: each enumeration of the result runs a new query.
        /// </summary>
        public IEnumerable<PartitionDataAccessor> GetAllPartitions()
        {
            return _db.Query("Partition").Select(x => new PartitionDataAccessor(x));
        }

        public IEnumerable<PartitionToRecordAccessor> GetAllPartitionContent()
        {
            return _db.Query("PartitionToRecord").Select(x => new PartitionToRecordAccessor(x));
        }

        public int GetLastPartition()
        {
            // Returns the highest PartitionId, or 0 when there are no partitions.
            var last = _db.Query("Partition").OrderBy(x => new PartitionDataAccessor(x).PartitionId).LastOrDefault();
            if (last == null)
            {
                return 0;
            }

            return new PartitionDataAccessor(last).PartitionId;
        }

        public PartitionToRecordAccessor GetPartitionForItem(string recordID)
        {
            var partitionItem = _db.GetRecord("PartitionToRecord", recordID);
            if (partitionItem == null)
            {
                return null;
            }
            return new PartitionToRecordAccessor(partitionItem);
        }

        /// <summary>
        /// Registering an existing node replaces its bucket; only registered nodes can have usage
        /// updated.
        /// </summary>
        public void RegisterNode(string nodeId)
        {
            lock (_allocatedNodes)
            {
                _allocatedNodes[nodeId] = new WeightBucket();
            }
        }

        public void DeregisterNode(string nodeId)
        {
            lock (_allocatedNodes)
            {
                _allocatedNodes.Remove(nodeId);
            }
        }

        public IEnumerable<string> GetRegisteredNodes()
        {
            lock (_allocatedNodes)
                return _allocatedNodes.Keys.ToList();
        }

        /// <summary>
        /// Ignores null, empty or unregistered node ids. Otherwise it adds delta to the node
        /// record's CurrentUsage under that node's bucket lock: usage 10 with delta -2 is written
        /// as 8.
        /// </summary>
        public void UpdateUsage(string nodeId, float delta)
        {
            WeightBucket bucket;
            lock (_allocatedNodes)
            {
                if (string.IsNullOrEmpty(nodeId) || !_allocatedNodes.TryGetValue(nodeId, out bucket))
                {
                    return;
                }
            }
            lock (bucket.SyncRoot)
            {
                var x = new NodeDataAccessor(_db.GetRecord("Nodes", nodeId));
                var usage = x.CurrentUsage;
                x.CurrentUsage = usage + delta;
                _db.Update(x.GetDirtyData());
            }
        }

        private void RegisterAllocation(int partitionId)
        {
            lock (_allocatedPartitions)
            {
                _allocatedPartitions[partitionId] = new WeightBucket();
            }
        }

        /// <summary>
        /// Returns false only when the partition record was deleted. The bucket is created on
        /// demand, so partitions never passed to RegisterAllocation still get one.
        /// </summary>
        private bool AlocatePartition(int partitionId, string recordId, float weight)
        {
            WeightBucket bucket;

            lock (_allocatedPartitions)
            {
                if (!_allocatedPartitions.TryGetValue(partitionId, out bucket))
                {
                    bucket = new WeightBucket();
                    _allocatedPartitions[partitionId] = bucket;
                }
            }

            // The dictionary lock is released first, so only changes to the same partition wait on
            // each other.
            lock (bucket.SyncRoot)
            {
                var partitionAccessor = GetPartition(partitionId);

                var partitionWeight = partitionAccessor.Weight;
                // Check success
                if (partitionWeight + weight > 0)
                {
                    partitionAccessor.Weight = partitionWeight + weight;
                    _db.Update(partitionAccessor.GetDirtyData());
                    return true;
                }

                var partitionContents = GetPartitionContent(partitionId).ToList();
                // The partition is removed only when it has no content, or its only content is the
                // row being removed. That row is still visible because RemovePartitionContent has
                // not committed yet.
                if (partitionContents.Count == 0 || partitionContents.Count == 1 && partitionContents.Single().ID == recordId)
                {
                    _db.RemoveRecord("Partition", partitionAccessor.Id);
                    return false;
                }
                _log.Warn($"Skipping removal of partition {partitionId} with {partitionContents.Count} active record(s)");
                // A partition that still has other content is kept with weight clamped to 0 rather
                // than left negative.
                partitionAccessor.Weight = 0.0f;
                _db.Update(partitionAccessor.GetDirtyData());
                return true;
            }
        }
    }
}
