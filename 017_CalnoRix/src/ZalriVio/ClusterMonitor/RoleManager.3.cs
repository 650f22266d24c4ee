/*
 * Pushes role activation and deactivation to individual nodes through their RoleActivatorService
 * client and writes each resulting status to the records database. Every status change goes
 * through UpdateRoleStatus, which also reports a stats event; a Removed status deletes the
 * assignment record. The health-check side works in two steps: Validate reads all RoleAssignment
 * records and builds reports for single-role groups, single roles per site and declined roles.
 * AutoFix then sends each faulty report type to a matching reconciling call. Shared state used
 * here includes assignLock, the state machine's master perception, monitorCluster and recordsDb.
 */
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using ZalriVio.ConfigurationModels.Models.ClusterSites;
using ZalriVio.ConfigurationModels.Models.Enums;
using log4net;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterHealthCheck;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Schema.Extensions;
using CalnoRix.ZalriVio.Stats;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ZalriVio.ClusterMonitor
{
    /// <summary>
    /// The main class for the role manager - responsible for activating the predefined roles over the nodes.
    /// </summary>
    public partial class RoleManager :
        ClusterComponent,
        IRoleManager,
        IHealthCheckReporter,
        IRoleManagerTestService
    {
        /// <summary>
        /// Holds assignLock while deactivating every role named by the node's template, so role
        /// assignment cannot run alongside it under the same lock. A failure on one role is logged
        /// as a warning and the loop goes on to the next role.
        /// </summary>
        private void RemoveRolesFromNode(NodeDataAccessor node)
        {
            lock (assignLock)
            {
                // Roles come from the node's template, not from the stored assignment records, so
                // a template role with no running assignment is still passed to its assigner.
                var roles = templateActivator.GetRolesForTemplate(node.Template);
                foreach (var role in roles)
                {
                    try
                    {
                        var roleAssigner = GetRoleAssigner(role);
                        roleAssigner.DeActivateRole(node);
                    }
                    catch (Exception ex)
                    {
                        log.Warn($"failed to remove role {role} from node {node.Address}", ex);
                    }
                }
            }
        }

        /// <summary>
        /// Key/value pairs attached to activation and deactivation stats events; "leader" is the
        /// stats controller's host name, or null when no controller is available.
        /// </summary>
        private Tuple<string, object>[] BuildActivationEventData(RoleDataAccessor role)
        {
            return new[]{new Tuple<string, object>("role", role.Role.ToString()),
                                                   new Tuple<string, object>("aId", role.RecordGuid.ToString()),
                                                   new Tuple<string, object>("OnNode", role.NodeId.ToString()),
                                                   new Tuple<string, object>("SiteId", role.SiteId),
                                                   new Tuple<string, object>("leader", StatsController.GetController()?.HostName)};
        }

        /// <summary>
        /// Tag set without the assignment id; nodeId.ToString() makes a null nodeId throw here.
        /// </summary>
        private Tuple<string, object>[] BuildRoleTags(eRole role, string nodeId, string siteId)
        {
            return new[]{new Tuple<string, object>("role", role.ToString()),
                                                   new Tuple<string, object>("OnNode", nodeId.ToString()),
                                                   new Tuple<string, object>("SiteId", siteId)};
        }

        /// <summary>
        /// Same keys as the activation data minus SiteId, plus the new status and a free-text
        /// comment.
        /// </summary>
        private Tuple<string, object>[] BuildRoleStatusEventData(RoleDataAccessor role, eRoleStatus status, string comment)
        {
            return new[]{new Tuple<string, object>("role", role.Role.ToString()),
                                                   new Tuple<string, object>("aId", role.RecordGuid.ToString()),
                                                   new Tuple<string, object>("OnNode", role.NodeId.ToString()),
                                                   new Tuple<string, object>("status", status.ToString()),
                                                   new Tuple<string, object>("Comment", comment),
                                                   new Tuple<string, object>("leader", StatsController.GetController()?.HostName)};
        }

        /// <summary>
        /// Activate a role over a node.
        /// </summary>
        /// <param name="role">the role to activate</param>
        protected virtual bool ActivateRole(RoleDataAccessor role)
        {
            // Returns true only when the node answers with no error code and a status other than
            // Declined; every failure path marks the assignment Declined and returns false instead
            // of throwing.
            try
            {
                StatsController.GetController()?.ReportEvent("ActivateRole", nameof(RoleManager), args: BuildActivationEventData(role));
                log.Info($"Activating role{role.Role} on Node {role.NodeId}");

                // The current master perception travels with the request, and a conflicting claim
                // may come back in the response.
                var claim = stateMachine.GetMasterPerception();
                // The using block disposes the client on both the success and the exception paths.
                using (var client = monitorCluster.Nodes.GetNode(role.NodeId)
                    .GetOrCreateClient<IRoleActivatorService>("RoleActivatorService", false))
                {
                    var request = new ActivateRoleRequest { Role = role.Role, RoleAssignmentId = role.RecordGuid, MasterClaim = claim, UpdateTime = DateTime.UtcNow };

                    var response = client.Proxy.ActivateRole(request);
                    // Any positive error code is turned into an InteractionFailureException
                    // carrying the node's claim, so it is handled by the dedicated catch below.
                    if (response.ErrorCode > 0)
                    {
                        throw new InteractionFailureException((InteractionFailReason)response.ErrorCode, response.Claim);
                    }

                    // The status is persisted before the Declined check, so a declined answer is
                    // recorded as well as an accepted one.
                    UpdateRoleStatus(role, response.Status);
                    if (response.Status == eRoleStatus.Declined) return false;

                    log.Info($"Role{role.Role}  Activated Successfuly on Node {role.NodeId}");
                    return true;
                }
            }
            catch (InteractionFailureException ifex)
            {
                // The exception details go into the status event comment; when the node returned a
                // perception, the state machine is asked to challenge its own view of the master.
                UpdateRoleStatus(role, eRoleStatus.Declined, $"Error= {ifex.Message} Stack= {ifex.StackTrace}");
                if (ifex.Perception != null) stateMachine.ChallengeMasterPerception(ifex.Perception);
                return false;
            }
            catch(Exception ex)
            {
                // Any other failure, such as an unreachable node, is logged and recorded as
                // Declined without touching the master perception.
                this.log.Error($"Failed to activate Role {role.Role} on Node {role.NodeId}",ex);
                UpdateRoleStatus(role, eRoleStatus.Declined, $"Error= {ex.Message} stack= {ex.StackTrace}");
                return false;
            }
        }

        /// <summary>
        /// DeActivate a running role.
        /// </summary>
        /// <param name="role">the role to deactivate</param>
        private void DeactivateRoleLocally(RoleDataAccessor role)
        {
            // Ends with the assignment marked Removed when the node is gone or the call fails;
            // otherwise it stores whatever status the node returns.
            try
            {
                StatsController.GetController()?.ReportEvent("DeActivateRole", nameof(RoleManager), args: BuildActivationEventData(role));
                log.Info($"DeActivating role{role.Role} on Node {role.NodeId}");

                // A node missing from the cluster cannot be contacted, so the record is marked
                // Removed, and thereby deleted, right away.
                if (!monitorCluster.Nodes.IsNodeExists(role.NodeId))
                {
                    UpdateRoleStatus(role, eRoleStatus.Removed, "Node does not exist");
                    return;
                }

                var response = DeactivateRoleOnNode(role.NodeId, role.RecordGuid, role.Role);
                UpdateRoleStatus(role, response.Status);
                log.Info($"Role{role.Role}  DeActivated Successfuly on Node {role.NodeId}");
            }
            catch (Exception ex)
            {
                log.Error($"Failed to deactivate Role {role.Role} on Node {role.NodeId}", ex);
                // Because errors also map to Removed, the assignment record is deleted even when
                // the node never confirmed the deactivation.
                UpdateRoleStatus(role, eRoleStatus.Removed, "Error=" + ex.Message + " stack=" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Sends the deactivate request to the node and returns its raw response; the client is
        /// created with true as its second argument, unlike ActivateRole, which passes false.
        /// </summary>
        private DeActivateRoleResponse DeactivateRoleOnNode(string nodeId, Guid assignmentId, eRole role)
        {
            var client = monitorCluster.Nodes.GetNode(nodeId)
                .GetOrCreateClient<IRoleActivatorService>("RoleActivatorService", true);

            try
            {
                var request = new DeActivateRoleRequest { Role = role, RoleAssignmentId = assignmentId, UpdateTime = DateTime.UtcNow };
                // The master claim is read just before sending, so it reflects the state machine
                // at call time.
                request.MasterClaim = stateMachine.GetMasterPerception();

                var response = client.Proxy.DeActivateRole(request);
                log.Info($"Role{role}  DeActivated Successfuly on Node {nodeId}");
                return response;
            }
            finally { client?.Dispose(); }
        }
        /// <summary>
        /// Update the role status in the database.
        /// </summary>
        /// <param name="role">the role to update.</param>
        /// <param name="status">the new status for the role.</param>
        private void UpdateRoleStatus(RoleDataAccessor role, eRoleStatus status, string comment = "")
        {
            // Removed is terminal: the transition is logged in diagnostics, then the record is
            // updated and deleted using the same dirty data.
            if (status == eRoleStatus.Removed)
            {
                monitorCluster.Diagnostics.AddRoleTransition(role.Id, role.NodeId, role.Role);

                role.Status = status;
                role.UpdateTime = DateTime.UtcNow;
                var data = role.GetDirtyData();
                recordsDb.Update(data);
                recordsDb.Delete(data);
            }
            else
            {
                // Any other status only updates the record, with UpdateTime set to now in UTC.
                role.Status = status;
                role.UpdateTime = DateTime.UtcNow;
                recordsDb.Update(role.GetDirtyData());
            }
            // One RoleStatus event is reported for every call, whichever branch ran.
            StatsController.GetController()?.ReportEvent("RoleStatus", nameof(RoleManager), args: BuildRoleStatusEventData(role, status, comment));
        }

        /// <summary>
        /// Get the nodes that have the given role.
        /// </summary>
        /// <param name="role">the role.</param>
        /// <returns>a list with all nodes matching the role.</returns>
        public List<paRecord> GetNodesByRole(eRole role)
        {
            // Returns the RoleAssignment records whose Role property equals the given role, that
            // is, assignment records rather than node records.
            return monitorCluster.GetRecordsDB().QueryRecordsByPropertyValue("RoleAssignment", "Role", role);
        }

        /// <summary>
        /// Starts from the default report and adds all single-role reports, per-site reports and
        /// the declined-roles report, which is always added even when it is not faulty.
        /// </summary>
        HealthCheckStatusReport IHealthCheckReporter.Validate()
        {
            var report = HealthCheckStatusReport.DefaultStatusReport;
            report.ManagerName = eHealthCheckManager.RoleManager;

            // QueryRoleAccessors ends in a deferred Select, so each builder below that enumerates
            // assignments builds its own fresh RoleDataAccessor objects.
            var assignments = QueryRoleAccessors();
            BuildSingleRoleAssignmentReports(assignments).ForEach(
                singleReport => report.AddHealthCheckReport(singleReport as HealthCheckSingleReport));
            BuildSingleRolePerSiteReports(assignments).ForEach(
                singleReport => report.AddHealthCheckReport(singleReport as HealthCheckSingleReport));

            report.AddHealthCheckReport(BuildDeclinedRolesReport(assignments));
            return report;
        }

        void IHealthCheckReporter.AutoFix(HealthCheckStatusReport report)
        {
            // Does nothing unless the report belongs to the role manager, is faulty and offers a
            // remediation action.
            if (report.ManagerName != eHealthCheckManager.RoleManager || report.IsFaulty == false || report.HasRemediationAction == false) return;

            var assignments = QueryRoleAccessors();

            // Each single report triggers its own action, so two SingleRoleAssignment reports run
            // ReconcileRoleAssignments twice over the same full assignment set.
            foreach (var singleReport in report.HealthCheckReports)
            {
                switch (singleReport.Type)
                {
                    case eHealthCheckType.SingleRoleAssignment:
                        ReconcileRoleAssignments(assignments);
                        break;
                    case eHealthCheckType.SingleRolePerSiteAssignment:
                        // Per-site reports are handled one by one using the role and site stored
                        // in the report.
                        HandleHealthCheckReport((RoleHealthCheckSingleReport)singleReport);
                        break;
                    case eHealthCheckType.DeclinedRoles:
                        ActivatePersistedRoles(assignments);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Always returns a DeclinedRoles report; it becomes faulty and fixable only when at least
        /// one assignment is Declined, with one message line per declined assignment. For example,
        /// two declined roles give a two-line message.
        /// </summary>
        private HealthCheckSingleReport BuildDeclinedRolesReport(IEnumerable<RoleDataAccessor> assignments)
        {
            const string CheckName = "declined roles";
            var singleReport = new HealthCheckSingleReport { Type = eHealthCheckType.DeclinedRoles };
            try
            {
                var sb = new StringBuilder();
                foreach (var assignment in assignments)
                {
                    if (assignment.Status == eRoleStatus.Declined)
                    {
                        singleReport.Faulty = true;
                        singleReport.HasRemediationAction = true;
                        sb.AppendLine(
                            $"Role ID: {assignment.Id} status is declined for {(assignment.Role)}. " +
                            $"Node ID: {assignment.NodeId} Site ID: {assignment.SiteId}"
                        );
                    }
                }
                singleReport.ErrorMessage = sb.ToString();
            }
            catch (Exception ex)
            {
                // On failure the message is replaced, but Faulty keeps whatever value it had
                // reached before the exception.
                var message = $"Failed to execute health check: {CheckName}";
                log.Error(message, ex);

                singleReport.ErrorMessage = $"{message}, {ex.Message}";
            }
            return singleReport;
        }

        /// <summary>
        /// If building the query throws, the error is logged and an empty sequence is returned.
        /// Exceptions raised later while the deferred sequence is being enumerated are not caught
        /// here.
        /// </summary>
        private IEnumerable<RoleDataAccessor> QueryRoleAccessors()
        {
            try
            {
                return
                    monitorCluster.DBCatalog["Coordinator"].Query("RoleAssignment")
                    .Select(r => new RoleDataAccessor(r));
            }
            catch (Exception ex)
            {
                log.Error($"Failed to get clusters roles", ex);
            }
            return Enumerable.Empty<RoleDataAccessor>();
        }

        /// <summary>
        /// Groups assignments for roles handled by SingleRoleAssigner and adds one faulty, fixable
        /// report for each group that IsSingleAccessorGroup rejects; groups that pass produce
        /// nothing.
        /// </summary>
        private List<RoleHealthCheckSingleReport> BuildSingleRoleAssignmentReports(IEnumerable<RoleDataAccessor> assignments)
        {
            var singleReportsList = new List<RoleHealthCheckSingleReport>();
            var singleRoleAssignments = GroupRoles(assignments, typeof(SingleRoleAssigner));
            foreach (var roleGroup in singleRoleAssignments)
            {
                if (!IsSingleAccessorGroup(roleGroup))
                {
                    var singleReport = new RoleHealthCheckSingleReport();
                    try
                    {
                        singleReport.Role = roleGroup.Key;
                        singleReport.Type = eHealthCheckType.SingleRoleAssignment;
                        singleReport.Faulty = true;
                        singleReport.HasRemediationAction = true;
                        singleReport.ErrorMessage = string.Format(
                            $"Single role: {roleGroup.Key} is not assigned properly.");
                    }
                    catch (Exception ex)
                    {
                        const string message = "Failed to execute health check: single role assignment";
                        log.Error(message, ex);

                        singleReport.ErrorMessage = $"{message}, {ex.Message}";
                    }
                    singleReportsList.Add(singleReport);
                }
            }
            return singleReportsList;
        }

        /// <summary>
        /// True only for exactly one match: zero assignments of the role in the site, or two, both
        /// give false.
        /// </summary>
        private bool IsRoleAssignedOnceInSite(ClusterSiteModel site, IEnumerable<RoleDataAccessor> assignments, eRole role)
        {
            return assignments.Count(assignment => assignment.Role == role && assignment.SiteId == site.SiteId) == 1;
        }

        /// <summary>
        /// Checks every site against every role handled by SingleRolePerSiteAssigner. For example,
        /// 3 sites and 2 such roles give 6 checks and at most 6 reports.
        /// </summary>
        private List<RoleHealthCheckSingleReport> BuildSingleRolePerSiteReports(IEnumerable<RoleDataAccessor> assignments)
        {
            var singleReportsList = new List<RoleHealthCheckSingleReport>();
            var sites = system.GetProvider<IClusterSitesComponent>().ClusterSites;
            // Enum.Parse throws for an assigner name that is not an eRole member, and nothing here
            // catches it, so the exception leaves Validate.
            var singleRoles = GetAssignerNames(typeof(SingleRolePerSiteAssigner)).Select(roleName => (eRole)Enum.Parse(typeof(eRole), roleName)).ToList();

            foreach (var site in sites)
            {
                foreach (var role in singleRoles)
                {
                    if (IsRoleAssignedOnceInSite(site, assignments, role) == false)
                    {
                        var singleReport = CreateSingleRolePerSiteReport(role, site.SiteId);
                        // Only reports that carry a remediation action are kept, so AutoFix can
                        // act on every report in the list.
                        if (singleReport.HasRemediationAction) singleReportsList.Add(singleReport);
                    }
                }

            }
            return singleReportsList;
        }

        /// <summary>
        /// Builds a faulty, fixable per-site report for the role and site; on an exception it logs
        /// the error and puts it in the message while keeping the fields already set.
        /// </summary>
        private RoleHealthCheckSingleReport CreateSingleRolePerSiteReport(eRole role, string siteId)
        {
            var singleReport = new RoleHealthCheckSingleReport();
            try
            {
                singleReport.Role = role;
                singleReport.SiteID = siteId;
                singleReport.Type = eHealthCheckType.SingleRolePerSiteAssignment;
                singleReport.Faulty = true;
                singleReport.HasRemediationAction = true;
                singleReport.ErrorMessage = string.Format(
                    $"Single role: {role} is not assigned properly.");
            }
            catch (Exception ex)
            {
                const string message = "Failed to execute health check: single role assignment";
                log.Error(message, ex);

                singleReport.ErrorMessage = $"{message}, {ex.Message}";
            }
            return singleReport;
        }
    }
}
