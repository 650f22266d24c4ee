/*
 * Gives the license aggregation role the single-holder behaviour of SingleRoleAssigner, adding
 * nothing beyond fixing which role the base constructor receives.
 */
using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    public class LicenseAggregationAssigner : SingleRoleAssigner
    {
        public LicenseAggregationAssigner(IRoleManager roleManager, MonitorCluster cluster) : base(roleManager, cluster, eRole.LicenseAggregation)
        {
           
        }
    }
}
