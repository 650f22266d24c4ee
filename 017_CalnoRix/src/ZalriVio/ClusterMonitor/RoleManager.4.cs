/*
 * Enforces single-holder role rules across cluster nodes. Grouped role assignments keep their
 * first holder and deactivate the rest with a stats event, or get the role activated on a node
 * whose template allows it. Faulty per-site health reports get the same treatment against the
 * "RoleAssignment" table. Persisted roles are reactivated on recently seen nodes. The
 * roleAssigners map, keyed by role name, links each role to the assigner that acts on it, and
 * Initialize must run before stateMachine is read by CanHandleClientsUpdate.
 */
using ZalriVio.ClusterMonitor.Shared.Consts;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using ZalriVio.ClusterMonitor.Shared.Utilities;
using ZalriVio.ConfigurationModels.ClusterModels.NodeSetupTemplate;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterHealthCheck;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalriVio.ClusterMonitor
{
    public partial class RoleManager : ClusterComponent, IRoleManager
    {
        /// <summary>
        /// Stores the controller and system, and resolves the state machine from the controller's
        /// components.
        /// </summary>
        public void Initialize(IClusterController controller, ISystem system)
        {
            this.clusterController = controller;
            this.stateMachine = controller.FindComponent<IMonitorStateMachine>();
            this.system = system;
        }

        /// <summary>
        /// Keeps only accessors whose role name matches, case-insensitively, a roleAssigners key
        /// whose assigner is exactly forAssignerType, then groups them by role. For example, a
        /// Broker accessor survives only if the "Broker" key maps to an assigner of that type.
        /// </summary>
        IEnumerable<IGrouping<eRole, RoleDataAccessor>> GroupRoles(IEnumerable<RoleDataAccessor> accessors, Type forAssignerType)
        {
            var assignerKeys = GetAssignerNames(forAssignerType);
            return accessors.Where(x => assignerKeys.Any(key => key.Equals(x.Role.ToString(), StringComparison.OrdinalIgnoreCase))).GroupBy
                (
                    x => x.Role
                );
        }

        IEnumerable<string> GetAssignerNames(Type roleAssignerType)
        {
            // Compares exact runtime types, so assigners derived from roleAssignerType are not
            // matched.
            return roleAssigners.Where(kvp => kvp.Value.GetType() == roleAssignerType).Select(x => x.Key);
        }

        bool IsSingleAccessorGroup(IGrouping<eRole, RoleDataAccessor> assignments)
        {
            return assignments.Count(kvp => kvp.Role != null) == 1;
        }

        private void ReconcileRoleAssignments(IEnumerable<RoleDataAccessor> accessors)
        {
            foreach (var assignments in GroupRoles(accessors, typeof(SingleRoleAssigner)))
            {
                // The count picks the fix: more than one holder keeps the first and deactivates
                // the others, and none activates the role on an eligible node anywhere in the
                // cluster.
                var count = assignments.Count(kvp => kvp.Role != null);
                if (count > 1)
                {
                    ApplyFixForDuplicateRoles(assignments);
                }
                else if (count == 0)
                {
                    ActivateRoleOnNode(assignments.Key);
                }
            }
        }

        private void HandleHealthCheckReport(RoleHealthCheckSingleReport roleHealthCheckReport)
        {
            // Healthy reports need no action.
            if (!roleHealthCheckReport.Faulty)
            {
                return;
            }


            // The query is lazy, so each Count() and the foreach below reread and refilter the
            // table. The site match ignores case.
            var dublicateRolesList = recordsDb.GetTableRecords("RoleAssignment").Select(x => new RoleDataAccessor(x.Value)).
                Where(x => x.Role == roleHealthCheckReport.Role &&
                x.SiteId.Equals(roleHealthCheckReport.SiteID, StringComparison.OrdinalIgnoreCase));
            if (dublicateRolesList.Count() > 1)
            {
                // The first record at the site is kept. Every later one is reported as a per-site
                // fix, if a stats controller exists, and then deactivated.
                foreach (var role in dublicateRolesList.Skip(1))
                {
                    IStatsController controller = StatsController.GetController();
                    controller?.
                        ReportEvent("ApplyFixForSingleRolePerSiteAssignment", nameof(RoleManager), null,
                        BuildActivationEventData(role));

                    DeactivateRoleLocally(role);
                }
            }
            else if (dublicateRolesList.Count() == 0)
            {
                // No holder at the site, so activation is limited to that site's nodes.
                ActivateRoleOnNode(roleHealthCheckReport.Role, roleHealthCheckReport.SiteID);
            }
        }
        private void ActivatePersistedRoles(IEnumerable<RoleDataAccessor> accessors)
        {
            // Entries with role None are dropped, and the list is materialized before grouping.
            IEnumerable<IGrouping<eRole, RoleDataAccessor>> persistRoles = accessors
                .Where(x => x.Role != eRole.None)
                .ToList()
                .GroupBy(x => x.Role);

            // Node records are keyed by id, ignoring case, so accessor NodeIds match regardless of
            // case.
            Dictionary<string, NodeDataAccessor> nodes = recordsDb
                .Query("Nodes")
                .Select(x => new NodeDataAccessor(x))
                .ToDictionary(x => x.Id, StringComparer.OrdinalIgnoreCase);

            foreach (IGrouping<eRole, RoleDataAccessor> group in persistRoles)
            {
                eRole role = group.Key;

                IRoleAssigner assigner = roleAssigners.GetValueOrDefault(role.ToString());

                // Roles with no registered assigner, or whose assigner does not persist
                // assignments, are skipped.
                if (assigner != null && assigner.IsPersistAssignment)
                {
                    foreach (RoleDataAccessor accessor in group)
                    {
                        NodeDataAccessor node = nodes.GetValueOrDefault(accessor.NodeId);

                        if (node != null)
                        {
                            DateTime now = DateTime.UtcNow;
                            // Only nodes seen within the last minute are reactivated. A node last
                            // seen 45 s ago qualifies, while one seen 90 s ago is skipped. The
                            // activation result is not used.
                            if (now.Subtract(node.LastSeen) < TimeSpan.FromMinutes(1))
                            {
                                bool ret = assigner.ActivateRole(node);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tries eligible nodes in order and stops at the first one the assigner accepts. If none
        /// accepts, the role stays unassigned. A null siteId searches the whole cluster.
        /// </summary>
        void ActivateRoleOnNode(eRole role, string siteId = null)
        {
            foreach (var node in GetNodesForRole(role, siteId))
            {
                IRoleAssigner roleAssigner = GetRoleAssigner(role);
                if (roleAssigner.ActivateRole(node))
                {
                    return;
                }
            }
        }

        List<NodeDataAccessor> GetNodesForRole(eRole role, string siteId = null)
        {
            List<NodeDataAccessor> nodesList = new List<NodeDataAccessor>();
            // A null siteId lists every node. Otherwise only that site's nodes are listed.
            foreach (var clusterNode in siteId != null ? monitorCluster.Nodes.GetNodesForSite(siteId) : monitorCluster.Nodes.GetNodes())
            {
                var node = new NodeDataAccessor(clusterNode.NodeRecord);
                // A node is eligible when its template's role set includes the role.
                if (templateActivator.GetRolesForTemplate(node.Template).Contains(role))
                {
                    nodesList.Add(node);
                }
            }
            return nodesList;
        }

        void ApplyFixForDuplicateRoles(IGrouping<eRole, RoleDataAccessor> duplicateAssignments)
        {
            // Group order decides which assignment survives: the first is kept and each later one
            // is reported and deactivated.
            foreach (var roles in duplicateAssignments.Skip(1))
            {
                IStatsController controller = StatsController.GetController();
                if (controller != null)
                {
                    controller.
                        ReportEvent("ApplyFixForSingleRoleAssignment", nameof(RoleManager), null,
                        BuildActivationEventData(roles));
                }

                DeactivateRoleLocally(roles);
            }
        }


        private void OnOutboundServerFailed(object sender, EventArgs e)
        {
            //we can only fail here if we couldn't start the other node's listener here, which means we need to cede control
            ((ILocalRoleActivator)roleActivator).DeactivateLocalRole(eRole.Broker, "Failed to start server for outbound connections");
        }


        bool CanHandleClientsUpdate(MonitorClientsUpdatedEventArgs arg)
        {
            // Client updates are handled only while this node holds the Coordinator position and
            // the client belongs to the local site.
            return stateMachine.AssertPosition(MembershipType.Coordinator) && IsClientInLocalSite(arg);
        }

        private bool IsClientInLocalSite(MonitorClientsUpdatedEventArgs arg)
        {
            IIndependentSitesHelper independentSitesHelper = ServiceDirector.GetService<IIndependentSitesHelper>();
            // Without the helper service, or outside independent-site mode, every client counts as
            // local.
            if (independentSitesHelper?.IsIndependentSiteMode ?? false)
            {
                LocalClusterNode localNode = monitorCluster?.LocalNode;
                string siteID = localNode?.SiteId;

                string updatedMonitorSiteID = arg.NewMonitorClient.ClusterSite;

                // A missing local node or a different site id, compared ignoring case, rejects the
                // update.
                if (localNode == null || !String.Equals(siteID, updatedMonitorSiteID, StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }


            }
            return true;
        }

        /// <summary>
        /// Deactivates every role in roles on the node, then activates eligibleRoles through
        /// ActivateNodeRoles. Deactivation results are not checked.
        /// </summary>
        void SwapNodeRoles(List<eRole> eligibleRoles, List<eRole> roles, NodeDataAccessor node)
        {
            foreach (eRole role in roles)
            {
                bool ret = GetRoleAssigner(role).DeActivateRole(node);
            }

            ActivateNodeRoles(node, eligibleRoles);
        }
    }
}
