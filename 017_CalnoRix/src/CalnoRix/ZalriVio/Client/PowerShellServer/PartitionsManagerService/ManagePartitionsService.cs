/*
 * Exposes partition administration as a WCF service at a fixed URI. It lists records together with
 * their partitions and nodes, removes or moves single records, and deallocates, moves or assigns
 * whole partitions. Each operation goes through the cluster controller's partition manager or its
 * coordinator database. The repository tree is checked first to tell tree items apart from plain
 * partition-table entries. Write operations catch any exception and report failure by returning
 * false, with the message in errMsg.
 */
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Server;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.Services;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.PowerShellServer.PartitionsManagerService
{
    /// <summary>
    /// One instance serves all calls and concurrency is set to multiple, so many threads read the
    /// two fields below at the same time, and nothing here locks around them.
    /// </summary>
    [ServiceBehavior(UseSynchronizationContext = false, InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class ManagePartitionsService : BasePowerShellService<IManagePartitionsService>, IManagePartitionsService
    {
        private readonly IClusterController _clusterController;
        private readonly IRepositoryTree _repository;
        
        /// <summary>
        /// Both dependencies are resolved once here: the cluster controller comes from the global
        /// service directory, and the repository comes from the console engine passed in.
        /// </summary>
        public ManagePartitionsService(paConsoleEngine consoleEngine)
        {
            _clusterController = ServiceDirector.GetService<IClusterController>();
            _repository = consoleEngine.GetProvider<IRepositoryTree>();
        }

        protected override Uri ServiceHostAddress => new Uri(Consts.PARTITIONS_MANAGE_SERVICE_URI);

        /// <summary>
        /// Joins partition-table records to node records on node id, so a record with no matching
        /// node is dropped by the inner join. Both filters are optional, and every row reports
        /// Status as the literal NA.
        /// </summary>
        public PartitionDetailsResponse GetPartitionToRecord(string byNodeId = null, string byItemType = null)
        {
            var response = new PartitionDetailsResponse();
            var resourceToProcess = new ResourceDescriptor("PartitionToRecord", RecordsDBQueryType.Records);
            var queryResult = _clusterController.Cluster.DBCatalog["Coordinator"].Query(resourceToProcess);
            var pRecords = queryResult.Cast<paRecord>().Select(record => new PartitionToRecordAccessor(record));
            // An item type that does not parse as eItemType, such as a misspelled name, is
            // ignored, so no type filter is applied and the list is not emptied.
            if (!String.IsNullOrWhiteSpace(byItemType) && Enum.TryParse(byItemType, out eItemType itemType))
            {
                pRecords = pRecords.Where(p => p.ItemType == itemType);
            }
            // With a node id, the node query is narrowed to that id, so the join keeps only
            // records whose NodeId matches it; otherwise all nodes are queried.
            if (!String.IsNullOrWhiteSpace(byNodeId))
            {
                resourceToProcess = new ResourceDescriptor("Nodes", byNodeId, RecordsDBQueryType.Records);
            }
            else
            {
                resourceToProcess = new ResourceDescriptor("Nodes", RecordsDBQueryType.Records);
            }
            // The Cast, Select and Join are deferred, so the join and any item-type filter run
            // only when AddMany enumerates the sequence below.
            var pDetails = _clusterController.Cluster.DBCatalog["Coordinator"].Query(resourceToProcess).Cast<paRecord>().Select(a => new NodeDataAccessor(a)).Join(pRecords, nKey => nKey.Id, rKey => rKey.NodeId, (node, pr) => new { pName = pr.Name, recordId = pr.Id, nodeId = node.Id, partitionId = pr.PartitionId, itemType = pr.ItemType });

            if (pDetails != null)
            {
                response.Partitions = new List<PartitionDetails>();
                response.Partitions.AddMany(pDetails.Select(a => new PartitionDetails() { Name = a.pName, RecordId = a.recordId, PartitionId = a.partitionId, Status = "NA", Type = (int)a.itemType, NodeId = a.nodeId }));
            }
            return response;
        }
        public bool IsAlive()
        {
            return true;
        }

        /// <summary>
        /// A repository record that carries a TreeItemConfiguration is removed through the
        /// partition manager. Anything else must be found in the partition table and is removed
        /// with its stored weight. errMsg stays empty on success.
        /// </summary>
        public bool RemoveRecord(string recordId, out string errMsg)
        {
            errMsg = String.Empty;
            try
            {
                //check if record is a treeItem
                var record = _repository.FindRecordByGuid(recordId);
                if (record?.TreeItemConfiguration != null)
                {//is treeItem - remove from persistent table
                    _clusterController.PartitionManager.RemoveItem(record.TreeItemConfiguration);
                    return true;
                }
                //remove from partition table
                var resAccessor = _clusterController.PartitionManager.GetPartitionForItem(recordId);
                if (resAccessor == null)
                {
                    errMsg = "Removing recordId =" + recordId + " has failed. Record wasn't found in partition table.";
                    return false;
                }
                _clusterController.PartitionManager.PartitionStorage.RemovePartitionContent(recordId, resAccessor.Weight);
                return true;
            }
            catch (Exception e)
            {
                errMsg = e.ToString();
                return false;
            }
        }

        /// <summary>
        /// On a normal return, errMsg is whatever the partition manager sets; if the call throws,
        /// errMsg holds the full exception text instead.
        /// </summary>
        public bool DeallocatePartition(int partitionId, out string errMsg)
        {
            try
            {
                return _clusterController.PartitionManager.DeallocatePartition(partitionId, out errMsg);
            }
            catch (Exception e)
            {
                errMsg = e.ToString();
                return false;
            }
        }

        public bool MovePartition(int partitionId, string targetNode, out string errMsg)
        {
            // Only a null target is rejected here, and an empty or blank name is passed on to the
            // partition manager; MoveRecord, by contrast, rejects blank names.
            if(targetNode == null)
            {
                errMsg = "target node is empty.";
                return false;
            }
            try
            {
                return _clusterController.PartitionManager.MovePartition(partitionId, out errMsg, targetNode);
            }
            catch (Exception e)
            {
                errMsg = e.ToString();
                return false;
            }
        }
        public bool AssignPartition(int partitionId, string targetNode, out string errMsg)
        {
            if (targetNode == null)
            {
                errMsg = "target node is empty.";
                return false;
            }
            try
            {
                return _clusterController.PartitionManager.AssignPartition(partitionId, out errMsg, targetNode);
            }
            catch (Exception e)
            {
                errMsg = e.ToString();
                return false;
            }
        }

        /// <summary>
        /// A tree item is moved by updating its configuration with the target node. Any other
        /// record is taken out of its current partition and added to the last partition on the
        /// target node, with its weight, type and name kept.
        /// </summary>
        public bool MoveRecord(string recordId, string targetNode, out string errMsg)
        {
            errMsg = String.Empty;
            if(String.IsNullOrWhiteSpace(targetNode))
            {
                errMsg = "target node is empty.";
                return false;
            }
            try
            {
                //check if record is a treeItem
                var record = _repository.FindRecordByGuid(recordId);
                if (record?.TreeItemConfiguration != null)
                {//is treeItem - update persistent table
                    _clusterController.PartitionManager.UpdateItem(record.TreeItemConfiguration, false, targetNode);
                    return true;
                }
                //remove from partition table
                var resAccessor = _clusterController.PartitionManager.GetPartitionForItem(recordId);
                if (resAccessor == null)
                {
                    errMsg = "Moving recordId =" + recordId + " has failed. Record wasn't found in partition table.";
                    return false;
                }

                // Weight, type and name are copied before the removal, so the entry re-added on
                // the target carries the same values.
                var weight = resAccessor.Weight;
                var itemType = resAccessor.ItemType;
                var itemName = resAccessor.Name;
                
                _clusterController.PartitionManager.PartitionStorage.RemovePartitionContent(recordId, resAccessor.Weight);

                //find a place in target node to store the resource
                var pAccessor = _clusterController.PartitionManager.PartitionStorage.GetLastPartitionForNode(targetNode);
                if(pAccessor == null)
                {
                    errMsg = "Moving recordId =" + recordId + " has failed. No partition found on target node " + targetNode + ".";
                    return false;
                }
                _clusterController.PartitionManager.PartitionStorage.AddPartitionContent(pAccessor.PartitionId, recordId, itemType, itemName, weight, true, targetNode, null);
                return true;
            }
            catch (Exception e)
            {
                errMsg = e.ToString();
                return false;
            }
        }
    }
}
