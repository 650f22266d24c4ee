/*
 * Groups tree items into weighted partitions per site and keeps those partitions in step with a
 * partition storage. Divide walks the whole tree in pre-order, skips folder-like and
 * outbound-ready items, fills one list of partitions per site up to a weight and record cap, and
 * then stores each list. AddRecord, RemoveRecord and MoveRecord change one item at a time: a new
 * item goes into the last partition of its node or site when that partition has room, and
 * otherwise a new partition is opened. SyncRepostory reconciles storage against the tree, adding
 * missing items through AddRecord and removing stale content directly.
 */
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using log4net;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Extensions;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using CalnoRix.ZalriVio.CoreComponents;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalriVio.ClusterMonitor
{
    public class PartitionDivider : IPartitionDivider
    {
        /// <summary>
        /// this is the default site, because the dashboard does not filter by site, so client must send all data, if sites are not present in proper queries (most are like this)
        /// </summary>
        private static readonly string DefaultSiteId = "1827B8ED-1333-4798-AEC2-054F05EB1A98";
        /// <summary>
        /// Only Divide uses this cap. It opens a new partition when RecordsCount + 1 &gt;=
        /// MaxBlockSize, so with 10 a partition built there holds at most 9 records. AddRecord
        /// checks weight alone.
        /// </summary>
        public int MaxBlockSize = 10;
        private const int MaxBlockSizeMax = 10;
        private const int MaxBlockSizeMin = 5;
        private const int MaxBlockSizeDefault = 1;
        private MonitorCluster m_Cluster;
        private PartitionStorage m_paritionStorage;
        private readonly ISystem m_System;
        private ILog logger = LogManager.GetLogger("ClusterMonitor");
        /// <summary>
        /// Serializes Divide, AddRecord, RemoveRecord and MoveRecord. C# locks are reentrant, so
        /// MoveRecord can call RemoveRecord and AddRecord while it already holds the lock.
        /// </summary>
        private object m_syncLock = new object();
        private IAgentSettingsComponent m_agentSettingsComponent;

        public PartitionDivider(PartitionStorage paritionStorage, MonitorCluster monitorCluster, ISystem system)
        {
            m_Cluster = monitorCluster;
            m_paritionStorage = paritionStorage;
            // Only the system argument is checked for null. It is needed later to resolve the
            // agent settings provider.
            m_System = system ?? throw new ArgumentNullException(nameof(system));
        }

        /// <summary>
        /// Resolves the provider on first use and caches it. If the provider comes back null, it is
        /// requested again on the next access.
        /// </summary>
        private IAgentSettingsComponent agentSettingsComponent => 
            m_agentSettingsComponent ?? (m_agentSettingsComponent = m_System.GetProvider<IAgentSettingsComponent>());

        public void AddRecord(cuTreeItem record, string nodeId = null)
        {
            lock (m_syncLock)
            {
                logger.Debug("add record " + record.ObjectGuid);

                // Folder and connection types never enter partitions, so adding one does nothing.
                if (irrelevantItemTypeFilter(record.eType))
                    return;

                string siteId = getSiteId(record);
                string alignedNodeId = null;

                // A caller-supplied node is kept only if it exists in the cluster and sits on the
                // record's site. Otherwise placement falls back to the site alone.
                if (nodeId != null && m_Cluster.Nodes.GetNode(nodeId) != null && m_Cluster.Nodes.GetNode(nodeId).SiteId == siteId)
                    alignedNodeId = nodeId;

                //get patrition
                int lastPartitionId = getLastPartition(record, alignedNodeId);
                // -1 means there is no last partition or it has no room. The record then starts a
                // partition of its own, and that partition's weight equals the record's weight.
                if (lastPartitionId == -1)
                {
                    var newpartition = new Partition(siteId);
                    newpartition.Weight = getRecordWeight(record);
                    newpartition.Records.Add(new PartitionRecord(record.ObjectGuid, record.sName, record.eType, getRecordWeight(record)));
                    //new partition
                    m_paritionStorage.CreatePartition(newpartition, null, alignedNodeId);
                }
                else//insert record to patrition
                {
                    //add record to partition
                    var partition = m_paritionStorage.GetPartition(lastPartitionId);                //parition already exists in rDB
                    // Passes the existing partition's NodeId, so the record takes that partition's
                    // node rather than the caller's.
                    m_paritionStorage.AddPartitionContent(lastPartitionId, record.ObjectGuid, record.eType, record.sName, getRecordWeight(record), true, partition.NodeId, null);
                }
            }
        }
        
        public void RemoveRecord(cuTreeItem record)
        {
            lock (m_syncLock)
            {
                if (irrelevantItemTypeFilter(record.eType))
                    return;

                logger.Debug($"RemoveRecord record {record.ObjectGuid}");

                var recordWeight = getRecordWeight(record);
                // Storage is told the object guid and the weight to subtract. It finds the owning
                // partition itself.
                m_paritionStorage.RemovePartitionContent(record.ObjectGuid, recordWeight);
            }
        }

        public void MoveRecord(cuTreeItem item, bool siteIdChanged, string nodeId = null)
        {
            lock (m_syncLock)
            {
                if (irrelevantItemTypeFilter(item.eType))
                    return;

                // 1. if site or node exists in recordsDB => site or node changed
                var recordFromDB = m_Cluster.DBCatalog["Coordinator"].GetRecord("PartitionToRecord", item.ObjectGuid);

                if (recordFromDB != null)
                {
                    PartitionToRecordAccessor recordsDbData = new PartitionToRecordAccessor(recordFromDB);
                    // The sites are compared case-insensitively. When they differ, the item is
                    // re-added with no node, so it lands in the last partition of its new site.
                    if (string.Compare(m_paritionStorage.GetPartition(recordsDbData.PartitionId).SiteId, getSiteId(item), true) != 0)
                    {
                        RemoveRecord(item);
                        AddRecord(item);
                    }
                    else if (nodeId != null)
                    {
                        // Same site but a different node: the item moves to the requested node. If
                        // the node is unknown or on another site, AddRecord places it by site.
                        if (string.Compare(recordsDbData.NodeId, nodeId, true) != 0)
                        {
                            RemoveRecord(item);
                            AddRecord(item, nodeId);
                        }
                    }
                }

                // 2. if site and node do not exists in recordsDB => ready computer for dashboard
                else
                {
                    // With no stored placement, the item is re-added only if its site changed or
                    // it is not outbound-ready. An outbound-ready item whose site is unchanged
                    // stays out of partitions, as it does in Divide and SyncRepostory.
                    if (siteIdChanged || !item.IsOutboundReadyComputer(agentSettingsComponent))
                    {
                        logger.Error("Did not find record id " + item.ObjectGuid + " in recordsDB to move record");
                        RemoveRecord(item);                 //remove treeItem content
                        AddRecord(item, nodeId);                                  //add treeItem content
                    }
                }
                // Runs on every path that passed the type filter, so the stored weight is
                // refreshed even when nothing moved.
                m_paritionStorage.UpdatePartitionContent(item.ObjectGuid, item.GetWeight());//update
            }
        }

        private int getLastPartition(cuTreeItem record, string nodeId = null)
        {
            PartitionDataAccessor lastPartition = null;

            // The node's last partition is used only when the node exists. Otherwise the site's
            // last partition is used.
            if (nodeId != null && m_Cluster.Nodes.IsNodeExists(nodeId))
                lastPartition = m_paritionStorage.GetLastPartitionForNode(nodeId);
            else
            {
                string siteId = getSiteId(record);
                lastPartition = m_paritionStorage.GetLastPartitionForSite(siteId);
            }

            //check if the record can be inserted into last top level partition (vms are representing tree leaves and they are already sorted)
            if (lastPartition == null || (lastPartition != null && lastPartition.Weight + getRecordWeight(record) > m_paritionStorage.MaxPartitionWeight))
                return -1;
            // Example: with a max weight of 100, a last partition at 95 and a record of 10, 105 >
            // 100 gives -1. A total of exactly 100 still fits.
            return lastPartition?.PartitionId ?? 0;
        }

        private string getSiteId(cuTreeItem record)
        {
            // A null site maps to the default site id, as in Divide and SyncRepostory.
            return record.SiteId ?? DefaultSiteId;
        }

        public void Divide(cuFolderTreeConfiguration treeConfig, string siteIdFilter)
        {
            // The tree is built before the lock is taken, so only the grouping and storing steps
            // are serialized.
            var treeConfigTreeItems = treeConfig.CreateTree();

            lock (m_syncLock)
            {
                try
                {
                    var partitionsBySite = new Dictionary<string, List<Partition>>(StringComparer.OrdinalIgnoreCase);

                    foreach (var site in m_Cluster.Sites)
                    {
                        if (siteIdFilter != null && !string.Equals(site.SiteId, siteIdFilter, StringComparison.OrdinalIgnoreCase))
                            continue;

                        // Each included site is seeded with one empty partition. Add throws on
                        // site ids that repeat case-insensitively, and the catch below then logs
                        // the error and stores nothing.
                        partitionsBySite.Add(site.SiteId, new List<Partition>());
                        partitionsBySite[site.SiteId].Add(new Partition(site.SiteId));
                    }

                    treeConfigTreeItems.PreOrder((node) =>
                    {
                        if (irrelevantItemTypeFilter(node.Data.eType))
                            return true;

                        if (node.Data.IsOutboundReadyComputer(agentSettingsComponent))
                            return true;

                        // hack is here, no site => default site,i.e. HEX0
                        var site = node.Data.SiteId ?? DefaultSiteId; // this is a default guid for the initial partition

                        if (siteIdFilter != null && !string.Equals(site, siteIdFilter, StringComparison.OrdinalIgnoreCase))
                            return true;

                        // An item whose site is not in the dictionary goes to the default site's
                        // bucket. If the default site is not among the included sites, the indexer
                        // throws and the whole divide ends in the catch without storing anything.
                        if (!partitionsBySite.ContainsKey(site))
                            site = DefaultSiteId;

                        Partition currentPartition = partitionsBySite[site].Last();
                        
                        //open new partition if current is full, next set: partition could contains multiple sites and nodes, but we checking only for site
                        if (currentPartition.Weight + getRecordWeight(node.Data) > m_paritionStorage.MaxPartitionWeight || currentPartition.RecordsCount + 1 >= MaxBlockSize)
                        {
                            // Example: MaxPartitionWeight 100, current weight 92 and 3 records,
                            // next item weighs 10. 102 > 100, so a fresh partition opens and the
                            // item becomes its first record.
                            partitionsBySite[site].Add(new Partition(site));
                            currentPartition = partitionsBySite[site].Last();
                        }

                        //add record to current partition
                        currentPartition.Records.Add(new PartitionRecord(node.Data.ObjectGuid, node.Data.sName, node.Data.eType, getRecordWeight(node.Data)));
                        // Kept in step with the records so that the next item's room check sees
                        // the new total.
                        currentPartition.Weight += getRecordWeight(node.Data);
                        
                        return true;
                    });

                    foreach (var partitionsList in partitionsBySite)
                    {
                        // Each site's list is stored as it stands, including the seed partition
                        // even when no item landed in it.
                        m_paritionStorage.CreatePartitions(partitionsList.Value);
                    }
                }
                catch (Exception ex)
                {
                    logger.Error("failed to divide partitions", ex);
                }
            }           
        }

        private float getRecordWeight(cuTreeItem record)
        {
            // GetWeight's result is narrowed to float, the type used for partition and record
            // weights.
            return (float)record.GetWeight();
        }

        /// <summary>
        /// Returns true for the item types that are left out of partitioning.
        /// </summary>
        private static bool irrelevantItemTypeFilter(eItemType eType)
        {
            switch (eType)
            {
                case eItemType.Folder:
                case eItemType.RDP:
                case eItemType.HFolder:
                case eItemType.XDFolder:
                case eItemType.AwsFolder:
                case eItemType.NetScalerFolder:
                case eItemType.LinuxDataCollectorFolder:
                case eItemType.LinuxDataCollectorConnection:
                    return true;
                default:
                    return false;
            }
        }

        public void SyncRepostory(cuFolderTreeConfiguration treeConfig, string siteIdFilter)
        {
            //add missing items
            treeConfig.CreateTree().PreOrder((treeItem) =>
            {
                if (irrelevantItemTypeFilter(treeItem.eType))
                    return;

                if (treeItem.IsOutboundReadyComputer(agentSettingsComponent))
                    return;

                string site = treeItem.SiteId ?? DefaultSiteId; // this hack is here, no site => default site,i.e. HEX0

                if (siteIdFilter != null && !string.Equals(site, siteIdFilter, StringComparison.OrdinalIgnoreCase))
                    return;

                // Only items with no partition yet are added. Each goes through AddRecord, which
                // takes the lock per item and appends it to its site's last partition.
                if (m_paritionStorage.GetPartitionForItem(treeItem.ObjectGuid) == null)
                    AddRecord(treeItem);
            });

            //remove old
            foreach (var item in m_paritionStorage.GetAllPartitionContent())
            {
                // With a site filter, content held in another site's partition is removed
                // outright. When the partition lookup returns null, the item falls through to the
                // tree check.
                if (siteIdFilter != null)
                {
                    var partition = m_paritionStorage.GetPartition(item.PartitionId);
                    if (partition != null)
                    {
                        if (!string.Equals(partition.SiteId, siteIdFilter, StringComparison.OrdinalIgnoreCase))
                        {
                            m_paritionStorage.RemovePartitionContent(item.Id, item.Weight);
                            continue;
                        }
                    }
                }

                // Content whose id and type are no longer in the tree configuration is dropped,
                // with its stored weight subtracted.
                if (!treeConfig.Contains(item.Id, item.ItemType))
                {
                    m_paritionStorage.RemovePartitionContent(item.Id, item.Weight);
                }
            }
        }
    }
}
