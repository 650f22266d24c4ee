/*
 * Settable property bag that implements IRemediationLogManagerParameters, letting a caller assign
 * reporting collaborators, the local node, a logger and identifying strings one at a time, then
 * pass them as one object.
 */
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;
using CalnoRix.ZalriVio.Client.ClusterMonitor.MonitorRemediation;

namespace A
{
    internal class RemediationLogManagerParameters: IRemediationLogManagerParameters
    {
        public MonitorRemediationReportsManager ReportsManager { get; set; }

        public EventReportHelper ReportHelper { get; set; }

        public LocalClusterNode LocalNode { get; set; }

        public ILog Log { get; set; }

        /// <summary>
        /// No checks are made, so any property may still be null when a consumer reads it.
        /// </summary>
        public string Path { get; set; }

        public string OrganizationId { get; set; }

        public string Region { get; set; }
    }
}
