using System;

namespace CalnoRix.ZalriVio.Client.Incidents
{
    /// <summary>
    /// One counter of a fired trigger as a script action receives it: the column, its values
    /// before and after, the threshold it crossed, and when.
    /// </summary>
    public class ColumsCounter
    {
        public string Column { get; set; }
        public string ColumnSeverityLevel { get; set; }
        public string ColumnValueBefore { get; set; }
        public string ColumnValueAfter { get; set; }
        public string ColumnCrossedThreshold { get; set; }
        public DateTime ColumnTimestamp { get; set; }
        public DateTime ColumnUTCTimestamp { get; set; }
    }
}
