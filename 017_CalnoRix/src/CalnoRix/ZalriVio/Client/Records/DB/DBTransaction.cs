/*
 * Collects pending record, stress, channel and raw database updates in an ordered list and hands
 * them to the records database as one batch when Commit is called. Every add method and every read
 * or swap of the list takes m_updatesLock, so several threads can queue into the same transaction.
 * AddRecordOrUpdateIfAlreadyInBatch checks the list to turn a repeat addition into a modification.
 * For source-update or connectivity transactions, modification data first passes through the
 * association manager's filter. Filter lets a caller pull one table's updates out of the
 * transaction before it is committed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FolderTreeSync;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;


namespace CalnoRix.ZalriVio.Client.Records.DB
{
    public class DBTransaction : IDBTransaction
    {
        private object m_tag;
        private IRecordsDB m_recordsDB;
        /// <summary>
        /// Copied onto the batch in Commit; the two-argument constructor leaves it at its default.
        /// </summary>
        private Guid m_clientID;

        /// <summary>
        /// Read when each Addition is created, so changing it affects only additions queued
        /// afterwards.
        /// </summary>
        private bool m_ignoreNewAdditionsIfExist;
        private DBTransactionType m_transactionType;

        internal DBTransaction(IRecordsDB recordsDB, DBTransactionType type, Guid clientID)
            : this(recordsDB, type)
        {
            this.m_clientID = clientID;
        }

        /// <summary>
        /// Pending updates in call order. Filter replaces this list with a new one, which is why
        /// access goes through the separate m_updatesLock object rather than locking the list
        /// itself.
        /// </summary>
        private List<DBUpdate> m_updates = new List<DBUpdate>();
        private object m_updatesLock = new object();

        internal DBTransaction(IRecordsDB recordsDB, DBTransactionType type)
        {
            this.m_recordsDB = recordsDB;
            this.TransactionType = type;
        }

        public object Tag
        {
            get { return m_tag; }
            set { m_tag = value; }
        }

        public bool IgnoreNewAdditionsIfExist
        {
            get { return m_ignoreNewAdditionsIfExist; }
            set { m_ignoreNewAdditionsIfExist = value; }
        }

        public bool HasUpdates
        {
            get { return this.m_updates.Count > 0; }
        }

        public DBTransactionType TransactionType
        {
            get { return m_transactionType; }
            private set { m_transactionType = value; }
        }

        /// <summary>
        /// Queues the addition unconditionally, without the pending-duplicate check done in
        /// AddRecordOrUpdateIfAlreadyInBatch.
        /// </summary>
        public void AddRecord(paRecord record, bool connectivity = false)
        {
            lock (m_updatesLock)
            {
                this.m_updates.Add(new Addition(record)
                {
                    IsConnectivityEvent = connectivity,
                    OnlyIfRecordNotExit = this.IgnoreNewAdditionsIfExist
                });
            }
        }

        public void AddRecordOrUpdateIfAlreadyInBatch(paRecord record, ZalriVioRecordData updateData, bool connectivity = false)
        {
            lock (m_updatesLock)
            {
                // A pending Addition or Modification for the same table and record id turns this
                // call into a Modification built from updateData; the record argument is then not
                // used.
                if (this.UpdateAlreadyInBatch(updateData))
                {
                    if (this.TransactionType == DBTransactionType.SourceUpdates || this.TransactionType == DBTransactionType.Connectivity)
                    {
                        // Filtering happens before queuing, so the Modification carries the
                        // filtered data, as in Update.
                        m_recordsDB.AssociationManager.FilterInformationSourceUpdates(updateData);
                    }

                    this.m_updates.Add(new Modification(updateData));
                }
                else
                {
                    this.m_updates.Add(new Addition(record) 
                    { 
                        IsConnectivityEvent = connectivity, 
                        OnlyIfRecordNotExit = this.IgnoreNewAdditionsIfExist 
                    });
                }
            }
        }

        /// <summary>
        /// Scans only Additions and Modifications. Table names compare ordinally ignoring case and
        /// record ids compare invariantly ignoring case, so a pending Addition for table Hosts, id
        /// a1 matches data for table hosts, id A1. Callers must already hold m_updatesLock.
        /// </summary>
        private bool UpdateAlreadyInBatch(ZalriVioRecordData record)
        {
            foreach (DBUpdate update in this.m_updates.Where(dbUpdate => string.Equals(dbUpdate.TableName, record.TableName, StringComparison.OrdinalIgnoreCase)))
            {
                if (update.UpdateType == DBUpdateType.Addition)
                {
                    if (string.Equals(((Addition)update).Record.ID, record.RecordId, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return true;
                    }
                }
                else if (update.UpdateType == DBUpdateType.Modification)
                {
                    if (string.Equals(((Modification)update).LatestData.RecordId, record.RecordId, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public void Update(ZalriVioRecordData data)
        {
            // Here the filter runs before the lock is taken; only the list append is locked.
            if (this.TransactionType == DBTransactionType.SourceUpdates || this.TransactionType == DBTransactionType.Connectivity)
            {
                m_recordsDB.AssociationManager.FilterInformationSourceUpdates(data);
            }

            lock (m_updatesLock)
            {
                this.m_updates.Add(new Modification(data));
            }
        }

        /// <summary>
        /// Invalidate the stress data because its definitions have changed
        /// </summary>
        /// <param name="specificCounters">Specific counters to affect</param>
        public void InvalidateStress(string tableName, string recordID, IEnumerable<string> specificCounters = null)
        {
            lock (m_updatesLock)
            {
                // No reason is passed, so entries queued here keep the constructor default
                // SettingsChanged.
                this.m_updates.Add(new StressInvalidationUpdate(tableName, recordID, specificCounters));
            }
        }

        public void RemoveRecord(string tableName, string recordID, bool connectivity = false)
        {
            lock (m_updatesLock)
            {
                this.m_updates.Add(new RecordRemovalUpdate(tableName, recordID) { IsConnectivityEvent = connectivity });
            }
        }

        public void AddChannel(ChannelInfo c)
        {
            lock (m_updatesLock)
            {
                this.m_updates.Add(new ChannelAdditionUpdate(c));
            }
        }

        public void RemoveChannel(Guid id)
        {
            lock (m_updatesLock)
            {
                this.m_updates.Add(new ChannelRemovalUpdate(id));
            }
        }

        public void AddDBUpdate(DBUpdate update)
        {
            lock (m_updatesLock)
            {
                // Accepts any DBUpdate subclass, including kinds such as AssociationFeedUpdate
                // that no other method here creates.
                this.m_updates.Add(update);
            }
        }

        public void Commit()
        {
            lock (m_updatesLock)
            {
                // The pending list is handed over under the lock, so no add can interleave while
                // BatchUpdate runs. Nothing in this method clears the list afterwards, so
                // HasUpdates stays true after a commit.
                DBUpdateBatch batch = new DBUpdateBatch(this.m_updates)
                {
                    TransactionType = this.TransactionType,
                    Tag = this.Tag,
                };

                batch.TransactionType = this.TransactionType;
                batch.ClientId = this.m_clientID;

                this.m_recordsDB.BatchUpdate(batch);
            }
        }

        public List<DBUpdate> GetDBUpdates(DBUpdateType type, string tableName)
        {
            lock (m_updatesLock)
            {
                // Returns a new list, so callers can iterate it without the lock. The table name
                // compares with case-sensitive ==, unlike the case-insensitive match in
                // UpdateAlreadyInBatch.
                return this.m_updates.Where(u => u.UpdateType == type && u.TableName == tableName).ToList();
            }
        }

        /// <summary>
        /// Removes and returns every pending update whose table name equals tableName exactly,
        /// leaving the rest in their original order. Example: pending [A:Hosts, B:Users, C:Hosts]
        /// with tableName Hosts returns [A, C] and leaves [B].
        /// </summary>
        public List<DBUpdate> Filter(string tableName)
        {
            List<DBUpdate> filtered = new List<DBUpdate>();

            lock (m_updatesLock)
            {
                List<DBUpdate> remaining = new List<DBUpdate>();

                // Grouping on a bool yields at most two groups. If nothing falls outside
                // tableName, remaining stays the empty list it started as; an empty pending list
                // yields no groups, so both lists come back empty.
                foreach (var grouping in this.m_updates.GroupBy(u => tableName == u.TableName))
                {
                    if (grouping.Key)
                    {
                        filtered.AddRange(grouping);
                    }
                    else
                    {
                        remaining = grouping.ToList();
                    }
                }

                this.m_updates = remaining;
            }

            return filtered;
        }
    }
}
