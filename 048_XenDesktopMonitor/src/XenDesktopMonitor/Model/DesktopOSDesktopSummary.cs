using System;

namespace XenDesktopMonitor.Model
{
    /// <summary>
    /// There are no comments for DesktopOSDesktopSummaries in the schema.
    /// </summary>
    public class DesktopOSDesktopSummary
    {
        /// <summary>
        /// Create a new DesktopOSDesktopSummary object.
        /// </summary>
        /// <param name="ID">Initial value of the Id property.</param>
        /// <param name="summaryDate">Initial value of the SummaryDate property.</param>
        /// <param name="peakConcurrentInstanceCount">Initial value of the PeakConcurrentInstanceCount property.</param>
        /// <param name="totalUsageDuration">Initial value of the TotalUsageDuration property.</param>
        /// <param name="totalLaunchesCount">Initial value of the TotalLaunchesCount property.</param>
        /// <param name="startingInstanceCount">Initial value of the StartingInstanceCount property.</param>
        /// <param name="granularity">Initial value of the Granularity property.</param>
        /// <param name="createdDate">Initial value of the CreatedDate property.</param>
        /// <param name="modifiedDate">Initial value of the ModifiedDate property.</param>
        public static DesktopOSDesktopSummary CreateDesktopOSDesktopSummary(long ID, global::System.DateTimeOffset summaryDate, int peakConcurrentInstanceCount, double totalUsageDuration, int totalLaunchesCount, int startingInstanceCount, int granularity, global::System.DateTimeOffset createdDate, global::System.DateTimeOffset modifiedDate)
        {
            // Every non-nullable column is set here; DesktopGroupId stays null until assigned.
            DesktopOSDesktopSummary desktopOSDesktopSummary = new DesktopOSDesktopSummary();
            desktopOSDesktopSummary.Id = ID;
            desktopOSDesktopSummary.SummaryDate = summaryDate;
            desktopOSDesktopSummary.PeakConcurrentInstanceCount = peakConcurrentInstanceCount;
            // TotalUsageDuration is a double while the counts are ints, so fractional durations
            // are kept.
            desktopOSDesktopSummary.TotalUsageDuration = totalUsageDuration;
            desktopOSDesktopSummary.TotalLaunchesCount = totalLaunchesCount;
            desktopOSDesktopSummary.StartingInstanceCount = startingInstanceCount;
            // Granularity is an int here but a short in ResourceUtilizationSummary.
            desktopOSDesktopSummary.Granularity = granularity;
            desktopOSDesktopSummary.CreatedDate = createdDate;
            desktopOSDesktopSummary.ModifiedDate = modifiedDate;
            return desktopOSDesktopSummary;
        }
        /// <summary>
        /// There are no comments for Property Id in the schema.
        /// </summary>
        public long Id { get; set; }
        /// <summary>
        /// There are no comments for Property SummaryDate in the schema.
        /// </summary>
        public global::System.DateTimeOffset SummaryDate { get; set; }
        /// <summary>
        /// There are no comments for Property DesktopGroupId in the schema.
        /// </summary>
        public global::System.Nullable<global::System.Guid> DesktopGroupId { get; set; }
        /// <summary>
        /// There are no comments for Property PeakConcurrentInstanceCount in the schema.
        /// </summary>
        public int PeakConcurrentInstanceCount { get; set; }
        /// <summary>
        /// There are no comments for Property TotalUsageDuration in the schema.
        /// </summary>
        public double TotalUsageDuration { get; set; }
        /// <summary>
        /// There are no comments for Property TotalLaunchesCount in the schema.
        /// </summary>
        public int TotalLaunchesCount { get; set; }
        /// <summary>
        /// There are no comments for Property StartingInstanceCount in the schema.
        /// </summary>
        public int StartingInstanceCount { get; set; }
        /// <summary>
        /// There are no comments for Property Granularity in the schema.
        /// </summary>
        public int Granularity { get; set; }
        /// <summary>
        /// There are no comments for Property CreatedDate in the schema.
        /// </summary>
        public global::System.DateTimeOffset CreatedDate { get; set; }
        /// <summary>
        /// There are no comments for Property ModifiedDate in the schema.
        /// </summary>
        public global::System.DateTimeOffset ModifiedDate { get; set; }
        /// <summary>
        /// DesktopGroup is null unless expanded.
        /// </summary>
        public DesktopGroup DesktopGroup { get; set; }
    }
}
