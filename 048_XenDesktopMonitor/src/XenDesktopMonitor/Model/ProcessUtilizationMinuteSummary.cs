using System;

namespace XenDesktopMonitor.Model
{
    /// <summary>
    /// There are no comments for ProcessUtilizationMinuteSummaries in the schema.
    /// </summary>
    public class ProcessUtilizationMinuteSummary
    {
        /// <summary>
        /// Create a new ProcessUtilizationMinuteSummary object.
        /// </summary>
        /// <param name="summaryDate">Initial value of the SummaryDate property.</param>
        /// <param name="processKey">Initial value of the ProcessKey property.</param>
        /// <param name="avgPercentCpu">Initial value of the AvgPercentCpu property.</param>
        /// <param name="peakPercentCpu">Initial value of the PeakPercentCpu property.</param>
        /// <param name="avgPercentMemory">Initial value of the AvgPercentMemory property.</param>
        /// <param name="peakPercentMemory">Initial value of the PeakPercentMemory property.</param>
        public static ProcessUtilizationMinuteSummary CreateProcessUtilizationMinuteSummary(global::System.DateTimeOffset summaryDate, int processKey, double avgPercentCpu, double peakPercentCpu, double avgPercentMemory, double peakPercentMemory)
        {
            // Minute summary of one process; same columns as the hour and day summaries.
            ProcessUtilizationMinuteSummary processUtilizationMinuteSummary = new ProcessUtilizationMinuteSummary();
            processUtilizationMinuteSummary.SummaryDate = summaryDate;
            processUtilizationMinuteSummary.ProcessKey = processKey;
            // Percent values are doubles; an average of 2.5 with a peak of 40 shows a short burst.
            processUtilizationMinuteSummary.AvgPercentCpu = avgPercentCpu;
            processUtilizationMinuteSummary.PeakPercentCpu = peakPercentCpu;
            processUtilizationMinuteSummary.AvgPercentMemory = avgPercentMemory;
            processUtilizationMinuteSummary.PeakPercentMemory = peakPercentMemory;
            return processUtilizationMinuteSummary;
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
