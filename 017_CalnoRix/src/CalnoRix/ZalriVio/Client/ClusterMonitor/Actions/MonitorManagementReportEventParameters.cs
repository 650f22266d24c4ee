/*
 * Plain data holder for a monitor-management report event: the event and request it concerns, the
 * current monitor and site, and any message or error text, all as settable strings with no checks.
 */
#pragma warning disable 109



namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
    public class MonitorManagementReportEventParameters
    {
        public MonitorManagementReportEventParameters()
        {
        }

        public string EventName { get; set; }
        public string RequestName { get; set; }
        public string RequestId { get; set; }
        public string CurrentMonitorId { get; set; }
        public string CurrentMonitorName { get; set; }
        public string CurrentSiteID { get; set; }
        public string Message { get; set; }
        public string Error { get; set; }
    }

}
#pragma warning restore 109
