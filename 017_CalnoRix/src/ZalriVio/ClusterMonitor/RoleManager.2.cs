/*
 * Part of the role manager that reconciles role assignments with what nodes report and with
 * replicated role events. Replicated add and remove events are folded into the activator's
 * per-role status or turned into role removals. A timer-driven health check runs only on the
 * coordinator. It compares each node's active-role bit mask with its stored assignments and feeds
 * mismatches into a keyed remediation table. An entry acts only if the mismatch is seen again
 * after its due date, and entries not seen again are swept away. Independent-site mode switches
 * deactivate and reassign roles across all nodes in the catalog.
 */
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterHealthCheck;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.Observables;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Records;

namespace ZalriVio.ClusterMonitor
{
    /// <summary>
    /// The role manager is in charge of assigning roles to nodes that have no roles or their role assignor is unreachable
    /// </summary>
    public partial class RoleManager : ClusterComponent, IRoleManager, IHealthCheckReporter, IRoleManagerTestService
    {
        #region Replication Events

        /// <summary>
        /// Pairs each replicated record with a flag: false for the first callback, true for the
        /// second. It then decides per role and node whether the newest unflagged record should
        /// trigger a removal.
        /// </summary>
        private void ProcessRoleReplication(OrderedEventBuffer<AddRecordEventArgs, RemoveRecordEventArgs, UpdateRecordEventArgs> roleEventsChunk)
        {
            var removedRoles = new List<Tuple<RoleDataAccessor, bool>>();
            roleEventsChunk.Run(
                (eventData) =>
                {
                    var roleDataAccessor = new RoleDataAccessor(eventData.Record);
                    removedRoles.Add(new Tuple<RoleDataAccessor, bool>(roleDataAccessor, false));
                },
                (eventData) =>
                {
                    var roleDataAccessor = new RoleDataAccessor(eventData.Record);
                    removedRoles.Add(new Tuple<RoleDataAccessor, bool>(roleDataAccessor, true));
                },
                null
            );
            // Roles the activator has no status for are skipped entirely.
            var removedRolesGroupedByRole = removedRoles.GroupBy(_ => _.Item1.Role);
            foreach (var removedRolesGroup in removedRolesGroupedByRole)
            {
                RoleActivationStatus activationStatus = roleActivator.GetActivationStatus(removedRolesGroup.Key);
                if (activationStatus == null) //no info for this role.
                    continue;
                // Within a role, records are split by node so each node is judged only on its own
                // latest events.
                var removedRolesByNode = removedRolesGroup.OrderBy(_ => _.Item1.UpdateTime).GroupBy(_ => _.Item1.NodeId);
                foreach (var removedRoles1 in removedRolesByNode)
                {
                    var removedRole = removedRoles1.Where(_ => _.Item2).Select(_ => _.Item1)
                                                   .OrderByDescending(_ => _.UpdateTime).FirstOrDefault();
                    var removeRole = removedRoles1.Where(_ => !_.Item2).Select(_ => _.Item1)
                                                  .OrderByDescending(_ => _.UpdateTime).FirstOrDefault();
                    bool shouldRemoveRole = false;
                    // With only an unflagged record, removal requires it to be at least as new as
                    // the activation request. For example, a request at 10:00 and a record at
                    // 10:02 remove the role, while a record at 9:58 is ignored.
                    if (removedRole == null && removeRole != null)
                    {
                        if (removeRole.UpdateTime >= activationStatus.RequestProperties.UpdateTime)
                        {
                            shouldRemoveRole = true;
                        }
                    }
                    // With only a flagged record, the activation status is refreshed from it
                    // instead of removing anything.
                    if (removedRole != null && removeRole == null)
                    {
                        activationStatus.UpdateFromAccessor(removedRole);
                    }
                    if (removedRole != null && removeRole != null)
                    {
                        // Both kinds present: the unflagged record wins only if strictly newer.
                        // For example, flagged at 10:03 and unflagged at 10:05 remove the role,
                        // while equal times refresh the status.
                        shouldRemoveRole = (removeRole.UpdateTime > removedRole.UpdateTime);
                        if (!shouldRemoveRole)
                        {
                            activationStatus.UpdateFromAccessor(removedRole);
                        }
                    }
                    if (shouldRemoveRole)
                    {
                        roleActivator.OnRoleRemovedEvent(Guid.Parse(removeRole.Id), removeRole.Role, removeRole.UpdateTime, "replication");
                    }
                }
            }
        }

        #endregion

        #region Schduler

        private void StartHealthCheckTimer()
        {
            // First tick after one minute, then every CheckNodeHealthEveryXMinutes minutes, on a
            // timer thread.
            activeRolesTimer = new Timer(OnHealthCheckTimerElapsed);
            bool res = activeRolesTimer.Change(TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(CheckNodeHealthEveryXMinutes));
        }

        /// <summary>
        /// the callback of the timer - it is required for an async call of the action
        /// </summary>
        /// <param name="state"></param>
        private void OnHealthCheckTimerElapsed(Object state)
        {
            CheckNodeRoleHealth();
        }

        /// <summary>
        /// checks the current assignments against the roles that are active on each node
        /// </summary>
        private void CheckNodeRoleHealth()
        {
            try
            {
                // Only the coordinator reconciles roles; other members return before touching the
                // running flag.
                if (stateMachine.AssertPosition(MembershipType.Coordinator) == false)
                    return;
                // The flag under activeRoleMaskLock stops a slow run from overlapping the next
                // timer tick.
                lock (activeRoleMaskLock)
                {
                    if (healthCheckRunning)
                        return;
                    healthCheckRunning = true;
                }
                log.Info("CheckNodeRoleHealth started");
                var activeRoleMask = new Dictionary<string, int>();
                // Works on a snapshot of the masks so the lock is not held during catalog queries.
                lock (activeRoleMaskByNodeLock)
                {
                    activeRoleMaskByNode.ForEach(_ => activeRoleMask.Add(_.Key, _.Value));
                }
                // Every entry starts the pass as not persistent. Only entries touched again by
                // ScheduleRemediation in this pass become persistent and survive the sweep.
                remediationDictionary.ForEach(_ => _.Value.IsPersistant = false);

                foreach (var node in activeRoleMask)
                {
                    // Single throws if the node id is missing or duplicated in the catalog; the
                    // catch below logs it and ends the pass.
                    var remediationNode = monitorCluster.DBCatalog["Coordinator"].Query("Nodes").Select(_ => new NodeDataAccessor(_)).Single(_ => _.Id == node.Key);
                    var currentAssignments = monitorCluster.DBCatalog["Coordinator"].Query("RoleAssignment").Select(_ => new RoleDataAccessor(_)).Where(_ => _.NodeId == node.Key).ToList();

                    // Bit (byte)role of the mask marks a role active on the node: with role value
                    // 3 and mask 8 the role is active. Assignments whose bit is clear go to
                    // ActivateRemediation, and active roles with no assignment are scheduled for
                    // promotion.
                    currentAssignments.Where(_ => (node.Value & (1 << (byte)_.Role)) == 0).ForEach(ActivateRemediation);
                    ((eRole[])Enum.GetValues(typeof(eRole)))
                        .Where(role => (node.Value & (1 << (byte)role)) != 0 && !currentAssignments.Any(_ => _.Role == role))
                        .ForEach(role => ScheduleRemediation(node.Key, role, RemidiationOperation.Promote));
                }
                RunRemediationSweep();
            }
            catch (Exception ex)
            {
                log.Error("Failed to CheckNodeRoleHealth", ex);
            }
            // Placed after the try/catch so the running flag is cleared even when the pass fails.
            lock (activeRoleMaskLock)
            {
                healthCheckRunning = false;
                log.Info("CheckNodeRoleHealth ended");
            }
        }

        private void ScheduleRemediation(string nodeid, eRole role, RemidiationOperation op, RoleDataAccessor roleToDelete = null)
        {
            // Key combines node id and role, so each node/role pair has at most one pending
            // remediation.
            var remediationKey = $"{nodeid}@{role}";
            if (remediationDictionary.ContainsKey(remediationKey) == false)
            {
                // First sighting only records a due date DueDateInterval minutes ahead; no action
                // is taken yet.
                var remediationElement = new RemediationElement() { DueDate = DateTime.UtcNow + TimeSpan.FromMinutes(DueDateInterval), RemidiationOperation = op, IsPersistant = true };
                remediationDictionary.Add(remediationKey, remediationElement);
                return;
            }
            remediationDictionary[remediationKey].IsPersistant = true;
            // Action happens only when the mismatch is seen again after the due date, giving the
            // cluster time to settle on its own.
            if (remediationDictionary[remediationKey].DueDate < DateTime.UtcNow)//remediation time passed
            {

                var node = monitorCluster.GetNode(nodeid)?.NodeRecord;
                if (node != null)
                {
                    var remediationNode = new NodeDataAccessor(node);
                    var roleAssigner = GetRoleAssigner(role);
                    // Reported as "RemediationRole" plus the operation name, for example
                    // "RemediationRolePromote", and only when a stats controller exists.
                    CalnoRix.ZalriVio.Stats.StatsController.GetController()?.ReportEvent("RemediationRole" + op.ToString(), "RoleManager", null, BuildRoleTags(role, nodeid, remediationNode.SiteId));
                    if (op == RemidiationOperation.Promote)
                    {
                        roleAssigner.ActivateRole(remediationNode);
                    }
                    else
                    {
                        bool rc = roleAssigner.DeActivateRole(remediationNode);
                    }
                }
            }
            remediationDictionary.Remove(remediationKey);
        }

        #endregion

        #region Independent Sites

        private void ProcessIndependentSiteModeSwitch(IIndependentSitesHelper idependentSitesHelper, bool turnedOn)
        {
            // Only the coordinator reacts to the mode switch.
            if (stateMachine.AssertPosition(MembershipType.Coordinator) == false)
                return;
            // Held for the whole switch so assignments are not changed elsewhere through the same
            // lock while roles are moved.
            lock (assignLock)
            {
                //run through all previous assignments
                var currentNodesInDB = monitorCluster.DBCatalog["Coordinator"].Query("Nodes").Select(_ => new NodeDataAccessor(_));

                foreach (var node in currentNodesInDB)
                {
                    // Branches on the helper's current mode, not on the turnedOn argument. With
                    // the mode on, only nodes in non-global sites lose the global-site-specific
                    // roles. With it off, every node loses the independent-site-specific roles.
                    if (idependentSitesHelper.IsIndependentSiteMode)
                    {
                        if (!idependentSitesHelper.SiteIsGlobal(node.SiteId))
                        {
                            foreach (var role in idependentSitesHelper.GlobalSiteSpecificRoles)
                            {
                                log.Debug($"event_name=ProcessClusterIndependentSiteModeSwitch deactivate role:{role} on node: {node.Id}({node.Name}) because of node site {node.SiteId} is not global and Independent Site mode is On");
                                bool rc = this.GetRoleAssigner(role).DeActivateRole(node);
                            }
                        }
                    }
                    else //independnt sites mode off
                    {
                        foreach (var role in idependentSitesHelper.IndependentSitesModelSpecificRoles)
                        {
                            log.Debug($"event_name=ProcessClusterIndependentSiteModeSwitch deactivate role:{role} on node: {node.Id}({node.Name}) because of Independent Site mode is Off");
                            bool rc = this.GetRoleAssigner(role).DeActivateRole(node);
                        }
                    }
                }

                // Select is deferred, so this second pass over the query builds fresh accessors
                // for the nodes.
                if (turnedOn)
                {
                    foreach (var node in currentNodesInDB)
                    {
                        List<eRole> rolesPreviouslyAssignedOnNodesUnderNonGlobalSites = idependentSitesHelper.GlobalSiteSpecificRoles.ToList();
                        log.Debug("event_name=ProcessClusterIndependentSiteModeSwitch assign roles:" + string.Join(", ", rolesPreviouslyAssignedOnNodesUnderNonGlobalSites) + " on node: " + node.Id + "(" + node.Address + ") to assign all possible alternatives for this mode");
                        // Offers the global-site-specific roles to every node so the assigners can
                        // pick alternatives valid under the new mode.
                        ActivateNodeRoles(node, rolesPreviouslyAssignedOnNodesUnderNonGlobalSites);
                    }
                }
            }
        }

        #endregion

        #region Retries processing

        private void RunRemediationSweep()
        {
            List<string> remediationsToDbDeleted = new List<string>();
            // Removes every entry that the latest health check did not mark persistent, meaning
            // the mismatch behind it has gone away.
            remediationDictionary.Where(_ => _.Value.IsPersistant == false).ForEach(_2 =>
            {
                remediationsToDbDeleted.Add(_2.Key);//dont remove while iterating
            });
            remediationsToDbDeleted.ForEach(key =>
            {
                remediationDictionary.Remove(key);
            });
        }

        private void StartRemediationTimer()
        {
            // Drives CheckActiveRoles: first after one minute, then every 30 seconds.
            healthCheckTimer = new Timer(CheckActiveRoles);
            bool res = healthCheckTimer.Change(TimeSpan.FromMinutes(1), TimeSpan.FromSeconds(30));
        }

        #endregion
    }
}
