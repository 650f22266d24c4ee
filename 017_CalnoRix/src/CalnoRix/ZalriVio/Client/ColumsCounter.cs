using System;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// A column that crossed its threshold when a trigger fired, as a script action receives it:
    /// its severity, the threshold crossed, its values before and after, and when it crossed.
    /// </summary>
    public class ColumsCounter
    {
        public string Column { get; set; }
        public string ColumnSeverityLevel { get; set; }
        public string ColumnCrossedThreshold { get; set; }
        public string ColumnValueBefore { get; set; }
        public string ColumnValueAfter { get; set; }
        public DateTime ColumnTimestamp { get; set; }
        public DateTime ColumnUTCTimestamp { get; set; }
    }
}
