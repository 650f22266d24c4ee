/*
 * Reports a named sync's outcome: progress counts, completion with previous and current counts, a
 * skip with a reason, or a failure with an exception.
 */
using System;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;

namespace FolderTreeSync
{
    internal interface ISyncReporter
    {
        void ReportSyncCompleted(string syncName, FolderSyncCounts previousCounts, FolderSyncCounts currentCounts);

        void ReportSyncProgress(string syncName, FolderSyncCounts counts);

        void ReportSyncSkipped(string syncName, string reason);

        void ReportSyncFailed(string syncName, Exception exception);
    }
}
