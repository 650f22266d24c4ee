using ZalriVio.ClusterMonitor.Shared.DataStructure;
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.MonitorRemediation
{
    /// <summary>
    /// What a log manager needs from the node it runs on: its log, organisation, region, node and
    /// the helpers that report the request's progress.
    /// </summary>
    public interface IRemediationLogManagerParameters
    {
        MonitorRemediationReportsManager ReportsManager { get; }

        EventReportHelper ReportHelper { get; }

        LocalClusterNode LocalNode { get; }

        ILog Log { get; }

        string OrganizationId { get; }

        string Region { get; }
    }
}
