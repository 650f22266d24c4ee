/*
 * A single shared WCF service instance keeps one PartitionedDictionary of matches per link id,
 * built from the association node's property indices, alongside a CacheRegistry that tracks
 * per-partition state for the same link ids. Update routes each incoming link event by its first
 * item's link id, then changes the index, the registry, or both. Partition and node lifecycle
 * calls clear or reload that state across every link. When the registry raises PartitionChanged,
 * the matches for that link and partition are validated again. Failures inside Update are logged
 * and sent to the stats controller rather than rethrown.
 */
using System;
using System.Collections.Generic;

using System.Linq;
using System.ServiceModel;


using log4net;


using FolderTreeSync;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Stats;

namespace CalnoRix.ZalriVio.Client.Records.Associations
{
    /// <summary>
    /// One instance serves all calls, and calls may run concurrently; linkMap gains keys only in
    /// the constructor, so later calls only read it.
    /// </summary>
    [ServiceBehavior(UseSynchronizationContext = false, 
        InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true,
        ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class AssociationLinkNode : ILinkNode
    {
        public const string EndpointAddress = "v1/assoclinks";
        
        /// <summary>
        /// Maps a link id to its partitioned index of record matches.
        /// </summary>
        private readonly Dictionary<string, PartitionedDictionary> linkMap;
        /// <summary>
        /// Holds per-link groups of per-partition view models, which record keep-alives,
        /// verification and pending validation.
        /// </summary>
        private readonly CacheRegistry _viewModel;
        private readonly IStatsController _statsController;
        private static readonly ILog Log = LogManager.GetLogger("Cluster.Associations.AssociationLinkNode");
        public NamedAssociationDescriptor AssocDescriptor { get; private set; }
        public string MembershipId { get; set; }

        /// <summary>
        /// linkMap must be filled before the CacheRegistry is created, because the registry takes
        /// its keys; the change handler is attached last. Two indices with the same LinkId leave
        /// only the later one.
        /// </summary>
        public AssociationLinkNode(AssociationNode node, IMatchEventsQueueFactory factory)
        {
            AssocDescriptor = node.NamedAssoication;
            linkMap = new Dictionary<string, PartitionedDictionary>();
            node.GetPropertyIndices().ForEach(item =>
            {
                linkMap[item.LinkId] = new PartitionedDictionary(
                    factory.Create(item, false), 
                    node.NamedAssoication,
                    36);
            });
            _viewModel = new CacheRegistry(linkMap.Keys);
            _viewModel.PartitionChanged += OnUpdateRecordLink;
            _statsController = StatsController.GetController();
        }

        /// <summary>
        /// Raised by the registry with a link id and a partition number; it validates only that
        /// link's matches in that partition.
        /// </summary>
        private void OnUpdateRecordLink(string linkId, int i)
        {
            ValidateMatches(linkId, i);
        }

        #region Get Flat Map
        /// <summary>
        /// Get a flattened list of LocalMatch instances
        /// </summary>
        public IEnumerable<(string linkId, int recordId, LocalMatch matches)> FlatMap() 
        {
            // Returns a (link id, record id, match) triple for every entry of every link,
            // including entries with no Representative.
            return linkMap.SelectMany(linkIdDictionaryKvp =>
                linkIdDictionaryKvp.Value.FlatList().Select(recordMatches =>
                    (linkIdDictionaryKvp.Key, recordMatches.Item1, recordMatches.Item2)
                    ));
        }

        public IEnumerable<(int recordId, LocalMatch matches)> FlatMap(string linkId)
        {
            // A null link id is looked up as the empty string, and only entries that have a
            // Representative are returned.
            return linkMap.GetValueOrDefault(linkId ?? string.Empty, null)
                .FlatList().Where(recordMatches => recordMatches.Item2.Representative != null)
                .Select(recordMatches => (recordMatches.Item1, recordMatches.Item2));
        }
    
        #endregion
        
        #region Update
        /// <summary>
        /// The whole batch shares one try block, so an exception on one event skips all events
        /// after it.
        /// </summary>
        public void Update(LinkRequest request)
        {
            try
            {
                if (request.Events == null)
                {
                    return;
                }

                foreach (var @event in request.Events)
                {
                    // Only the first item is checked, because routing and most cases read Items[0]
                    // alone.
                    if (@event.Items == null || @event.Items[0] == null)
                    {
                        Log.Error("Invalid event recieved on link node, missing linkId data");
                        continue;
                    }

                    if (!linkMap.TryGetValue(@event.Items[0].LinkId, out var linkIndex))
                    {
                        Log.Error($"Invalid event recieved on link node, LinkNode not found for id={@event.Items[0].LinkId}");
                        continue;
                    }

                    var item = @event.Items[0];
                    switch (@event.EventType)
                    {
                        case LinkEventType.KeepAlive:
                            // Order is used as the partition number, so the keep-alive is recorded
                            // against the sending node in that partition.
                            _viewModel.Groups[item.LinkId].PartitionedViewModel[item.Order].KeepAlive(item.NodeId);
                            break;
                        case LinkEventType.ItemAdded:
                            linkIndex.Add(@event.Items[0]);
                            break;
                        case LinkEventType.ItemUpdated:
                            // HasRemoteNotation is read before the item is stored. The item is
                            // always marked pending in its own partition, but matches are
                            // validated at once only when the representative's partition is
                            // already Verified.
                            var hasRepresentative = item.HasRemoteNotation();
                            var partition = linkIndex.AddSnapshotItemAndGetPartition(item);
                            if (hasRepresentative)
                            {
                                var representativePartition = linkIndex.GetPartition(item);
                                if (_viewModel.Groups[item.LinkId].PartitionedViewModel[representativePartition].Verified)
                                {
                                    linkIndex.ValidateMatches(item);
                                }
                            }
                            _viewModel.Groups[item.LinkId].PartitionedViewModel[partition].PendingValidation(item);
                            break;
                        case LinkEventType.ItemRemoved:
                            linkIndex.Remove(@event.Items[0].RecordId, @event.Items[0].Value, @event.OwnerMembers);
                            break;
                        case LinkEventType.ItemCancelled:
                            // A cancellation that carries a second item passes both items to
                            // UpdateRepresentative; a lone item produces only a debug log.
                            if (@event.Items.Length == 2)
                            {
                                linkIndex.UpdateRepresentative(@event.Items[0], @event.Items[1], @event.OwnerMembers);
                            }
                            else
                            {
                                Log.Debug($"Updating item CANCELED to dist index. link: {item.LinkId}, id: {item.RecordId}, value: {item.Value}, order: {item.Order}, node: {item.NodeId}");
                            }
                            break;
                        case LinkEventType.NodeSnapshotCompleted:
                            var nodeIndex = _viewModel.Groups[item.LinkId].PartitionedViewModel[item.Order];
                            // Gets the identifiers the node reported for this partition, then
                            // finds the index entries from that node that are missing from the
                            // set. For example, with 3 reported and 5 held, the other 2 are
                            // removed.
                            var snapshotted = nodeIndex.GetKeepAlivesAndUpdate(item.NodeId);
                            var toRemove = linkIndex.FindNotInNodeSnapshot(item.Order, item.NodeId, snapshotted);
                            if (toRemove.Count > 0)
                            {
                                Log.Warn($"Removing indexed items from node {item.NodeId} that were not reported on a node snapshot. Snapshot size: {snapshotted.Count}, items to remove: {toRemove.Count}");
                                foreach (var identifier in toRemove)
                                {
                                    // A null owner list is passed here, unlike ItemRemoved, which
                                    // forwards the event's OwnerMembers.
                                    linkIndex.Remove(item.Order, identifier.RecordId, identifier.Value, null);
                                }
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // The failure is reported to stats with the tag action=receive, then logged.
                ReportLinkCollectionFailure("LinkActivityError", ex, Tag("action", "receive"));
                Log.Error("An error occurred while processing link update request.", ex);
            }
        }
        
        
        #endregion
        
        #region Handling Client Changes

        public void PartitionAssigned(int p, string[] connectedNodes)
        {
            // Only the registry is updated; matches already in the indices stay as they are.
            this._viewModel.LoadPartitionKeys(p, connectedNodes);
        }

        public void PartitionRemoved(int p)
        {
            // The partition is cleared in the registry and in every link's index.
            _viewModel.ClearPartition(p);
            linkMap.Values.ForEach(index =>
            {
                index.ClearBucket(p);
            });
        }

        public void NodeRemoved(NodeDataAccessor node)
        {
            // Removes the node from the registry and its entries from every link's index.
            _viewModel.DiscardKey(node.Id);
            linkMap.Values.ForEach(index =>
            {
                index.RemoveNode(node.Id);
            });
        }

        public void Stop()
        {
            // Indices are cleared before the registry is reset.
            linkMap.Values.ForEach(index => index.Clear());
            _viewModel.ResetAll();
        }

        public void ValidateMatches(int p)
        {
            // Validates partition p in every link's index.
            linkMap.Values.ForEach(index => index.ValidateMatches(p)).ToArray();
        }

        public void ValidateMatches(string linkId, int p)
        {
            // An unknown link id throws KeyNotFoundException from the dictionary indexer.
            linkMap[linkId].ValidateMatches(p);
        }

        public Tuple<int, int>[] GetMatchesPerPartitionStatisitics()
        {
            // Adds up match counts per partition across links; if link A has 4 matches in
            // partition 2 and link B has 3, the result holds (2, 7).
            return linkMap.Values.SelectMany(index => index.GetMatchesPerPartitionStats())
                .GroupBy(item => item.Item1)
                .Select(item => Tuple.Create(item.Key, item.Sum(int2 => int2.Item2))).ToArray();
        }

        #endregion

        #region Stats

        private void ReportLinkEvent(string name, params Tuple<string, object>[] parameters)
        {
            // Does nothing when no stats controller was obtained; events go under the "Assoc"
            // category.
            _statsController?.ReportEvent(name, "Assoc", null, parameters);
        }

        private void ReportLinkCollectionFailure(string name, Exception ex, params Tuple<string, object>[] parameters)
        {
            // Like ReportLinkEvent, it reports under "Assoc" and is skipped when there is no
            // controller.
            _statsController?.ReportError(name, "Assoc", null, ex, parameters);
        }

        private static Tuple<string, object> Tag(string propertyName, object property)
        {
            // Builds a name/value pair that the two Report methods pass as an event parameter.
            return Tuple.Create(propertyName, property);
        }

        #endregion
    
        
    }
}
