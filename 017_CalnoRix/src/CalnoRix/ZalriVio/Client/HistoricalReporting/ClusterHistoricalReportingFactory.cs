/*
 * Historical reporting factory for cluster monitoring that always acts as master, so master-change
 * events from the base class are ignored.
 */
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using log4net;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Configuration;
using CalnoRix.ZalriVio.Client.MasterService;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting
{
    public class ClusterHistoricalReportingFactory : HistoricalReportingFactory
    {
        private MonitorCluster _cluster;

        public ClusterHistoricalReportingFactory(MonitorCluster cluster, paConsoleEngine engine) : base(engine)
        {
            _cluster = cluster;
        }

        /// <summary>
        /// Fixed to true; because the two handlers below are empty, master status never changes.
        /// </summary>
        public override bool IsMaster => true;

        protected override void HandleMasterChanged() { }

        protected override void MasterSvc_MasterChanged(object sender, MasterChangedEventArgs e) { }
    }
}
