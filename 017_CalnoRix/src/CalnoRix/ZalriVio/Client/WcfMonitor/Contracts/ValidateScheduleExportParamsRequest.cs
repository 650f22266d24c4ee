using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.WcfMonitor.Contracts
{
    /// <summary>
    /// Asks the monitor to check that it can write scheduled exports to the given path as the given key chain item.
    /// </summary>
    [DataContract]
    public class ValidateScheduleExportParamsRequest : MonitorBaseRequest
    {
        [DataMember]
        public MonitorScheduleExportParams ScheduleExportParams { get; set; }
    }
}
