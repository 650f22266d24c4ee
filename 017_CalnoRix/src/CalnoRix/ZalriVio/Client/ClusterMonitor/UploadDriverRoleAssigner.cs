/*
 * Restricts where the UploaderDriver role may be placed. In independent-site mode, only nodes in a
 * global site are eligible. In every other case, the decision passes to the SingleRoleAssigner
 * logic.
 */
using System;
using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Cluster;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.MasterService;
using AppLoadTimeTracing;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    public class UploadDriverRoleAssigner : SingleRoleAssigner
    {
        private static readonly ILog log = LogManager.GetLogger("UploadDriverRoleAssigner");
        private readonly IIndependentSitesHelper _independentSitesHelper;

        public UploadDriverRoleAssigner(IRoleManager roleManager, MonitorCluster cluster, IIndependentSitesHelper independentSitesHelper, IMasterIdentifierService masterIdentifierService) 
            : base(roleManager, cluster, global::ZalriVio.ClusterMonitor.Shared.Interfaces.eRole.UploaderDriver)
        {
            // Rejecting null at construction lets ActivateRole use the helper without checking for
            // null.
            if (independentSitesHelper == null) throw new ArgumentNullException("independentSitesHelper");
            _independentSitesHelper = independentSitesHelper;
        }

        /// <summary>
        /// When independent-site mode is on and the node's site is not global, it logs a key=value
        /// debug line and returns false without calling the base. Otherwise the base decides.
        /// </summary>
        public override bool ActivateRole(NodeDataAccessor node)
        {
            if (_independentSitesHelper.IsIndependentSiteMode)
            {
                if (!_independentSitesHelper.SiteIsGlobal(node.SiteId))
                {
                    log.Debug("event_name=SkippingActivationDueToSiteIsNotGlobal node_name=" + node.Name);
                    return false;
                }
            }
            return base.ActivateRole(node);
        }
    }
}
