using System;

namespace CalnoRix.ZalriVio.RealTimeStats.Contracts
{
    /// <summary>
    /// One upload of real-time stats for an organization.
    /// </summary>
    public class RealTimeStatsUploadRequest
    {
        public Guid OrganizationId { get; set; }

        public RealTimeStatsObject RealTimeStatsData { get; set; }
    }
}
