/*
 * Keeps records in memory, keyed by ID with a case-insensitive dictionary, with add, remove,
 * lookup, filter and paging over its values.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.Records;
using System.Collections.Concurrent;
using System.Diagnostics;

namespace A
{
    internal partial class LocalRecordStore
    {
        private ILog log;
        public LocalRecordStore()
        {
            log = LogManager.GetLogger("VirtualAgent");
            // Because of this comparer, IDs that differ only in case refer to the same entry.
            J = new Dictionary<string, CalnoRix.ZalriVio.Client.Records.paRecord>(StringComparer.InvariantCultureIgnoreCase); // usually local records will ignore case when requested
        }
        public Dictionary<string, CalnoRix.ZalriVio.Client.Records.paRecord> Records
        {
            get
            {
                return J;
            }
        }
        public void Add(CalnoRix.ZalriVio.Client.Records.paRecord record)
        {
            try
            {
                string id = record.ID;
                // Dictionary.Add throws on an ID that is already present, or on a null ID. The
                // failure is logged with the record's ID and entity name and then rethrown.
                Records.Add(id, record);
            }
            catch (Exception ex)
            {
                log.Error(ex);
                log.Debug("Failed to add record " + record.ID + " " + record.EntityName);
                throw;
            }
        }
        public void Remove(CalnoRix.ZalriVio.Client.Records.paRecord record)
        {
            string id = record.ID;
            // Removing an ID that is not stored does nothing.
            Records.Remove(id);
        }
        public paRecord Get(string id)
        {
            return Records.GetValueOrDefault(id, null);
        }
        public IEnumerable<paRecord> Find<T>(Func<paRecord, bool> predicate)
        {
            // Lazy: the predicate runs over the live values when the result is enumerated, and
            // changing the store during that enumeration throws.
            return Records.Values.Where(predicate);
        }
        internal IEnumerable<paRecord> GetAll()
        {
            // The Select wrapper keeps callers from casting the result back to the dictionary's
            // value collection.
            return Records.Values.Select(record => record);
        }
        internal IEnumerable<paRecord> GetPage(int skip, int take)
        {
            IEnumerable<paRecord> page = Records.Values.Skip(skip);
            // A take of zero or less means no limit. For example, skip 10, take 0 returns every
            // record after the first ten.
            if (take <= 0)
            {
                return page;
            }
            return page.Take(take);
        }
    }
}
