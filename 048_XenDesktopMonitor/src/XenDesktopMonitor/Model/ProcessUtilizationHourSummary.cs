using System;

namespace XenDesktopMonitor.Model
{
    /// <summary>
    /// There are no comments for ProcessUtilizationHourSummaries in the schema.
    /// </summary>
    public class ProcessUtilizationHourSummary
    {
        /// <summary>
        /// Create a new ProcessUtilizationHourSummary object.
        /// </summary>
        /// <param name="summaryDate">Initial value of the SummaryDate property.</param>
        /// <param name="processKey">Initial value of the ProcessKey property.</param>
        /// <param name="avgPercentCpu">Initial value of the AvgPercentCpu property.</param>
        /// <param name="peakPercentCpu">Initial value of the PeakPercentCpu property.</param>
        /// <param name="avgPercentMemory">Initial value of the AvgPercentMemory property.</param>
        /// <param name="peakPercentMemory">Initial value of the PeakPercentMemory property.</param>
        public static ProcessUtilizationHourSummary CreateProcessUtilizationHourSummary(global::System.DateTimeOffset summaryDate, int processKey, double avgPercentCpu, double peakPercentCpu, double avgPercentMemory, double peakPercentMemory)
        {
            // Hour summary of one process; same shape as the day and minute summaries, differing
            // only in the span SummaryDate stands for.
            ProcessUtilizationHourSummary processUtilizationHourSummary = new ProcessUtilizationHourSummary();
            processUtilizationHourSummary.SummaryDate = summaryDate;
            processUtilizationHourSummary.ProcessKey = processKey;
            // Peak is never lower than average for the same span and resource.
            processUtilizationHourSummary.AvgPercentCpu = avgPercentCpu;
            processUtilizationHourSummary.PeakPercentCpu = peakPercentCpu;
            processUtilizationHourSummary.AvgPercentMemory = avgPercentMemory;
            processUtilizationHourSummary.PeakPercentMemory = peakPercentMemory;
            return processUtilizationHourSummary;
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
        /// There are no comments for Property ProcessKey in the schema.
        /// </summary>
        public int ProcessKey { get; set; }
        /// <summary>
        /// There are no comments for Property AvgPercentCpu in the schema.
        /// </summary>
        public double AvgPercentCpu { get; set; }
        /// <summary>
        /// There are no comments for Property PeakPercentCpu in the schema.
        /// </summary>
        public double PeakPercentCpu { get; set; }
        /// <summary>
        /// There are no comments for Property AvgPercentMemory in the schema.
        /// </summary>
        public double AvgPercentMemory { get; set; }
        /// <summary>
        /// There are no comments for Property PeakPercentMemory in the schema.
        /// </summary>
        public double PeakPercentMemory { get; set; }
        /// <summary>
        /// ProcessInfo and Machine are null unless expanded.
        /// </summary>
        public ProcessInfo ProcessInfo { get; set; }
        public Machine Machine { get; set; }
    }
}
