/*
 * Exposes partition administration as a PowerShell service hosted at a fixed URI. It takes the
 * cluster controller from the service director and the repository tree from the console engine.
 * Reads query the Coordinator database's PartitionToRecord and Nodes tables; changes go through
 * the cluster's partition manager. Record operations first look the record up in the repository
 * tree. If it has a tree configuration, the partition manager handles it as an item; otherwise the
 * partition table content is edited directly. The mutating methods report failure by returning
 * false with text in errMsg, and caught exceptions are reported the same way.
 */
using System;
using System.Collections.Generic;
using ZalriVio.PowerShell.Common;
using CalnoRix.ZalriVio.Client.Records;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Linq;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Server;
using log4net;
using log4net.Config;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.DB.LocalDBStores;
using CalnoRix.ZalriVio.ServiceInterfaces;
using CalnoRix.Services;
using paCommon.Core.Logging;

namespace CalnoRix.ZalriVio.Client.PowerShellServer.PartitionsManagerService
{
    public class ManagePartitionsService :
        BasePowerShellService<IManagePartitionsService>
    {
        private readonly IClusterController _clusterController;
        private readonly IRepositoryTree _repositoryTree;

        /// <summary>
        /// Both dependencies are resolved once, at construction, and kept for the service's
        /// lifetime, so they must be available before the service is created.
        /// </summary>
        public ManagePartitionsService(paConsoleEngine consoleEngine)
        {
            
            _clusterController = ServiceDirector.GetService<IClusterController>();
            _repositoryTree = consoleEngine.GetProvider<IRepositoryTree>();
        }

        protected override Uri ServiceHostAddress => new Uri(Consts.PARTITIONS_MANAGE_SERVICE_URI);

        /// <summary>
        /// Returns one PartitionDetails per partition-to-record entry whose NodeId matches a node
        /// Id. The results can be narrowed by node and by item type; a null or whitespace argument
        /// means no filtering on that field.
        /// </summary>
        public PartitionDetailsResponse GetPartitionToRecord(string byNodeId = null, string byItemType = null)
        {
            var response = new PartitionDetailsResponse();
            
            // Cast and Select are lazy, so this query's results are only enumerated, filtered and
            // joined when AddMany consumes them below.
            var ptrAccessors = _clusterController.Cluster.DBCatalog["Coordinator"].Query(new ResourceDescriptor("PartitionToRecord", RecordsDBQueryType.Records))
                .Cast<paRecord>().Select(ptr => new PartitionToRecordAccessor(ptr));
            if (!String.IsNullOrWhiteSpace(byItemType))
            {
                // An item type that does not parse as eItemType is ignored rather than rejected.
                // For example, byItemType = "Foo" returns entries of every type.
                if (Enum.TryParse(byItemType, out eItemType eItem))
                {
                    ptrAccessors = ptrAccessors.Where(ptr => ptr.ItemType == eItem);
                }
            }

            ResourceDescriptor descriptor;

            // A node id narrows the Nodes query itself. Because the join below is an inner join,
            // entries on other nodes then drop out of the result.
            if (!String.IsNullOrWhiteSpace(byNodeId))
            {
                descriptor = new ResourceDescriptor("Nodes", byNodeId, RecordsDBQueryType.Records);
            }
            else
            {
                descriptor = new ResourceDescriptor("Nodes", RecordsDBQueryType.Records);
            }
            
            var nodeAccessors = _clusterController.Cluster.DBCatalog["Coordinator"].Query(descriptor).Cast<paRecord>().Select(nr => new NodeDataAccessor(nr));
            // This is an inner join on node Id = entry NodeId. Entries whose node is missing from
            // the Nodes result are excluded, and a node with three entries yields three rows.
            var x = nodeAccessors.Join(ptrAccessors, n => n.Id, p => p.NodeId, (n, p) => new
            {
                nodeId = n.Id,
                recordId = p.Id,
                pName = p.Name,
                partitionId = p.PartitionId,
                itemType = p.ItemType
            });

            if (x != null)
            {
                response.Partitions = new System.Collections.Generic.List<PartitionDetails>();
                // Status is always reported as "NA", and the item type is sent as its integer
                // value.
                response.Partitions.AddMany(x.Select(p => new PartitionDetails()
                {
                    Name = p.pName,
                    RecordId = p.recordId,
                    PartitionId = p.partitionId,
                    Status = "NA", 
                    Type = (int)p.itemType,
                    NodeId = p.nodeId
                }));
            }
            
            return response;
        }

        /// <summary>
        /// Returns true whenever the service answers, so a caller can use it to probe that the host
        /// is reachable.
        /// </summary>
        public bool IsAlive()
        {
            return true;
        }

        public bool RemoveRecord(string recordId, out string errMsg)
        {
            
            errMsg = string.Empty;
            try
            {
                var repoRecord = _repositoryTree.FindRecordByGuid(recordId);

                // A record with a tree configuration is removed as an item by the partition
                // manager, and the partition-table path below is skipped.
                if (repoRecord?.TreeItemConfiguration != null)
                {
                    _clusterController.PartitionManager.RemoveItem(repoRecord.TreeItemConfiguration);

                    return true;
                }
                // Records without a tree configuration are looked up in the partition table. The
                // entry's Weight is passed along with the id to RemovePartitionContent.
                var recordPartitionToData = _clusterController.PartitionManager.GetPartitionForItem(recordId);

                if (recordPartitionToData == null)
                {
                    errMsg = "Removing recordId =" + recordId + " has failed. Record wasn't found in partition table.";
                    return false;
                }
                _clusterController.PartitionManager.PartitionStorage.RemovePartitionContent(recordId, recordPartitionToData.Weight);
                
                
            }
            catch (Exception ex)
            {
                // Exceptions become a false return carrying the full exception text, so callers
                // only need to check the result and errMsg.
                errMsg = ex.ToString();
                return false;
            }

            return true;
        }

        public bool DeallocatePartition(int partitionId, out string errMsg)
        {
            try
            {
                // The partition manager fills errMsg itself on this path; the catch only covers
                // exceptions it throws.
                return _clusterController.PartitionManager.DeallocatePartition(partitionId, out errMsg);
            }
            catch (Exception ex)
            {
                errMsg = ex.ToString();
                return false;
            }

        }

        
        /// <summary>
        /// Only a null target node is rejected here. An empty or whitespace name is passed on to
        /// the partition manager, whereas MoveRecord rejects those as well.
        /// </summary>
        public bool MovePartition(int partitionId, string targetNode, out string errMsg)
        {
            if (targetNode == null)
            {
                errMsg = "target node is empty.";
                return false;
            }
            try
            {
                return _clusterController.PartitionManager.MovePartition(partitionId, out errMsg, targetNode);
            }
            catch (Exception ex)
            {
                errMsg = ex.ToString();
                return false;
            }

        }

        /// <summary>
        /// Uses the same null guard and exception handling as MovePartition, but calls
        /// AssignPartition on the partition manager.
        /// </summary>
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
            catch (Exception ex)
            {
                errMsg = ex.ToString();
                return false;
            }

        }

        /// <summary>
        /// Moves a record to targetNode. A record with a tree configuration is updated as an item
        /// with the new node. Any other record has its partition-table entry removed and re-added
        /// to the target node's last partition.
        /// </summary>
        public bool MoveRecord(string recordId, string targetNode, out string errMsg)
        {
            errMsg = string.Empty;
            if (string.IsNullOrWhiteSpace(targetNode))
            {
                errMsg = "target node is empty.";
                return false;
            }
            try
            {

                var repoRecord = _repositoryTree.FindRecordByGuid(recordId);

                // This path returns true right after UpdateItem and does not touch partition
                // storage directly.
                if (repoRecord?.TreeItemConfiguration != null)
                {
                    _clusterController.PartitionManager.UpdateItem(repoRecord.TreeItemConfiguration, false,targetNode);

                    return true;
                }

                var recordPartitionToData = _clusterController.PartitionManager.GetPartitionForItem(recordId);

                if (recordPartitionToData == null)
                {
                    errMsg = "Moving recordId =" + recordId +" has failed. Record wasn't found in partition table.";
                    return false;
                }
            
                // Weight, item type and name are copied out before the removal so the entry can be
                // recreated with the same values on the target node.
                float weight = recordPartitionToData.Weight;
                eItemType itemType = recordPartitionToData.ItemType;
                string name = recordPartitionToData.Name;

                _clusterController.PartitionManager.PartitionStorage.RemovePartitionContent(recordId, weight);
                var newPartition = _clusterController.PartitionManager.PartitionStorage.GetLastPartitionForNode(targetNode);
                // A null result ends the move with an error message that names the target node.
                if (newPartition == null)
                {
                    errMsg = "Moving recordId =" + recordId + " has failed. No partition found on target node " + targetNode + ".";
                    return false;
                }

                // The entry is recreated in the target node's last partition under the same record
                // id, with its original type, name and weight.
                _clusterController.PartitionManager.PartitionStorage.AddPartitionContent(newPartition.PartitionId, recordId,
                    itemType, name, weight, true, targetNode, null);
            }
            catch (Exception ex)
            {
                errMsg = ex.ToString();
                return false;
            }

            return true;
        }
    }
}
