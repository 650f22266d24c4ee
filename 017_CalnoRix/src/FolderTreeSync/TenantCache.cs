/*
 * Holds 36 partition caches for one folder and passes each partition's verification up to the
 * registry, tagged with this folder's key.
 */
using System.Collections.Generic;

namespace FolderTreeSync
{
    class TenantCache
    {
        private readonly CacheRegistry owner;
        private readonly string refAddr;
        public PartitionCache[] partitions;

        public TenantCache(string refAddr, CacheRegistry owner)
        {
            this.refAddr = refAddr;
            this.owner = owner;
            // Indices 0–35 are the only valid partition arguments for CacheRegistry's
            // per-partition calls.
            partitions = new PartitionCache[36];
            for (int i = 0; i < partitions.Length; i++)
            {
                partitions[i] = new PartitionCache(i, this);
            }
        }

        public void ResetAll()
        {
            var actions = partitions;
            actions.ForEach(table => table.Reset());
        }

        internal void ForwardPartitionChanged(int partition)
        {
            // refAddr is the folder key that the CacheRegistry constructor passed in.
            owner.RaisePartitionChanged(refAddr, partition);
        }
    }
}
