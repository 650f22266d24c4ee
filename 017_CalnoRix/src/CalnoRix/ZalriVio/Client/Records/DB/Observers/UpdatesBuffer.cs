/*
 * Queues association additions, association removals and record property modifications in memory,
 * in call order, for a later single transactional write to a named records database. A
 * case-insensitive index maps record IDs to their queued list nodes, so removing an association
 * can drop its pending entries in place. Every mutation runs under one private lock, and Commit
 * copies the queue into a transaction, clears all state, then commits. Reads check buffered
 * associations before falling back to the database.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using FolderTreeSync;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.Records.Associations;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.Records.DB.Observers
{
    /// <summary>
    /// Exception that carries only a message; nothing in this buffer throws it.
    /// </summary>
    public class ObservableAlreadyActivatedException : Exception
    {
        public ObservableAlreadyActivatedException(string message) : base(message) { }
    }

    /// <summary>
    /// A buffer of updates that can be committed into the records database
    /// </summary>
    public class UpdatesBuffer
    {
        private string _dbName;

        /// <summary>
        /// Pending updates in insertion order; Commit replays them into the transaction in this
        /// order.
        /// </summary>
        private LinkedList<DBUpdate> _dbUpdates = new LinkedList<DBUpdate>();
        /// <summary>
        /// Associations added since the last reset, keyed case-insensitively by record ID, so "ab"
        /// and "AB" collide.
        /// </summary>
        private Dictionary<string, AssociationRecord> _associations = new Dictionary<string, AssociationRecord>(StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// Maps a record ID to every queued node for it: association additions under the
        /// association ID, and modifications under the modified record's ID.
        /// </summary>
        private ConcurrentDictionary<string, HashSet<LinkedListNode<DBUpdate>>> _dictAssociationIndex = new ConcurrentDictionary<string, HashSet<LinkedListNode<DBUpdate>>>(StringComparer.InvariantCultureIgnoreCase);
        /// <summary>
        /// Shared counter object; Owners rises by one per add and falls by one per remove call.
        /// </summary>
        private AssociationStats _stats;

        /// <summary>
        /// Monitor locks are reentrant, which lets AddAssoication call UpdateRecord while holding
        /// this lock.
        /// </summary>
        private object _lock = new object();

        public UpdatesBuffer(string name, AssociationStats stats = null)
        {
            _dbName = name;
            _stats = stats;

            // With no stats passed in, the buffer counts into its own private instance.
            if(_stats == null)
            {
                _stats = new AssociationStats();
            }
        }

        #region Association Updates
        public void AddAssoication(AssociationRecord record, string reason = null)
        {
            lock (_lock)
            {
                // The counter changes even if the same ID is added twice; the returned value is
                // not used.
                var ownersAfterAdd = Interlocked.Increment(ref _stats.Owners);

                // A second add of the same ID appends another node and overwrites the dictionary
                // entry.
                LinkedListNode<DBUpdate> node = _dbUpdates.AddLast(new Addition(record) { IsAssociationRecord = true });
                _associations[record.ID] = record;
                _dictAssociationIndex.GetOrAdd(record.ID, _ => new HashSet<LinkedListNode<DBUpdate>>()).Add(node);

                // Add AssociationMask Information
                if (record.Owner.Properties.ContainsKey("AssociationMask"))
                {
                    // When the owner has an AssociationMask property, a modification keyed by the
                    // owner's ID is queued right after the addition, carrying the flag and reason.
                    var data = new ZalriVioRecordData(record.Owner.EntityName, record.Owner.ID);
                    data.AddOrUpdateProperty("AssociationMask", record.AttendanceFlag);
                    data.AddOrUpdateProperty("PromoteReason", reason);
                    UpdateRecord(data);
                }
            }
        }

        /// <summary>
        /// Example: after adding "A1", removing "a1" deletes its queued nodes and dictionary entry
        /// and queues nothing; removing "B2" that was never added appends a RecordRemovalUpdate.
        /// </summary>
        public void RemoveAssoication(string id)
        {
            lock (_lock)
            {
                var ownersAfterRemove = Interlocked.Decrement(ref _stats.Owners);

                // This also discards any queued modifications whose record ID equals this ID.
                if (_dictAssociationIndex.TryRemove(id, out var set))
                {
                    foreach (var node in set)
                    {
                        _dbUpdates.Remove(node);
                    }
                }

                if (_associations.ContainsKey(id))
                {
                    _associations.Remove(id);
                    return; // Not present in _dictAssociationIndex
                }
                else
                {
                    // The association is not buffered, so its deletion must be sent to the
                    // database.
                    LinkedListNode<DBUpdate> node = _dbUpdates.AddLast(new RecordRemovalUpdate(_dbName, id) { IsAssociationRecord = true });
                }
            }
        }
        #endregion Association Updates

        /// <summary>
        /// Update a given record
        /// </summary>
        public void UpdateRecord(ZalriVioRecordData data)
        {
            // Returns before taking the lock, so empty updates are never queued.
            if (data.Properties.Count == 0)
            {
                return; // Property updates with no property is undefined!
            }

            lock (_lock)
            {
                LinkedListNode<DBUpdate> node = _dbUpdates.AddLast(new Modification(data));

                // Indexing by record ID lets a later RemoveAssoication with the same ID discard
                // this modification.
                _dictAssociationIndex.GetOrAdd(data.RecordId, _ => new HashSet<LinkedListNode<DBUpdate>>()).Add(node);
            }
        }

        /// <summary>
        /// Update a range of records. Quick helper around UpdateRecord
        /// </summary>
        public void UpdateRange(IEnumerable<ZalriVioRecordData> data)
        {
            foreach (var update in data)
            {
                UpdateRecord(update);
            }
        }

        /// <summary>
        /// Get an association for an ID if it exists.
        /// </summary>
        public AssociationRecord GetAssociation(string id, IRecordsDB recordsDB)
        {
            // Check the buffered associations first
            lock (_lock)
            {
                // A buffered association wins over the database copy, so uncommitted additions are
                // visible.
                if (_associations.TryGetValue(id, out AssociationRecord result))
                {
                    return result;
                }
            }

            // not found, then we need to go to the db
            return (recordsDB.GetRecord(_dbName, id) as AssociationRecord);
        }

        /// <summary>
        /// Commit a updates buffer to a records database.
        /// </summary>
        public void Commit(IRecordsDB recordsDB)
        {
            // The transaction is created outside the lock; only copying and clearing are
            // serialized.
            DBTransaction transaction = recordsDB.CreateTransaction(DBTransactionType.AssociationUpdates);
            lock (_lock)
            {
                // Updates are handed over in queue order, so an addition precedes its owner's mask
                // modification.
                foreach (var update in _dbUpdates)
                {
                    transaction.AddDBUpdate(update);
                }

                // Clearing happens before transaction.Commit but after every update has been
                // added, so a failing commit leaves the buffer already empty.
                Reset();
                transaction.Commit();
            }
        }

        /// <summary>
        /// Takes no lock itself; Commit calls it while holding the lock.
        /// </summary>
        public void Reset()
        {
            _dbUpdates.Clear();
            _associations.Clear();
            _dictAssociationIndex.Clear();
        }
    }
}
