/*
 * Keeps one role on at most one node, plus a list of other nodes that could take it over.
 * ActivateRole makes a node the holder when no holder is set and AssignRoleCore succeeds;
 * otherwise the node is queued as an alternative. DeActivateRole drops a node from the
 * alternatives and, if it was the holder, clears the holder and offers the role to the
 * alternatives in turn. OnStart seeds the alternatives from the Coordinator records database and
 * restores a stored holder. All three work under the guard lock.
 */
using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.DataStructure;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using ZalriVio.ClusterMonitor.Shared.SerializedStructure;
using log4net;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using CalnoRix.ZalriVio.Client.Records.DB;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    public class SingleRoleAssigner : BaseRoleAssinger
    {
        private static readonly ILog logger = LogManager.GetLogger(nameof(SingleRoleAssigner));
        protected MonitorCluster cluster;
        /// <summary>
        /// Ids of nodes that can take the role, each added once thanks to Contains checks; the
        /// current holder can also appear here, for example after OnStart or a repeated
        /// ActivateRole.
        /// </summary>
        protected List<string> alternatives;
        /// <summary>
        /// Id of the node holding the role; null or empty means the role is free, which
        /// ActivateRole tests with IsNullOrEmpty.
        /// </summary>
        protected string assignedNode;
        protected eRole role;
        /// <summary>
        /// Taken by ActivateRole, DeActivateRole and OnStart; it is re-entered when ActivateRole
        /// and DeActivateRole call each other, which C# lock (Monitor) permits on the same thread.
        /// </summary>
        protected object guard = new object();

        public SingleRoleAssigner(IRoleManager roleManager, MonitorCluster cluster, eRole role) : base(roleManager,role)
        {
            this.cluster = cluster;
            alternatives = new List<string>();
            this.role = role;
            IsSingleAggregation = true;
        }

        public override bool ActivateRole(NodeDataAccessor node)
        {
            string nodeToActivate = node.Id;
            lock (guard)
            {
                logger.Debug($@"event_name=TryActivateRole role:{role} node: {node.Id} assignedNode: {assignedNode}");
                // When the role is free the node becomes holder only if AssignRoleCore succeeds;
                // on failure it falls through and is queued as an alternative.
                if (string.IsNullOrEmpty(assignedNode))
                {
                    if (AssignRoleCore(node))
                    {
                        logger.Debug($@"event_name=AssignRole role:{role} node: {node.Id}");
                        assignedNode = nodeToActivate;
                        return true;
                    }

                }
                else if (string.Compare(assignedNode, nodeToActivate, true) == 0)
                {
                    // The holder is asking again (ids compared case-insensitively). If core
                    // assignment now fails, the role is torn down and requested again; that
                    // DeActivateRole call may hand the role to an alternative first, in which case
                    // the retry just queues this node.
                    logger.Debug($@"event_name=TryToAssignToTheSameNode role:{role} node: {node.Id}");
                    if (!AssignRoleCore(node))
                    {
                        logger.Debug($@"event_name=ReactivateRole role:{role} node: {node.Id}");
                        bool deRes = DeActivateRole(node);
                        return ActivateRole(node);
                    }
                }

                // Reached when the node did not become holder, and also when the holder re-asks
                // and AssignRoleCore succeeds; false is returned in both cases.
                if (!alternatives.Contains(nodeToActivate))
                {
                    logger.Debug($@"event_name=AddAlternatives role:{role} node: {node.Id}");
                    alternatives.Add(node.Id);
                }
            }

            return false;
        }

        public override bool DeActivateRole(NodeDataAccessor node)
        {
            logger.Debug($@"event_name=TryDeactivateRole role:{role} node: {node.Id}");
            string nodeToDeactivate = node.Id;
            lock (guard)
            {
                // A departing node leaves the alternatives first, so it cannot be chosen as its
                // own replacement below.
                if (alternatives.Contains(node.Id))
                {
                    logger.Debug($@"event_name=RemoveAlternative role:{role} node: {node.Id}");
                    var removed = alternatives.Remove(node.Id);
                }

                // Only the holder triggers a hand-over; this comparison is exact and
                // case-sensitive.
                if (assignedNode == nodeToDeactivate)
                {
                    // Cleared before the alternatives are tried so that the ActivateRole calls
                    // below see the role as free.
                    assignedNode = string.Empty;
                    logger.Debug($@"event_name=TryDeactivateRole role:{role} node: {node.Id}");
                    bool result = base.DeActivateRole(node);
                    bool somethingActivated = false;

                    var sortedAlternatives = alternatives.OrderByDescending(c => new NodeDataAccessor(cluster.GetNode(c).NodeRecord).Capacity - new NodeDataAccessor(cluster.GetNode(c).NodeRecord).CurrentUsage);
                    // Alternatives are tried in list order; ids the cluster no longer resolves are
                    // skipped, and the first successful activation returns true. If none succeeds
                    // the method returns false, although the role has already been released.
                    foreach (var alternativeNode in alternatives)
                    {
                        if (cluster.GetNode(alternativeNode) != null)
                        {
                            if (IsBestForThisRole(alternativeNode))
                            {
                                somethingActivated = ActivateRole(new NodeDataAccessor(cluster.GetNode(alternativeNode).NodeRecord));
                            }

                            if (somethingActivated)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Filter hook for hand-over candidates used by DeActivateRole; this version accepts every
        /// node id.
        /// </summary>
        public virtual bool IsBestForThisRole(string nodeName)
        {
            return true;
        }

        protected override void OnStart()
        {
            logger.Debug($@"event_name=roleAssignerStart role:{role}");
            // Collects every registered template whose role list contains this role, held in a
            // case-insensitive set, to decide which stored nodes are candidates.
            var templates = roleManager.TemplateActivator.GetRegisteredTemplates().Where(c => roleManager.TemplateActivator.GetRolesForTemplate(c).Contains(role)).ToHashSet(StringComparer.OrdinalIgnoreCase);
            IRecordsDB recordsDb = cluster.DBCatalog["Coordinator"];
            lock (guard)
            {
                // A null Template is replaced by an empty string before the lookup. The Select and
                // Where chain is lazy, so it is evaluated again by ForEach and once more by Any
                // below.
                IEnumerable<NodeDataAccessor> nodes = recordsDb.Query("Nodes").Select(c=> new NodeDataAccessor(c)).Where(c => templates.Contains(c.Template ?? string.Empty));

                nodes.ForEach(c =>
                {
                    logger.Debug($"event_name=existingNodes role:{role} node: {c.Id}");
                    if (!alternatives.Contains(c.Id))
                    {
                        alternatives.Add(c.Id);
                    }
                });

                // Only the first RoleAssignment record for this role is used. Its node becomes
                // holder only if it is among the candidate nodes; otherwise the role stays free.
                var assignedRecord = recordsDb.QueryRecordsByPropertyValue("RoleAssignment", "Role", role).FirstOrDefault();
                if (assignedRecord != null)
                {
                    RoleDataAccessor roleDataAccessor = new RoleDataAccessor(assignedRecord);
                    logger.Debug($"event_name=currentlyAssigned role:{role} node: {roleDataAccessor.NodeId}");
                    if (nodes.Any(c => c.Id == roleDataAccessor.NodeId))
                    {
                        logger.Debug($"event_name=updateAssignedNode role:{role} node: {roleDataAccessor.NodeId}");
                        assignedNode = roleDataAccessor.NodeId;
                    }
                }
            }
        }
    }
}
