/*
 * Stores a daily aggregate of one process's use of a machine for a summary date: the average and
 * peak CPU percentage and the average and peak memory percentage. Each row is keyed by ProcessKey
 * and MachineId.
 */
namespace Cloud.Obrotro.Monitor.Model
{
    using System;
    
    public class ProcessUtilizationDaySummary
    {
        public ProcessUtilizationDaySummary()
        {
        }
        /// <summary>
        /// Takes all four aggregates together with the date and the key. MachineId and both linked
        /// objects remain null until they are set.
        /// </summary>
        public static ProcessUtilizationDaySummary CreateProcessUtilizationDaySummary(System.DateTimeOffset summaryDate, int processKey, double avgPercentCpu, double peakPercentCpu, double avgPercentMemory, double peakPercentMemory)
        {
            ProcessUtilizationDaySummary processUtilizationDaySummary = new ProcessUtilizationDaySummary();
            processUtilizationDaySummary.SummaryDate = summaryDate;
            processUtilizationDaySummary.ProcessKey = processKey;
            processUtilizationDaySummary.AvgPercentCpu = avgPercentCpu;
            processUtilizationDaySummary.PeakPercentCpu = peakPercentCpu;
            processUtilizationDaySummary.AvgPercentMemory = avgPercentMemory;
            processUtilizationDaySummary.PeakPercentMemory = peakPercentMemory;
            return processUtilizationDaySummary;
        }
        public Nullable<Guid> MachineId { get; set; }
        public System.DateTimeOffset SummaryDate { get; set; }
        public int ProcessKey { get; set; }
        public double AvgPercentCpu { get; set; }
        /// <summary>
        /// The peak and the average are stored independently, and nothing in this type relates one
        /// to the other.
        /// </summary>
        public double PeakPercentCpu { get; set; }
        public double AvgPercentMemory { get; set; }
        public double PeakPercentMemory { get; set; }
    
        public ProcessInfo ProcessInfo { get; set; }
        public Machine Machine { get; set; }
    }
}
