namespace CalnoRix.ZalriVio.DataContracts
{
    /// <summary>
    /// A request sent to one monitor of the cluster, named by its full computer name or its id.
    /// Requests that carry data derive from it.
    /// </summary>
    public class RequestToMonitor
    {
        public string RequestId { get; set; }

        public MonitorRequestType MonitorRequestType { get; set; }

        public string TargetMonitorFullComputerName { get; set; }

        public string MonitorID { get; set; }
    }
}
