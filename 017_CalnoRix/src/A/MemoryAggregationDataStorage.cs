/*
 * Keeps the latest aggregation snapshot in memory. Store replaces the snapshot with clones of the
 * given items, each prepared for serialization, and GetAggregatedData returns that snapshot.
 */
using log4net;
using CalnoRix.ZalriVio.Schema;
using System.Collections.Generic;

namespace A
{
    /// <summary>
    /// In-memory implementation of IAggregationDataStorage
    /// Stores aggregation data in memory
    /// </summary>
    internal class MemoryAggregationDataStorage : IAggregationDataWriter, IAggregationDataStorage, IAggregationDataReader
    {
        /// <summary>
        /// Null until Store is first called, so readers of GetAggregatedData must handle a null
        /// result.
        /// </summary>
        private IReadOnlyCollection<ZalriVioRecordData> AggregationData { get; set; }

        public void Store(IReadOnlyCollection<ZalriVioRecordData> data)
        {
            var storeList = new List<ZalriVioRecordData>();
            foreach (var item in data)
            {
                // Each item is cloned before preparation, so the preparation step runs on the
                // clone rather than on the caller's item.
                var cloned = item.Clone();
                cloned.PrepareUpdatesForSerializations();
                storeList.Add(cloned);
            }
            // The whole collection is swapped in one assignment, so the previous snapshot is
            // dropped, never merged.
            AggregationData = storeList;
        }

        public IReadOnlyCollection<ZalriVioRecordData> GetAggregatedData()
        {
            return AggregationData;
        }
    }
}
