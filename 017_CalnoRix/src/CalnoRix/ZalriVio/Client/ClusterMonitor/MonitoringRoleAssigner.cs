/*
 * Assigns the monitoring role with IsPersistAssignment on and keeps a partition manager in step. A
 * node is registered with the partition manager only after base activation succeeds, so a false
 * result means either step failed.
 */
using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    public class MonitoringRoleAssigner : BaseRoleAssinger
    {
        private IPartitionManager partitionManager;
        public MonitoringRoleAssigner(IRoleManager roleManager, IPartitionManager partitionManager) :base(roleManager, eRole.Monitoring)
        {
            this.partitionManager = partitionManager;
            IsPersistAssignment = true;
        }

        public override bool ActivateRole(NodeDataAccessor node)
        {
            var result = base.ActivateRole(node);

            if (result)
            {
                result = partitionManager.RegisterNode(node.Id);
            }
            
            return result;
        }

        public override bool DeActivateRole(NodeDataAccessor node)
        {
            var result = base.DeActivateRole(node);
            // Load is released even when base deactivation returns false.
            partitionManager.DeAllocateLoad(node.Id);
            return result;
        }
    }
}
