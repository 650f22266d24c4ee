/*
 * Holds one aggregated usage record for a machine or desktop group, with a factory that sets the
 * granularity, the summary date, the CPU and memory figures, the session total and the audit
 * dates. The figures are stored as given: nothing here computes averages or peaks from
 * ResourceUtilization samples or checks that a peak is at least its average.
 */
namespace Cloud.Obrotro.Monitor.Model
{
    using System;

    public class ResourceUtilizationSummary
    {
        #region Model

        /// <summary>
        /// Creates an instance of ResourceUtilizationSummary class.
        /// </summary>
        public static global::Cloud.Obrotro.Monitor.Model.ResourceUtilizationSummary CreateResourceUtilizationSummary(global::System.Int16 @granularity, global::System.DateTimeOffset @summaryDate, global::System.Double @avgPercentCpu, global::System.Double @peakPercentCpu, global::System.Double @avgUsedMemory, global::System.Double @peakUsedMemory, global::System.Double @avgTotalMemory, global::System.Int16 @totalSessionCount, global::System.DateTimeOffset @createdDate, global::System.DateTimeOffset @modifiedDate)
        {
            // MachineId, DesktopGroupId and both navigation properties stay null after the
            // factory, so the caller must link the summary to its owner.
            global::Cloud.Obrotro.Monitor.Model.ResourceUtilizationSummary resourceUtilizationSummary = new global::Cloud.Obrotro.Monitor.Model.ResourceUtilizationSummary();
            resourceUtilizationSummary.Granularity = @granularity;
            resourceUtilizationSummary.SummaryDate = @summaryDate;
            resourceUtilizationSummary.AvgPercentCpu = @avgPercentCpu;
            resourceUtilizationSummary.PeakPercentCpu = @peakPercentCpu;
            resourceUtilizationSummary.AvgUsedMemory = @avgUsedMemory;
            resourceUtilizationSummary.PeakUsedMemory = @peakUsedMemory;
            resourceUtilizationSummary.AvgTotalMemory = @avgTotalMemory;
            resourceUtilizationSummary.TotalSessionCount = @totalSessionCount;
            resourceUtilizationSummary.CreatedDate = @createdDate;
            resourceUtilizationSummary.ModifiedDate = @modifiedDate;
            return resourceUtilizationSummary;
        }

        public global::System.Guid? MachineId { get; set; }

        /// <summary>
        /// Stored as a raw Int16 code; nothing here checks its range or ties it to the span that
        /// SummaryDate covers.
        /// </summary>
        public global::System.Int16 Granularity { get; set; }

        public global::System.DateTimeOffset SummaryDate { get; set; }

        public global::System.Guid? DesktopGroupId { get; set; }

        public global::System.Double AvgPercentCpu { get; set; }

        public global::System.Double PeakPercentCpu { get; set; }

        public global::System.Double AvgUsedMemory { get; set; }

        public global::System.Double PeakUsedMemory { get; set; }

        public global::System.Double AvgTotalMemory { get; set; }

        /// <summary>
        /// Int16, like Granularity, so the total cannot exceed 32767 and a wider count must be
        /// narrowed by the caller.
        /// </summary>
        public global::System.Int16 TotalSessionCount { get; set; }

        public global::System.DateTimeOffset CreatedDate { get; set; }

        public global::System.DateTimeOffset ModifiedDate { get; set; }

        public global::Cloud.Obrotro.Monitor.Model.Machine Machine { get; set; }

        public global::Cloud.Obrotro.Monitor.Model.DesktopGroup DesktopGroup { get; set; }

        #endregion
    }
}
