/*
 * Implements the sync reporter contract with empty bodies, so callers can report completed,
 * no-change, skipped and failed syncs with no logging or stats output; every call returns at once
 * and ignores its arguments.
 */
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;

namespace FolderTreeSync
{
    internal class NullFolderSyncObserver : ISyncReporter
    {
        public NullFolderSyncObserver()
        {
        }

        public void ReportSyncCompleted(
            string extensionName,
            FolderSyncCounts before,
            FolderSyncCounts delta)
        {
        }

        public void ReportSyncProgress(
            string extensionName,
            FolderSyncCounts counts)
        {
        }

        public void ReportSyncSkipped(
            string extensionName,
            string reason)
        {
        }

        public void ReportSyncFailed(
            string extensionName,
            System.Exception ex)
        {
        }
    }
}
