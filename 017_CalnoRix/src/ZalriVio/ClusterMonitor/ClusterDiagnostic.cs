using System;
using System.Linq;
using FolderTreeSync;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Extensions;
using EntityTypes = CalnoRix.ZalriVio.EntityTypes;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;

namespace ZalriVio.ClusterMonitor
{
    /// <summary>
    /// The cluster's "Diagnostics" database as a node writes it: the resources each node opens
    /// (services, clients, observables, nodes) with their last status, the roles taken away from
    /// nodes, and a summary per node of its resources by type and status. Each node clears and
    /// summarises its own resources; it also publishes the instructions it knows to the
    /// "Metadata" database.
    /// </summary>
    public class ClusterDiagnostic
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger("ClusterMonitor");

        /// <summary>
        /// A closed service stays listed this many days after its last status.
        /// </summary>
        private const int ServiceExtraDueDays = 1;

        private readonly MonitorCluster _cluster;
        private readonly IRecordsDB _recordsDB;

        public ClusterDiagnostic(MonitorCluster cluster, IRecordsDB recordsDB)
        {
            _cluster = cluster;
            _recordsDB = recordsDB;
        }

        /// <summary>
        /// Lists a resource that this node opened to (or for) the given node, under the id the
        /// later status changes use.
        /// </summary>
        public void AddResourceToTable(ClusterNode node, string resourceName, string resourceType, string id)
        {
            try
            {
                var resource = new NodeResourceDataAccessor(id, _recordsDB)
                {
                    NodeId = _cluster.LocalNodeId,
                    RemoteNode = node?.ID,
                    ResourceName = resourceName,
                    ResourceType = resourceType,
                    Status = StateNames.Created,
                    UpdateTime = DateTime.UtcNow
                };
                _recordsDB.Insert(resource.GetDirtyData());
            }
            catch (Exception ex)
            {
                log.Error($"Failed to add diagnostic resource {resourceType} {resourceName}", ex);
            }
        }

        public void SetResourceStatus(string id, string status)
        {
            try
            {
                var resource = new NodeResourceDataAccessor(id, _recordsDB)
                {
                    Status = status,
                    UpdateTime = DateTime.UtcNow
                };
                _recordsDB.Update(resource.GetDirtyData());
            }
            catch (Exception ex)
            {
                log.Error($"Failed to set status {status} of diagnostic resource {id}", ex);
            }
        }

        /// <summary>
        /// Records that a role was removed from a node.
        /// </summary>
        public void AddRoleTransition(string roleId, string nodeId, eRole role)
        {
            try
            {
                var transition = new RoleTransitionsDataAccessor(Guid.NewGuid().ToString(), _recordsDB)
                {
                    NodeId = nodeId,
                    Role = role.ToString(),
                    Status = eRoleStatus.Removed.ToString(),
                    UpdateTime = DateTime.UtcNow
                };
                _recordsDB.Insert(transition.GetDirtyData());
            }
            catch (Exception ex)
            {
                log.Error($"Failed to add the transition of role {roleId} of node {nodeId}", ex);
            }
        }

        /// <summary>
        /// Writes every instruction this node knows to the "Metadata" database.
        /// </summary>
        public void InsertInstructions()
        {
            IRecordsDB metadata;
            if (!_cluster.DBCatalog.TryGetValue("Metadata", out metadata))
                return;
            try
            {
                foreach (var instruction in InstructionFactory.CreateFactory().GetInstructions(EntityTypes.All))
                    metadata.Insert(new InstructionsAccessor(instruction, metadata).GetDirtyData());
            }
            catch (Exception ex)
            {
                log.Error("Failed to insert the instructions", ex);
            }
        }

        /// <summary>
        /// Deletes this node's resources that may be removed (see
        /// NodeResourceDataAccessor.CanBeRemoved), then writes one summary row per resource type
        /// and status of those left.
        /// </summary>
        public void ClearDiagnosticAndSummarize()
        {
            try
            {
                DateTime now = DateTime.UtcNow;
                string nodeId = _cluster.LocalNodeId;
                var resources = _recordsDB.Query(ClusterModels.Resources)
                    .Select(r => new NodeResourceDataAccessor(r))
                    .Where(r => r.NodeId == nodeId)
                    .ToList();

                var kept = resources.Where(r =>
                {
                    if (!r.CanBeRemoved(now, ServiceExtraDueDays))
                        return true;
                    _recordsDB.Delete(r.GetDirtyData());
                    return false;
                }).ToList();

                foreach (var group in kept.GroupBy(r => new { r.ResourceType, r.Status }))
                {
                    var summary = new DiagnosticSummaryAccessor($"{nodeId}/{group.Key.ResourceType}/{group.Key.Status}", _recordsDB)
                    {
                        NodeId = nodeId,
                        ResourceType = group.Key.ResourceType,
                        Status = group.Key.Status,
                        Count = group.Count(),
                        UpdateTime = now
                    };
                    _recordsDB.Insert(summary.GetDirtyData());
                }
            }
            catch (Exception ex)
            {
                log.Error("Failed to clear and summarize the diagnostics", ex);
            }
        }
    }
}
