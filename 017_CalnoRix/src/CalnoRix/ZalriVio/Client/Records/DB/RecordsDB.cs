/*
 * Holds every client record in memory, one store per schema table or view, plus per-field
 * secondary indexes, a channel map, and lookup registries keyed by connection id and by ObjectId,
 * and serves them through queries and live observables. Each mutation (add, remove, modify, stress
 * invalidation, channel add or remove) is wrapped in a DBUpdateBatch and sent through BatchUpdate.
 * BatchUpdate splits the batch into segments of the same table and update type, and hands each
 * segment to a handler. Each handler takes locks from the shared KeyedLockManager, updates the
 * store and indexes, and collects event args and the observables they dirty. Once all segments are
 * applied, the dirty observables are queued on the DBLogger and every batch observable receives
 * the combined args. Observables are activated once, from a query run under the same lock a
 * matching mutation takes, and association records receive derived updates when their underlying
 * record changes.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using FolderTreeSync;
using CalnoRix.Common;
using CalnoRix.ZalriVio.Client.Records.LinuxDC;
using CalnoRix.ZalriVio.Client.SchemaFields;
using CalnoRix.ZalriVio.Client.Throttling;
using CalnoRix.ZalriVio.LocalComputer;
using CalnoRix.ZalriVio.Master.Client;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Client.Observables;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Records.DB.Observers;
using CalnoRix.ZalriVio.Client.Records.DB.VirtualTables;

namespace CalnoRix.ZalriVio.Client.Records.DB
{
    /// <summary>
    /// This class is the backend creator and manager of all records in client.
    /// Creates directory semantics on the data and provide live observables for clients.
    /// </summary>
	public class RecordsDB : IRecordsDbSession, IRecordsDB, IServiceProvider, ICloneable, IDisposable
	{
        #region [Fields] 

        /// <summary>
        /// Used to log failed channel and record additions, the extra process details from
        /// LogConnectionAfterFailure, and errors swallowed by QueryRecordsByPropertyValue.
        /// </summary>
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// This is not a schema table. It serves as the TableKey that guards mChannels and as the
        /// resource name of channel observables.
        /// </summary>
        internal static string ChannelsTableName = "Channels";
        /// <summary>
        /// Backing field for the schemaProvider property, which can only be set from inside this
        /// class.
        /// </summary>
        private ISchemaProvider __schemaProvider;
        private IRecordCreationProvider _recordCreationProvider;
        private readonly IStressProvider _stressProvider;
        private readonly IOrganizationProvider _organizationProvider;
        private readonly ITimeProvider _timeProvider;
        /// <summary>
        /// Filled once in the constructor with four entries. GetService returns only these
        /// instances, and the stress provider entry holds null when none was supplied.
        /// </summary>
        private readonly Dictionary<Type, object> _serviceRegistry;
        /// <summary>
        /// Channels keyed by their Id. The batch handlers change this map only while holding the
        /// Channels TableKey lock.
        /// </summary>
        private readonly Dictionary<Guid, ChannelInfo> mChannels;
        /// <summary>
        /// One store per name in the schema's TablesAndViews, created in the constructor. Handlers
        /// index this dictionary directly, so an update for a table outside the schema throws
        /// KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<string, VirtualAgentRecordStore> _recordsByTableName;
        private readonly DBLogger _dbLogger;
        private readonly IPartitionedTaskFactory<Guid> _taskFactory;
        private AssociationManager _associationManager;
        private readonly IObservableLoggerFactory _loggerFactory;
        private string _name;
        private bool _isPrivateCloud;
        private bool _hasHierarchicalStructure;

        /// <summary>
        /// The initializer is replaced in the constructor. The outer key is the table name and the
        /// inner key is the indexed field name.
        /// </summary>
        private Dictionary<string, Dictionary<string, RecordsIndex>> _indexByTableAndKey = new Dictionary<string, Dictionary<string, RecordsIndex>>();
        /// <summary>
        /// Holds the same index objects as _indexByTableAndKey, keyed by the "Table.Field" name
        /// from GetIndexResourceName. PropertyIndex queries use it to find their index.
        /// </summary>
        private Dictionary<string, RecordsIndex> _indicesByResourceName = new Dictionary<string, RecordsIndex>();
        /// <summary>
        /// Batch observables that registered to receive events after a batch update performed
        /// </summary>
        private ConcurrentSet<BatchObservable> _batchObservables = new ConcurrentSet<BatchObservable>();

        /// <summary>
        /// Records grouped by the value of GetConnectionId. Access to the dictionary is guarded by
        /// locking the dictionary itself, while each set is a concurrent collection changed outside
        /// that lock. An empty set is removed by UnregisterRecord.
        /// </summary>
        private readonly Dictionary<Guid, ConcurrentSet<paRecord>> _recordSetsByCollectorBasedOnTableName = new Dictionary<Guid, ConcurrentSet<paRecord>>();

        /// <summary>
        /// Records keyed by ObjectId and guarded by locking the dictionary itself. A second record
        /// registered with the same ObjectId replaces the first.
        /// </summary>
        private readonly Dictionary<int, paRecord> _recordsByIdRegistry = new Dictionary<int, paRecord>();

        /// <summary>
        /// Every table, record, index and property lock in this class comes from this manager, so
        /// handlers and queries contend on the same keys.
        /// </summary>
        private readonly KeyedLockManager _lockManager = new KeyedLockManager();
        #endregion

        #region [C'tors] 

        /// <summary>
        /// taskFactory and loggerFactory are optional. schemaProvider, recordCreationProvider and
        /// orgProvider are checked with EnsureNotNull, while stressProvider and timeProvider may be
        /// null.
        /// </summary>
        public RecordsDB(ISchemaProvider schemaProvider, IRecordCreationProvider recordCreationProvider, IStressProvider stressProvider,
            IOrganizationProvider orgProvider, ITimeProvider timeProvider, IPartitionedTaskFactory<Guid> taskFactory = null, IObservableLoggerFactory loggerFactory = null)
        {
			// When no factory is supplied, a partitioned pool named "Observables" is created here.
			// Dispose disposes whichever factory ends up in this field.
			_taskFactory = taskFactory ?? new PartitionedThreadPool<Guid>(true, "Observables", null, -1);
            _loggerFactory = loggerFactory;

            // The DBLogger gets this database and the task factory. It tracks registered
            // observables, works out which ones an event dirties, and dispatches them.
            _dbLogger = new DBLogger(this, _taskFactory);
            _stressProvider = stressProvider;
            this.schemaProvider = schemaProvider;
            Name = schemaProvider.Name;
            schemaProvider.EnsureNotNull("schema provider");

            _recordCreationProvider = recordCreationProvider;
            recordCreationProvider.EnsureNotNull("record creation provider");

            // True exactly when the creation provider also implements IHierarchicalRecordFactory.
            // The value is computed once and has only a private setter.
            HasHierarchicalStructure = recordCreationProvider is IHierarchicalRecordFactory;

            orgProvider.EnsureNotNull();
            _organizationProvider = orgProvider;

            _timeProvider = timeProvider;
            mChannels = new Dictionary<Guid, ChannelInfo>();

            // Every table and view starts with an empty store. A duplicate name in TablesAndViews
            // would make ToDictionary throw.
            _recordsByTableName = schemaProvider.TablesAndViews.ToDictionary(n => n, n => new VirtualAgentRecordStore());

            _indexByTableAndKey = schemaProvider.TablesAndViews.ToDictionary(n => n, n => new Dictionary<string, RecordsIndex>());
            // Every declared secondary index is built once here. Indexes are never added or
            // removed after construction.
            foreach (var tableName in schemaProvider.TablesAndViews)
            {
                foreach (var indexInfo in schemaProvider.GetSecondaryIndexes(tableName).ToList())
                {
                    // Multi-value descriptors get a RecordsMultiIndex and the rest get a plain
                    // RecordsIndex. Both are stored as RecordsIndex and used through the same
                    // AddRecord, RemoveRecord and UpdateRecord calls.
                    var index = indexInfo.IsMultiValue ? new RecordsMultiIndex(indexInfo) : new RecordsIndex(indexInfo);
                    // The outer key comes from the descriptor's own TableName, which must be one
                    // of TablesAndViews or this indexer throws. A second descriptor for the same
                    // field replaces the first.
                    this._indexByTableAndKey[indexInfo.TableName][indexInfo.FieldName] = index;
                    // For example, an index on table "Hosts", field "Os", is also registered under
                    // "Hosts.Os".
                    _indicesByResourceName[GetIndexResourceName(index)] = index;
                }
            }


            // Created after the indexes exist, since association updates in BatchModifyTable look
            // up indexes by AssociationName.
            _associationManager = new AssociationManager(this, this.schemaProvider);

            _serviceRegistry = new Dictionary<Type, object>()
                               {
                                   { typeof (IStressProvider), _stressProvider },
                                   { typeof (ISchemaProvider), this.schemaProvider },
                                   { typeof (IOrganizationProvider), orgProvider },
                                   { typeof (IPartitionedTaskFactory<Guid>), _taskFactory }
                               };

            // Delayed counter evaluations raised by the stress provider are turned into stress
            // invalidation batches through OnDelayedCounterStressEvaluation.
            if (_stressProvider != null)
                _stressProvider.DelayedCounterStressEvaluation += OnDelayedCounterStressEvaluation;
        }

        #endregion

        #region [Public Methods] 

        public ISchemaProvider schemaProvider
        {
            get => __schemaProvider;
            private set => __schemaProvider = value;
        }

        /// <summary>
        /// Exposes the DBLogger, which queues observable dispatch and backs Flush.
        /// </summary>
        public DBLogger Logger => _dbLogger;

        /// <summary>
        /// The clone shares the schema, creation, organization and time providers and the task
        /// factory, gets a cloned stress provider, and starts with no records, channels or
        /// observables. It requires a stress provider. loggerFactory is not passed on, so the clone
        /// has none, and because the factory is shared, disposing either instance disposes the
        /// factory of both.
        /// </summary>
        public object Clone()
        {
            return new RecordsDB(schemaProvider, _recordCreationProvider, (IStressProvider)_stressProvider.Clone(),
                _organizationProvider, _timeProvider, _taskFactory);
        }

        /// <summary>
        /// Runs a one-counter invalidation with reason ValueChanged, synchronously through
        /// BatchUpdate, on the thread that raised the event.
        /// </summary>
        private void OnDelayedCounterStressEvaluation(object sender, DelayedCounterStressEvaluationEventArgs args)
        {
            InvalidateStress(args.TableName, args.RecordId, new[] { args.CounterName },
                SeverityUpdateReason.ValueChanged);
        }

        /// <summary>
        /// Delegates to the creation provider and passes this database along so it can reach the DB
        /// during creation.
        /// </summary>
        public RecordCreationParams CreateCreationParams(string tableName, string id)
        {
            return _recordCreationProvider.CreateCreationParams(tableName, id, this);
        }

        public RecordCreationParams CreateCreationParams(ZalriVioRecordData data)
        {
            return _recordCreationProvider.CreateCreationParams(data, this);
        }

        /// <summary>
        /// Reads mChannels without taking the Channels lock.
        /// </summary>
        public bool HasChannel(Guid channelId)
        {
            ChannelInfo channelInfo;
            return mChannels.TryGetValue(channelId, out channelInfo);
        }

        /// <summary>
        /// Stamps the current IsPrivateCloud value onto the params before delegating. The new
        /// record is not stored until it goes through AddRecord or a batch Addition.
        /// </summary>
        public paRecord CreateRecord(RecordCreationParams creationParams)
        {
            creationParams.IsPrivateCloud = IsPrivateCloud;
            return _recordCreationProvider.CreateRecord(creationParams);
        }

        /// <summary>
        /// Adding a record to the database
        /// </summary>
        /// <param name="record">A record to add to database</param>
        /// <param name="connectivity">indicates if this update is just about the connectivity of the record's information source</param>
        public void AddRecord(paRecord record, bool connectivity = false)
        {
            // A single-update batch. When the update is applied, the record ends up in the table
            // store, every index of its table, and both registries.
            var batch = new DBUpdateBatch();

            var addition = new Addition(record);
            addition.IsConnectivityEvent = connectivity;
            batch.Updates.Add(addition);

            BatchUpdate(batch);
        }
        /// <summary>
        /// Removing a record from the database
        /// </summary>
        /// <param name="tableName">The table is stored on</param>
        /// <param name="recordID">In fact the object's guid</param>
        /// <param name="connectivity">indicates if this update is just about the connectivity of the record's information source</param>
        public void RemoveRecord(string tableName, string recordID, bool connectivity = false)
        {
            // If the record is not found, BatchRemoveFromTable skips it without raising an event.
            var batch = new DBUpdateBatch();

            var addition = new RecordRemovalUpdate(tableName, recordID);
            addition.IsConnectivityEvent = connectivity;
            batch.Updates.Add(addition);

            BatchUpdate(batch);
        }

        /// <summary>
        /// The Modification names the table, and the target is looked up by LatestData.RecordId. If
        /// there is no such record, the update has no effect.
        /// </summary>
        public void UpdateRecord(ZalriVioRecordData newData)
        {
            var batch = new DBUpdateBatch();

            batch.Updates.Add(new Modification(newData));

            BatchUpdate(batch);
        }

        /// <summary>
        /// A channel whose Id is already present makes Dictionary.Add throw in BatchAddChannels.
        /// The error is logged and rethrown out of this call.
        /// </summary>
        public void AddChannel(paRepositoryRecord record, Guid id, string name)
        {
            var batch = new DBUpdateBatch();

            batch.Updates.Add(new ChannelAdditionUpdate(new ChannelInfo(record, id, name)));

            BatchUpdate(batch);
        }

        /// <summary>
        /// An unknown id is ignored, so no removal event is raised.
        /// </summary>
        public void RemoveChannel(Guid id)
        {
            var batch = new DBUpdateBatch();

            batch.Updates.Add(new ChannelRemovalUpdate(id));

            BatchUpdate(batch);
        }
        /// <summary>
        /// Invalidates the stress value for a specific record.
        /// Causing the record to recalculate the severity value in :
        /// 1. When record will be asked for stress by user.
        /// 2. When a new record arrives to the its folder through updates API
        /// </summary>
        /// <param name="tableName">Record's table</param>
        /// <param name="recordID">Record guid as known by ZalriVio</param>
        /// <param name="specificCounters">Specific counters</param>
        /// <param name="reason">Reason for Invalidation</param>
        public void InvalidateStress(string tableName, string recordID, IEnumerable<string> specificCounters = null, SeverityUpdateReason reason = SeverityUpdateReason.SettingsChanged)
        {
            // Goes through the same batch pipeline as record changes, so observers of the record
            // receive the invalidation event.
            var batch = new DBUpdateBatch();

            batch.Updates.Add(new StressInvalidationUpdate(tableName, recordID, specificCounters, reason));

            BatchUpdate(batch);
        }
        /// <summary>
        /// Every StartTime and UpdateTime stamp passes through here, so a supplied ITimeProvider
        /// controls all of them. Without one, UTC now is used.
        /// </summary>
        private DateTime DateTimeNow()
        {
            return _timeProvider?.Now() ?? DateTime.UtcNow;
        }
        /// <summary>
        /// Virtual entry point for every mutation. Handlers run in segment order on the calling
        /// thread, and notification happens only after the last segment has been applied.
        /// </summary>
        public virtual void BatchUpdate(DBUpdateBatch batch)
        {
            var startUpdate = DateTimeNow();

            #region Create batch event args

            // This one object collects events, channel changes and dirty observables from all
            // segments, then is handed whole to each batch observable.
            var batchArgs = new BatchEventArgs()
            {
                TransactionType = batch.TransactionType,
                StartTime = startUpdate,
                ClientId = batch.ClientId
            };

            #endregion

            #region Batch update records in DB

            // The grouping predicate keeps TableName and runtime update type equal within a
            // segment. That lets each segment go to one handler chosen from its first update and
            // cast to a single update class.
            foreach (var segment in batch.Updates.Segment((l, r) => r.TableName == l.TableName && r.GetType() == l.GetType()))
            {
                var firstUpdate = segment[0];
                var tableName = firstUpdate.TableName;

                // An UpdateType not listed here matches no case, and its segment is skipped.
                switch (firstUpdate.UpdateType)
                {
                    case DBUpdateType.Addition:
                        BatchAddToTable(batch, batchArgs, segment, tableName);
                        break;
                    case DBUpdateType.Modification:
                        BatchModifyTable(batch, batchArgs, segment, tableName);
                        break;
                    case DBUpdateType.StressInvalidation:
                        BatchInvalidateStress(batch, batchArgs, segment, tableName);
                        break;
                    case DBUpdateType.Removal:
                        BatchRemoveFromTable(batch, batchArgs, segment, tableName);
                        break;
                    case DBUpdateType.ChannelAddition:
                        BatchAddChannels(batchArgs, segment);
                        break;
                    case DBUpdateType.ChannelRemoval:
                        BatchRemoveChannels(batchArgs, segment);
                        break;
                }
            }

            // Observables dirtied by any segment are queued only after every segment is applied,
            // so dispatch sees the state left by the whole batch.
            foreach (var observable in batchArgs.DirtyObserables)
            {
                _dbLogger.EnqueueDispatch(observable);
            }
            // Batch observables are called synchronously on this thread, in ConcurrentSet
            // enumeration order, after dispatch has been queued.
            foreach (var observable in _batchObservables)
            {
                observable.HandleBatchEvent(batchArgs);
            }
            #endregion

            // If a handler throws, the exception leaves BatchUpdate before these notifications and
            // FinalizeBatch run. Segments already applied stay applied.
            batch.FinalizeBatch();
        }

        /// <summary>
        /// Holds the Channels lock for the whole segment, so channel queries and activations never
        /// see the map half updated.
        /// </summary>
        protected virtual void BatchRemoveChannels(BatchEventArgs batchArgs, List<DBUpdate> segment)
        {
            using (_lockManager.Acquire(new TableKey(ChannelsTableName)))
            {
                foreach (var update in segment)
                {
                    var channel = (ChannelRemovalUpdate)update;
                    ChannelInfo channelInfo;
                    var hadChannel = mChannels.TryGetValue(channel.ID, out channelInfo);
                    // Ids with no entry in mChannels produce no event and no dirty observables.
                    if (channelInfo != null)
                    {
                        var removedChannel = mChannels.Remove(channel.ID);
                        // The DBLogger returns the channel observables affected by the removal.
                        // They are merged into the batch's dirty set and dispatched at the end of
                        // BatchUpdate.
                        var observables = _dbLogger.NotifyChannelRemoved(channelInfo);

                        batchArgs.ChannelRemoved(channelInfo);
                        batchArgs.AddDirtyObservables(observables);
                    }
                }
            }
        }

        /// <summary>
        /// Runs under the same Channels lock as removals and channel queries.
        /// </summary>
        private void BatchAddChannels(BatchEventArgs batchArgs, List<DBUpdate> segment)
        {
            using (_lockManager.Acquire(new TableKey(ChannelsTableName)))
            {
                foreach (var addition in segment)
                {
                    var channel = (ChannelAdditionUpdate)addition;

                    try
                    {
                        // A duplicate Id throws ArgumentException here. It is logged and rethrown,
                        // which stops the rest of the segment and the batch, while channels added
                        // earlier in the segment stay.
                        mChannels.Add(channel.Channel.Id, channel.Channel);
                        var observables = _dbLogger.NotifyChannelAdded(channel.Channel);

                        batchArgs.ChannelAdded(channel.Channel);
                        batchArgs.AddDirtyObservables(observables);
                    }
                    catch (Exception ex)
                    {
                        logger.Error("Adding channel '" + channel.Channel?.Name + "' to db failed", ex);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Holds the table lock for the whole segment. Each record is taken out of the store, then
        /// out of every index of its table, and only after that are events built and the record
        /// unregistered and disposed.
        /// </summary>
        protected virtual void BatchRemoveFromTable(DBUpdateBatch batch, BatchEventArgs batchArgs, List<DBUpdate> segment,
            string tableName)
        {
            using (_lockManager.Acquire(new TableKey(tableName)))
            {
                foreach (var update in segment)
                {
                    var removeRecord = (RecordRemovalUpdate)update;
                    // Lock handles returned by the index removals are kept until finally, so index
                    // and property locks stay held while the affected observables are computed.
                    var indexUpdateEffect = new List<LockHandle>();
                    paRecord record = null;
                    try
                    {
                        // GetRecord runs a Records query, so it takes a RecordIdKey lock from the
                        // same manager while the table lock is held. A missing record is skipped,
                        // and finally then has nothing to dispose.
                        record = GetRecord(removeRecord.TableName, removeRecord.RecordID);
                        if (record == null)
                            continue;

                        //remove from table
                        _recordsByTableName[tableName].RemoveRecord(record);
                        
                        var updatedIndices = new Dictionary<ZalriVioTableIndexDescriptor, IndexUpdateEffect>();
                        //remove from indexes
                        foreach (var index in _indexByTableAndKey[tableName].Values.OrderBy(i => i.Field))
                        {
                            LockHandle propertyEffect;
                            LockHandle resourceEffect;
                            var valueUnsetEffect = index.RemoveRecord(record, _lockManager, out propertyEffect, out resourceEffect);
                            // The value-unset effect of each index, keyed by descriptor, is what
                            // GetAffectedObservables uses to find the group observables this
                            // removal touches.
                            updatedIndices[index.descriptor] = new IndexUpdateEffect { ValueUnsetEffect = valueUnsetEffect };
                            indexUpdateEffect.AddNonNullItems(propertyEffect, resourceEffect);
                        }

                        //log, send to UI
                        var eventArgs = new RemoveRecordEventArgs(record)
                        {
                            UpdateTime = DateTimeNow(),
                            Connectivity = removeRecord.IsConnectivityEvent,
                        };
                        // The change is recorded on the batch itself, and the event is also
                        // enqueued on the batch args that batch observables receive.
                        batch.AddResourceChange(eventArgs);
                        var dirtyObervables = _dbLogger.GetAffectedObservables(eventArgs, updatedIndices);
                        batchArgs.AddDirtyObservables(dirtyObervables);
                        batchArgs.Enqueue(eventArgs);

                        // Takes the record out of the connection-id and ObjectId registries, so
                        // GetInformationSourceRecords and GetRecordByObjectId stop returning it.
                        UnregisterRecord(record);

                        // remove from associations
                        if (removeRecord.IsAssociationRecord)
                        {
                            _associationManager.Remove(record as AssociationRecord);
                        }  
                    }
                    finally
                    {
                        foreach (var effect in indexUpdateEffect)
                        {
                            effect.Dispose();
                        }
                        // The record is disposed once it has been removed, even if a later step
                        // threw. Callers still holding the instance see a disposed record.
                        record?.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Takes no table lock. The record is looked up directly in the store and then locked on
        /// its own id, and ids not found are skipped.
        /// </summary>
        protected virtual void BatchInvalidateStress(DBUpdateBatch batch, BatchEventArgs batchArgs, List<DBUpdate> segment, string tableName)
        {
            foreach (var update in segment)
            {
                var invalidation = (StressInvalidationUpdate)update;
                var record = _recordsByTableName[tableName].GetRecord(invalidation.RecordID);

                if (record != null)
                {
                    using (_lockManager.Acquire(new RecordIdKey(tableName, record.ID)))
                    {
                        //invalidate the stress settings.
                        // There are two scenarios when we will need to recalculate severity value.
                        // 1. When record will be asked for stress by user.
                        // 2. When a new record arrives to the its folder through updates API
                        var eventArgs = record.InvalidateStressSettings(invalidation.SpecificCounters, invalidation.Reason);
                        // The event args come from the record, which recomputes its stress state.
                        // Only the update time is stamped here.
                        eventArgs.UpdateTime = DateTimeNow();
                        batch.AddResourceChange(eventArgs);

                        //log, send to UI
                        var dirtyObservables = _dbLogger.GetAffectedObservables(eventArgs, null);
                        batchArgs.AddDirtyObservables(dirtyObservables);
                        //send severity level changed event, it makes sense to do it only for invalidation.
                        if (eventArgs.Results.StressLevelChanges != null)
                            _stressProvider.SeverityLevelChanged(eventArgs.Results.StressLevelChanges);

                        //notify all associations
                        foreach (var association in _associationManager.GetAssociations(record.ID))
                        {
                            var dict = new Dictionary<ZalriVioTableIndexDescriptor, IndexUpdateEffect>();
                            var associationUpdate = association.ApplyUpdateResults(eventArgs);
                            dirtyObservables = _dbLogger.GetAffectedObservables(associationUpdate, dict);
                            batchArgs.AddDirtyObservables(dirtyObservables);

                            batchArgs.Enqueue(associationUpdate);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unlike additions and removals, this takes no table lock. Each modification locks only
        /// its own record id, and the index locks collected are released in finally.
        /// </summary>
        protected virtual void BatchModifyTable(DBUpdateBatch batch, BatchEventArgs batchArgs, List<DBUpdate> segment, string tableName)
        {
            //update one by one
            foreach (var modification in segment)
            {
                // Created only when some index is actually updated, which is why finally checks it
                // for null.
                List<LockHandle> indexUpdateEffect = null;
                try
                    {
                    // A modification whose RecordId is not in the store is skipped.
                    var targetRecord = _recordsByTableName[tableName].GetRecord(((Modification)modification).LatestData.RecordId);
                    if (targetRecord != null)
                    {
                        using (_lockManager.Acquire(new RecordIdKey(tableName, targetRecord.ID)))
                        {
                            var newData = ((Modification)modification).LatestData;
                            // The record applies the new data itself. The returned context names
                            // the index fields whose values changed.
                            var eventArgs = targetRecord.Update(newData);
                            eventArgs.UpdateTime = DateTimeNow();
                           
                            //update indices
                            var updatedIndices = new Dictionary<ZalriVioTableIndexDescriptor, IndexUpdateEffect>();
                            // Only dirty index names are processed. Names with no secondary index
                            // on this table, such as primary keys, return null and are skipped.
                            foreach (var indexName in eventArgs.Context.GetDirtyIncidesNames())
                            {
                                var index = _indexByTableAndKey[tableName].GetValueOrDefault(indexName);//we will rewrite the contex, so we don't need to worry about primary keys                               
                                if (index != null)
                                {
                                    List<LockHandle> indexLocks;
                                    var indexEffect = index.UpdateRecord(targetRecord, _lockManager, out indexLocks);
                                    if (indexUpdateEffect == null)
                                        indexUpdateEffect = new List<LockHandle>();
                                    indexUpdateEffect.AddRange(indexLocks);
                                    // Each effect is keyed by its index descriptor so
                                    // GetAffectedObservables can find the group observables of the
                                    // old and new values.
                                    updatedIndices[index.descriptor] = indexEffect;
                                }
                            }

                            //log to DB, send to UI
                            batch.AddResourceChange(eventArgs);
                            var dirtyObservables = _dbLogger.GetAffectedObservables(eventArgs, updatedIndices);
                            batchArgs.AddDirtyObservables(dirtyObservables);
                            batchArgs.Enqueue(eventArgs);

                            // Severity changes from the update are forwarded to the stress
                            // provider right away, while the record lock is still held.
                            if (eventArgs.Results.StressLevelChanges != null)
                                _stressProvider.SeverityLevelChanged(eventArgs.Results.StressLevelChanges);

                            //Update all associations
                            foreach (var association in _associationManager.GetAssociations(targetRecord.ID))
                            {
                                var dict = new Dictionary<ZalriVioTableIndexDescriptor, IndexUpdateEffect>();

                                // Fields are visited in alphabetical order to keep lock order
                                // stable. For example, changed indexes on "Name" and "Host" are
                                // visited as Host then Name, and if the association table indexes
                                // only Name, only that index is updated.
                                foreach (var changedProp in updatedIndices.Keys.Select(i => i.FieldName).OrderBy(i => i))
                                {
                                    // AssociationName must be a schema table or view, otherwise
                                    // this indexer throws KeyNotFoundException.
                                    var index = _indexByTableAndKey[association.AssociationName].GetValueOrDefault(changedProp);//we will rewrite the contex, so we don't need to worry about primary keys   
                                    if (index != null)
                                    {
                                        List<LockHandle> indexLocks;
                                        var indexEffect = index.UpdateRecord(association, _lockManager, out indexLocks);
                                        dict[index.descriptor] = indexEffect;
                                        // Add to pending indecies
                                        if (indexLocks != null)
                                        {
                                            if (indexUpdateEffect == null)
                                                indexUpdateEffect = new List<LockHandle>(indexLocks);
                                            else
                                                indexUpdateEffect.AddRange(indexLocks);
                                        }
                                    }
                                }

                                // The association turns the record's event args into its own
                                // update. That update is dispatched with the association's index
                                // effects and enqueued for batch observers.
                                var associationUpdate = association.ApplyUpdateResults(eventArgs);
                                dirtyObservables = _dbLogger.GetAffectedObservables(associationUpdate, dict);
                                batchArgs.AddDirtyObservables(dirtyObservables);

                                batchArgs.Enqueue(associationUpdate);
                            }
                        }
                    }
                }
                finally
                {
                    // Index locks from the record and from all of its associations are released
                    // only after every affected observable has been computed.
                    if (indexUpdateEffect != null)
                    {
                        foreach (var effect in indexUpdateEffect)
                        {
                            effect.Dispose();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Holds the table lock for the whole segment. Each record goes into the store, then into
        /// every index in field order, then events, registration, severity reporting and
        /// association bookkeeping follow.
        /// </summary>
        protected virtual void BatchAddToTable(DBUpdateBatch batch, BatchEventArgs batchArgs, List<DBUpdate> segment, string tableName)
        {
            using (_lockManager.Acquire(new TableKey(tableName)))
            {
                foreach (var addition in segment)
                {
                    var indexUpdateEffect = new List<LockHandle>();
                    try
                    {
                        var newRecord = ((Addition)addition).Record;
                        try
                        {
                            // With OnlyIfRecordNotExit set, an ID already in the store is silently
                            // skipped. The continue still runs finally, but no locks have been
                            // collected at that point.
                            if (((Addition)addition).OnlyIfRecordNotExit)
                            {
                                if (_recordsByTableName[tableName].Records.ContainsKey(newRecord.ID))
                                {
                                    // record already exists. we have to ignore the addition.
                                    continue;
                                }
                            }

                            //add to table
                            _recordsByTableName[tableName].AddRecord(newRecord);

                            //add to indices
                            var updatedIndices = new Dictionary<ZalriVioTableIndexDescriptor, IndexUpdateEffect>();
                            // Same field order as removals, so both take index locks in the same
                            // sequence.
                            foreach (var index in _indexByTableAndKey[tableName].Values.OrderBy(i => i.Field))
                            {
                                LockHandle propertyEffect;
                                LockHandle resourceEffect;
                                var valueSetEffect = index.AddRecord(((Addition)addition).Record, _lockManager, out propertyEffect, out resourceEffect);
                                // Set effects per descriptor let GetAffectedObservables find group
                                // observables whose value gained a record.
                                updatedIndices[index.descriptor] = new IndexUpdateEffect { ValueSetEffect = valueSetEffect };
                                indexUpdateEffect.AddNonNullItems(propertyEffect, resourceEffect);
                            }

                            //log, send to UI
                            var eventArgs = new AddRecordEventArgs(newRecord)
                            {
                                UpdateTime = DateTimeNow(),
                                Connectivity = ((Addition)addition).IsConnectivityEvent
                            };
                            batch.AddResourceChange(eventArgs);
                            var dirtyObservables = _dbLogger.GetAffectedObservables(eventArgs, updatedIndices);
                            batchArgs.AddDirtyObservables(dirtyObservables);
                            batchArgs.Enqueue(eventArgs);

                            // Registration comes after the events are built. From here the record
                            // can be found by connection id and by ObjectId.
                            RegisterRecord(newRecord);
                            if (newRecord.RecordSeverityLevel != eRecordSeverityLevel.None)
                            {
                                // there is no real need to do it in 'if', but this prevents unnecessary logs
                                var folderSettings = _stressProvider.GetSeveritySettings(newRecord);
                                if (folderSettings != null)
                                {
                                    // The folder settings map the record's StressLoadValue to an
                                    // alert condition. That condition is reported with the
                                    // record's current severity level.
                                    var alertCond = folderSettings.GetLevelForLoad(newRecord.StressLoadValue, out var level);
                                    _stressProvider.SeverityLevelChanged(new RecordSeverityChangedEventArgs(newRecord,
                                        newRecord.RecordSeverityLevel, alertCond));
                                }
                            }

                            // Only updates flagged as association additions are appended to the
                            // association manager.
                            if (((Addition)addition).IsAssociationRecord)
                            {
                                _associationManager.Append(((Addition)addition).Record as AssociationRecord);
                            }
                        }
                        catch (ArgumentException argException)
                        {
                            logger.Error("Adding record " +
                                         newRecord.NameColumn + " " + newRecord.ObjectGuid + " to table '" + tableName +
                                         "' failed.", argException);
                            LogConnectionAfterFailure(tableName, newRecord);
                            throw;
                        }
                        catch (Exception ex)
                        {
                            // Any other failure is logged with the guid only and rethrown.
                            logger.Error("Adding record " + newRecord.ObjectGuid + " to table '" + tableName +
                                         "' failed.", ex);
                            throw;
                        }
                    }
                    finally
                    {
                        foreach (var effect in indexUpdateEffect)
                        {
                            effect.Dispose();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Acts only for the "Processes" table. It builds one message describing the record already
        /// stored under the new record's ObjectGuid and the new record, and logs it whatever
        /// happens while collecting the details.
        /// </summary>
        private void LogConnectionAfterFailure(string tableName, paRecord newRecord)
        {
            if (tableName == "Processes")
            {
                var stringToLog = new StringBuilder("Adding process record failed.");
                try
                {
                    // Reads the store directly without a lock. The only caller, BatchAddToTable,
                    // already holds this table's lock.
                    var curRecord = _recordsByTableName[tableName].GetRecord(newRecord.ObjectGuid);
                    if (curRecord != null)
                    {
                        // A stored paProcessRecord adds a line with computer name, process name
                        // and PID, and a stored paLinuxProcessRecord adds ", ppid". Details for
                        // the new record are added only when it is a paLinuxProcessRecord.
                        if (curRecord is paProcessRecord oldLinuxRecord)
                        {
                            stringToLog.AppendLine("Old process: machine name: " + oldLinuxRecord.ComputerName + ", process name: " +
                                                   oldLinuxRecord.ProcessName + ", pid: " +
                                                   oldLinuxRecord.PID);
                        }

                        if (curRecord is paLinuxProcessRecord oldWindowsRecord)
                        {
                            stringToLog.Append(", ppid: " + oldWindowsRecord.PPID);
                        }
                    }

                    if (newRecord is paLinuxProcessRecord newRecordData)
                    {
                        stringToLog.AppendLine("New process: machine name: " + newRecordData.ComputerName + ", process name: " +
                                               newRecordData.ProcessName + ", pid: " +
                                               newRecordData.PID + ", ppid: " + newRecordData.PPID);
                    }
                }
                catch
                {
                    // Any exception while reading the details is swallowed and replaced by this
                    // fixed line, so the log call in finally still runs.
                    stringToLog.AppendLine("Failed to get processes data");
                }
                finally
                {

                    logger.Error(stringToLog.ToString());
                }
            }
        }

        /// <summary>
        /// Returns the records registered for the given information source.
        /// </summary>
        /// <param name="sourceID">Source of the infromation source id</param>
        /// <returns>List of records retrieved from source</returns>
        public virtual IReadOnlyCollection<paRecord> GetInformationSourceRecords(Guid sourceID)
        {
            // The set is copied into a list under the lock, so callers can iterate while records
            // are added or removed. An unknown source id returns an empty array.
            lock (_recordSetsByCollectorBasedOnTableName)
            {
                IReadOnlyCollection<paRecord> sourceRecords = _recordSetsByCollectorBasedOnTableName.GetValueOrDefault(sourceID)?.ToList();
                return sourceRecords ?? Array.Empty<paRecord>();
            }
        }

        /// <summary>
        /// Looks up the ObjectId registry filled by RegisterRecord and returns null for an id that
        /// was never registered or has been removed.
        /// </summary>
        public virtual paRecord GetRecordByObjectId(int recordId)
        {
            lock (_recordsByIdRegistry)//the synchronization required for Dictionary<>
            {
                _recordsByIdRegistry.TryGetValue(recordId, out var record);
                return record;
            }
        }

        /// <summary>
        /// The set for the record's connection id is created on demand under the dictionary lock.
        /// The record is then added outside the lock, since the set itself is concurrent.
        /// </summary>
        private void RegisterRecord(paRecord r)
        {
            var guid = r.GetConnectionId();
            ConcurrentSet<paRecord> recorsBySource;
            lock (_recordSetsByCollectorBasedOnTableName) //the synchronization required for Dictionary<>
            {
                recorsBySource = _recordSetsByCollectorBasedOnTableName.GetOrAdd(guid, () => new ConcurrentSet<paRecord>());
            }

            recorsBySource.Add(r);//the synchronization not required for lockfree collections
            lock (_recordsByIdRegistry)//the synchronization required for Dictionary<>
            {
                // A record with an ObjectId already present replaces the earlier entry.
                _recordsByIdRegistry[r.ObjectId] = r;
            }
        }
        private void UnregisterRecord(paRecord r)
        {
            var guid = r.GetConnectionId();
            ConcurrentSet<paRecord> recorsBySource;
            lock (_recordSetsByCollectorBasedOnTableName)//the synchronization required for Dictionary<>
            {
                recorsBySource = _recordSetsByCollectorBasedOnTableName.GetValueOrDefault(guid);
            }
            // If the connection id has no set, there is nothing to remove from it. Removal by
            // ObjectId below still happens.
            if (recorsBySource != null)
            {
                var result = recorsBySource.Remove(r);//the synchronization not required for lockfree collections
                if (recorsBySource.Count == 0)
                {
                    //finally check if collection is empty  as additional information is available during the this period
                    //lock again to perform safe clean up
                    lock (_recordSetsByCollectorBasedOnTableName)//the synchronization required for Dictionary<>
                    {
                        //re-check cause different thread may add another record and will not flag as delete in the same time as us
                        if (recorsBySource.Count == 0)
                            _recordSetsByCollectorBasedOnTableName.Remove(guid);
                    }
                }
            }
            lock (_recordsByIdRegistry) //the synchronization required for Dictionary<>
            {
                // Removes whatever record is registered under this ObjectId, even if another
                // instance with the same ObjectId replaced it.
                _recordsByIdRegistry.Remove(r.ObjectId);
            }
        }

        #region Observables

        /// <summary>
        /// Returns the index name by which the resource index will be registered in management structure
        /// </summary>
        private string GetIndexResourceName(RecordsIndex index)
        {
            // Builds the same key used to register the index in _indicesByResourceName.
            return GetIndexResourceName(index.TableName, index.Field);
        }

        /// <summary>
        /// Returns the index name by which the resource index will be registered in management structure
        /// </summary>
        public static string GetIndexResourceName(string tableName, string fieldName)
        {
            // For example, table "Hosts" and field "Os" give "Hosts.Os".
            return $"{tableName}.{fieldName}";
        }

        /// <summary>
        /// Returns the Descriptor by resource name  created with GetIndexResourceName
        /// </summary>
        public static ZalriVioTableIndexDescriptor GetIndexDescriptorByResourceName(string name)
        {
            // Reverses GetIndexResourceName by splitting on '.' and keeping the first two parts,
            // so "Hosts.Os" gives table Hosts and field Os. A name without a dot throws
            // IndexOutOfRangeException. The descriptor is always single-value with no delimiter,
            // however the index was declared.
            var param = name.Split('.');
            return new ZalriVioTableIndexDescriptor(tableName: param[0], fieldName: param[1], isMultiValue: false, delimiter: IndexDelimiterSpliter.None);
        }

        /// <summary>
        /// Creates Automatically updating Observable that represents Single paRecord
        /// </summary>
        public DBRecordObservable CreateRecordObservable(ResourceDescriptor descriptor)
        {
            // Registered with the DBLogger so update events can mark it dirty. It holds no records
            // until ActivateObservable supplies the query result.
            var obj = new DBRecordObservable(descriptor, this, _loggerFactory, _taskFactory);
            _dbLogger.RegisterRecordObservable(obj);
            return obj;
        }

        public DBRecordFieldsObservable CreateRecordFieldsObservable(ResourceDescriptor descriptor, List<string> propertyNames)
        {
            // Registered like a record observable, but limited to the given property names.
            var obj = new DBRecordFieldsObservable(descriptor, this, _loggerFactory, _taskFactory, propertyNames);
            _dbLogger.RegisterRecordObservable(obj);
            return obj;
        }
		/// <summary>
		/// Creates Automatically updating Observable that represents particular property's values stored in group array
		/// </summary>
		/// <param name="tableName">The name of the table to query for groups</param>
		/// <param name="propName">Grouping Property name</param>
		/// <returns>PropertyValueGroupsObservable instance</returns>
		public PropertyValueGroupsObservable CreatePropertyValueGroupsObservable(string tableName, string propName)
        {
            // Observes a SeconderyIndex query whose Key is the property name, so activation
            // receives the index's distinct keys (the groups) rather than records.
            var obj = new PropertyValueGroupsObservable(new ResourceDescriptor(tableName, propName, RecordsDBQueryType.SeconderyIndex), this, _loggerFactory, _taskFactory);
            _dbLogger.RegisterGroupObservable(obj);
            return obj;
        }

        public BatchObservable CreateBatchObservable()
        {
            // Batch observables are not registered with the DBLogger. They are kept in
            // _batchObservables, called from BatchUpdate with the full batch args, and removed by
            // UnregisterBatchObserver.
            var obj = new BatchObservable(this, _loggerFactory, _taskFactory);
            _batchObservables.Add(obj);
            return obj;
        }
        public DBChannelObservable CreateChannelObservable()
        {
            // Observes the channel map under the Channels resource name, so activation and channel
            // updates use the same lock key.
            var obj = new DBChannelObservable(
                new ResourceDescriptor(ChannelsTableName, RecordsDBQueryType.Channels), this, _loggerFactory, _taskFactory);
            _dbLogger.RegisterChannelObservable(obj);
            return obj;
        }

        /// <summary>
        /// Activation is allowed once. The observable's lock is held while the query runs and while
        /// the observable takes its initial state, so no update to that resource can happen in
        /// between, and its first dispatch is queued after the lock is released.
        /// </summary>
        internal void ActivateObservable(IDBObservable observable)
        {
            //activation may be called once
            if (observable.Activated)
                throw new Exception("Observable already activated");

            // The lock key is derived from the observed query and validates it. An unknown table
            // or index throws here, before anything is locked.
            var lockObject = QueryToLockResource(observable.ObservedResource);
            using (_lockManager.Acquire(lockObject))
            {
                //actual query
                var records = Query(observable.ObservedResource);
                //synchronizing the observable
                observable.ActivateInternal(records);
            }
            _dbLogger.EnqueueDispatch(observable);
        }

        /// <summary>
        /// Locks every table and the Channels key, snapshots all records and channels into one
        /// list, and activates the observable with it, so the snapshot matches the state no batch
        /// segment is changing.
        /// </summary>
        void IRecordsDB.ActivateBatchObservable(BatchObservable observable)
        {
			//activation may be called once
            if (observable.Activated)
                throw new ObservableAlreadyActivatedException("Observable already activated");

            // ToList forces every lock to be acquired before the snapshot is taken.
            var tableLocks = _recordsByTableName.Keys.Concat(new[] { ChannelsTableName })
                .Select(tableName => _lockManager.Acquire(new TableKey(tableName)))
                .ToList();
            // Records and ChannelInfo objects are mixed in one list, and the observable receives
            // both kinds.
            var array = _recordsByTableName.Values.SelectMany(v => v.GetAllRecords()).Concat(mChannels.Values.Cast<object>()).ToList();
            observable.Activate(array);

            foreach (var l in tableLocks)
                l.Dispose();
        }

        /// <summary>
        /// Maps a query to the lock it needs and checks that the query is defined. Channels use the
        /// Channels table key, PropertyIndex a key of table, field and value, SeconderyIndex the
        /// index descriptor, Records a whole-table or single-record key, and VirtualRecords no lock
        /// at all.
        /// </summary>
        private RecordKey2 QueryToLockResource(ResourceDescriptor query)
        {
            RecordsIndex index = null;
            switch (query.QueryType)
            {
                case RecordsDBQueryType.Channels:
                    return new TableKey(ChannelsTableName);
                case RecordsDBQueryType.PropertyIndex:
                    var resourceName = GetIndexResourceName(query.ResourceName, query.IndexProperty);
                    index = _indicesByResourceName.GetValueOrDefault(resourceName);
                    if (index == null)
                        throw new Exception("Index " + query.ResourceName + " not defined");

                    // A PropertyIndex query must carry the value being looked up. For example,
                    // ("Hosts", value "x", IndexProperty "Os") locks PropertyKey(Hosts, Os, x).
                    query.Key.EnsureNotNull("Key");
                    return new PropertyKey(index.TableName, index.Field, query.Key);
                case RecordsDBQueryType.SeconderyIndex:
                    var tableName = query.ResourceName;
                    // For SeconderyIndex queries, Key holds the field name, not a value.
                    var field = query.Key as string;
                    // An unknown table throws KeyNotFoundException from this indexer, before the
                    // index check.
                    index = _indexByTableAndKey[tableName].GetValueOrDefault(field);
                    if (index == null)
                        throw new Exception($"Index {tableName}.{field} not defined");
                    return new IndexKey(index.descriptor);
                case RecordsDBQueryType.VirtualRecords:
                    return null;//virtual tables  are external and does not need locking
                case RecordsDBQueryType.Records:
                default:
                    if (!_recordsByTableName.ContainsKey(query.ResourceName))
                        throw new Exception("Table " + query.ResourceName + " not defined");

                    // For example, a Records query on "Hosts" with Key 42 locks
                    // RecordIdKey("Hosts", "42"), and with Key null it locks the whole Hosts
                    // table.
                    return query.Key == null ? (RecordKey2)new TableKey(query.ResourceName) : new RecordIdKey(query.ResourceName, Convert.ToString(query.Key));
            }
        }

        /// <summary>
        /// Validation happens first through the lock lookup, and the query function is built before
        /// the lock is taken. Only running the function happens under the lock, so the result is a
        /// list built while no conflicting update holds that key.
        /// </summary>
        public virtual List<object> Query(ResourceDescriptor query)
        {
            //note that this might not be thread safe.
            //in particular, when send updates, we might not acquire lock in the correct order.
            //so for thread safe use we should not send 2 queries at once

            var lockObject = QueryToLockResource(query);
            // Virtual tables have no lock key and no store here, so they are answered separately.
            if (query.QueryType == RecordsDBQueryType.VirtualRecords)
                return QueryVirtualRecords(query);
            var queryFunction = GetQueryFunction(query);
            using (_lockManager.Acquire(lockObject))
            {
                return queryFunction();
            }
        }

        /// <summary>
        /// Asks the global schema factory for the virtual table. Each call wraps every discovered
        /// source object in a new VirtualRecord, and an unknown table returns an empty list.
        /// </summary>
        private List<object> QueryVirtualRecords(ResourceDescriptor query)
        {
            var records = new List<object>();
            var tableDescriptor = ZalriVioSchemaFactory.Factory.TryGetVirtualTable(query.ResourceName);
            if (tableDescriptor == null)
                return records;

            foreach (var obj in tableDescriptor.Discover())
            {
                records.Add(VirtualRecord.CreateFromSource(query.ResourceName, obj, this));
            }

            return records;
        }

        /// <summary>
        /// Selects a deferred query function for the query type. VirtualRecords would fall to the
        /// default case, but Query returns before calling this for that type.
        /// </summary>
        private Func<List<object>> GetQueryFunction(ResourceDescriptor query)
        {
            Func<List<object>> queryFunction;
            switch (query.QueryType)
            {
                case RecordsDBQueryType.Channels:
                    queryFunction = DoQueryChannels(query);
                    break;
                case RecordsDBQueryType.PropertyIndex:
                    queryFunction = DoQueryPropertyIndex(query);
                    break;
                case RecordsDBQueryType.SeconderyIndex:
                    queryFunction = DoQuerySeconderyIndex(query);
                    break;
                case RecordsDBQueryType.Records:
                default:
                    queryFunction = DoQueryRecords(query);
                    break;
            }

            return queryFunction;
        }

        /// <summary>
        /// With no key, this returns all records of the table. Otherwise the key goes through
        /// Convert.ToString, so an int 42 looks up "42", and the result holds zero or one record.
        /// </summary>
        private Func<List<object>> DoQueryRecords(ResourceDescriptor query)
        {
            if (!_recordsByTableName.ContainsKey(query.ResourceName))
            {
                throw new Exception("Table " + query.ResourceName + " not defined");
            }

            Func<List<object>> queryFunction;
            if (query.Key == null)
                queryFunction = () => _recordsByTableName[query.ResourceName].GetAllRecords().Cast<object>().ToList();
            else
            {
                var id = Convert.ToString(query.Key);
                queryFunction = () =>
                {
                    paRecord obj = _recordsByTableName[query.ResourceName].GetRecord(id);
                    if (obj != null)
                        return new List<object>() {obj};
                    return new List<object>();
                };
            }

            return queryFunction;
        }

        /// <summary>
        /// Returns the index's keys, meaning its distinct indexed values, rather than records. This
        /// is the group list behind PropertyValueGroupsObservable.
        /// </summary>
        private Func<List<object>> DoQuerySeconderyIndex(ResourceDescriptor query)
        {
            var tableName = query.ResourceName;
            var field = query.Key as string;
            RecordsIndex index = _indexByTableAndKey[tableName].GetValueOrDefault(field);
            if (index == null)
                throw new Exception($"Index {tableName}.{field} not defined");

            return () => index.GetKeys();
        }

        /// <summary>
        /// Returns the records filed under query.Key in the "Table.Field" index. A value with no
        /// set yields an empty list through a fresh paRecordSet.
        /// </summary>
        private Func<List<object>> DoQueryPropertyIndex(ResourceDescriptor query)
        {
            var resourceName = GetIndexResourceName(query.ResourceName, query.IndexProperty);
            RecordsIndex index = _indicesByResourceName.GetValueOrDefault(resourceName);
            if (index == null)
                throw new Exception("Index " + resourceName + " not defined");

            return () => ((index.GetSet(query.Key) ?? new paRecordSet()).Values).Cast<object>().ToList();
        }

        /// <summary>
        /// With a key, it must be a Guid, or the cast throws when the function runs under the lock.
        /// The result holds channels whose Id equals it.
        /// </summary>
        private Func<List<object>> DoQueryChannels(ResourceDescriptor query)
        {
            if (query.Key == null)
                return () => mChannels.Values.Cast<object>().ToList();
            return () => mChannels.Values.Where(ci => ci.Id.CompareTo((Guid)query.Key) == 0).Select(i => (object)i).ToList();
        }

        /// <summary>
        /// Routed through Query, so it validates the table and takes the record's RecordIdKey lock.
        /// A null id is rejected and a missing record returns null.
        /// </summary>
        public virtual paRecord GetRecord(string tableName, string recordID)
        {
            recordID.EnsureNotNull();
            var results = Query(new ResourceDescriptor(tableName, recordID, RecordsDBQueryType.Records));
            return results.FirstOrDefault() as paRecord;

        }

        /// <summary>
        /// Returns the record's recordGuid in its ToString form.
        /// </summary>
        internal static string GetRecordGuid(paRecord r)
        {
            return r.recordGuid.ToString();
        }

        #endregion


        /// <summary>
        /// The transaction gets this database and the type, with no information source id.
        /// </summary>
        public DBTransaction CreateTransaction(DBTransactionType type = DBTransactionType.None)
        {
            return new DBTransaction(this, type);
        }

        /// <summary>
        /// Same as the overload above, but the transaction also carries the information source id.
        /// </summary>
        public DBTransaction CreateTransaction(Guid informationSourceId, DBTransactionType type = DBTransactionType.None)
        {
            return new DBTransaction(this, type, informationSourceId);
        }

        /// <summary>
        /// Returns only the four instances registered in the constructor, and null for any other
        /// type.
        /// </summary>
        public object GetService(Type serviceType)
        {
            _serviceRegistry.TryGetValue(serviceType, out var serviceInstance);
            return serviceInstance;
        }

        public virtual List<paRecord> QueryRecordsByPropertyValue(string tableName, string propertyName,
                                                                  object propertyValue)
        {
            // Any failure, such as an undefined index, a null value or a result that is not a
            // paRecord, is logged and turned into an empty list. Callers therefore cannot tell a
            // failure from a value with no matching records.
            try
            {
                var results =
                    Query(new ResourceDescriptor(tableName, propertyValue, RecordsDBQueryType.PropertyIndex)
                    {
                        IndexProperty = propertyName,
                    });
                return results.Cast<paRecord>().ToList();
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return new List<paRecord>();
            }
        }

        void IRecordsDbSession.Flush()
        {
            // Blocks until the DBLogger has finished its queued operations, such as observable
            // dispatches from earlier batches.
            _dbLogger.WaitForPendingOperations();
        }

        /// <summary>
        /// The manager that BatchModifyTable and BatchInvalidateStress consult to propagate record
        /// updates to association records.
        /// </summary>
        public AssociationManager AssociationManager => _associationManager;


        void IRecordsDB.UnregisterBatchObserver(BatchObservable observer)
        {
            // After removal the observer no longer receives batch args from BatchUpdate.
            _batchObservables.Remove(observer);
        }

        public void Dispose()
        {
            // Disposes just the task factory, whether it was supplied or created in the
            // constructor. The stress provider subscription and registered observables are left
            // untouched.
            _taskFactory.Dispose();
        }

        public string Name
        {
            get => _name;
            set => _name = value;
        }

        /// <summary>
        /// Read by CreateRecord and copied onto each RecordCreationParams it passes to the creation
        /// provider.
        /// </summary>
        public bool IsPrivateCloud
        {
            get => _isPrivateCloud;
            set => _isPrivateCloud = value;
        }

        public bool HasHierarchicalStructure
        {
            get => _hasHierarchicalStructure;
            private set => _hasHierarchicalStructure = value;
        }

        /// <summary>
        /// Returns the store's Records dictionary for a known table and a new empty dictionary for
        /// an unknown one. Unlike Query, no lock is taken.
        /// </summary>
        public Dictionary<string, paRecord> GetTableRecords(string tableName)
        {
            VirtualAgentRecordStore store;
            if (!_recordsByTableName.TryGetValue(tableName, out store))
                return new Dictionary<string, paRecord>();
            return store.Records;
        }

        #endregion
    }
}
