using ZalriVio.ClusterMonitor.Shared.Interfaces;

namespace ZalriVio.ClusterMonitor
{
    /// <summary>
    /// Switches a role off from this node itself, without a request from the coordinator.
    /// </summary>
    public interface ILocalRoleActivator
    {
        void DeactivateLocalRole(eRole role, string reason, string assignmentId = null);
    }
}
