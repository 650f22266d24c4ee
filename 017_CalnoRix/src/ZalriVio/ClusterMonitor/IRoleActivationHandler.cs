using System;

namespace ZalriVio.ClusterMonitor
{
    /// <summary>
    /// Starts and stops one role's work on this node.
    /// </summary>
    public interface IRoleActivationHandler
    {
        bool IsActive { get; }

        /// <summary>
        /// When the role was last activated or deactivated (UTC).
        /// </summary>
        DateTime UpdateTime { get; }

        eRoleStatus ActivateRole(Guid roleAssignmentId);

        eRoleStatus DeActivateRole(Guid roleAssignmentId);

        void Initialize(IRoleManager roleManager);
    }
}
