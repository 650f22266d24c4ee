using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;

namespace ZalriVio.ClusterMonitor
{
    /// <summary>
    /// Decides which nodes hold one role, as nodes come, go and change site, and records the
    /// assignments through the role manager.
    /// </summary>
    public interface IRoleAssigner
    {
        /// <summary>
        /// Whether the role stays assigned to a node across restarts of the coordinator.
        /// </summary>
        bool IsPersistAssignment { get; }

        /// <summary>
        /// Starts assigning, from the assignments already recorded.
        /// </summary>
        void Activate();

        void Stop();

        bool ActivateRole(NodeDataAccessor node);

        bool DeActivateRole(NodeDataAccessor node);

        bool AssignRoleCore(NodeDataAccessor node);

        void RemoveRoleAssignmentCore(NodeDataAccessor node);

        void OnSiteChanged(NodeDataAccessor node, string oldSite);

        void OnSiteIdChanged(NodeDataAccessor node, string oldSite);
    }
}
