/*
 * Reacts to a node's cluster template change by comparing the roles of its old and new templates,
 * rewriting the node's stored Template and Role, and setting master takeover on the local node
 * when the active-coordinator role is gained or lost. It then either detaches the local node or
 * swaps the node's role assignments. Test hooks read the per-node active role mask under its lock
 * and change the health-check and due-date timing. Small helpers schedule an activation
 * remediation or resolve a role assigner, and RemediationElement holds a due date, an operation
 * and a persistence flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using log4net;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.MasterService;
using CalnoRix.ZalriVio.Client.MasterService;

namespace ZalriVio.ClusterMonitor
{
    /// <summary>
    /// This class is an aggregator component that manages all the nodes roles (active coordinator, coordinator, endpoint, logzio, etc..)
    /// </summary>
    public partial class RoleManager : ClusterComponent, IRoleManager, IRoleManagerTestService
    {
#region MonitorClientsUpdatedEventArgs

        private void OnMonitorClientsUpdated(object sender, MonitorClientsUpdatedEventArgs args)
        {
            log.Info($"MonitorClientsTemplateUpdate - node={args.NewMonitorClient.ClientId} newTemplate={args.NewMonitorClient.ClusterTemplate} oldTemplate={args.OldMonitorClient.ClusterTemplate}");
            // A client without a node in the monitored cluster ends the handler here, before any
            // record, master or role change.
            paRecord nodeRecord = monitorCluster.GetNode(args.NewMonitorClient.ClientId)?.NodeRecord;

            if (nodeRecord == null)
            {
                log.Debug($"MonitorClientsTemplateUpdate - node={args.NewMonitorClient.ClientId} not found in the schema site={args.NewMonitorClient.ClusterSite}");
                return;
            }

            // Node IDs are matched ignoring case, so "Node1" and "node1" both count as the local
            // node.
            bool localNode = String.Compare(monitorCluster.LocalNode.ID, args.NewMonitorClient.ClientId, StringComparison.OrdinalIgnoreCase) == 0;
            NodeDataAccessor nodeDataAccessor = new NodeDataAccessor(nodeRecord);
            string previousTemplate = args.OldMonitorClient.ClusterTemplate;
            List<eRole> rolesToAdd = templateActivator.GetRolesForTemplate(args.NewMonitorClient.ClusterTemplate);
            List<eRole> oldRoles = templateActivator.GetRolesForTemplate(previousTemplate);
            // Holds the roles the new template has and the old one lacks, e.g. old [A], new [A,B]
            // gives [B]; it is logged as RoleToAdd and used for bStartCoord.
            List<eRole> willRemove = ExceptRoles(rolesToAdd, oldRoles);
            // Holds the roles only the old template had; it is logged as RoleToRemove and used for
            // bStopCoord.
            List<eRole> willAdd = ExceptRoles(oldRoles, rolesToAdd);
            bool bStartCoord = willRemove.Contains(eRole.ActiveCoordinator);
            bool bStopCoord = willAdd.Contains(eRole.ActiveCoordinator);

            // control takeMaster in case of coordinated change
            UpdateNodeRecords(nodeRecord, args.NewMonitorClient.ClusterTemplate, localNode);

            if ((bStartCoord || bStopCoord) && localNode)
            {
                // Only the local node's master service is touched: gaining ActiveCoordinator sets
                // TakeMaster true and losing it sets it false.
                system.GetProvider<IClusterMasterService>().TakeMaster = bStartCoord;
                log.Info(string.Format("MonitorClientsTemplateUpdate - TakeMaster={0}", bStartCoord));
            }
            // Records and TakeMaster are already updated by this point, so a rejected update still
            // leaves them changed.
            if (!CanHandleClientsUpdate(args))
                return;
            
            log.Info("RoleToRemove=" + string.Join(",", willAdd));
            log.Info("RoleToAdd=" + string.Join(",", willRemove));

            if (localNode)
            {
                // case the node will leave template coordinator then we need to demote node from coordinator role
                if (!templateActivator.HasCoordinatorRole(args.NewMonitorClient.ClusterTemplate))
                {
                    log.Info("MonitorClientsTemplateUpdate - Deactivating local node coordinator state");
                    // A local node whose new template has no coordinator role detaches instead of
                    // swapping roles.
                    stateMachine.DetachFromCluster(DetachReason.TemplateDemoted, -1);
                    return;
                }
            }

            log.Info("MonitorClientsTemplateUpdate - Updating node role assignments");
            SwapNodeRoles(willRemove, willAdd, nodeDataAccessor);
        }

        private void UpdateNodeRecords(paRecord nodeRecord, string newNodeTemplate, bool localNode)
        {
            // Only a node in the coordinator position may update another node's records; any node
            // may update its own.
            if (!stateMachine.AssertPosition(MembershipType.Coordinator) && !localNode)
            {
                return;
            }
            eRole currentRole;
            List<eRole> rolesToAdd = TemplateActivator.GetRolesForTemplate(newNodeTemplate);

            currentRole = eRole.None;
            // Roles are OR-ed into one flag value, e.g. [A,B] gives A|B; a template with no roles
            // leaves None.
            rolesToAdd.ForEach(role => currentRole |= role);
            
            // Update template and role of the node in the local static nodes table.
            bool updateTemplateResult = nodeRecord.UpdateRecordProperty(nodeRecord.GetRecordData(), "Template", newNodeTemplate);
            bool updateRoleResult = nodeRecord.UpdateRecordProperty(nodeRecord.GetRecordData(), "Role", currentRole);

            // Update template and role of the node in the local nodes table with the same node in the static nodes table.
            paRecord nodesTableRecord = recordsDb.GetRecord("Nodes", nodeRecord.ID);
            nodesTableRecord?.UpdateRecordProperty(nodesTableRecord.GetRecordData(), "Template", newNodeTemplate);
            nodesTableRecord?.UpdateRecordProperty(nodesTableRecord.GetRecordData(), "Role", currentRole);
        }

        private List<eRole> ExceptRoles(List<eRole> a, List<eRole> b)
        {
            // Except also drops duplicates: a=[X,X,Y], b=[Y] gives [X].
            return a.Except(b).ToList();
        }
#endregion

        int IRoleManagerTestService.GetActiveRoleMaskByNode(string nodeId)
        {
            int activeRoleMask = 0;
            
            lock (activeRoleMaskByNodeLock)
            {
                // The key match is exact and case-sensitive; an unknown node falls back to the
                // default pair, so the mask is 0.
                activeRoleMask = activeRoleMaskByNode.FirstOrDefault(k => k.Key ==  nodeId).Value;
            }

            return activeRoleMask;
        }

        void IRoleManagerTestService.CheckNodeRoleHealthForTest()
        {
            CheckNodeRoleHealth();
        }

        void IRoleManagerTestService.ChangeCheckNodeHealthEveryXMinutes(int newValue)
        {
            // Test hook that changes the health-check interval used by the role health checks.
            CheckNodeHealthEveryXMinutes = newValue;
        }

        void IRoleManagerTestService.ChangeDueDate(int newValue)
        {
            DueDateInterval = newValue;
        }

        #region private methods
       
        private void ActivateRemediation(RoleDataAccessor role)
        {
            // Schedules an Activate remediation for the node and role held by the accessor,
            // passing the accessor along.
            ScheduleRemediation(role.NodeId, role.Role, RemidiationOperation.Activate, role);
        }

        private IRoleAssigner ResolveRoleAssigner(eRole role)
        {
            return GetRoleAssigner(role);
        }
        #endregion

        /// <summary>
        /// Describes one pending remediation: when it is due, which operation it runs, and whether
        /// it is persistent.
        /// </summary>
        public class RemediationElement
        {
            public DateTime DueDate { get; set; }

            public RemidiationOperation RemidiationOperation { get; set; }

            public bool IsPersistant { get; set; }
        }
    }
}
