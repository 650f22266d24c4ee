using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.Records.Associations;

namespace FolderTreeSync
{
    /// <summary>
    /// Tracks, for one numbered partition of one folder, which nodes have reported their index
    /// data, and reports the partition to the owner exactly once per cycle when it completes.
    /// </summary>
    class PartitionCache
    {
        private readonly ConcurrentDictionary<string, HashSet<string>> table;
        private bool verified;
        private int partition;

        private readonly object syncObj = new object();
        private readonly TenantCache owner;
        private CancellationTokenSource timerCancelSource = new CancellationTokenSource();
        private int remainingNodes;
        private string[] nodes;
        private HashSet<string> allTreeNodes = new HashSet<string>();

        public PartitionCache(int partition, TenantCache owner)
        {
            this.partition = partition;
            allTreeNodes = new HashSet<string>();
            this.owner = owner;
            table = new ConcurrentDictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Can be called in the middle of an index load (assuming it been called at least once before the index load).
        /// </summary>
        public void RegisterNode(string node)
        {
            lock (syncObj)
            {
                // A new node has joined (assuming the node is relevant for this table)
                // make sure we make place for its data.
                table[node] = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Can be called in the middle of an index load (assuming it been called at least once before the index load).
        /// </summary>
        public HashSet<string> ReleaseNode(string node)
        {
            lock (syncObj)
            {
                // Assumption: only one thread is mutating the table.
                HashSet<string> prevData;
                var removed = table.TryRemove(node, out prevData);
                // A node that reports before LoadKeys still lands in allTreeNodes, so LoadKeys can
                // subtract it later; until then remainingNodes may go negative.
                if (allTreeNodes.Add(node))
                {
                    // Counts a node only the first time it reports; a repeat report leaves
                    // remainingNodes unchanged. Example: LoadKeys with three nodes sets 3, and
                    // three distinct ReleaseNode calls reach 0 and verify.
                    var hasAllBouds = --remainingNodes == 0;
                    if (hasAllBouds) VerifyStatus();
                }

                return prevData ?? new HashSet<string>();
            }
        }

        /// <summary>
        /// Can be called in the middle of an index load (assuming it been called at least once before the index load).
        /// </summary>
        public void DiscardNode(string node)
        {
            lock (syncObj)
            {
                // Assumption: only one thread is mutating the table.
                HashSet<string> subTree;
                var removed = table.TryRemove(node, out subTree);
                // A node that already reported, or a partition already verified, must not lower
                // the count again, or a departure would be counted twice.
                if (!allTreeNodes.Contains(node) && !Verified)
                {
                    // A node has left before we loaded its index.
                    var hasAllBouds = --remainingNodes == 0;
                    if (hasAllBouds) VerifyStatus();
                }
            }
        }

        /// <summary>
        /// Can be called in the middle of an index load (assuming it been called at least once before the index load).
        /// </summary>
        public void AddRecord(IndexMemberInfo member)
        {
            // Runs without the lock, and HashSet is not thread-safe; records from nodes not
            // registered are dropped.
            if (table.TryGetValue(member.NodeId, out var ids))
            {
                var added = ids.Add(member.RecordId);
            }
        }

        public IEnumerable<string> GetLoadedKeys()
        {
            lock (syncObj)
            {
                // Returns a copy so callers can enumerate without holding the lock.
                return allTreeNodes.ToArray();
            }
        }

        /// <summary>
        /// guarded by <see cref="syncObj"/>
        /// </summary>
        public bool Verified
        {
            get { return verified; } 
            set { verified = value; }
        }

        public int Partition
        {
            get { return partition; }
            private set { partition = value; }
        }

        /// <summary>
        /// Returns the partition to a fresh state.
        /// </summary>
        public void Reset()
        {
            lock (syncObj)
            {
                allTreeNodes.Clear();

                table.Clear();
                verified = false;
                remainingNodes = 0;
                // Cancelling stops the pending 30-second check from verifying the fresh state.
                timerCancelSource.Cancel();
                timerCancelSource = new CancellationTokenSource();
            }
        }

        public void LoadKeys(string[] nodes)
        {
            lock (syncObj)
            {
                this.nodes = nodes;
                if (nodes != null)
                {
                    // Null nodes leave remainingNodes as it was, so only the timer or later
                    // reports can complete the partition.
                    remainingNodes = nodes.Length;

                    nodes.ForEach(node =>
                    {
                        if (allTreeNodes.Contains(node))
                        {
                            // Some nodes may have joined while index map was loading.
                            remainingNodes--;
                        }
                    });
                }

                // Completes the partition after 30 seconds even if some nodes never report or
                // leave.
                PrepareDelayTimer(TimeSpan.FromSeconds(30));

                // Covers an empty node list, or every listed node having reported before this
                // call.
                if (remainingNodes == 0)
                {
                    VerifyStatus();
                }
            }
        }

        private void PrepareDelayTimer(TimeSpan timeSpan)
        {
            lock (syncObj)
            {
                // Replaces the source without cancelling the previous one, so an earlier timer can
                // still fire; VerifyStatus ignores it once verified.
                timerCancelSource = new CancellationTokenSource();
                var cancelToken = timerCancelSource.Token;

                Task.Run(async () =>
                {
                    // Cancellation makes Delay throw, ending the task before VerifyStatus.
                    await Task.Delay(timeSpan, cancelToken);

                    if (cancelToken.IsCancellationRequested) return;
                    VerifyStatus();
                }, cancelToken);
            }
        }

        private void VerifyStatus()
        {
            lock (syncObj)
            {
                timerCancelSource.Cancel();
                timerCancelSource = new CancellationTokenSource();

                // Guarantees listeners are notified only once until Reset clears the flag.
                if (Verified) return;
                Verified = true;
            }
            // Raised outside the lock so listener code cannot deadlock against this partition.
            owner.ForwardPartitionChanged(Partition);
        }
    }
}
