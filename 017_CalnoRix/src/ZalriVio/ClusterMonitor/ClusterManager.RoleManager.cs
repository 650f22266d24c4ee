/*
 * Keeps role assignments on cluster nodes in step with the node records while this node is the
 * coordinator. On entering coordinator state it first cleans the coordinator database: it deletes
 * stale and ActiveCoordinator assignments, refreshes node templates and deactivates roles a
 * template no longer allows. It then subscribes to node record changes, and add, update and remove
 * events drive role activation and removal through the per-role assigners. CheckActiveRoles has
 * the shape of a timer callback and compares locally active roles with the replicated
 * RoleAssignment records, declining stale ones. Stop closes the service, disposes the timers,
 * detaches handlers and deactivates all local roles.
 */
using log4net;
using Newtonsoft.Json;
using CalnoRix.Common.DataStructure.DebugDataGate;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.Observables;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Schema.Extensions;
using CalnoRix.HealthCheck;
using CalnoRix.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using ZalriVio.ClusterMonitor.Common.Managers;
using ZalriVio.ClusterMonitor.Shared;
using ZalriVio.ClusterMonitor.Shared.ConcurrentAccess.ExclusiveContext;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using ZalriVio.ClusterMonitor.DB.Impl.Managers.MonitorRecord;
using ZalriVio.ConfigurationModels.Abstractions.Models;
using ZalriVio.ConfigurationModels.Models.MonitorClients;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound;
using CalnoRix.Collections;
using ZalriVio.SDK.Common;
using CalnoRix.ZalriVio.Client.AgentsManagement.Providers;

namespace ZalriVio.ClusterMonitor
{
    public partial class RoleManager : ClusterComponent, IRoleManager, IRoleManagerTestService
    {
        private void CheckActiveRoles(object state)
        {
            ReplicationStatus replicationStatus;
            // Stays false when another run already holds the checkingActiveRoles flag, so the
            // finally block never clears a flag this call did not set.
            bool checkAcquired = false;

            try
            {
                object lockObject = this.checkLock;
                bool lockTaken = false;
                try
                {
                    // The Enter-with-lockTaken form lets the finally release the monitor only if
                    // it was actually acquired.
                    Monitor.Enter(lockObject, ref lockTaken);

                    // Overlapping calls return at once instead of queuing, so at most one check
                    // runs at a time.
                    if (checkingActiveRoles) return;
                    checkingActiveRoles = true;
                    checkAcquired = true;
                }
                finally
                {
                    if (lockTaken) Monitor.Exit(lockObject);
                }
                log.Info("CheckActiveRoles");
                // Early returns from here on still pass through the outer finally, which resets
                // the flag.
                if (!this.stateMachine.AssertPosition(MembershipType.ClusterMember)) return;
                var dBActiveState = clusterController.FindComponent<IStateReplicationManager>();
                // The LastPulledTime of this status is the reference clock for the staleness test
                // below.
                replicationStatus = dBActiveState.GetReplicationStatus(dBActiveState.CreateAssignedRolesResourceDesc());

                // When replication is not valid, the local RoleAssignment records may lag behind
                // the truth, so no role is judged.
                if (!this.stateMachine.IsReplicationValid(replicationStatus))
                {
                    return;
                }

                var rolesActivationStatus = roleActivator.GetRolesActivationStatus();
                // One snapshot serves the whole loop; each status is matched by comparing record
                // ID with RoleAssignmentId.ToString().
                var activeRoles = monitorCluster.GetRecordsDB().Query("RoleAssignment");

                foreach (var roleActivationStatus in rolesActivationStatus)
                {
                    log.Info($@"event_name=activeRoleStatus role_name={roleActivationStatus.Role} activation_status={roleActivationStatus.ActivationStatus} last_update={roleActivationStatus.RequestProperties.UpdateTime}");
                    var shouldCheckDBActiveState = activeRoles.FirstOrDefault(r => r.ID == roleActivationStatus.RequestProperties.RoleAssignmentId.ToString()) == null;
                    // Example: LastPulledTime 12:00:45 and UpdateTime 12:00:10 give 35 s, which is
                    // stale; UpdateTime 12:00:20 gives 25 s, so the role still has time for its
                    // assignment record to replicate.
                    var isStaleStatus = (replicationStatus.LastPulledTime - roleActivationStatus.RequestProperties.UpdateTime).TotalSeconds > 30;
                    // A role is dropped only when both hold: no assignment record exists and the
                    // status is older than 30 seconds.
                    if (shouldCheckDBActiveState && isStaleStatus)
                    {
                        // The decline is reported to the coordinator's RolesService before local
                        // removal; if this call throws, the outer catch logs it and the remaining
                        // roles in the loop are skipped.
                        monitorCluster.Coordinator.CreateClient<IRoleManagerService>("RolesService").Proxy.ReportRoleActivationStatus(new ReportRoleActivationStatusRequest()
                        {
                            Role = roleActivationStatus.Role,
                            RoleAssignmentId = roleActivationStatus.RequestProperties.RoleAssignmentId,
                            Status = eRoleStatus.Declined,
                            UpdateTime = roleActivationStatus.RequestProperties.UpdateTime
                        });
                        roleActivator.OnRoleRemovedEvent(roleActivationStatus.RequestProperties.RoleAssignmentId, roleActivationStatus.Role, roleActivationStatus.RequestProperties.UpdateTime, "activeRolesHealthCheck");
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error("Failed to  CheckActiveRoles", ex);
            }
            finally
            {
                // Only the call that set the flag clears it, again under checkLock.
                if (checkAcquired)
                {
                    object lockObject2 = this.checkLock;
                    bool lockTaken2 = false;
                    try
                    {
                        Monitor.Enter(lockObject2, ref lockTaken2);
                        checkingActiveRoles = false;
                    }
                    finally
                    {
                        if (lockTaken2) Monitor.Exit(lockObject2);
                    }
                }
            }
        }

        /// <summary>
        /// Order matters: the schema is cleaned before node events are observed, so reactions start
        /// from corrected records. Everything registered here is undone through the state's exit
        /// callbacks.
        /// </summary>
        public override void EnterCoordinatorState(MembershipState state)
        {
            log.Debug("roleManager: enterCoordinatorState");
            ValidateCoordinatorSchema();

            var monitorReactions = StartReactingOnNodesChanges();
            state.DisposeOnExit(monitorReactions);
            roleAssigners.Values.ForEach(r => r.Activate());

            // Exit only stops the timers; Stop is where they are disposed.
            state.OnExit(() => { activeRolesTimer.Change(Timeout.Infinite, Timeout.Infinite); });
            state.OnExit(() =>
            {
                healthCheckTimer.Change(Timeout.Infinite, Timeout.Infinite);
            });

            // With no helper registered, site-change handling is simply not set up.
            IIndependentSitesHelper _independentSitesHelper = ServiceDirector.GetService<IIndependentSitesHelper>();

            if (_independentSitesHelper != null)
            {
                // A change of global site or of independent-site mode restarts the role service
                // manager.
                EventHandler<GlobalSiteChangedEventArgs> eventHandlerSiteChanged = (sender, args) =>
                {
                    RestartRoleServiceManager();
                };

                EventHandler<IsIndependentSiteModeChangedEventArgs> eventHandlerSiteModeChanged = (sender, args) =>
                {
                    RestartRoleServiceManager();
                };

                _independentSitesHelper.GlobalSiteChanged += eventHandlerSiteChanged;
                _independentSitesHelper.IsIndependentSiteModeChanging += eventHandlerSiteModeChanged;

                // The same delegate instances are removed on exit, which is why they are held in
                // locals.
                state.OnExit(() =>
                {
                    _independentSitesHelper.GlobalSiteChanged -= eventHandlerSiteChanged;
                    _independentSitesHelper.IsIndependentSiteModeChanging -= eventHandlerSiteModeChanged;
                });
            }
        }
        public IDisposable StartReactingOnNodesChanges()
        {
            var changes = CreateNodesObservable();
            changes.Activate();
            return changes as IDisposable;
        }
        public override void ValidateCoordinatorSchema()
        {
            base.ValidateCoordinatorSchema();
            var coordinator = monitorCluster.DBCatalog["Coordinator"];
            // Holds IP addresses resolved from each node's MAC, compared case-insensitively; a
            // node whose MAC does not resolve adds nothing, so assignments pointing at it are
            // deleted below.
            var ids = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            coordinator.Query("Nodes").ForEach(n =>
            {
                string ip;
                if (WMI.WMIProvider.GetIPAddressFromMAC(new DeviceHWAddress(n.Properties["MACaddress"].Value.ToString(),true).ToString(), out ip))
                    ids.Add(ip);
            });



            // This is a lazy query; it is evaluated when BulkDelete enumerates it.
            var activeassignments = coordinator.Query("RoleAssignment").Where(r => !ids.Contains(r.Properties["SourceAddress"].Value.ToString()));
            coordinator.BulkDelete(activeassignments);

            // Remove ActiveCoordinator assignments
            var activeCoordinators = coordinator.QueryRecordsByPropertyValue("RoleAssignment", "Role", eRole.ActiveCoordinator);
            // ActiveCoordinator assignments are cleared here; ActivateNodeRoles later gives that
            // role only to the local node.
            if (activeCoordinators.Count() > 0)
            {
                coordinator.BulkDelete(activeCoordinators);
            }

            // Templates are refreshed first because RemoveInvalidRoleAssignments checks each role
            // against the node's Template.
            UpdateNodeTemplates();

            RemoveInvalidRoleAssignments();
        }

        /// <summary>
        /// Every assignment is checked against its node's template, with the node found through
        /// NodeObjectGuid. Roles the template lacks are deactivated through their assigner rather
        /// than deleted directly.
        /// </summary>
        private void RemoveInvalidRoleAssignments()
        {
            var assignmentRecords = monitorCluster.DBCatalog["Coordinator"].Query("RoleAssignment");
            var nodeRecords = monitorCluster.DBCatalog["Coordinator"].Query("Nodes").ToDictionary(r => r.ID, r => new NodeDataAccessor(r));

            foreach (var assignmentRecord in assignmentRecords)
            {
                var nodeId = assignmentRecord.Properties["NodeObjectGuid"].Value.ToString();
                var role = (eRole)assignmentRecord.Properties["Role"].Value;

                if (!templateActivator.HasRole(nodeRecords[nodeId].Template, role))
                {
                    GetRoleAssigner(role).DeActivateRole(nodeRecords[nodeId]);
                }
            }
        }

        /// <summary>
        /// Copies ClusterTemplate from the monitor client configuration into each node's Template
        /// property; nodes with no monitor client keep their current template.
        /// </summary>
        private void UpdateNodeTemplates()
        {
            foreach (var nodeRecord in monitorCluster.DBCatalog["Coordinator"].Query("Nodes"))
            {
                MonitorClientModel monitorClient = MonitorClients.GetMonitorClient(nodeRecord.ID);

                if (monitorClient != null)
                {
                    var template = monitorClient.ClusterTemplate;
                    nodeRecord.UpdateRecordProperty(nodeRecord.GetRecordData(), "Template", template);

                }
            }
        }

        /// <summary>
        /// Shuts down in this order: close the RoleActivatorService on the local node, halt and
        /// dispose both timers, detach event handlers, then deactivate local roles. Any exception
        /// is logged, and the steps after it are skipped.
        /// </summary>
        public override void Stop()
        {
            try
            {
                log.Info("Closing service and stopping role healthcheck periodic tasks..");

                var node = monitorCluster.LocalNode;
                if (node != null)
                    node.CloseService("RoleActivatorService");

                if (this.activeRolesTimer != null)
                {
                    this.activeRolesTimer.Change(Timeout.Infinite, Timeout.Infinite);
                    this.activeRolesTimer.Dispose();
                }

                if (this.healthCheckTimer != null)
                {
                    this.healthCheckTimer.Change(Timeout.Infinite, Timeout.Infinite);
                    this.healthCheckTimer.Dispose();
                }
                outboundServerStatusProvider.OutboundServerStartFailed -= OnOutboundServerFailed;
                MonitorClients.MonitorClientsUpdated -= OnMonitorClientsUpdated;
                log.Info("Deactivating all local roles.");
                // The reason string passed here is "component stopped".
                roleActivator.DeactivateAllRoles("component stopped");
            }
            catch (Exception ex)
            {
                log.Error("Failed to dispose dats Er= " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Watches the Nodes table of the Cluster catalog and also stores the observable in
        /// nodesObservable. The handlers are attached before StartReactingOnNodesChanges calls
        /// Activate.
        /// </summary>
        private DBRecordObservable CreateNodesObservable()
        {
            nodesObservable = monitorCluster.DBCatalog["Cluster"].CreateRecordObservable(new ResourceDescriptor("Nodes", RecordsDBQueryType.Records));
            nodesObservable.Stats.Owner = "RoleMgr";
            nodesObservable.OnAdd(OnNodeAdded);
            nodesObservable.OnRemove(OnNodeRemoved);
            nodesObservable.OnUpdate(OnNodeUpdated);

            return nodesObservable;
        }

        private void OnNodeAdded(AddRecordEventArgs Ev)
        {
            var node = new NodeDataAccessor(Ev.Record);
            // Nodes added in any other status receive roles later, when an update moves them to
            // Ready.
            if (node.Status == eNodeState.Ready)
                ActivateNodeRoles(node);
        }

        private void OnNodeRemoved(RemoveRecordEventArgs Ev)
        {
            log.Debug("Role Manager: OnNodeRemove " + Ev.Record.ID);
            RemoveNodeFromRoles(Ev.Record);
        }

        /// <summary>
        /// Roles are removed first, then the node's entry in activeRoleMaskByNode is dropped under
        /// its own lock.
        /// </summary>
        private void RemoveNodeFromRoles(paRecord paRecord)
        {
            RemoveRolesFromNode(new NodeDataAccessor(paRecord));

            lock (activeRoleMaskByNodeLock)
            {
                if (activeRoleMaskByNode.ContainsKey(paRecord.ID))
                    activeRoleMaskByNode.Remove(paRecord.ID);
            }
        }

        /// <summary>
        /// Status and SiteId changes are handled independently, so one update can trigger both.
        /// </summary>
        private void OnNodeUpdated(UpdateRecordEventArgs Ev)
        {
            if (Ev.Context.HasUpdateOn("Status"))
            {
                NodeDataAccessor node = new NodeDataAccessor(Ev.Record);
                var updateContext = Ev.Results.TryGetOldValue("Status", out object oldValue);
                eNodeState newState = node.Status;
                log.Debug($"Role Manager: Node State Changed: {Ev.Record.ID} , newStatus:{newState} , oldStatus:{oldValue}");
                switch (newState)
                {
                    // Ready activates roles unless the node is in maintenance; Disconnected
                    // removes its roles; any other status leaves assignments as they are.
                    case eNodeState.Ready:
                        if (!IsNodeInMaintenance(Ev))
                        {
                            ActivateNodeRoles(node);
                        }
                        break;
                    case eNodeState.Disconnected:
                        RemoveRolesFromNode(node);
                        break;
                    default:
                        break;

                }
            }
            if(Ev.Context.HasUpdateOn("SiteId"))
            {
                object oldSiteId;
                var updateSiteIdContext = Ev.Results.TryGetOldValue("SiteId", out oldSiteId);
                var node = new NodeDataAccessor(Ev.Record);
                var oldSiteidValue = Convert.ToString(oldSiteId);

                // Every role in the node's template is told the node's old site ID, converted to a
                // string, so each assigner can move what it tracks.
                templateActivator.GetRolesForTemplate(node.Template)
                    .Select(role => GetRoleAssigner(role))
                    .ForEach(roleAssigner => roleAssigner.OnSiteIdChanged(node,oldSiteidValue));
            }
        }

        private bool IsNodeInMaintenance(UpdateRecordEventArgs ev)
        {
            // Reads the maintenance flag from the record carried in the update context and casts
            // it to Boolean.
            return ((Boolean) ev.Context.Record.Properties["IsInMaintananceMode"].Value);
        }

        /// <summary>
        /// Serialized by assignLock. A null or empty rolesToActivate means all template roles;
        /// otherwise only their intersection with the template. Example: template
        /// {ActiveCoordinator, BackupCoordinator, R} on the local node assigns ActiveCoordinator
        /// and R and removes the BackupCoordinator assignment; on any other node it skips
        /// ActiveCoordinator and assigns BackupCoordinator and R.
        /// </summary>
        private void ActivateNodeRoles(NodeDataAccessor node, List<eRole> rolesToActivate = null)
        {
            lock (assignLock)
            {
                var templateRolesforNode = templateActivator.GetRolesForTemplate(node.Template);

                // The node counts as local when its ID equals the local node ID, ignoring case.
                var isActiveNode = string.Compare(monitorCluster.LocalNode.ID, node.Id, true) == 0;

                if (rolesToActivate != null && rolesToActivate.Any())
                {
                    templateRolesforNode = templateRolesforNode.Where(r => rolesToActivate.Contains(r)).ToList();
                }

                foreach (var role in templateRolesforNode)
                {
                    try
                    {
                        if (role == eRole.BackupCoordinator && isActiveNode)
                        {
                            RemoveRoleAssignment(role, node.Id);
                            continue;
                        }
                        if (role == eRole.ActiveCoordinator && !isActiveNode)
                        {
                            continue;
                        }
                        log.Debug($"Assign role {role} on node {node.Address}");
                        GetRoleAssigner(role).ActivateRole(node);
                    }
                    catch (Exception ex)
                    {
                        // A failure on one role is logged, and the loop goes on to the next role.
                        log.Error($"failed to activate role {role} on node{node.Address} , removing role assignment", ex);
                    }

                }
            }
        }

        /// <summary>
        /// Looks assigners up by the role's name. An unknown role gets a new DefaultRoleAssigner on
        /// every call; it is not stored in roleAssigners.
        /// </summary>
        public IRoleAssigner GetRoleAssigner(eRole role)
        {
            IRoleAssigner roleAssigner;
            if (roleAssigners.ContainsKey(role.ToString()))
            {
                return roleAssigners[role.ToString()];
            }
            else
            {
                log.Debug($"Assigner for role: {role} is not found ");
                roleAssigner = new DefaultRoleAssigner(this, role);

            }
            return roleAssigner;
        }

        /// <summary>
        /// Re-reads the node from the Cluster catalog and returns quietly if it is absent. The same
        /// assigner then deactivates and reactivates the role, outside assignLock.
        /// </summary>
        public void ReAllocateRole(string nodeId, eRole role)
        {
            var nodeRecord = monitorCluster.DBCatalog["Cluster"].Query(new ResourceDescriptor("Nodes", nodeId, RecordsDBQueryType.Records)).FirstOrDefault() as paRecord;
            if (nodeRecord == null)
                return;
            NodeDataAccessor node = new NodeDataAccessor(nodeRecord);
            var roleAssigner = GetRoleAssigner(role);
            roleAssigner.DeActivateRole(node);
            roleAssigner.ActivateRole(node);

        }
    }
}
