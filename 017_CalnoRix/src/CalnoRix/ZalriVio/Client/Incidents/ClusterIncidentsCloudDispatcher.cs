/*
 * Cloud incident dispatcher for cluster nodes: it always answers true to IsMaster and decides
 * reporting by trigger type, checking roles on the local node's template through the cluster
 * controller it receives in its constructor.
 */
#region using

using ZalriVio.ClusterMonitor.Shared.Interfaces;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;

#endregion using

namespace CalnoRix.ZalriVio.Client.Incidents
{
    public class ClusterIncidentsCloudDispatcher : IncidentsCloudDispatcher
    {
        IClusterController _clusterController;

        #region ctor

        /// <summary>
        /// Ctor
        /// </summary>
        public ClusterIncidentsCloudDispatcher(IClusterController clusterController, paConsoleEngine engine)
            : base(engine)
        {
            _clusterController = clusterController;
        }

        #endregion ctor

        protected override bool IsMaster()
        {
            return true;
        }

        /// <summary>
        /// Example: trigger type 0 on a node without the FolderAggregation role gives false; any
        /// other type gives true whatever roles the node has.
        /// </summary>
        protected override bool ShouldReportIncident(int triggerType)
        {
            bool hasFolderAggregation = HasRole(eRole.FolderAggregation);
            return (triggerType == 0)
                       ? hasFolderAggregation
                       : true;
        }

        public bool HasRole(eRole role)
        {
            return _clusterController.RoleManager.TemplateActivator.HasRole(_clusterController.Cluster.LocalNode.Template, role);
        }
    }
}
