/*
 * Tracks the monitor clients and nodes of one site, and spreads a fixed set of 36 index partitions
 * across the nodes that hold the associated index role. ChangeMemberMonitors turns monitor
 * registrations into per-template role potentials and a target partitions-per-node figure.
 * AddNodeToSite and RemoveNodeFromSite move nodes between the available and associated sets,
 * calling the role assigner and claiming or freeing partitions. SyncState rebuilds that state from
 * the persisted IndexPartitions records, and InvaliatePartitionAllocation rebalances partition
 * counts and writes the changes back. Every public mutator takes theLock, so node, template and
 * partition state change as one unit.
 */
using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using ZalriVio.ConfigurationModels.Models.MonitorClients;
using log4net;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    public class SiteContext
    {
        /// <summary>
        /// Source of the "Coordinator" catalog, which holds the persisted IndexPartitions records.
        /// </summary>
        private MonitorCluster cluster;
        private IRoleManager roleManager;
        private IRoleAssigner roleAssigner;
        private int ActiveRoleAssignments;
        private int partitionsPerNode;

        private readonly ILog logger = LogManager.GetLogger(nameof(SiteContext));

        /// <summary>
        /// Keyed by template name; only templates whose roles include AssocIndex are stored here.
        /// </summary>
        private Dictionary<string, TemplateAllocation> NodeTemplates = new Dictionary<string, TemplateAllocation>();
        /// <summary>
        /// Nodes in the site that do not hold an assigned role; these are the candidates for the
        /// next free role.
        /// </summary>
        private Dictionary<string, NodeDataAccessor> AvailableNodes = new Dictionary<string, NodeDataAccessor>();
        /// <summary>
        /// Nodes whose role assignment succeeded, each owning an entry in IndexToNodeAllocations.
        /// </summary>
        private Dictionary<string, NodeDataAccessor> AssociatedNodes = new Dictionary<string, NodeDataAccessor>();
        /// <summary>
        /// Keyed by node id: the partition allocation that node owns.
        /// </summary>
        private Dictionary<string, IndexPartitionsAccessor> IndexToNodeAllocations = new Dictionary<string, IndexPartitionsAccessor>();
        /// <summary>
        /// Keyed by partition number from 0 to DefaultPartitionCount - 1: the allocation holding
        /// that partition; a missing key means the partition is free.
        /// </summary>
        private Dictionary<int, IndexPartitionsAccessor> NodeToIndexAllocations = new Dictionary<int, IndexPartitionsAccessor>();

        /// <summary>
        /// Maps a monitor client id to its cluster template, compared case-insensitively, so "A1"
        /// and "a1" count as one client.
        /// </summary>
        private Dictionary<string, string> RegisteredMonitorClientIds = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        private int DefaultPartitionCount = 36;
        /// <summary>
        /// Candidate partitions-per-site counts, each dividing DefaultPartitionCount evenly, so 36
        /// / count is always a whole number of partitions per node.
        /// </summary>
        private int[] pngms = new int[]{0, 1, 2, 3, 4, 6, 9, 12, 18, 36};

        public SiteContext(MonitorCluster cluster, IRoleAssigner roleAssigner, IRoleManager roleManager, string siteId)
        {
            SiteId = siteId;
            this.cluster = cluster;
            this.roleManager = roleManager;
            this.roleAssigner = roleAssigner;
        }

        public string SiteId { get; set; }

        public int MonitorCount { get; set; } = 0;
        public int MonitoringNodeCount { get; set; } = 0;
        public int IndexNodeCount { get; set; } = 0;
        public int PreferedIndexCount { get; set; }
        public DateTime LastNodeChange { get; private set; } = DateTime.MinValue;
        public DateTime LastConfigChange { get; private set; }

        /// <summary>
        /// True once more than graceTimeout has passed since the later of the last node change and
        /// the last config change; e.g. changes 10 s and 70 s ago with a 60 s grace give true,
        /// because the newer one counts.
        /// </summary>
        public bool ShouldInvalidatePartitionAllocation(TimeSpan graceTimeout)
        {
            var dt = LastNodeChange > LastConfigChange ? LastNodeChange : LastConfigChange;
            return DateTime.UtcNow - dt > graceTimeout;
        }

        /// <summary>
        /// Checks RegisteredMonitorClientIds, which is keyed by monitor client id.
        /// </summary>
        private bool IsTrackedClient(string monitorClientId)
        {
            return RegisteredMonitorClientIds.ContainsKey(monitorClientId);
        }

        /// <summary>
        /// Lazy iterator: a client is registered only when the caller enumerates it, and already
        /// known ids, including a repeat later in the same input, are skipped and not yielded.
        /// </summary>
        public IEnumerable<MonitorClientModel> RegisterMonitors(IEnumerable<MonitorClientModel> additions)
        {
            foreach (var monitor in additions)
            {
                if (RegisteredMonitorClientIds.ContainsKey(monitor.ClientId))
                {
                    continue;
                }

                RegisteredMonitorClientIds[monitor.ClientId] = monitor.ClusterTemplate;

                yield return monitor;
            }
        }

        /// <summary>
        /// Applies removals before additions, adjusting the site counters and each template's
        /// potential, then recomputes the preferred index count and partitions per node.
        /// </summary>
        public void ChangeMemberMonitors(IEnumerable<MonitorClientModel> additions, IEnumerable<MonitorClientModel> removed)
        {
            lock (theLock)
            {
                LastConfigChange = DateTime.UtcNow;

                // ToArray forces the lazy RegisterMonitors so the registrations happen here,
                // before the removal pass.
                var addedRegisteredMonitorClients = RegisterMonitors(additions).ToArray();

                // Only tracked clients are processed, so the template lookup in the next step
                // cannot hit a missing key; their ids are dropped from the registry only after
                // that lookup.
                var removedRegisteredMonitorClients = removed.Where(r => IsTrackedClient(r.ClientId)).ToArray();

                (int monitorCount, int monitoringCount, int indexCount, var changedTemplates) = ProcessMonitorTemplates(removedRegisteredMonitorClients, roleManager, m => RegisteredMonitorClientIds[m.ClientId]);

                MonitorCount -= monitorCount;
                MonitoringNodeCount -= monitoringCount;
                IndexNodeCount -= indexCount;

                // The join pairs each changed template (Item1) with the NodeTemplates entry of the
                // same name (Item2), which the code treats as null when there is no such entry.
                var templatesToJoin = changedTemplates.LeftJoin(NodeTemplates).Values;

                templatesToJoin.Where(templateQuery => templateQuery.Item2 != null)
                               .ForEach(e => e.Item2.ReducePotential(e.Item1.Potential));

                //===========================
                // Deal with added monitors
                //---------------------------
                removedRegisteredMonitorClients.ForEach(r => RegisteredMonitorClientIds.Remove(r.ClientId));

                (monitorCount, monitoringCount, indexCount, changedTemplates) = ProcessMonitorTemplates(addedRegisteredMonitorClients, roleManager, m => m.ClusterTemplate);

                MonitorCount += monitorCount;
                MonitoringNodeCount += monitoringCount;
                IndexNodeCount += indexCount;

                // Templates already known get their potential raised, and unknown ones are stored
                // as new entries with InUse at 0.
                var joinedTemplates = changedTemplates.LeftJoin(NodeTemplates);

                var existingTemplates = joinedTemplates
                                             .Values
                                             .Where(templateQuery => templateQuery.Item2 != null)
                                             .ForEach(e => e.Item2.RestorePotential(e.Item1.Potential));


                var newTemplates = joinedTemplates
                                        .Values
                                        .Where(templateQuery => templateQuery.Item2 == null)
                                        .Select(templateQuery => templateQuery.Item1)
                                        .ForEach(template => NodeTemplates[template.Template] = template);

                (PreferedIndexCount, partitionsPerNode) = CalculateMonitorToIndexRatio(MonitoringNodeCount, IndexNodeCount);
            }
        }

        private static (int monitorCount, int monitoringCount, int indexCount, Dictionary<string, TemplateAllocation> changedTemplates) ProcessMonitorTemplates(IEnumerable<MonitorClientModel> registeredMonitorClients, IRoleManager roleManager, Func<MonitorClientModel, string> getIndexTemplate)
        {
            int monitorCount = registeredMonitorClients.Count();
            int indexCount = 0;
            int monitoringCount = 0;
            var templateRoleMap = new Dictionary<string, TemplateAllocation>();

            // Clients are grouped by template, with a null template becoming the empty string.
            // E.g. three clients on a template whose roles are {Monitoring, AssocIndex} add 3 to
            // monitoringCount and 3 to indexCount, and give an allocation with RoleCount 2 and
            // Potential 3.
            foreach (var g in registeredMonitorClients.GroupBy(r => getIndexTemplate(r) ?? string.Empty))
            {
                var size = g.Count();
                var roles = roleManager.TemplateActivator.GetRolesForTemplate(g.Key).ToHashSet();
                // Only templates with the AssocIndex role produce a TemplateAllocation;
                // monitorCount still counts every client passed in.
                bool associatedRole = roles.Contains(eRole.AssocIndex);

                if (roles.Contains(eRole.Monitoring))
                {
                    monitoringCount +=  size;
                }

                if (associatedRole)
                {
                    indexCount += size;
                    templateRoleMap[g.Key] = new TemplateAllocation(g.Key, roles.Count, size);
                }
            }

            return (monitorCount, monitoringCount, indexCount, templateRoleMap);
        }

        /// <summary>
        /// Picks the largest count in pngms that is at most both half the monitors (rounded up) and
        /// the index count, then divides 36 by it.
        /// </summary>
        private (int preferedPartitionCount, int partitionsPerNode) CalculateMonitorToIndexRatio(int monitors, int idx)
        {
            // With no monitoring nodes, neither a partition count nor a per-node share is
            // produced.
            if (monitors == 0)
            {
                return (0, 0);
            }

            // E.g. monitors = 10 and idx = 5 give halfIndexes 5; the candidates 0 to 4 qualify, so
            // partitions = 4 and the result is (4, 9).
            var halfIndexes = Math.Ceiling(monitors / 2.0);

            // Because pngms contains 0, an idx of 0 yields 0 here and the method returns (0, 0).
            var partitions = pngms.Where(png => png <= halfIndexes && png <= idx).LastOrDefault();

            if (partitions <= 0)
            {
                return (0, 0);
            }

            return (partitions, DefaultPartitionCount / partitions);
        }

        /// <summary>
        /// Shared by all state changes here; nested calls such as AddNodeToSite into
        /// AssignRolesCore re-enter it on the same thread, which C# locks allow.
        /// </summary>
        readonly object theLock = new object();

        /// <summary>
        /// Prioritizes nodes by avaialability and template role assignment potentials
        /// </summary>
        public bool AddNodeToSite(NodeDataAccessor node)
        {
            // An available node returns true at once. An associated node is re-assigned; if that
            // fails it is removed, which may promote another node, and then added again as a new
            // node.
            lock (theLock)
            {
                if (AvailableNodes.ContainsKey(node.Id))
                {
                    return true;
                }

                if (AssociatedNodes.ContainsKey(node.Id))
                {
                    if (roleAssigner.AssignRoleCore(node))
                    {
                        return true;
                    }

                    RemoveNodeFromSite(node);
                    return AddNodeToSite(node);
                }

                LastNodeChange = DateTime.UtcNow;

                // The node becomes a candidate before assignment; on failure it stays in
                // AvailableNodes for later promotion.
                AvailableNodes[node.Id] = node;

                return AssignRolesCore(node, isFirstAttempt : true);
            }
        }

        /// <summary>
        /// Assigns the node's role and claims partitions for it. On the first attempt it may defer
        /// to let a node from a template with fewer roles go first. overrideCount, when positive,
        /// replaces partitionsPerNode as the number of partitions to claim.
        /// </summary>
        private bool AssignRolesCore(NodeDataAccessor node, bool isFirstAttempt, int overrideCount = -1)
        {
            lock (theLock)
            {
                // Once all 36 partitions are held, no further node is assigned.
                if (AreAllAvailable())
                {
                    return false;
                }

                // Covers nodes removed or already assigned by the time a delayed retry runs.
                if (!AvailableNodes.ContainsKey(node.Id))
                {
                    return false;
                }

                var template = NodeTemplates.GetValueOrDefault(node.Template ?? string.Empty);

                if (isFirstAttempt)
                {
                    // CanAccept needs spare potential and, when the node's template is known,
                    // fewer roles; an unknown template therefore yields any template with spare
                    // potential.
                    var potential = NodeTemplates.Values.OrderBy(r => r.RoleCount).Where(r => r.CanAccept(template)).FirstOrDefault(); // Find a template with free potential and fewer roles than the current.

                    if (potential != null)
                    {
                        // The retry runs on the thread pool 15 seconds later with isFirstAttempt
                        // false, so it skips this check. It takes the lock itself, and its result
                        // is discarded.
                        Task.Run(async () =>
                        {
                            await Task.Delay(15_000);
                            AssignRolesCore(node, false);
                        });

                        return false;
                    }
                }

                if (roleAssigner.AssignRoleCore(node))
                {
                    AvailableNodes.Remove(node.Id);
                    AssociatedNodes[node.Id] = node;
                    ActiveRoleAssignments++;
                    if (template != null)
                    {
                        template.InUse++;
                    }

                    // Passes overrideCount through so rebalancing can assign a specific number of
                    // partitions instead of the site default.
                    SaveNodeToTheNodeToIndexMap(node, overrideCount);

                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Returns true in every case, including for a node the site does not know, which is left
        /// unchanged.
        /// </summary>
        public bool RemoveNodeFromSite(NodeDataAccessor node)
        {
            lock(theLock)
            {
                // An unassigned node holds no role or partitions, so only the set entry and the
                // change time are updated.
                if (AvailableNodes.ContainsKey(node.Id))
                {
                    AvailableNodes.Remove(node.Id);
                    LastNodeChange = DateTime.UtcNow;

                    return true;
                }

                // Releasing an associated node frees its role, its template's InUse slot and its
                // partitions, then promotes one waiting node into the freed capacity.
                if (AssociatedNodes.ContainsKey(node.Id))
                {
                    LastNodeChange = DateTime.UtcNow;

                    roleAssigner.RemoveRoleAssignmentCore(node);

                    AssociatedNodes.Remove(node.Id);
                    var template = NodeTemplates.GetValueOrDefault(node.Template ?? string.Empty);
                    if (template != null)
                    {
                        template.InUse--;
                    }

                    RemoveNodeFromtheNodeToIndexMap(node);
                    ActiveRoleAssignments--;

                    // The waiting node with the fewest template roles goes first, and it is
                    // assigned at once without the first-attempt deferral.
                    var availableNode = GetNodesOrderedByPriority().FirstOrDefault();

                    if (availableNode != null)
                    {
                        AssignRolesCore(availableNode, isFirstAttempt: false);
                    }
                }
            }

            return true;
        }


        private void RemoveNodeFromtheNodeToIndexMap(NodeDataAccessor node)
        {
            var accessorSet = cluster.DBCatalog["Coordinator"];

            lock (theLock)
            {

                // A node with no allocation is left alone, and nothing is deleted from the
                // catalog.
                if (!IndexToNodeAllocations.TryGetValue(node.Id, out var accessor))
                {
                    return;
                }

                accessorSet.Delete("IndexPartitions", node.Id);

                IndexToNodeAllocations.Remove(node.Id);
                // ToList copies the partition list before the loop removes each of its partitions
                // from NodeToIndexAllocations, freeing them for the next claim.
                foreach (var idx in accessor.Partitions.ToList())
                {
                    NodeToIndexAllocations.Remove(idx);
                }
            }
        }

        /// <summary>
        /// Creates a new allocation record for the node, claims the lowest free partition numbers,
        /// inserts the record and indexes it by node id.
        /// </summary>
        private void SaveNodeToTheNodeToIndexMap(NodeDataAccessor node, int overrideCount = -1)
        {
            lock (theLock)
            {

                var accessor = new IndexPartitionsAccessor(node.Id, cluster.DBCatalog["Coordinator"]);

                accessor.NodeId = node.Id;
                accessor.SiteId = SiteId;

                // E.g. with 9 partitions per node and partitions 0–8 taken, the loop claims 9–17.
                // With 0 and no override, nothing is claimed but the record is still inserted with
                // an empty list.
                var partitionCount = partitionsPerNode;

                if (overrideCount > 0)
                {
                    partitionCount = overrideCount;
                }

                List<int> list = new List<int>();
                for (var i = 0; i < DefaultPartitionCount; i++)
                {
                    if (partitionCount == 0)
                    {
                        break;
                    }

                    if (!NodeToIndexAllocations.ContainsKey(i))
                    {
                        list.Add(i);
                        NodeToIndexAllocations[i] = accessor;
                        partitionCount--;
                    }
                }

                // Fewer partitions than requested are claimed when fewer are free.
                accessor.Partitions = list;

                cluster.DBCatalog["Coordinator"].Insert(accessor.GetRecord());

                IndexToNodeAllocations[node.Id] = accessor;
            }
        }

        /// <summary>
        /// Tops up an existing allocation: free partitions are appended to its current list,
        /// assignmentCount reports how many were claimed, and the record data is returned for a
        /// batched write.
        /// </summary>
        private ZalriVioRecordData SaveNodeToTheNodeToIndexMap(IndexPartitionsAccessor accessor, int overrideCount, out int assignmentCount)
        {
            assignmentCount = 0;
            lock (theLock)
            {

                // ResetUpdates is called before Partitions is reassigned and GetDirtyData is read
                // after, the same pairing used when trimming in InvaliatePartitionAllocation.
                accessor.ResetUpdates(); 

                List<int> list = new List<int>(accessor.Partitions);
                for (var i = 0; i < DefaultPartitionCount; i++)
                {
                    if (overrideCount == 0)
                    {
                        break;
                    }

                    if (!NodeToIndexAllocations.ContainsKey(i))
                    {
                        assignmentCount++;
                        list.Add(i);
                        NodeToIndexAllocations[i] = accessor;
                        overrideCount--;
                    }
                }

                accessor.Partitions = list;

                return accessor.GetDirtyData();

            }
        }

        /// <summary>
        /// Rebuilds the in-memory state from the persisted IndexPartitions records and the current
        /// index roles, reconciling the two before redistributing partitions.
        /// </summary>
        public void SyncState(IEnumerable<RoleDataAccessor> existingIndexRoles, IEnumerable<NodeDataAccessor> templateRelatedNodes)
        {
            lock(theLock)
            {
                var accessorDb = cluster.DBCatalog["Coordinator"];

                // Keyed by NodeId, case-insensitive; a second record for the same node makes
                // ToDictionary throw, as duplicate NodeIds in existingIndexRoles do on the next
                // line.
                var newToOldIndexMap = accessorDb.QueryRecordsByPropertyValue("IndexPartitions", "SiteId", SiteId).Cast<paRecord>().Select(r => new IndexPartitionsAccessor(r)).ToDictionary(d => d.NodeId, StringComparer.InvariantCultureIgnoreCase);

                var allocatedIndexIds = existingIndexRoles.ToDictionary(r => r.NodeId, StringComparer.InvariantCultureIgnoreCase);

                // Records whose node no longer holds an index role are deleted from the catalog
                // and dropped from the map.
                var deletedIndexMaps = newToOldIndexMap.Values.Where(d => !allocatedIndexIds.ContainsKey(d.NodeId)).ToList();


                if(deletedIndexMaps.Count > 0)
                {
                    accessorDb.DeleteBatch(deletedIndexMaps);
                    deletedIndexMaps.ForEach(i => newToOldIndexMap.Remove(i.NodeId));
                }

                // The reverse case: a role with no partition record has its assignment removed.
                foreach (var unrelatedRole in allocatedIndexIds.Values.Where(d => !newToOldIndexMap.ContainsKey(d.NodeId)).ToArray())
                {
                    roleAssigner.RemoveRoleAssignmentCore(new NodeDataAccessor(unrelatedRole.NodeId, accessorDb));
                }

                var newNodeToIndexMap = new Dictionary<int, IndexPartitionsAccessor>();

                foreach(var index in newToOldIndexMap.Values)
                {

                    var matchingIndexes = new HashSet<int>();

                    // When two records claim the same partition, the one enumerated first keeps
                    // it; each later record loses the overlapping partitions and is rewritten with
                    // the reduced list.
                    foreach(var p in index.Partitions)
                    {
                        if (newNodeToIndexMap.ContainsKey(p))
                        {
                            matchingIndexes.Add(p);
                            continue;
                        }
                            
                        newNodeToIndexMap[p] = index;
                    }

                    if (matchingIndexes.Count > 0)
                    {
                        var realOverlapp = index.Partitions.ToList();
                        realOverlapp.RemoveAll(i => matchingIndexes.Contains(i));

                        index.Partitions = realOverlapp;
                        accessorDb.Update(index.GetDirtyData());
                    }
                }


                // Cleared here and then replaced, along with the other three maps, from the
                // reconciled records.
                AvailableNodes.Clear();

                NodeToIndexAllocations = newNodeToIndexMap;
                IndexToNodeAllocations = newToOldIndexMap;

                // Nodes with a surviving record become associated and the rest available; a
                // repeated node Id in templateRelatedNodes makes ToDictionary throw.
                AssociatedNodes = templateRelatedNodes.Where(r => newToOldIndexMap.ContainsKey(r.Id)).ToDictionary(r => r.Id);

                ActiveRoleAssignments = AssociatedNodes.Count;

                AvailableNodes = templateRelatedNodes.Where(r => !newToOldIndexMap.ContainsKey(r.Id)).ToDictionary(r => r.Id);

                // InUse is recounted from the associated nodes per template, so a template with no
                // associated node gets 0.
                var previouslyRemovedTemplates = (from n in AssociatedNodes.Values group n by n.Template ?? string.Empty into g select new { g.Key, Value = g.Count() }).ToDictionary( r => r.Key, r => r.Value);

                foreach (var template in NodeTemplates.Values)
                {
                    template.InUse = previouslyRemovedTemplates.GetValueOrDefault(template.Template, 0);
                }

                LastNodeChange = DateTime.UtcNow;

                // When some of the 36 partitions are unheld after reconciliation, the allocation
                // is rebalanced at once.
                if (!AreAllAvailable())
                {
                    InvaliatePartitionAllocation();
                }

            }

        }

        /// <summary>
        /// Orders available nodes by the RoleCount of their template, fewest first; nodes whose
        /// template is not in NodeTemplates sort last via int.MaxValue.
        /// </summary>
        private IEnumerable<NodeDataAccessor> GetNodesOrderedByPriority()
        {
            return AvailableNodes.Values.OrderBy(c => NodeTemplates.GetValueOrDefault(c.Template ?? string.Empty)?.RoleCount ?? int.MaxValue);
        }

        /// <summary>
        /// True when every partition number from 0 to 35 has an owner.
        /// </summary>
        private bool AreAllAvailable() => NodeToIndexAllocations.Count == DefaultPartitionCount;


        /// <summary>
        /// Recomputes the per-node partition share from the nodes present, trims allocations above
        /// it, tops up those below it, writes all changes in one bulk update, then assigns waiting
        /// nodes to any partitions still free.
        /// </summary>
        public void InvaliatePartitionAllocation()
        {
            lock (theLock)
            {
                // Groups partitions by owning allocation to get each owner's node id and partition
                // count.
                var nodeIdToCountMap = NodeToIndexAllocations.GroupBy(c => c.Value).Select(kvp => Tuple.Create(kvp.Key.NodeId, kvp.Count())).ToArray();


                // With no assigned or available nodes, nothing is rebalanced.
                var totalNodesAvailable = ActiveRoleAssignments + AvailableNodes.Count;
                if (totalNodesAvailable == 0)
                {
                    return;
                }

                (int _, int nodePartitionCount) = CalculateMonitorToIndexRatio(MonitoringNodeCount, Math.Min(totalNodesAvailable, IndexNodeCount));

                // E.g. 12 monitoring nodes, 3 nodes present and IndexNodeCount 5: the index count
                // used is min(3, 5) = 3, half of 12 is 6, the count is 3, so each node should hold
                // 36 / 3 = 12 partitions.
                var invalidatedPartitions = nodePartitionCount;

                // Nodes holding more than the share; with a share of 0, every node holding
                // partitions is in this set.
                var overused = nodeIdToCountMap.Where(g => g.Item2 > invalidatedPartitions).Select(g => g.Item1).ToArray();

                var dataBatch = new List<ZalriVioRecordData>();


                foreach (var id in overused)
                {
                    if (!IndexToNodeAllocations.TryGetValue(id, out var accessorToTrim))
                    {
                        logger.Warn($"Node '{id}' doesn't exist in allocations, skipping invalidation.");
                        continue;
                    }

                    accessorToTrim.ResetUpdates();

                    var partitionsArray = accessorToTrim.Partitions;

                    // A node holding 18 with a share of 12 keeps its first 12 and frees the other
                    // 6 by removing them from NodeToIndexAllocations.
                    var first = partitionsArray.Take(invalidatedPartitions).ToArray();
                    var rest = partitionsArray.Skip(invalidatedPartitions).ToArray();

                    if (rest.Length == 0)
                    {
                        continue;
                    }

                    foreach (var part in rest)
                    {
                        NodeToIndexAllocations.Remove(part);
                    }

                    accessorToTrim.Partitions = first;
                    dataBatch.Add(accessorToTrim.GetDirtyData());

                }

                // Nodes below the share get the difference from the free partitions, including
                // those just freed by trimming.
                foreach (var tuple in nodeIdToCountMap.Where(g => g.Item2 < invalidatedPartitions))
                {
                    if (!IndexToNodeAllocations.TryGetValue(tuple.Item1, out var accessorToTrim))
                    {
                        logger.Warn($"Node '{tuple.Item1}' doesn't exist in allocations, skipping invalidation.");
                        continue;
                    }

                    var partitionReplacement = invalidatedPartitions - tuple.Item2;

                    var returned = SaveNodeToTheNodeToIndexMap(accessorToTrim, partitionReplacement, out var assignmentCount);

                    // No free partition was found, so later nodes would find none either and the
                    // loop stops.
                    if (assignmentCount == 0)
                    {
                        break;
                    }

                    dataBatch.Add(returned);
                }


                cluster.DBCatalog["Coordinator"].BulkUpdate(dataBatch);


                // Fill remaining slots
                foreach (var node in GetNodesOrderedByPriority())
                {
                    // Only available nodes whose id is also a registered monitor client id are
                    // assigned, each with the new share as its partition count, until all 36
                    // partitions are held.
                    if (IsTrackedClient(node.Id) && !AreAllAvailable())
                    {
                        AssignRolesCore(node, overrideCount: invalidatedPartitions, isFirstAttempt: false);
                    }
                }
            }
        }

        /// <summary>
        /// Per-template capacity: Potential is the number of registered monitor clients on the
        /// template, and InUse is the number of its nodes currently associated.
        /// </summary>
        private class TemplateAllocation
        {
            public TemplateAllocation(string template, int roleCount, int potential)
            {
                Template = template;
                RoleCount = roleCount;
                Potential = potential;
            }

            public string Template { get; set; }
            public int RoleCount { get; set; }
            public int Potential { get; set; }
            public int InUse { get; set; }

            /// <summary>
            /// Accepts when this template has spare potential and either the other template is
            /// unknown or this one has strictly fewer roles; equal role counts are refused.
            /// </summary>
            public bool CanAccept(TemplateAllocation other)
            {
                if (InUse >= Potential)
                {
                    return false;
                }

                if (other == null)
                {
                    return true;
                }

                return RoleCount < other.RoleCount;
            }

            /// <summary>
            /// Called with the potential of removed clients; ChangeMemberMonitors uses
            /// RestorePotential to add back the potential of clients that are added.
            /// </summary>
            public void ReducePotential(int count)
            {
                Potential -= count;
            }

            public void RestorePotential(int count)
            {
                Potential += count;
            }
        }
    }
}
