/*
 * Keeps one TenantCache per folder and applies resets, key loads, partition clears and key
 * discards to the same partition index in every folder. When a partition verifies, PartitionCache
 * calls TenantCache.ForwardPartitionChanged, which comes back through RaisePartitionChanged and
 * fires PartitionChanged with the folder and partition index.
 */
using System.Collections.Generic;
using System;

namespace FolderTreeSync
{
    internal class CacheRegistry
    {
        public readonly Dictionary<string, TenantCache> Groups;

        public CacheRegistry(IEnumerable<string> folders)
        {
            Groups = new Dictionary<string, TenantCache>();
            foreach (var folder in folders)
            {
                // If a folder name repeats, the later TenantCache replaces the earlier one under
                // that key.
                Groups[folder] = new TenantCache(folder, this);
            }
        }

        public event Action<string, int> PartitionChanged;

        public void ResetAll()
        {
            foreach (var view in Groups.Values)
            {
                view.ResetAll();
            }
        }

        internal void RaisePartitionChanged(string folder, int partition)
        {
            PartitionChanged?.Invoke(folder, partition);
        }

        internal void LoadPartitionKeys(int partition, string[] keys)
        {
            foreach (var view in Groups.Values)
            {
                // The partition must fall in 0–35, since each TenantCache holds 36 partitions; any
                // other value throws IndexOutOfRangeException.
                view.partitions[partition].LoadKeys(keys);
            }
        }

        internal void ClearPartition(int partition)
        {
            foreach (var view in Groups.Values)
            {
                view.partitions[partition].Reset();
            }
        }

        internal void DiscardKey(string key)
        {
            foreach (var view in Groups.Values)
            {
                foreach (var table in view.partitions)
                {
                    table.DiscardNode(key);
                }
            }
        }
    }
}
