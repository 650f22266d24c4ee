/*
 * Stores a per-machine daily aggregate for one summary date: average and peak IOPS and average
 * latency.
 */
namespace Cloud.Obrotro.Monitor.Model
{
    using System;
    
    public class MachineMetricDaySummary
    {
        public MachineMetricDaySummary()
        {
        }
        /// <summary>
        /// PeakIops is a long while AvgIops is a double, so the average can carry a fraction and
        /// the peak cannot. MachineId and Machine start as null.
        /// </summary>
        public static MachineMetricDaySummary CreateMachineMetricDaySummary(System.DateTimeOffset summaryDate, double avgIops, long peakIops, double avgLatency)
        {
            MachineMetricDaySummary machineMetricDaySummary = new MachineMetricDaySummary();
            machineMetricDaySummary.SummaryDate = summaryDate;
            machineMetricDaySummary.AvgIops = avgIops;
            machineMetricDaySummary.PeakIops = peakIops;
            machineMetricDaySummary.AvgLatency = avgLatency;
            return machineMetricDaySummary;
        }
        public Nullable<Guid> MachineId { get; set; }
        public System.DateTimeOffset SummaryDate { get; set; }
        public double AvgIops { get; set; }
        public long PeakIops { get; set; }
        public double AvgLatency { get; set; }
    
        public Machine Machine { get; set; }
    }
}
