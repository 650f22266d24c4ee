using System;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;

namespace CalnoRix.ZalriVio.Client.FolderTreeSync.Interfaces
{
    /// <summary>
    /// Reports how each folder sync of an extension ended: completed with the changes approved,
    /// nothing to change, skipped for a reason, or faulted.
    /// </summary>
    public interface IFolderSyncMetrics
    {
        void Completed(string extensionName, FolderSyncCounts before, FolderSyncCounts approvedChanges);

        void NoChanges(string extensionName, FolderSyncCounts currentState);

        void Skipped(string extensionName, string reason);

        void Faulted(string extensionName, Exception exception);
    }
}
