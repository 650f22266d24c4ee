/*
 * Stores an aggregate of resource samples over one period, stamped with a summary date and a
 * Granularity code. It holds the average and peak CPU percentage, the average and peak used
 * memory, the average total memory and a total session count. Each row is tied to a machine and a
 * desktop group by id and by reference.
 */
namespace Cloud.Obrotro.Monitor.Model
{
    using System;

    public class ResourceUtilizationSummary
    {
        public ResourceUtilizationSummary()
        {
        }
        /// <summary>
        /// Sets the granularity, the date, every aggregate and both timestamps. MachineId,
        /// DesktopGroupId and the linked objects stay null.
        /// </summary>
        public static ResourceUtilizationSummary CreateResourceUtilizationSummary(short granularity, System.DateTimeOffset summaryDate, double avgPercentCpu, double peakPercentCpu, double avgUsedMemory, double peakUsedMemory, double avgTotalMemory, short totalSessionCount, System.DateTimeOffset createdDate, System.DateTimeOffset modifiedDate)
        {
            ResourceUtilizationSummary resourceUtilizationSummary = new ResourceUtilizationSummary();
            resourceUtilizationSummary.Granularity = granularity;
            resourceUtilizationSummary.SummaryDate = summaryDate;
            resourceUtilizationSummary.AvgPercentCpu = avgPercentCpu;
            resourceUtilizationSummary.PeakPercentCpu = peakPercentCpu;
            resourceUtilizationSummary.AvgUsedMemory = avgUsedMemory;
            resourceUtilizationSummary.PeakUsedMemory = peakUsedMemory;
            resourceUtilizationSummary.AvgTotalMemory = avgTotalMemory;
            resourceUtilizationSummary.TotalSessionCount = totalSessionCount;
            resourceUtilizationSummary.CreatedDate = createdDate;
            resourceUtilizationSummary.ModifiedDate = modifiedDate;
            return resourceUtilizationSummary;
        }
        public Nullable<Guid> MachineId { get; set; }
        /// <summary>
        /// This is a plain short with no range check in this type. Rows of every granularity share
        /// the same shape, so code that reads them has to filter on this value to avoid mixing
        /// periods.
        /// </summary>
        public short Granularity { get; set; }
        public System.DateTimeOffset SummaryDate { get; set; }
        public Nullable<Guid> DesktopGroupId { get; set; }
        public double AvgPercentCpu { get; set; }
        public double PeakPercentCpu { get; set; }
        public double AvgUsedMemory { get; set; }
        public double PeakUsedMemory { get; set; }
        public double AvgTotalMemory { get; set; }
        /// <summary>
        /// Total memory has an average but no peak, and sessions have a total rather than an
        /// average. As a short, this total can hold at most 32767.
        /// </summary>
        public short TotalSessionCount { get; set; }
        public System.DateTimeOffset CreatedDate { get; set; }
        public System.DateTimeOffset ModifiedDate { get; set; }
    
        public Machine Machine { get; set; }
        public DesktopGroup DesktopGroup { get; set; }
    }
}
