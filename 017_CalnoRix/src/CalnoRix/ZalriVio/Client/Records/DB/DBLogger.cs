using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CalnoRix.ZalriVio.Client.Observables;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Throttling;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.Records.DB
{
    /// <summary>
    /// Keeps the observables of one records store by the resource each one observes. For every
    /// change of a batch it hands the event to the observables the change touches and returns them
    /// (the "dirty" ones); the store then queues one dispatch for each.
    /// </summary>
    public class DBLogger
    {
        private readonly RecordsDB _db;
        private readonly IPartitionedTaskFactory<Guid> _taskFactory;
        private readonly object _syncRoot = new object();
        private readonly List<DBRecordObservable> _recordObservables = new List<DBRecordObservable>();
        private readonly List<PropertyValueGroupsObservable> _groupObservables = new List<PropertyValueGroupsObservable>();
        private readonly List<DBChannelObservable> _channelObservables = new List<DBChannelObservable>();
        private readonly object _pendingLock = new object();
        private int _pendingDispatches;

        public DBLogger(RecordsDB db, IPartitionedTaskFactory<Guid> taskFactory)
        {
            _db = db;
            _taskFactory = taskFactory;
        }

        #region Registration

        // An observable stays registered until it is disposed.
        public void RegisterRecordObservable(DBRecordObservable observable)
        {
            lock (_syncRoot)
            {
                _recordObservables.Add(observable);
            }
            observable.DBObservableDispose += (sender, e) =>
            {
                lock (_syncRoot)
                {
                    _recordObservables.Remove(observable);
                }
            };
        }

        public void RegisterGroupObservable(PropertyValueGroupsObservable observable)
        {
            lock (_syncRoot)
            {
                _groupObservables.Add(observable);
            }
            observable.DBObservableDispose += (sender, e) =>
            {
                lock (_syncRoot)
                {
                    _groupObservables.Remove(observable);
                }
            };
        }

        public void RegisterChannelObservable(DBChannelObservable observable)
        {
            lock (_syncRoot)
            {
                _channelObservables.Add(observable);
            }
            observable.DBObservableDispose += (sender, e) =>
            {
                lock (_syncRoot)
                {
                    _channelObservables.Remove(observable);
                }
            };
        }

        #endregion

        #region Affected observables

        public List<IDBObservable> GetAffectedObservables(AddRecordEventArgs e, Dictionary<ZalriVioTableIndexDescriptor, IndexUpdateEffect> updatedIndices)
        {
            var affected = new List<IDBObservable>();
            var record = e.Record;
            foreach (var observable in RecordObservablesOf(record.TableName))
            {
                var resource = observable.ObservedResource;
                if (resource.QueryType == RecordsDBQueryType.PropertyIndex)
                {
                    var effect = FindEffect(updatedIndices, resource.IndexProperty);
                    if (effect?.ValueSetEffect == null || !KeyEquals(record.TableName, resource.IndexProperty, effect.Value.ValueSetEffect.Value.NewValue, resource.Key))
                        continue;
                }
                else if (!IsRecordOf(resource, record))
                {
                    continue;
                }

                observable.HandleAdd(e);
                affected.Add(observable);
            }

            AddGroupEvents(record, updatedIndices, affected);
            return affected;
        }

        public List<IDBObservable> GetAffectedObservables(RemoveRecordEventArgs e, Dictionary<ZalriVioTableIndexDescriptor, IndexUpdateEffect> updatedIndices)
        {
            var affected = new List<IDBObservable>();
            var record = e.Record;
            foreach (var observable in RecordObservablesOf(record.TableName))
            {
                var resource = observable.ObservedResource;
                if (resource.QueryType == RecordsDBQueryType.PropertyIndex)
                {
                    var effect = FindEffect(updatedIndices, resource.IndexProperty);
                    if (effect?.ValueUnsetEffect == null || !KeyEquals(record.TableName, resource.IndexProperty, effect.Value.ValueUnsetEffect.Value.OldValue, resource.Key))
                        continue;
                }
                else if (!IsRecordOf(resource, record))
                {
                    continue;
                }

                observable.HandleRemove(e);
                affected.Add(observable);
            }

            AddGroupEvents(record, updatedIndices, affected);
            return affected;
        }

        /// <summary>
        /// An update that moves a record into the value an index observable watches reaches it as an
        /// addition, one that moves the record out of it as a removal; a record that keeps the
        /// watched value reaches it as an update. updatedIndices may be null (a stress
        /// invalidation changes no index).
        /// </summary>
        public List<IDBObservable> GetAffectedObservables(UpdateRecordEventArgs e, Dictionary<ZalriVioTableIndexDescriptor, IndexUpdateEffect> updatedIndices)
        {
            var affected = new List<IDBObservable>();
            var record = e.Record;
            foreach (var observable in RecordObservablesOf(record.TableName))
            {
                var resource = observable.ObservedResource;
                if (resource.QueryType == RecordsDBQueryType.PropertyIndex)
                {
                    var effect = FindEffect(updatedIndices, resource.IndexProperty);
                    var left = effect?.ValueUnsetEffect != null && KeyEquals(record.TableName, resource.IndexProperty, effect.Value.ValueUnsetEffect.Value.OldValue, resource.Key);
                    var joined = effect?.ValueSetEffect != null && KeyEquals(record.TableName, resource.IndexProperty, effect.Value.ValueSetEffect.Value.NewValue, resource.Key);
                    if (left && !joined)
                    {
                        observable.HandleRemove(new RemoveRecordEventArgs(record) { UpdateTime = e.UpdateTime, Connectivity = e.Connectivity });
                    }
                    else if (joined && !left)
                    {
                        observable.HandleAdd(new AddRecordEventArgs(record) { UpdateTime = e.UpdateTime, Connectivity = e.Connectivity });
                    }
                    else if (HoldsKey(record, resource.IndexProperty, resource.Key))
                    {
                        observable.HandleUpdate(e);
                    }
                    else
                    {
                        continue;
                    }
                }
                else if (IsRecordOf(resource, record))
                {
                    observable.HandleUpdate(e);
                }
                else
                {
                    continue;
                }

                affected.Add(observable);
            }

            AddGroupEvents(record, updatedIndices, affected);
            return affected;
        }

        public List<IDBObservable> NotifyChannelAdded(ChannelInfo channel)
        {
            var affected = new List<IDBObservable>();
            foreach (var observable in ChannelObservablesOf(channel))
            {
                observable.HandleAdd(new ChannelEventArgs { Channel = channel });
                affected.Add(observable);
            }
            return affected;
        }

        public List<IDBObservable> NotifyChannelRemoved(ChannelInfo channel)
        {
            var affected = new List<IDBObservable>();
            foreach (var observable in ChannelObservablesOf(channel))
            {
                observable.HandleRemove(new ChannelEventArgs { Channel = channel });
                affected.Add(observable);
            }
            return affected;
        }

        /// <summary>
        /// Group observables hear of a value's group being created or emptied, and, when they ask
        /// for it, of each record joining or leaving a group.
        /// </summary>
        private void AddGroupEvents(paRecord record, Dictionary<ZalriVioTableIndexDescriptor, IndexUpdateEffect> updatedIndices, List<IDBObservable> affected)
        {
            if (updatedIndices == null || updatedIndices.Count == 0)
                return;

            List<PropertyValueGroupsObservable> observables;
            lock (_syncRoot)
            {
                observables = _groupObservables.Where(o => o.TableName == record.TableName).ToList();
            }

            foreach (var observable in observables)
            {
                var effect = FindEffect(updatedIndices, observable.PropertyName);
                if (effect == null)
                    continue;

                var dirty = false;
                var unset = effect.Value.ValueUnsetEffect;
                var set = effect.Value.ValueSetEffect;
                if (unset != null)
                {
                    if (observable.ObserveGroupContentModifications)
                    {
                        observable.HandleUpdate(new GroupContentChangedEventArgs { TableName = observable.TableName, PropertyName = observable.PropertyName, ChangeType = GroupContentChangeType.RecordRemoved, RecordID = unset.Value.RecordID });
                        dirty = true;
                    }
                    if (unset.Value.GroupEmptifiedAndDeleted && observable.ObserveGroupRemovals)
                    {
                        observable.HandleRemove(new GroupEventArgs(record) { TableName = observable.TableName, PropertyName = observable.PropertyName, GroupKey = unset.Value.OldValue });
                        dirty = true;
                    }
                }
                if (set != null)
                {
                    if (set.Value.NewGroupCreated && observable.ObserveGroupCreations)
                    {
                        observable.HandleAdd(new GroupEventArgs(record) { TableName = observable.TableName, PropertyName = observable.PropertyName, GroupKey = set.Value.NewValue });
                        dirty = true;
                    }
                    if (observable.ObserveGroupContentModifications)
                    {
                        observable.HandleUpdate(new GroupContentChangedEventArgs { TableName = observable.TableName, PropertyName = observable.PropertyName, ChangeType = GroupContentChangeType.RecordAdded, RecordID = set.Value.RecordID });
                        dirty = true;
                    }
                }

                if (dirty)
                    affected.Add(observable);
            }
        }

        private List<DBRecordObservable> RecordObservablesOf(string tableName)
        {
            lock (_syncRoot)
            {
                return _recordObservables.Where(o => o.ObservedResource.ResourceName == tableName).ToList();
            }
        }

        private List<DBChannelObservable> ChannelObservablesOf(ChannelInfo channel)
        {
            lock (_syncRoot)
            {
                return _channelObservables.Where(o => o.ObservedResource.Key == null || ((Guid)o.ObservedResource.Key).CompareTo(channel.Id) == 0).ToList();
            }
        }

        /// <summary>
        /// A table observable takes every record of its table; with a key it takes the record of
        /// that id alone.
        /// </summary>
        private static bool IsRecordOf(ResourceDescriptor resource, paRecord record)
        {
            if (resource.QueryType != RecordsDBQueryType.Records)
                return false;
            return resource.Key == null || Convert.ToString(resource.Key) == record.ID;
        }

        private static IndexUpdateEffect? FindEffect(Dictionary<ZalriVioTableIndexDescriptor, IndexUpdateEffect> updatedIndices, string fieldName)
        {
            if (updatedIndices == null)
                return null;
            foreach (var pair in updatedIndices)
            {
                if (pair.Key.FieldName == fieldName)
                    return pair.Value;
            }
            return null;
        }

        private static bool HoldsKey(paRecord record, string fieldName, object key)
        {
            if (record.Properties == null || !record.Properties.TryGetValue(fieldName, out var property))
                return false;
            return KeyEquals(record.TableName, fieldName, property.Value, key);
        }

        /// <summary>
        /// Values are compared the way the index groups them (strings without case).
        /// </summary>
        private static bool KeyEquals(string tableName, string fieldName, object value, object key)
        {
            if (value == null || key == null)
                return value == null && key == null;
            IEqualityComparer comparer = RecordsIndex.GetValueComparer(tableName, fieldName);
            return comparer != null ? comparer.Equals(value, key) : Equals(value, key);
        }

        #endregion

        #region Dispatch

        /// <summary>
        /// Queues one dispatch of the observable's buffered events on its own queue, so the events
        /// of one observable are delivered in order and never on the updating thread.
        /// </summary>
        public void EnqueueDispatch(IDBObservable observable)
        {
            lock (_pendingLock)
            {
                _pendingDispatches++;
            }
            try
            {
                observable.Enqueue(new UserAction(() =>
                {
                    try
                    {
                        observable.DispatchEvents();
                    }
                    finally
                    {
                        DispatchDone();
                    }
                }));
            }
            catch
            {
                DispatchDone();
                throw;
            }
        }

        /// <summary>
        /// Blocks until every dispatch queued so far has run.
        /// </summary>
        public void WaitForPendingOperations()
        {
            lock (_pendingLock)
            {
                while (_pendingDispatches > 0)
                {
                    System.Threading.Monitor.Wait(_pendingLock);
                }
            }
        }

        private void DispatchDone()
        {
            lock (_pendingLock)
            {
                _pendingDispatches--;
                System.Threading.Monitor.PulseAll(_pendingLock);
            }
        }

        #endregion
    }
}
