using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    /// <summary>
    /// Assigner that gives its role to every node offered to it; derived assigners choose which
    /// nodes take the role and use AssignRoleCore and RemoveRoleAssignmentCore to record it.
    /// </summary>
    public abstract class BaseRoleAssinger : IRoleAssigner
    {
        protected IRoleManager roleManager;
        private readonly eRole _role;

        protected BaseRoleAssinger(IRoleManager roleManager, eRole role)
        {
            this.roleManager = roleManager;
            _role = role;
        }

        public bool IsPersistAssignment { get; protected set; }

        public void Activate()
        {
            OnStart();
        }

        public void Stop()
        {
            OnStop();
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnStop()
        {
        }

        public virtual bool ActivateRole(NodeDataAccessor node)
        {
            return AssignRoleCore(node);
        }

        public virtual bool DeActivateRole(NodeDataAccessor node)
        {
            RemoveRoleAssignmentCore(node);
            return true;
        }

        public bool AssignRoleCore(NodeDataAccessor node)
        {
            return AssignRoleCore(node.Id);
        }

        public bool AssignRoleCore(string nodeId)
        {
            return roleManager.AssignRole(_role, nodeId);
        }

        public void RemoveRoleAssignmentCore(NodeDataAccessor node)
        {
            RemoveRoleAssignmentCore(node.Id);
        }

        public void RemoveRoleAssignmentCore(string nodeId)
        {
            roleManager.RemoveRoleAssignment(_role, nodeId);
        }

        public virtual void OnSiteChanged(NodeDataAccessor node, string oldSite)
        {
        }

        public void OnSiteIdChanged(NodeDataAccessor node, string oldSite)
        {
            OnSiteChanged(node, oldSite);
        }
    }
}
