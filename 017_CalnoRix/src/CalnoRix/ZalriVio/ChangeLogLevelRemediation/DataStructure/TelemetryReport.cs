using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.ChangeLogLevelRemediation.DataStructure
{
    /// <summary>
    /// A failure an agent reports about itself: where and when it happened, the exception, and
    /// free key/value metadata.
    /// </summary>
    [DataContract]
    public class TelemetryReport
    {
        [DataMember]
        public string ReportId { get; set; }

        [DataMember]
        public DateTime Timestamp { get; set; }

        [DataMember]
        public string MachineName { get; set; }

        [DataMember]
        public int ProcessId { get; set; }

        [DataMember]
        public string EventType { get; set; }

        [DataMember]
        public string Module { get; set; }

        [DataMember]
        public string ExceptionType { get; set; }

        [DataMember]
        public string ExceptionMessage { get; set; }

        [DataMember]
        public string StackTrace { get; set; }

        [DataMember]
        public Dictionary<string, string> Metadata { get; set; }
    }
}
