/*
 * Tracks which roles this node runs and switches them on and off through per-role handlers
 * supplied by the factory. Remote activate and deactivate requests, local deactivations and
 * role-removed events each lock the role's handler and then, briefly, the details dictionary, so
 * the bitmask m_activeRoles and the per-role RoleActivationStatus entries change together for that
 * role. Each transition reports a stats event whose properties come from the
 * buildReportStatsOnActivateDeactivateParams overloads. RoleActivationStatus keeps the request
 * that activated a role and the handler's result, and its assignment id and update time can be
 * refreshed later.
 */
using System;
using System.ServiceModel;
using Grpc.Core;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.ZalriVio.ServiceChannel;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.CrossCutting.Contracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using log4net;

namespace ZalriVio.ClusterMonitor
{
    /// <summary>
    /// A single instance with multiple concurrency means one object serves all calls at once on
    /// different threads, which is why every shared structure below is touched under a lock.
    /// </summary>
    [ServiceBehavior(UseSynchronizationContext = false,
        InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class RoleActivator : IRoleActivator,
        IRoleActivatorService,
        ILocalRoleActivator
    {
        private ILog Logger = LogManager.GetLogger("ClusterMonitor");
        private IRoleHandlerFactory m_roleHandlerFactory;
        private MonitorCluster m_cluster;
        private IStatsController m_statsControler;
        /// <summary>
        /// Roles are combined here as flags, one eRole value per active role, and GetActiveRoleMask
        /// returns the combination as an int.
        /// </summary>
        private eRole m_activeRoles;
        /// <summary>
        /// Holds an entry only for roles activated through this object; guarded by locking the
        /// dictionary itself, always for short sections only.
        /// </summary>
        private Dictionary<eRole, RoleActivationStatus> m_activeRolesDetails =
            new Dictionary<eRole, RoleActivationStatus>();

        public RoleActivator(
            MonitorCluster cluster,
            IRoleHandlerFactory roleHandlerFactory)
        {
            m_roleHandlerFactory = roleHandlerFactory;
            m_cluster = cluster;
            // The controller may be null, so stats calls go through the null-conditional operator
            // and the "worker" property becomes null.
            m_statsControler = StatsController.GetController();
        }

        /// <summary>
        /// Sets or clears the role's bits; for example a mask of 0b0101 with role 0b0100 cleared
        /// becomes 0b0001, and setting it again restores 0b0101.
        /// </summary>
        private void activateRoleProperty(eRole role, bool isActive)
        {
            if (isActive)
            {
                m_activeRoles |= role;
            }
            else
            {
                m_activeRoles &= ~role;
            }
        }

        private Tuple<string, object>[] buildReportStatsOnActivateDeactivateParams(
            RoleBaseRequest request, bool success)
        {
            return buildReportStatsOnActivateDeactivateParams(request.Role, request.RoleAssignmentId.ToString(), success);
        }

        private Tuple<string, object>[] buildReportStatsOnActivateDeactivateParams(
            RoleActivationStatus activationStatus, string reason)
        {
            return buildReportStatsOnActivateDeactivateParams(activationStatus.Role,
                activationStatus.RequestProperties.RoleAssignmentId.ToString(), true, Tuple.Create("reason", (object)reason));
        }

        /// <summary>
        /// Builds the four base properties and appends any extras; Union also drops pairs equal to
        /// an earlier one, since tuples compare by value.
        /// </summary>
        private Tuple<string, object>[] buildReportStatsOnActivateDeactivateParams(
            eRole role, string aId, bool success, params Tuple<string, object>[] additional)
        {
            Tuple<string, object>[] props = new Tuple<string, object>[]
            {
             Tuple.Create("role",(object) role.ToString()),
             Tuple.Create("aId",(object) aId),
             Tuple.Create("worker", (object)m_statsControler?.HostName),
             Tuple.Create("success", (object)success)
            };

            if (additional.Length > 0)
            {
                props = props.Union(additional).ToArray();
            }

            return props;
        }

        private eRoleStatus activateRole(ActivateRoleRequest request)
        {
            IRoleActivationHandler role = m_roleHandlerFactory.GetRoleHandler(request.Role);
            role.EnsureNotNull($"Role {request.Role} handler");

            m_statsControler?.ReportEvent("ActivateRoleAccepted", "RoleActivator",
                args: buildReportStatsOnActivateDeactivateParams(request, true));

            // Locking the handler serializes activation and deactivation of the same role while
            // different roles proceed in parallel.
            lock (role)
            {
                RoleActivationStatus lastActivationStatus = null;
                lock (m_activeRolesDetails) m_activeRolesDetails.TryGetValue(request.Role, out lastActivationStatus);
                this.Logger.Debug($"Activate::request.Role={request.Role} roleHandler.IsActive={role.IsActive}");

                // An already active role is not re-activated; only the stored assignment id and
                // timestamp are refreshed, and the method falls through to report Accepted.
                if (role.IsActive)
                {
                    if(lastActivationStatus != null)  lastActivationStatus.UpdateFromRequest(request);
                }
                else
                {
                    var result = role.ActivateRole(request.RoleAssignmentId);
                    lastActivationStatus = new RoleActivationStatus(request, result);
                    // The entry is stored even for a Declined or Removed result, so
                    // GetActivationStatus can show a failed attempt.
                    lock (m_activeRolesDetails) m_activeRolesDetails[request.Role] = lastActivationStatus;

                    // Only results other than Declined and Removed mark the role active in the
                    // mask.
                    if (result != eRoleStatus.Declined && result != eRoleStatus.Removed)
                    {
                        activateRoleProperty(request.Role, true);
                    }
                    return result;
                }
            }

            return eRoleStatus.Accepted;
        }

        /// <summary>
        /// Any exception raised while activating is reported as an error stat and turned into a
        /// Declined response instead of reaching the caller.
        /// </summary>
        public ActivateRoleResponse ActivateRole(ActivateRoleRequest request)
        {
            var claim = request.MasterClaim;

            try
            {
                var status = activateRole(request);

                return new ActivateRoleResponse()
                {
                    Status = status
                };
            }
            catch (Exception ex)
            {
                StatsController.GetController()?.ReportError("ActiveRoleFailed", "RoleActivator",
                                args: buildReportStatsOnActivateDeactivateParams(request, false));
                Logger.Error($"failed to activate role {request.Role}", ex);
                return new ActivateRoleResponse()
                {
                    Status = eRoleStatus.Declined,
                };
            }
        }

        public DeActivateRoleResponse DeActivateRole(DeActivateRoleRequest request)
        {
            try
            {
                StatsController.GetController()?.ReportEvent("DeActiveRoleAccepted", "RoleActivator",
                    args: buildReportStatsOnActivateDeactivateParams(request, true));
                IRoleActivationHandler role = m_roleHandlerFactory.GetRoleHandler(request.Role);
                role.EnsureNotNull($"Role {request.Role} handler");

                lock (role)
                {
                    // Returned unchanged when the handler is not active or the request is not
                    // newer than the handler's state.
                    eRoleStatus status = eRoleStatus.Removed;
                    if (role.IsActive)
                    {
                        // A request whose UpdateTime is not later than the handler's is treated as
                        // stale: the role keeps running and the caller still gets Removed.
                        if (role.UpdateTime < request.UpdateTime)
                        {
                            // The mask bit is cleared before the handler runs, so
                            // GetActiveRoleMask stops reporting the role even if DeActivateRole
                            // then throws.
                            activateRoleProperty(request.Role, false);
                            status = role.DeActivateRole(request.RoleAssignmentId);
                            lock (m_activeRolesDetails)
                            {
                                m_activeRolesDetails.Remove(request.Role);
                            }
                        }
                    }

                    return new DeActivateRoleResponse()
                    {
                        Status = status
                    };
                }
            }
            catch (Exception ex)
            {
                StatsController.GetController()?.ReportError("DeActiveRoleFailed", "RoleActivator",
                    args: buildReportStatsOnActivateDeactivateParams(request, false));
                Logger.Error($"failed to Deactivate role {request.Role}", ex);

                return new DeActivateRoleResponse()
                {
                    Status = eRoleStatus.Declined,
                };
            }
        }

        public int GetActiveRoleMask()
        {
           return  (int)m_activeRoles;
        }

        public void DeactivateAllRoles(string reason)
        {
            // Roles without a details entry are skipped inside DeactivateLocalRole, so only roles
            // activated here are stopped.
            foreach (var role in m_roleHandlerFactory.GetRegisteredRoles())
            {
                DeactivateLocalRole(role, reason);
            }
        }

        /// <summary>
        /// Stops a role without a request from the master; when assignmentId is given, only an
        /// activation with that id is stopped. Failures are logged and swallowed.
        /// </summary>
        public void DeactivateLocalRole(eRole role, string reason, string assignmentId = null)
        {
            try
            {
                IRoleActivationHandler roleHandler = m_roleHandlerFactory.GetRoleHandler(role);
                RoleActivationStatus activationData = null;

                lock (roleHandler)
                {
                    lock (m_activeRolesDetails)
                    {
                        if (!m_activeRolesDetails.TryGetValue(role, out activationData))
                        {
                            // Nothing recorded for this role means nothing to stop, and no stats
                            // event is sent.
                            return;
                        }

                        if (assignmentId != null)
                        {
                            // Ids are compared as strings ignoring case, so a different assignment
                            // leaves the current activation untouched.
                            if (string.Compare(assignmentId, activationData.RequestProperties.RoleAssignmentId.ToString(), true) != 0)
                            {
                                return;
                            }
                        }

                        m_activeRolesDetails.Remove(role);
                    }
                    activateRoleProperty(role, false);

                    var result = roleHandler.DeActivateRole(activationData.RequestProperties.RoleAssignmentId);
                }

                // Sent after the lock is released, with success true and the caller's reason
                // attached.
                StatsController.GetController()?.ReportEvent("DeActiveRoleLocally", "RoleActivator", 
                                  args: buildReportStatsOnActivateDeactivateParams(activationData, reason));
            }
            catch (Exception ex)
            {
                Logger.Error($"Failed to deactivate local role.", ex);
            }
        }

        public RoleActivationStatus GetActivationStatus(eRole role)
        {
            RoleActivationStatus status = null;

            lock (m_activeRolesDetails)
            {
                m_activeRolesDetails.TryGetValue(role, out status);
            }

            return status;
        }

        /// <summary>
        /// Ignores events older than the stored activation, so a removal notice for a superseded
        /// assignment cannot stop a newer one.
        /// </summary>
        public void OnRoleRemovedEvent(Guid aId, eRole role, DateTime updateTime, string reason)
        {
            this.Logger.Info($"OnRoleRemovedEvent:{aId}");
            IRoleActivationHandler roleHandler = m_roleHandlerFactory.GetRoleHandler(role);
            if (roleHandler == null) return;
            lock (roleHandler)
            {
                RoleActivationStatus activationData = null;

                lock (m_activeRolesDetails)
                {
                    m_activeRolesDetails.TryGetValue(role, out activationData);
                }
                if (activationData == null) return;
                if (activationData.RequestProperties.UpdateTime > updateTime) return; 
                this.Logger.Info($"deactivate:{aId} role {role} updateTime {updateTime}");
                // Calls back into code that locks roleHandler again; this works because Monitor
                // locks are re-entrant on the same thread.
                DeactivateLocalRole(role, reason, aId.ToString());
            }
        }

        public IEnumerable<RoleActivationStatus> GetRolesActivationStatus()
        {
            lock (m_activeRolesDetails)
            {
                // Returns a copied list so callers can enumerate it after the lock is released.
                return m_activeRolesDetails.Values.ToList();
            }
        }
    }

    public class RoleActivationStatus
    {
        public eRole Role { get; set; }
        public ActivateRoleRequest RequestProperties { get; set; }
        public eRoleStatus ActivationStatus { get; set; }

        public RoleActivationStatus(ActivateRoleRequest req, eRoleStatus status)
        {
            this.Role = req.Role;
            this.RequestProperties = req;
            this.ActivationStatus = status;
        }

        /// <summary>
        /// Applies the record only when it is newer; RequestProperties is the stored request
        /// object, so the change is visible to every holder of this status.
        /// </summary>
        internal void UpdateFromAccessor(RoleDataAccessor activationRecord)
        {
            if (this.RequestProperties.UpdateTime < activationRecord.UpdateTime)
            {
                RequestProperties.RoleAssignmentId = activationRecord.GetRecord().recordGuid;
                RequestProperties.UpdateTime = activationRecord.UpdateTime;
            }
        }

        /// <summary>
        /// Takes the new assignment id unconditionally and stamps the current UTC time rather than
        /// the request's own UpdateTime.
        /// </summary>
        internal void UpdateFromRequest(ActivateRoleRequest request)
        {
            RequestProperties.RoleAssignmentId = request.RoleAssignmentId;
            RequestProperties.UpdateTime = DateTime.UtcNow;
        }
    }
}
