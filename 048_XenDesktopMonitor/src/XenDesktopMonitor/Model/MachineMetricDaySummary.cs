using System;

namespace XenDesktopMonitor.Model
{
    /// <summary>
    /// There are no comments for MachineMetricDaySummaries in the schema.
    /// </summary>
    public class MachineMetricDaySummary
    {
        /// <summary>
        /// Create a new MachineMetricDaySummary object.
        /// </summary>
        /// <param name="summaryDate">Initial value of the SummaryDate property.</param>
        /// <param name="avgIops">Initial value of the AvgIops property.</param>
        /// <param name="peakIops">Initial value of the PeakIops property.</param>
        /// <param name="avgLatency">Initial value of the AvgLatency property.</param>
        public static MachineMetricDaySummary CreateMachineMetricDaySummary(global::System.DateTimeOffset summaryDate, double avgIops, long peakIops, double avgLatency)
        {
            // One row per machine and day; SummaryDate marks the day.
            MachineMetricDaySummary machineMetricDaySummary = new MachineMetricDaySummary();
            machineMetricDaySummary.SummaryDate = summaryDate;
            // AvgIops is a double because the mean of whole counts can be fractional, for example
            // 3 and 4 give 3.5, while PeakIops stays a long.
            machineMetricDaySummary.AvgIops = avgIops;
            machineMetricDaySummary.PeakIops = peakIops;
            machineMetricDaySummary.AvgLatency = avgLatency;
            return machineMetricDaySummary;
        }
        /// <summary>
        /// There are no comments for Property MachineId in the schema.
        /// </summary>
        public global::System.Nullable<global::System.Guid> MachineId { get; set; }
        /// <summary>
        /// There are no comments for Property SummaryDate in the schema.
        /// </summary>
        public global::System.DateTimeOffset SummaryDate { get; set; }
        /// <summary>
        /// There are no comments for Property AvgIops in the schema.
        /// </summary>
        public double AvgIops { get; set; }
        /// <summary>
        /// There are no comments for Property PeakIops in the schema.
        /// </summary>
        public long PeakIops { get; set; }
        /// <summary>
        /// There are no comments for Property AvgLatency in the schema.
        /// </summary>
        public double AvgLatency { get; set; }
        /// <summary>
        /// Machine is null unless expanded.
        /// </summary>
        public Machine Machine { get; set; }
    }
}
