using System;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Runner
{
    /// <summary>
    /// A column that crossed its threshold, with its value before and after.
    /// </summary>
    [DataContract]
    public class TriggerColumnParameters
    {
        [DataMember]
        public string Column { get; set; }

        [DataMember]
        public string ColumnSeverityLevel { get; set; }

        [DataMember]
        public DateTime ColumnTimestamp { get; set; }

        [DataMember]
        public string ColumnCrossedThreshold { get; set; }

        [DataMember]
        public string ColumnValueBefore { get; set; }

        [DataMember]
        public string ColumnValueAfter { get; set; }
    }
}
