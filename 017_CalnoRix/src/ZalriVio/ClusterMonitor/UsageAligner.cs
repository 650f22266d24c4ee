/*
 * Reconciles the partition, partition-to-node mapping and node tables so that partition owners,
 * partition weights and node usage agree with the mapping rows, and collects every changed record
 * as dirty data for the caller to persist. AlignPartitionsWeight loads the mapping rows grouped by
 * node and the partitions keyed by id, then runs the per-node alignment, then resets partitions
 * that no mapping row referenced, and finally zeroes the usage of nodes that own no mapping rows.
 * The alignment must run first because it fills the set of referenced partition ids that the reset
 * step reads, and both steps change the same partition accessors. Every step also appends to
 * change lists that end up in one stats event.
 */
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace ZalriVio.ClusterMonitor
{
    /// <summary>
    /// Holds only the stats controller used for the summary event; all working state lives in
    /// locals of one AlignPartitionsWeight call.
    /// </summary>
    public class UsageAligner : IUsageAligner
    {
        private readonly CalnoRix.ZalriVio.Stats.IStatsController _statsController;

        public UsageAligner(CalnoRix.ZalriVio.Stats.IStatsController statsController)
        {
            _statsController = statsController;
        }
        private static readonly ILog logger = LogManager.GetLogger("ClusterMonitor");

        /// <summary>
        /// Returns the dirty records in the order the changes were made, and an empty list means
        /// the tables already agreed. The stats event is reported on every call, even when nothing
        /// changed.
        /// </summary>
        public List<ZalriVioRecordData> AlignPartitionsWeight(IRecordsDB db)
        {
            List<ZalriVioRecordData> records = new List<ZalriVioRecordData>();
            List<string> resourcesWithoutPartitions = new List<string>();
            List<string> resourcesWithPartitions = new List<string>();
            List<string> nodesWithCurrentUsageFixed = new List<string>();
            List<int> orphanPartitions = new List<int>();
            List<Tuple<string, float>> updatedNodesUsage = new List<Tuple<string, float>>();
            List<Tuple<int, float>> updatedPartitionWeights = new List<Tuple<int, float>>();
            List<int> partitionsWithWeightReset = new List<int>();
            List<Tuple<int, string, string>> updatedPartitionToNodeMapping = new List<Tuple<int, string, string>>();

            // Mapping rows are grouped by their NodeId, so each key is a node identifier exactly
            // as the mapping table stores it.
            IEnumerable<PartitionToRecordAccessor> partitionsInPartitionToResource = db.Query(ePAServiceNameLive.PartitionToRecord.ToString()).Select(r => new PartitionToRecordAccessor(r));
            Dictionary<string, IEnumerable<PartitionToRecordAccessor>> partitionsToResourceMapping = partitionsInPartitionToResource.Select(p => p).GroupBy(e => e.NodeId).ToDictionary(g => g.Key, g => g.AsEnumerable());
            // ToDictionary throws if two partition rows share a PartitionId.
            Dictionary<int, PartitionDataAccessor> allPArtitions = db.Query(ePAServiceNameLive.Partition.ToString()).Select(r => new PartitionDataAccessor(r)).Select(p => p).ToDictionary(g => g.PartitionId, g => g);
            if (logger.IsDebugEnabled)
            {
                logger.Debug($"AlignPartitionsWeight allPArtitions={JsonConvert.SerializeObject(allPArtitions, Formatting.Indented)}");
            }


            // Receives every partition id seen in any mapping row, including ids with no partition
            // row; partitions left out of it are reset by UpdateOrphanPartitions.
            HashSet<int> partitionsWithAlignedWeight = new HashSet<int>();
            AlignPartitionToNodeMappingAndRecalculateNodeUsage(db, partitionsToResourceMapping, partitionsWithAlignedWeight, allPArtitions,
                orphanPartitions, records, resourcesWithoutPartitions,
                updatedPartitionWeights, updatedNodesUsage, updatedPartitionToNodeMapping);

            UpdateOrphanPartitions(allPArtitions, partitionsWithAlignedWeight, partitionsWithWeightReset, records);

            // Node ids that differ only in case collapse to one entry here.
            HashSet<string> allNodes = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            db.Query(ePAServiceNameLive.Nodes.ToString()).ForEach(r => allNodes.Add(r.ID));

            //Check nodes currentUsage that aren't use
            foreach (string missingNodeId in allNodes)
            {
                // Only nodes with no mapping rows are handled here, since no partition weight
                // counts toward them; each such node goes into resourcesWithPartitions, and one
                // with CurrentUsage 3.5 is written back with 0.
                if (!partitionsToResourceMapping.ContainsKey(missingNodeId))
                {
                    NodeDataAccessor nodeData = GetNodeRecord(db, missingNodeId);
                    resourcesWithPartitions.Add(missingNodeId);

                    if (nodeData.CurrentUsage != 0)
                    {
                        nodesWithCurrentUsageFixed.Add(missingNodeId);
                        nodeData.CurrentUsage = 0;
                        records.Add(nodeData.GetDirtyData());
                    }
                }
            }

            // Each list goes into the event as it stands after all three steps.
            Tuple<string, object>[] arrLog = CreateLogEvent(records, updatedNodesUsage, updatedPartitionWeights, updatedPartitionToNodeMapping,
                resourcesWithoutPartitions, resourcesWithPartitions, nodesWithCurrentUsageFixed, orphanPartitions, partitionsWithWeightReset);

            _statsController.ReportEvent("CheckAndFixNodesCurrentUsage", "PartitionManager", null, arrLog.ToArray());

            return records;
        }
        /// <summary>
        /// Walks one node's mapping rows at a time, fixing each referenced partition's owner and
        /// weight from those rows and then setting the node's usage to their total. All output
        /// lists and records are filled in place.
        /// </summary>
        private void AlignPartitionToNodeMappingAndRecalculateNodeUsage(IRecordsDB db,
            Dictionary<string, IEnumerable<PartitionToRecordAccessor>> partitionsToNodeMapping,
            HashSet<int> partitionsWithAlignedWeight, Dictionary<int, PartitionDataAccessor> allPArtitions,
            List<int> orphanPartitions, List<ZalriVioRecordData> records,
            List<string> resourcesWithoutPartitions, List<Tuple<int, float>> updatedPartitionWeights,
            List<Tuple<string, float>> updatedNodesUsage,
            List<Tuple<int, string, string>> updatedPartitionToNodeMapping)
        {
            foreach (KeyValuePair<string, IEnumerable<PartitionToRecordAccessor>> resource2PartitionMapping in partitionsToNodeMapping)
            {
                IEnumerable<PartitionToRecordAccessor> partitions = resource2PartitionMapping.Value;
                // A partition can have several mapping rows under one node; grouping by id lets
                // their weights be summed, so rows of 1.5 and 2.5 for partition 4 give it weight
                // 4.
                Dictionary<int, IEnumerable<PartitionToRecordAccessor>> partitionsByids = partitions.GroupBy(x => x.PartitionId).ToDictionary(x => x.Key, x => x.AsEnumerable());
                // Ids are marked before their existence is checked, so an orphan id counts as
                // aligned and UpdateOrphanPartitions never handles it.
                partitionsWithAlignedWeight.AddMany(partitionsByids.Keys);
                float newNodeCurrentUsage = 0;
                foreach (KeyValuePair<int, IEnumerable<PartitionToRecordAccessor>> partitionsAndResources in partitionsByids)
                {
                    PartitionDataAccessor partitionData;
                    // An id absent from the partition table is recorded as orphaned and its rows
                    // are detached; its weight is not added to the node's usage.
                    if (!allPArtitions.TryGetValue(partitionsAndResources.Key, out partitionData))
                    {
                        orphanPartitions.Add(partitionsAndResources.Key);
                        //none existent partition - remove it from the PartitionToResource table
                        partitionsAndResources.Value.ForEach(p =>
                        {
                            if (p.NodeId != null)
                            {
                                p.NodeId = null;
                                records.Add(p.GetDirtyData());
                            }
                        });
                        continue;
                    }

                    // The mapping row decides ownership, and the change is logged as (partition
                    // id, old node, new node). If one partition has rows under two nodes, each
                    // group reassigns it in turn and the last group processed wins.
                    if (partitionData.NodeId != resource2PartitionMapping.Key)
                    {
                        updatedPartitionToNodeMapping.Add(Tuple.Create(partitionData.PartitionId, partitionData.NodeId, resource2PartitionMapping.Key));
                        partitionData.NodeId = resource2PartitionMapping.Key;
                        records.Add(partitionData.GetDirtyData());
                    }

                    float currentUsageInResourceAllPartitions = partitionsAndResources.Value.Sum(p => p.Weight);

                    // Exact float comparison, so any difference causes a rewrite.
                    if (partitionData.Weight != currentUsageInResourceAllPartitions)
                    {
                        updatedPartitionWeights.Add(Tuple.Create(partitionData.PartitionId, currentUsageInResourceAllPartitions));
                        partitionData.Weight = currentUsageInResourceAllPartitions;
                        // A partition whose owner and weight both changed is added to records
                        // twice.
                        records.Add(partitionData.GetDirtyData());
                        logger.Debug($"Partition Weight updated: partition {partitionData.Id} Weight:{partitionData.Weight}");
                    }

                    newNodeCurrentUsage += currentUsageInResourceAllPartitions;
                } // PartiitonToRecord per resource loop

                // The node lookup comes after the partition updates, so partition changes under a
                // node missing from the Nodes table stay in records.
                NodeDataAccessor nodeData = GetNodeRecord(db, resource2PartitionMapping.Key);
                if (nodeData == null)
                {
                    // Collects node keys that have mapping rows but no Nodes record; each of their
                    // rows with a non-empty NodeId is detached.
                    resourcesWithoutPartitions.Add(resource2PartitionMapping.Key);
                    //Node doesn't exists
                    partitions.ForEach(p =>
                    {
                        if (!p.NodeId.IsNullOrEmpty())
                        {
                            p.NodeId = null;
                            records.Add(p.GetDirtyData());
                        }
                    });
                    continue;
                }

                // Node usage becomes the sum of its non-orphan partition weights, so partitions
                // weighing 4 and 1 give 5.
                if (nodeData.CurrentUsage != newNodeCurrentUsage)
                {
                    updatedNodesUsage.Add(Tuple.Create(nodeData.Id, newNodeCurrentUsage));
                    nodeData.CurrentUsage = newNodeCurrentUsage;
                    records.Add(nodeData.GetDirtyData());

                    logger.Debug($"Node CurrentUsage updated: node {nodeData.Name} CurrentUsage:{nodeData.CurrentUsage}");
                }
            }
        }

        /// <summary>
        /// Any partition whose id appeared in no mapping row gets its owner cleared and its weight
        /// zeroed. This happens even when both were already cleared, so each such partition yields
        /// a dirty record on every call.
        /// </summary>
        private static void UpdateOrphanPartitions(Dictionary<int, PartitionDataAccessor> allPArtitions, HashSet<int> partitionsWithAlignedWeight,
            List<int> updatedPartitionsWithWeightReset, List<ZalriVioRecordData> records)
        {
            foreach (KeyValuePair<int, PartitionDataAccessor> pp in allPArtitions)
            {
                if (!partitionsWithAlignedWeight.Contains(pp.Key))
                {
                    updatedPartitionsWithWeightReset.Add(pp.Key);
                    pp.Value.NodeId = null;
                    pp.Value.Weight = 0;
                    records.Add(pp.Value.GetDirtyData());
                    logger.Debug($"Partition {pp.Key} doesn't exists in {ePAServiceNameLive.PartitionToRecord.ToString()} table. Weight will be reset");

                }
            }
        }
        /// <summary>
        /// Matches the node key against the Name property rather than the record ID and takes the
        /// first match; returns null when there is none.
        /// </summary>
        private NodeDataAccessor GetNodeRecord(IRecordsDB db, string nodeId)
        {
            List<paRecord> nodes = db.QueryRecordsByPropertyValue(ePAServiceNameLive.Nodes.ToString(), "Name", nodeId);
            if (nodes.Count == 0)
            {
                return null;
            }
            return new NodeDataAccessor(nodes[0]);
        }

        private static Tuple<string, object>[] CreateLogEvent(List<ZalriVioRecordData> records, List<Tuple<string, float>> updatedNodesUsage,
            List<Tuple<int, float>> updatedPartitionWeights, List<Tuple<int, string, string>> updatedPartitionToNodeMapping,
            List<string> resourcesWithoutPartitions, List<string> resourcesWithPartitions, List<string> nodesWithCurrentUsageFixed, List<int> orphanPartitions, List<int> partitionsWithWeightReset)
        {
            // The lists are serialized into JSON strings rather than nested arrays, while
            // LogEntries and ResetPartitions stay numbers.
            JObject jsonDataJObject = JObject.FromObject(new
            {
                LogEntries = records.Count,
                UpdatedNodesUsage = JsonConvert.SerializeObject(updatedNodesUsage),
                UpdatedPartitionWeights = JsonConvert.SerializeObject(updatedPartitionWeights),
                UpdatedResource2PartitionMapping = JsonConvert.SerializeObject(updatedPartitionToNodeMapping),
                ResourcesWithoutPartitions = JsonConvert.SerializeObject(resourcesWithoutPartitions),
                ResourcesWithPartitions = JsonConvert.SerializeObject(resourcesWithPartitions),
                NodesWithCurrentUsageFixed = JsonConvert.SerializeObject(nodesWithCurrentUsageFixed),
                OrphanPartitions = JsonConvert.SerializeObject(orphanPartitions),
                ResetPartitions = partitionsWithWeightReset.Count
            });

            // One slot per anonymous-object property, nine here, filled in declaration order with
            // lower-cased names.
            Tuple<string, object>[] arrLog = new Tuple<string, object>[jsonDataJObject.Count];
            int index = 0;
            foreach (var item in jsonDataJObject)
            {
                arrLog[index] = Tuple.Create(item.Key.ToLower(), item.Value as object);
                index++;
            }
            return arrLog;
        }
    }
}
