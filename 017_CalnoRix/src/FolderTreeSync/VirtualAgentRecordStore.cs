/*
 * Keeps paRecords in memory, keyed by record ID and compared case-insensitively using the
 * invariant culture. Records are added, removed and looked up by ID, and can also be filtered by a
 * predicate or read in pages over the dictionary's values.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.Common;

namespace FolderTreeSync
{
    class VirtualAgentRecordStore
    {
        readonly Dictionary<string, paRecord> m_records;
        log4net.ILog logger = log4net.LogManager.GetLogger("VirtualAgent");
        public VirtualAgentRecordStore()
        {
            m_records = new Dictionary<string, paRecord>(StringComparer.InvariantCultureIgnoreCase);
        }

        public Dictionary<string, paRecord> Records { get { return m_records; } }

        /// <summary>
        /// Dictionary.Add throws ArgumentException on a duplicate ID, including one that differs
        /// only in case; the error, the ID and the entity name are logged and the exception is
        /// rethrown.
        /// </summary>
        public void AddRecord(paRecord record)
        {
            try
            {
                var id = record.ID;

                Records.Add
                (
                    id
                    ,
                    record
                );
            }
            catch(Exception e)
            {
                logger.Error(e);
                logger.Debug("Failed to add record " + record.ID + " " + record.EntityName);
                throw;
            }
        }

        public void RemoveRecord(paRecord record)
        {
            var id = record.ID;

            // Removing an ID that is not present returns false and has no other effect.
            var removed = Records.Remove(id);
        }

        public paRecord GetRecord(string recordId)
        {
           // Returns default when no record has that ID.
           return  Records.GetValueOrDefault(recordId);
        }

        /// <summary>
        /// The query is lazy and runs over the live dictionary when it is enumerated, not when this
        /// method is called.
        /// </summary>
        public IEnumerable<paRecord> FindRecords<T>(Func<paRecord, bool> predicate)
        {
            return Records.Values.Where(predicate);
        }

        internal IEnumerable<paRecord> GetAllRecords()
        {
            return Records.Values.Select(record => record);
        }

        /// <summary>
        /// A take of zero or less means no limit, so skip 10 with take 0 returns every record after
        /// the first 10; the order is the dictionary's enumeration order.
        /// </summary>
        internal IEnumerable<paRecord> GetRecordRange(int skip, int take)
        {
            IEnumerable<paRecord> records = Records.Values.Skip(skip);
            if (take <= 0)
            {
                return records;
            }
            return records.Take(take);
        }
    }
}
