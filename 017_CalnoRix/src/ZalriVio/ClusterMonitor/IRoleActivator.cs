using System;
using System.Collections.Generic;
using ZalriVio.ClusterMonitor.Shared.Interfaces;

namespace ZalriVio.ClusterMonitor
{
    /// <summary>
    /// The roles active on this node and the requests that switch them.
    /// </summary>
    public interface IRoleActivator
    {
        ActivateRoleResponse ActivateRole(ActivateRoleRequest request);

        DeActivateRoleResponse DeActivateRole(DeActivateRoleRequest request);

        /// <summary>
        /// The active roles as an eRole bit mask.
        /// </summary>
        int GetActiveRoleMask();

        void DeactivateAllRoles(string reason);

        RoleActivationStatus GetActivationStatus(eRole role);

        IEnumerable<RoleActivationStatus> GetRolesActivationStatus();

        void OnRoleRemovedEvent(Guid aId, eRole role, DateTime updateTime, string reason);
    }
}
