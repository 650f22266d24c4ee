/*
 * Three role assigners that only fix which role their base class handles: CoordinatorRoleAssigner
 * always uses ActiveCoordinator, DefaultRoleAssigner uses whatever role the caller passes, and
 * FolderAggreagationRoleAssigner uses FolderAggregation through SingleRoleAssigner, which also
 * receives the monitor cluster.
 */
using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    public class CoordinatorRoleAssigner : BaseRoleAssinger
    {
        public CoordinatorRoleAssigner(IRoleManager roleManager) : base(roleManager, eRole.ActiveCoordinator)
        {
        }
    }

    public class DefaultRoleAssigner : BaseRoleAssinger
    {
        public DefaultRoleAssigner(IRoleManager roleManager, eRole role) : base(roleManager, role)
        {
        }
    }

    public class FolderAggreagationRoleAssigner : SingleRoleAssigner
    {
        public FolderAggreagationRoleAssigner(IRoleManager roleManager, MonitorCluster cluster)
            : base(roleManager, cluster, eRole.FolderAggregation)
        {

        }
    }
}
