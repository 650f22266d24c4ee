/*
 * Exposes an activity kind together with the latest organization upload time and the latest upload
 * time.
 */
using System;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting
{
    public interface IActivityTyped
    {
        ActivityTypes ActivityType { get; }
        DateTime LatestOrgUploadTime { get; }
        DateTime LatestUploadTime { get; }
    }
}
