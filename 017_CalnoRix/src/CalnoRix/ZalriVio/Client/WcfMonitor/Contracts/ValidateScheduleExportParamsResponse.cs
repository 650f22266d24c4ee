using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.WcfMonitor.Contracts
{
    /// <summary>
    /// Whether the monitor could write to the export path, and why not.
    /// </summary>
    [DataContract]
    public class ValidateScheduleExportParamsResponse : MonitorBaseResponse
    {
        [DataMember]
        public bool Validated { get; set; }

        [DataMember]
        public string Description { get; set; }
    }
}
