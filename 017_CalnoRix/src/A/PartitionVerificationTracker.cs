/*
 * Tracks when one partition counts as verified. Start stores the expected node ids and sets a
 * remaining count, minus nodes already verified, then starts a 30-second timeout. Nodes move from
 * BeginNode, through AddMember calls that collect their record ids, to CompleteNode or
 * AbandonNode, and each first finish lowers the count. When the count reaches zero, or the timeout
 * fires first, MarkVerified sets Verified once and calls owner.I with the partition. Reset clears
 * everything for a new round.
 */
using CalnoRix.ZalriVio.Client.Records.Associations;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace A
{
    internal class PartitionVerificationTracker
    {
        private ConcurrentDictionary<string, HashSet<string>> pendingNodes;
        private bool verified;
        private int partition;
        private int remainingCount;
        private string[] expectedNodes;
        private HashSet<string> verifiedNodes;
        private JOW owner;
        private object syncRoot = new object();
        private CancellationTokenSource timeoutSource = new CancellationTokenSource();
        public PartitionVerificationTracker(int partition, JOW owner)
        {
            Partition = partition;
            verifiedNodes = new HashSet<string>();
            this.owner = owner;
            pendingNodes = new ConcurrentDictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);
        }
        public void BeginNode(string nodeId)
        {
            lock (syncRoot)
            {
                // Opens an empty, case-insensitive set of record ids for the node, replacing any
                // set from an earlier BeginNode of the same id.
                pendingNodes[nodeId] = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            }
        }
        public HashSet<string> CompleteNode(string nodeId)
        {
            lock (syncRoot)
            {
                pendingNodes.TryRemove(nodeId, out HashSet<string> result);
                // HashSet.Add returns false for a node already verified, so a repeated
                // CompleteNode does not lower the count again.
                if (verifiedNodes.Add(nodeId))
                {
                    remainingCount--;
                    if (remainingCount == 0)
                    {
                        MarkVerified();
                    }
                }
                // Returns the record ids gathered since BeginNode, or an empty set if the node was
                // never begun.
                return result ?? new HashSet<string>();
            }
        }
        public void AbandonNode(string nodeId)
        {
            lock (syncRoot)
            {
                pendingNodes.TryRemove(nodeId, out HashSet<string> _);
                // An abandoned node is not added to verifiedNodes. Once the partition is verified,
                // abandoning no longer changes the count.
                if (!verifiedNodes.Contains(nodeId) && !Verified)
                {
                    remainingCount--;
                    if (remainingCount == 0)
                    {
                        MarkVerified();
                    }
                }
            }
        }
        public void AddMember(IndexMemberInfo member)
        {
            // Members of nodes not between BeginNode and CompleteNode or AbandonNode are ignored.
            if (pendingNodes.TryGetValue(member.NodeId, out HashSet<string> value))
            {
                value.Add(member.RecordId);
            }
        }
        public IEnumerable<string> GetVerifiedNodes()
        {
            lock (syncRoot)
            {
                return verifiedNodes.ToArray();
            }
        }
        public bool Verified
        {
            get
            {
                return verified;
            }
            set
            {
                verified = value;
            }
        }
        public int Partition
        {
            get
            {
                return partition;
            }
            private set
            {
                partition = value;
            }
        }
        public void Reset()
        {
            lock (syncRoot)
            {
                verifiedNodes.Clear();
                pendingNodes.Clear();
                Verified = false;
                remainingCount = 0;
                // Cancels the running timeout so an old timer cannot mark the new round verified.
                timeoutSource.Cancel();
                timeoutSource = new CancellationTokenSource();
            }
        }
        public void Start(string[] nodeIds)
        {
            lock (syncRoot)
            {
                expectedNodes = nodeIds;
                // With null nodeIds, remainingCount keeps its current value. Right after Reset
                // that value is 0, so the partition is verified at once.
                if (nodeIds != null)
                {
                    remainingCount = nodeIds.Length;
                    nodeIds.ForEach(DiscountVerifiedNode);
                }
                StartTimeout(TimeSpan.FromSeconds(30d));
                if (remainingCount == 0)
                {
                    MarkVerified();
                }
            }
        }
        private void StartTimeout(TimeSpan timeout)
        {
#pragma warning disable CS4014
            lock (syncRoot)
            {
                timeoutSource = new CancellationTokenSource();
                CancellationToken cancellationToken = timeoutSource.Token;
                Task.Run(async delegate
                {
                    // If the token is cancelled during the delay, Task.Delay throws and the task
                    // ends without calling MarkVerified.
                    await Task.Delay(timeout, cancellationToken);
                    // Also guards against a cancel that happens after the delay has already
                    // finished.
                    if (!cancellationToken.IsCancellationRequested)
                    {
                        MarkVerified();
                    }
                }, cancellationToken);
            }
#pragma warning restore CS4014
        }
        private void MarkVerified()
        {
            // Any later trigger, whether the count reaching zero or the timeout, cancels the timer
            // and returns early once Verified is set. Because of this, owner.I runs once per
            // round.
            lock (syncRoot)
            {
                timeoutSource.Cancel();
                timeoutSource = new CancellationTokenSource();
                if (Verified)
                {
                    return;
                }
                Verified = true;
            }
            // Called after this method's own lock is released. When reached from CompleteNode,
            // AbandonNode or Start, the caller's lock on syncRoot is still held, since Monitor
            // locks are reentrant.
            owner.I(Partition);
        }
        private void DiscountVerifiedNode(string nodeId)
        {
            // Runs under Start's lock. It discounts nodes already verified before Start was
            // called.
            if (verifiedNodes.Contains(nodeId))
            {
                remainingCount--;
            }
        }
    }
}
