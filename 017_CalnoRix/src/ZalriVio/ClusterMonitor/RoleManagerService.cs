/*
 * Thin service that forwards role-manager calls to IRoleManager: activation status reports from
 * workers, free-role requests and entry into maintenance mode. ReportRoleActivationStatusRequest
 * is the message RoleActivatorService sends here, carrying the assignment id and role of the
 * original request plus its final status.
 */
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Context.ClusterManagement;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace ZalriVio.ClusterMonitor
{
    [ServiceBehavior(UseSynchronizationContext = false,
        InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class RoleManagerService : IRoleManagerService
    {
        private IRoleManager m_roleManager;

        public RoleManagerService(IRoleManager manager)
        {
            m_roleManager = manager;
        }

        public void ReportRoleActivationStatus(ReportRoleActivationStatusRequest request)
        {
            // The manager receives the assignment id as a string.
            m_roleManager.ReceiveAssignmentStatus(request.RoleAssignmentId.ToString(),request.Status);
        }

        public FreeRoleResponse FreeRole(FreeRoleRequest request)
        {
            return m_roleManager.FreeRole(request);
        }

        public void EnterMaintananceMode()
        {
            // Only switches the flag on; no method of this service turns it off.
            m_roleManager.IsInMaintananceMode = true;
        }
    }

    public class ReportRoleActivationStatusRequest: RoleBaseRequest
    {
        private eRoleStatus m_status;

        public ReportRoleActivationStatusRequest()
        {
        }

        /// <summary>
        /// Copies id and role from the activation request; Status stays at its default until the
        /// caller sets it.
        /// </summary>
        public ReportRoleActivationStatusRequest(ActivateRoleRequest request)
        {
            RoleAssignmentId = request.RoleAssignmentId;
            Role = request.Role;
        }

        /// <summary>
        /// Marks Status for data-contract serialization so it travels with the request.
        /// </summary>
        [DataMember]
        public eRoleStatus Status { get => m_status; set => m_status = value; }
    }
}
