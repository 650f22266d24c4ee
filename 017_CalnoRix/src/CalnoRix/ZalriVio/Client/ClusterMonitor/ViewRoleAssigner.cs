/*
 * Assigns the view node role through the base assigner, only switching IsPersistAssignment on.
 */
using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.Shared.Interfaces;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{

    public class ViewRoleAssigner : BaseRoleAssinger
    {

        public ViewRoleAssigner(IRoleManager roleManager) : base( roleManager, eRole.ViewNode)
        {
            IsPersistAssignment = true;
        }
    }
}
