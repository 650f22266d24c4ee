using System.Collections.Generic;

namespace vCenterAccessor
{
    /// <summary>
    /// The records of one collection pass, keyed by their object key, as vCenterFactory.CreateRecords
    /// makes them.
    /// </summary>
    public class vmDataCollector
    {
        private readonly Dictionary<string, vmRecord> _records;

        public vmDataCollector(Dictionary<string, vmRecord> records)
        {
            _records = records;
        }

        /// <summary>
        /// The record of the key, or null for one not collected.
        /// </summary>
        public vmRecord GetRecord(string key)
        {
            vmRecord record;
            _records.TryGetValue(key, out record);
            return record;
        }
    }
}
