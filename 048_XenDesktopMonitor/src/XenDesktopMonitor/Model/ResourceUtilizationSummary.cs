using System;

namespace XenDesktopMonitor.Model
{
    /// <summary>
    /// Record of one summary row of CPU, memory and session load, tied to a machine and a desktop
    /// group through nullable ids. Only the members set by the factory below are non-nullable; the
    /// ids and navigation properties may stay unset.
    /// </summary>
    public class ResourceUtilizationSummary
    {
        /// <summary>
        /// Creates a new ResourceUtilizationSummary object.
        /// </summary>
        /// <param name="granularity">Initial value of the Granularity property.</param>
        /// <param name="summaryDate">Initial value of the SummaryDate property.</param>
        /// <param name="avgPercentCpu">Initial value of the AvgPercentCpu property.</param>
        /// <param name="peakPercentCpu">Initial value of the PeakPercentCpu property.</param>
        /// <param name="avgUsedMemory">Initial value of the AvgUsedMemory property.</param>
        /// <param name="peakUsedMemory">Initial value of the PeakUsedMemory property.</param>
        /// <param name="avgTotalMemory">Initial value of the AvgTotalMemory property.</param>
        /// <param name="totalSessionCount">Initial value of the TotalSessionCount property.</param>
        /// <param name="createdDate">Initial value of the CreatedDate property.</param>
        /// <param name="modifiedDate">Initial value of the ModifiedDate property.</param>
        public static ResourceUtilizationSummary CreateResourceUtilizationSummary(short granularity, global::System.DateTimeOffset summaryDate, double avgPercentCpu, double peakPercentCpu, double avgUsedMemory, double peakUsedMemory, double avgTotalMemory, short totalSessionCount, global::System.DateTimeOffset createdDate, global::System.DateTimeOffset modifiedDate)
        {
            // The factory sets every non-nullable column so a row built here is complete;
            // MachineId and DesktopGroupId are left null and must be set by the caller when
            // needed.
            ResourceUtilizationSummary resourceUtilizationSummary = new ResourceUtilizationSummary();
            // Granularity is a short, unlike the int used for the same column in
            // DesktopOSDesktopSummary, so values from one cannot be copied into the other without
            // a cast.
            resourceUtilizationSummary.Granularity = granularity;
            resourceUtilizationSummary.SummaryDate = summaryDate;
            // CPU values are doubles in percent; an average of 12.5 with a peak of 80 means the
            // busiest sample used 80 percent while the mean was 12.5.
            resourceUtilizationSummary.AvgPercentCpu = avgPercentCpu;
            resourceUtilizationSummary.PeakPercentCpu = peakPercentCpu;
            // Memory columns share one unit across average, peak and total, so AvgUsedMemory
            // divided by AvgTotalMemory gives a share, for example 4 over 16 is 0.25.
            resourceUtilizationSummary.AvgUsedMemory = avgUsedMemory;
            resourceUtilizationSummary.PeakUsedMemory = peakUsedMemory;
            resourceUtilizationSummary.AvgTotalMemory = avgTotalMemory;
            // TotalSessionCount is a short, so it holds at most 32767 sessions per row.
            resourceUtilizationSummary.TotalSessionCount = totalSessionCount;
            resourceUtilizationSummary.CreatedDate = createdDate;
            resourceUtilizationSummary.ModifiedDate = modifiedDate;
            return resourceUtilizationSummary;
        }
        /// <summary>
        /// There are no comments for Property MachineId in the schema.
        /// </summary>
        public global::System.Nullable<global::System.Guid> MachineId
        {
            get;
            set;
        }
        /// <summary>
        /// There are no comments for Property Granularity in the schema.
        /// </summary>
        public short Granularity
        {
            get;
            set;
        }
        /// <summary>
        /// There are no comments for Property SummaryDate in the schema.
        /// </summary>
        public global::System.DateTimeOffset SummaryDate
        {
            get;
            set;
        }
        /// <summary>
        /// There are no comments for Property DesktopGroupId in the schema.
        /// </summary>
        public global::System.Nullable<global::System.Guid> DesktopGroupId
        {
            get;
            set;
        }
        /// <summary>
        /// There are no comments for Property AvgPercentCpu in the schema.
        /// </summary>
        public double AvgPercentCpu
        {
            get;
            set;
        }
        /// <summary>
        /// There are no comments for Property PeakPercentCpu in the schema.
        /// </summary>
        public double PeakPercentCpu
        {
            get;
            set;
        }
        /// <summary>
        /// There are no comments for Property AvgUsedMemory in the schema.
        /// </summary>
        public double AvgUsedMemory
        {
            get;
            set;
        }
        /// <summary>
        /// There are no comments for Property PeakUsedMemory in the schema.
        /// </summary>
        public double PeakUsedMemory
        {
            get;
            set;
        }
        /// <summary>
        /// There are no comments for Property AvgTotalMemory in the schema.
        /// </summary>
        public double AvgTotalMemory
        {
            get;
            set;
        }
        /// <summary>
        /// There are no comments for Property TotalSessionCount in the schema.
        /// </summary>
        public short TotalSessionCount
        {
            get;
            set;
        }
        /// <summary>
        /// There are no comments for Property CreatedDate in the schema.
        /// </summary>
        public global::System.DateTimeOffset CreatedDate
        {
            get;
            set;
        }
        /// <summary>
        /// There are no comments for Property ModifiedDate in the schema.
        /// </summary>
        public global::System.DateTimeOffset ModifiedDate
        {
            get;
            set;
        }
        /// <summary>
        /// Machine and DesktopGroup stay null unless the query expands them; code reading them must
        /// check for null.
        /// </summary>
        public Machine Machine { get; set; }
        public DesktopGroup DesktopGroup { get; set; }
    }
}
