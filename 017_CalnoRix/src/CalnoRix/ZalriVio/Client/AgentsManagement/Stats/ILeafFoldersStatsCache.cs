/*
 * Defines the aggregation kinds and a disposable cache of leaf-folder stats records. The cache is
 * updated from records and folders together, and can be read in full or by folder keys.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    public enum AggMethod { None, Sum, Avg, Min, Max, Append, DistinctCount, MinIgnoringNA }

    public interface ILeafFoldersStatsCache : IDisposable
    {
        void Update(IEnumerable<ZalriVioRecordData> records, IEnumerable<paFolderRecord> folders);
        IEnumerable<ZalriVioRecordData> GetList();
        /// <summary>
        /// Alongside the matching records, folders come back through an out parameter, which the
        /// implementation must assign on every return.
        /// </summary>
        IReadOnlyCollection<ZalriVioRecordData> GetByKeys(IEnumerable<string> folderKeys, out IEnumerable<paFolderRecord> allFolders);
    }
}
