/*
 * Implements every IFolderSyncMetrics member with an empty body, so sync outcomes passed here are
 * neither logged nor reported.
 */
using System;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Interfaces;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;

namespace paClient.Core.FolderTreeSync.Metrics
{
    /// <summary>
    /// Folder sync metrics for cases where there's no reporting configured.
    /// </summary>
    class NoopFolderSyncMetrics : IFolderSyncMetrics
    {
        /// <summary>
        /// Ignores both count snapshots; callers get no side effects from any of these methods.
        /// </summary>
        public void Completed(string extensionName, FolderSyncCounts before, FolderSyncCounts approvedChanges)
        {
        }

        public void NoChanges(string extensionName, FolderSyncCounts currentState)
        {
        }

        public void Skipped(string extensionName, string reason)
        {
        }

        public void Faulted(string extensionName, Exception exception)
        {
        }
    }
}
