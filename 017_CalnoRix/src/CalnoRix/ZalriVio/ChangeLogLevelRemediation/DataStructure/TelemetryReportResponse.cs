using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.ChangeLogLevelRemediation.DataStructure
{
    /// <summary>
    /// Whether a telemetry report was taken, and why not when it was not.
    /// </summary>
    [DataContract]
    public class TelemetryReportResponse
    {
        [DataMember]
        public bool Success { get; set; }

        [DataMember]
        public string ErrorMessage { get; set; }
    }
}
