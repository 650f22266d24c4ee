/*
 * Assigns the GlobalAggregation role through SingleRoleAssigner, adding two gates before the base
 * activation: the cluster must be in independent sites mode, and the candidate node's site must be
 * global.
 */
using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using System;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    internal class GlobalAggregationRoleAssigner : SingleRoleAssigner
    {
        private static readonly ILog s_logger = LogManager.GetLogger("GlobalAggregationRoleAssigner");
        private readonly IIndependentSitesHelper _independentSitesHelper;

        public GlobalAggregationRoleAssigner(
            IRoleManager roleManager,
            MonitorCluster monitorCluster,
            IIndependentSitesHelper independentSitesHelper)
            : base(roleManager, monitorCluster, global::ZalriVio.ClusterMonitor.Shared.Interfaces.eRole.GlobalAggregation)
        {
            _independentSitesHelper = independentSitesHelper ?? throw new ArgumentNullException(nameof(independentSitesHelper));
        }

        private string AssignedNodeId { get; set; }

        public override bool ActivateRole(NodeDataAccessor node)
        {
            // Either failed check returns false without calling the base, so the node does not get
            // the role. The mode is checked first, so a non-global node outside independent sites
            // mode logs only the mode reason.
            if (!_independentSitesHelper.IsIndependentSiteMode)
            {
                s_logger.Debug(
                    $"Skipping activation of Global Aggregation role for node {node.Name} because Independent Sites mode is off");
                return false;
            }

            if (!_independentSitesHelper.SiteIsGlobal(node.SiteId))
            {
                s_logger.Debug(
                    $"Skipping activation of Global Aggregation role for node {node.Name} because its site is not global");
                return false;
            }

            // Both gates passed, so the base SingleRoleAssigner decides and its result is returned
            // unchanged.
            return base.ActivateRole(node);
        }
    }
}
