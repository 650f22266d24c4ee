/*
 * Two relation hops: given a current record, each fills a list of local related records and a list
 * of remote entity ids tagged with the node that holds them. The association hop reads one
 * member's info from an association record and yields that member's id on the member's node. The
 * tree hop walks down from a folder. Inside a data-source boundary it reads the local records DB.
 * With the folder-aggregation role it gathers child folders and tree-configuration items.
 * Otherwise it hands the folder to the aggregation node. Everything that still needs a node is
 * resolved in one batched allocation query before it is added to the remote list.
 */
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Predicates;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.QueryBatchRows;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records.Associations;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.Records.Graph
{
    public class AssociationToMemberRelationHop : RemoteRelationHop
    {
        private IAssociationNodeManager manager;
        private NamedAssociationDescriptor assocDescriptor;
        private string memberTable;

        public AssociationToMemberRelationHop(IClusterController controller, IAssociationNodeManager manager, 
            NamedAssociationDescriptor assocDescriptor, string memberTable)
        {
            Controller = controller;

            this.manager = manager;
            this.assocDescriptor = assocDescriptor;
            this.memberTable = memberTable;
        }

        protected override void GetRelatedRecords(paRecord current, List<paRecord> local, List<EntityInstanceId> remote)
        {
            remote.AddRange(GetRemoteRelatedRecords(current));
        }

        /// <summary>
        /// Yields at most one id, and none when the member info or its loaded record is null.
        /// </summary>
        protected IEnumerable<EntityInstanceId> GetRemoteRelatedRecords(paRecord current)
        {
            var record = current as AssociationRecord;
            var info = record.GetMemberInfo(memberTable);
            if (info == null || info.Record == null)
            {
                yield break;
            }

            var id = new EntityInstanceId { Id = info.ID, TableName = memberTable, NodeId = info.NodeId };
            yield return id;
        }
    }

    public class DownTheTreeRelationHop : TreeRelationHop
    {
        private readonly CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.QueryExecutors.IEntityToNodeQueryExecutor entityToNodeQueryExecutor;

        public DownTheTreeRelationHop(IRepositoryTree tree, IClusterController controller)
            : base(tree, controller)
        {
            entityToNodeQueryExecutor = new CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.QueryExecutors.PartitionToNodeQueryExecutor(controller);
        }

        protected override void GetRelatedRecords(paRecord current, List<paRecord> local, List<EntityInstanceId> remote)
        {
            // True when the active role mask shares any bit with FolderAggRoleCode.
            var folderAggRole = (Controller.RoleManager.GetRoleActivator().GetActiveRoleMask() & FolderAggRoleCode) != 0;
            var folderInBoundary = IsInDataSourceBoundary(current as paFolderRecord);
            var treeEntries = new Dictionary<string, IEnumerable<cuTreeItem>>();

            var pendingConnectors = new List<paRecord>();

            var table = Target.TableName;

            if (folderInBoundary)
            {
                if (IsConnectorAssigned(current))
                {
                    // The connector is assigned, so children come straight from the local DB by
                    // matching their local parent against the current record.
                    local.AddRange(Source.Graph.RecordsDB.Query(table).Where(r => GetLocalParentRecord(r) == current));
                }
                else
                {
                    // The connector is not assigned, so the folder itself waits for node
                    // resolution below instead of being read locally.
                    pendingConnectors.Add(current);
                }
            }
            else if (folderAggRole)
            {
                switch (table)
                {
                    case "Folders":
                        var folders = Source.Graph.RecordsDB.Query(table)
                            .OfType<paFolderRecord>()
                            .Where(f => f.Parent == current)
                            .ToList();

                        var configurationEntries = new List<cuTreeItem>();
                        // Registered empty, so Folders contributes no tree-item ids to the batch
                        // query; child folders go either to local or to pendingConnectors.
                        treeEntries[table] = configurationEntries;

                        foreach (var f in folders)
                        {
                            // A child folder inside a boundary whose connector is unassigned is
                            // deferred to the node lookup rather than returned locally.
                            if (IsInDataSourceBoundary(f) && !IsConnectorAssigned(f))
                            {
                                pendingConnectors.Add(f);
                                continue;
                            }
                            local.Add(f);
                        }
                        break;

                    case "Computers":
                        // Computers whose ParentGuid equals the current record's ID; the
                        // NetScalers case below matches connections the same way.
                        treeEntries[table] = tree.GetTreeConfiguration()?.Computers.Values.Where(c => c.ParentGuid == current.ID);
                        break;

                    case "NetScalers":
                        treeEntries[table] = tree.GetTreeConfiguration()?.NetScalerConnections.Values.Where(c => c.ParentGuid == current.ID);
                        break;
                }
            }
            else
            {
                // Neither inside a boundary nor aggregating, so the current folder itself is
                // returned as remote, addressed to the node from GetFolderAggNode.
                remote.Add(new EntityInstanceId
                {
                    TableName = current.EntityName,
                    Id = current.ID,
                    NodeId = GetFolderAggNode()
                });
            }
            
            // Resolve connectors assignment to nodes
            var connectorAssignmets = pendingConnectors
                .Select(c => Tuple.Create(c, FindExtensionConnection(c)))
                .Where(tuple => tuple.Item2 != null).ToList();

            // One list of GUIDs to resolve: tree-item ObjectGuids plus the connection IDs of
            // pending connectors, with duplicates removed.
            var pendingExecutors = treeEntries.Values.SelectMany(items => items.Select(i => i.ObjectGuid))
                .Union(connectorAssignmets.Select(tuple => tuple.Item2.ID))
                .Distinct().ToList();

            // The flag passed is true only when the target table is Computers.
            var executorAssignments = entityToNodeQueryExecutor.QueryEntityToNodeAllocation(pendingExecutors, table == "Computers");

            foreach (var e in treeEntries)
            {
                foreach (var i in e.Value)
                {
                    string node;
                    // Items with no allocated node are left out of the result.
                    if (executorAssignments.TryGetValue(i.ObjectGuid, out node))
                    {
                        remote.Add(new EntityInstanceId { TableName = e.Key, Id = i.ObjectGuid, NodeId = node });
                    }
                }
            }

            foreach (var c in connectorAssignmets)
            {
                string node;
                if (executorAssignments.TryGetValue(c.Item2.ID, out node))
                {
                    // The folder's own ID is returned, but it is placed on the node allocated to
                    // its extension connection.
                    remote.Add(new EntityInstanceId { TableName = "Folders", Id = c.Item1.ID, NodeId = node });
                }
            }
        }

        /// <summary>
        /// False when the folder has no connection. Otherwise true unless a tree filter exists and
        /// reports the connection unassigned, so a null filter counts as assigned.
        /// </summary>
        bool IsConnectorAssigned(paRecord folder)
        {
            var c = FindExtensionConnection(folder);
            if (c == null)
            {
                return false;
            }

            return tree.GetTreeFilter()?.IsExtensionConnectionAssigned(c) != false;
        }
    }
}
