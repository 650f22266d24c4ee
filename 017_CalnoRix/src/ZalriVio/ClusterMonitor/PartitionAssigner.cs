/*
 * Assigns partitions to cluster nodes by comparing each node's capacity with its current usage,
 * which is read from the cluster's "Coordinator" database. Each public Assign overload first
 * stores the given partition manager, and the private helpers then call it to make the
 * assignments, so the helpers must not run before an Assign call. One overload places a single
 * partition on the first node that matches its site and can hold it, trying nodes from most to
 * least free capacity. Another fills one node with pending partitions from storage, up to a
 * fraction of its capacity. The third fills every available node in free-capacity order.
 */
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using FolderTreeSync;

namespace ZalriVio.ClusterMonitor
{
    using log4net;
    using System.Runtime.CompilerServices;

    public class PartitionAssigner : IPartitionAssigner
    {
        #region Data Members
        private IPartitionManager m_partitionManager;
        private readonly MonitorCluster m_cluster;
        private readonly PartitionStorage m_partitionStorage;
        /// <summary>
        /// Set in the constructor from the cluster's database catalog; every usage reading in this
        /// class comes from it.
        /// </summary>
        private readonly IRecordsDB m_CoordinatorDB;
        private float m_maxPartitionsForNode;
        private ILog logger = LogManager.GetLogger("ClusterMonitor");
        #endregion

        #region Constructor
        public PartitionAssigner(MonitorCluster structure, PartitionStorage storage) 
        {
            m_cluster = structure;
            m_CoordinatorDB = m_cluster.DBCatalog["Coordinator"];
            m_partitionStorage = storage;
        }
        #endregion

        /// <summary>
        /// The fraction of the partition capacity that will be used
        /// </summary>
        public float MaxPartitionsForNode
        {
            get { return m_maxPartitionsForNode; }
            set { m_maxPartitionsForNode = value; }
        }

        #region Publicly Accessible Functionality

        #region Assignment
        /// <summary>
        /// Takes a partition and assigns it to the most appropriate node from the lists of available nodes
        /// </summary>
        /// <param name="availableNode">An IEnumerable list of active nodes by Id</param>
        /// <param name="partition">The paRecord that represents the specific partition</param>
        private void ChooseNodeForPartitionAndAssign(IEnumerable<string> availableNode, paRecord partition)
        {
            try
            {
                logger.Debug("choose node for partition and assign");
                // Where is lazy, so the site check runs on each node only as the loop below
                // reaches it, and the nodes keep their descending free-capacity order.
                var eligibalNodes = GetNodesList(availableNode).Where(c => CheckIfPartitionNodeMatch(m_cluster.Nodes.GetNode(c), partition));

                var partitionId = new PartitionDataAccessor(partition).PartitionId;

                foreach (string nodeId in eligibalNodes)
                {
                    MonitorCluster pcluster = m_cluster;

                    if (CheckNode(partition, pcluster.GetNode(nodeId)))
                    {
                        // A failed assignment moves on to the next node and the first success ends
                        // the search. If no node succeeds, the partition stays unassigned and no
                        // error is logged.
                        if (m_partitionManager.AssignPartition(partitionId, nodeId))
                        {
                            return;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error($"failed to assign partition {partition.Properties["PartitionId"]}", ex);
            }
        }

        /// <summary>
        /// Drops ids the cluster cannot resolve and sorts the rest by free capacity (capacity minus
        /// current usage), largest first. For example, capacities 10 and 8 with usage 7 and 2 give
        /// free capacities 3 and 6, so the second node comes first.
        /// </summary>
        private List<string> GetNodesList(IEnumerable<string> availableNodes)
        {
            return availableNodes
                .Where(c => m_cluster.GetNode(c) != null)
                .Select(c => (c, m_cluster.GetNode(c)))
                .OrderByDescending(c =>
                {
                    return ClusterNodeExtensions2.GetCapacity(c.Item2) - ClusterNodeExtensions2.GetCurrentUsage(c.Item2, m_CoordinatorDB);
                })
                .Select(c => c.Item1)
                .ToList();
        }

        private bool CheckNode(paRecord partition, ClusterNode node)
        {
            var currentLoadWeight = ClusterNodeExtensions2.GetCurrentUsage(node, m_CoordinatorDB);

            var partitionWeight = GetPartitionWeight(partition);
            // The comparison is strict: usage 6 plus weight 4 against capacity 10 is rejected
            // here, although FillNodePartitions would accept it.
            return currentLoadWeight + partitionWeight < ClusterNodeExtensions2.GetCapacity(node);
        }

        private void FillNode(string nodeId, float nodeCapacityFraction)
        {
            var node = m_cluster.GetNode(nodeId);

            var pendingPartitions = m_partitionStorage.GetPendingPartition().Where(c => CheckIfPartitionNodeMatch(node, c));

            FillNodePartitions(node, pendingPartitions, nodeCapacityFraction);
        }

        private void FillNodePartitions(ClusterNode node, IEnumerable<paRecord> unAssignedPartitions, float nodeCapacityFraction)
        {
            logger.Debug("fill node partitions " + node.BaseAddress);

            var nodeCapacity = ClusterNodeExtensions2.GetCapacity(node);
            var assigned = 0f;
            foreach (var p in unAssignedPartitions)
            {

                // Usage is read again from the Coordinator database for each partition; the local
                // additions below only feed the full-node check in this same pass.
                var weight = ClusterNodeExtensions2.GetCurrentUsage(node, m_CoordinatorDB);
                if (weight + GetPartitionWeight(p) <= nodeCapacity)
                {
                    // The limit is ceil(fraction × capacity), and it is checked before the weight
                    // is added, so the last partition can push the total past it. With capacity 10
                    // and fraction 0.5 the limit is 5; weights 3 and 3 are both assigned, ending
                    // at 6.
                    if (assigned <= Math.Ceiling(nodeCapacityFraction * nodeCapacity))
                    {
                        if (m_partitionManager.AssignPartition(new PartitionDataAccessor(p).PartitionId, node.NodeRecord.ID))
                        {
                            weight += GetPartitionWeight(p);
                            assigned += GetPartitionWeight(p);
                        }
                    }
                }

                // Stops once the node looks full, even if a later, smaller partition could still
                // fit.
                if (weight >= nodeCapacity)
                {
                    //break the foreach - node full
                    break;
                }

                if (assigned >= Math.Ceiling(nodeCapacityFraction * nodeCapacity))
                {
                    //end method
                    return;
                }
            }

        }

        //weight function implementation
        private float GetPartitionWeight(paRecord partition)
        {
            var paPart = new PartitionDataAccessor(partition);

            return paPart.Weight;
        }

        private bool CheckIfPartitionNodeMatch(ClusterNode node, paRecord partition)
        {
            var paPart = new PartitionDataAccessor(partition);
            var siteId = paPart.SiteId;
            
            // The comparison is case-insensitive and culture-sensitive, and string.Compare treats
            // two null site ids as equal.
            return string.Compare(node.SiteId, siteId, true) == 0;
        }

        public void Assign(IEnumerable<string> availableNode, paRecord partition, IPartitionManager partitionManager)
        {
            this.m_partitionManager = partitionManager;
            ChooseNodeForPartitionAndAssign(availableNode, partition);
        }

        /// <summary>
        /// A fraction of 1 lets the node be filled up to its full capacity.
        /// </summary>
        public void Assign(string nodeId, IPartitionManager partitionManager, float nodeCapacityFraction = 1)
        {
            this.m_partitionManager = partitionManager;
            FillNode(nodeId, nodeCapacityFraction);
        }

        public void Assign(IEnumerable<string> availableNodes, IPartitionManager partitionManager)
        {
            this.m_partitionManager = partitionManager;

            // Nodes are filled one after another, most free capacity first, each with the default
            // fraction of 1, so earlier nodes are offered the pending partitions first.
            foreach (string nodeId in GetNodesList(availableNodes))
            {
                Assign(nodeId, partitionManager);
            }
        }
        #endregion

        #endregion
       
    }
}
