/*
 * Applies the single-holder-per-site assignment logic to the MonitorsManager role, passing the
 * cluster, role manager and configuration listener to the base and turning on IsPersistAssignment.
 */
using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterConfiguration;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    public class MonitorsManagerRoleAssigner : SingleRolePerSiteAssigner
    {
        public MonitorsManagerRoleAssigner(MonitorCluster cluster, IRoleManager roleManager, IMonitorsConfigurationListener listener):base(roleManager, cluster, eRole.MonitorsManager, listener)
        {
            IsPersistAssignment = true;
        }
    }
}
