/*
 * Tracks feed traffic between this association node and each remote node. It keeps outgoing and
 * incoming record counts, a buffer of records waiting for each remote node, a back-off list of
 * nodes reported as not found, and a cache of feed-target members grouped by owner. A remote
 * node's buffer is created only the first time IncrementOutgoing sees that node. Until then,
 * AppendFeed drops records for it and GetNodeUpdates returns nothing. The counters also add to the
 * shared AssociationStats totals, and GetNodeStats merges the per-node maps into one report.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using log4net;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Client.Common;
using CalnoRix.ZalriVio.Client.Common.Records;
using CalnoRix.ZalriVio.Client.Common.Records.StatRecords;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Extensions;

namespace CalnoRix.ZalriVio.Client.Records.Associations
{
    public class AssociationFeedState
    {
        /// <summary>
        /// Back-off window. A node reported as not found at time t is left out of
        /// IncommingFeedNodes until t plus 20 seconds.
        /// </summary>
        private const int UnreachableBackOffSeconds = 20;
        private readonly Stopwatch _sw;
        private readonly IAssociationNodeManager _associationNodeManager;
        private readonly AssociationNode _node;
        private readonly AssociationStats _assocStats;

        private readonly ConcurrentDictionary<string, NodeFeedBuffer> _records =
            new ConcurrentDictionary<string, NodeFeedBuffer>();

        private readonly ConcurrentDictionary<string, int> _sent = new ConcurrentDictionary<string, int>();
        private readonly ConcurrentDictionary<string, int> _recv = new ConcurrentDictionary<string, int>();
        /// <summary>
        /// Maps each node id to the UTC time of its latest NodeWasNotFound call. Entries are only
        /// overwritten, never removed.
        /// </summary>
        private readonly Dictionary<string, DateTime> _unreachable = new Dictionary<string, DateTime>();

        /// <summary>
        /// Outer key is the owner and inner key is the member Id. Every access is made under a lock
        /// on this dictionary.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, AssociationIdInfo>>
            _feedingMembers = new Dictionary<string, Dictionary<string, AssociationIdInfo>>();

        public AssociationFeedState(IAssociationNodeManager manager, AssociationNode node, AssociationStats assocStats)
        {
            _sw = Stopwatch.StartNew();
            _associationNodeManager = manager;
            _node = node;
            _assocStats = assocStats;
        }


        public void AppendFeed(string nodeId, ZalriVioRecordData data)
        {
            NodeFeedBuffer state;
            if(!_records.TryGetValue(nodeId, out state)){return;}
            state.Add(data);
        }

        public void IncrementOutgoing(string nodeId, int count)
        {
            // On a node's first outgoing count, the add factory creates its buffer and seeds
            // Records with that count. It inserts the buffer's stat record into the diagnostics DB
            // only if TryAdd succeeds, so an existing buffer is not registered twice. Later calls
            // add to the running total and copy it into the buffer; counts of 3 then 5 give 8 in
            // both _sent and Records.
            int current = _sent.AddOrUpdate(nodeId, (remoteNodeId) =>
            {
                var newNodeBuffer = new NodeFeedBuffer(remoteNodeId, _sw, _associationNodeManager, _node);
                newNodeBuffer.Records = count;
                if (_records.TryAdd(remoteNodeId, newNodeBuffer))
                {
                    _associationNodeManager.GetDiagnosticsDB().Insert(newNodeBuffer.StatRecord.GetRecord());
                }
                return count;
            }, (remoteNodeId, oldCount) =>
            {
                var newCount = oldCount + count;
                NodeFeedBuffer state;
                if (_records.TryGetValue(remoteNodeId, out state))
                {
                    state.Records = newCount;
                }
                return newCount;
            });
            // The shared total is updated atomically because the stats object is shared across
            // nodes.
            Interlocked.Add(ref _assocStats.OutFeeds, count);
        }

        public void IncrementIncomming(string nodeId, int count)
        {
            // Incoming counts are only tallied here; no buffer is created for the node.
            int current = _recv.AddOrUpdate(nodeId,  remoteNodeId =>  count
            , (remoteNodeId, oldCount) => oldCount + count);
            
            Interlocked.Add(ref _assocStats.InFeeds, count);
        }

        public IEnumerable<string> IncommingFeedNodes()
        {
            // Only nodes with a positive incoming count that are outside the back-off window
            // qualify. InNodes is set to how many qualified on this call.
            var incomming = _recv.Where(update => update.Value > 0 && !NodeWasUnreachableRecently(update.Key))
                .Select(update => update.Key).ToArray();
            _assocStats.InNodes = incomming.Length;
            return incomming;
        }


        private bool NodeWasUnreachableRecently(string nodeId)
        {
            if (_unreachable.ContainsKey(nodeId))
            {
                var now = DateTime.UtcNow;
                // The comparison is strict: a node exactly 20 seconds past its failure is
                // reachable again.
                return now.Subtract(_unreachable[nodeId]) <
                       TimeSpan.FromSeconds(UnreachableBackOffSeconds);
            }

            return false;
        }


        public void NodeWasNotFound(string nodeId)
        {
            if (_unreachable.ContainsKey(nodeId))
            {
                // A repeated failure restarts the back-off window from now.
                _unreachable[nodeId] = DateTime.UtcNow;
            }
            else
            {
                _unreachable.Add(nodeId, DateTime.UtcNow);
            }
        }

        public IEnumerable<ZalriVioRecordData> GetNodeUpdates(string nodeId, int maxItems = Int32.MaxValue)
        {
            NodeFeedBuffer state;
            if (!_records.TryGetValue(nodeId, out state))
            {
                // An unknown node, meaning one that never had outgoing records counted, yields an
                // empty array.
                return new ZalriVioRecordData[0];
            }

            // Dequeue takes up to maxItems records out of the buffer; the default maximum takes
            // them all.
            var pulled = state.Dequeue(maxItems);
            return pulled;
        }

        internal IReadOnlyCollection<NodeFeedBuffer> GetNodeBuffers()
        {
            // The concurrent dictionary is snapshotted with ToArray before projecting to the
            // buffers.
            return _records.ToArray().Select(b => b.Value).ToList();
        }


        public void CacheFeedTarget(string msa, AssociationIdInfo member)
        {
            lock (_feedingMembers)
            {
                if (!_feedingMembers.TryGetValue(msa, out Dictionary<string, AssociationIdInfo> id))
                {
                    id = new Dictionary<string, AssociationIdInfo>();
                    _feedingMembers[msa] = id;
                }

                // A member whose Id is already cached replaces the earlier entry for that owner.
                id[member.Id] = member;
            }
        }

        public void RemoveFeedTarget(string externalOwner, string member)
        {
            lock (_feedingMembers)
            {
                if(!_feedingMembers.TryGetValue(externalOwner, out Dictionary<string,AssociationIdInfo> id)){return;}
                bool removed = id.Remove(member);
                // When an owner's last member is removed, the owner is dropped, so
                // GetAllFeedTargets never reports an empty group.
                if (id.Count == 0)
                {
                    _feedingMembers.Remove(externalOwner);
                }
            }
        }

        public AssociationIdInfo[] GetFeedingMembers(string remoteOwner)
        {
            lock (_feedingMembers)
            {
                if(!_feedingMembers.TryGetValue(remoteOwner, out Dictionary<string, AssociationIdInfo> value)){return new AssociationIdInfo[0];}
                // The values are copied to an array while still under the lock.
                return value.Values.ToArray();
            }
        }

        public RelatedMemberInfo[] GetAllFeedTargets()
        {
            lock (_feedingMembers)
            {
                return _feedingMembers.Select(kvp => new RelatedMemberInfo
                {
                    Key = kvp.Key, Related = kvp.Value.Values.ToArray()
                }).ToArray();
            }
        }

        public RemoteNodeStat[] GetNodeStats()
        {
            var stats = new Dictionary<string,RemoteNodeStat>();

            foreach (var outgoing in _sent)
            {
                // BufferSize -1 marks a node that has counts but no buffer. The third loop
                // overwrites it with QueueSize, so a node with only incoming traffic is reported
                // with BufferSize -1 and Outgoing left unset.
                stats.GetOrAdd(outgoing.Key, () => new RemoteNodeStat
                {
                    BufferSize = -1,
                    Key = outgoing.Key
                }).Outgoing = outgoing.Value;
            }

            foreach (var incomming in _recv)
            {
                stats.GetOrAdd(incomming.Key, () => new RemoteNodeStat
                {
                    BufferSize = -1,
                    Key = incomming.Key
                }).Incomming = incomming.Value;
            }

            foreach (var buff in _records)
            {
                stats.GetOrAdd(buff.Key, () => new RemoteNodeStat
                {
                    BufferSize = -1,
                    Key = buff.Key
                }).BufferSize = buff.Value.QueueSize;
            }

            return stats.Values.ToArray();
        }
    }
}
