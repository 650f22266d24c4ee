/*
 * Keeps a snapshot of per-folder record data, keyed by record id, together with the folder list
 * that came with it, behind a reader-writer lock. Update builds the new dictionary outside the
 * lock and then swaps both references under the write lock, so readers see either the old pair or
 * the new pair. Each lock attempt waits at most 1000 ms. On timeout, Update keeps the old
 * snapshot, GetByKeys returns an empty list with null folders, and GetList returns null.
 */
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Schema;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    public class LeafFolderStatsCache : ILeafFoldersStatsCache, IDisposable
    {
        private Dictionary<string, ZalriVioRecordData> _records;
        private IEnumerable<paFolderRecord> _cachedFolders;
        private readonly ReaderWriterLockSlim _lockSlim = new ReaderWriterLockSlim();

        public LeafFolderStatsCache()
        {
            _records = new Dictionary<string, ZalriVioRecordData>();
        }

        public void Dispose()
        {
            _records.Clear();
            _lockSlim?.Dispose();
        }

        public IReadOnlyCollection<ZalriVioRecordData> GetByKeys(IEnumerable<string> folderKeys, out IEnumerable<paFolderRecord> allFolders)
        {
            var subrecords = new List<ZalriVioRecordData>();
            // Stays null if the read lock is not taken, so callers must check the returned list
            // before using the folders.
            allFolders = null;

            if (_lockSlim.TryEnterReadLock(1000))
            {
                try
                {
                    foreach (var folderKey in folderKeys)
                    {
                        // Keys with no cached record are skipped, so the result can be shorter
                        // than folderKeys.
                        if (_records.TryGetValue(folderKey, out ZalriVioRecordData record))
                        {
                            subrecords.Add(record);
                        }
                    }

                    allFolders = _cachedFolders;
                }
                finally
                {
                    _lockSlim.ExitReadLock();
                }
            }

            return subrecords;
        }

        public void Update(IEnumerable<ZalriVioRecordData> records, IEnumerable<paFolderRecord> folders)
        {
            // ToDictionary throws on a duplicate or null RecordId. This happens before the lock is
            // taken, so the cache is left unchanged.
            var newCache = records.ToDictionary(record => record.RecordId, record => record);
            if (_lockSlim.TryEnterWriteLock(1000))
            {
                try
                {
                    _records = newCache;
                    _cachedFolders = folders;
                }
                finally
                {
                    _lockSlim.ExitWriteLock();
                }
            }
        }

        public IEnumerable<ZalriVioRecordData> GetList()
        {
            IEnumerable<ZalriVioRecordData> cachedFolderRecords;
            if (_lockSlim.TryEnterReadLock(1000))
            {
                try
                {
                    // The Values view belongs to the dictionary current at this moment. A later
                    // Update replaces the dictionary rather than changing it, so the view keeps
                    // showing this snapshot.
                    cachedFolderRecords = _records.Values;
                }
                finally
                {
                    _lockSlim.ExitReadLock();
                }
            }
            else
            {
                return null;
            }
            return cachedFolderRecords;
        }
    }
}
