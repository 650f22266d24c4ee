using CalnoRix.ZalriVio.Client.FolderTreeSync.Interfaces;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;

namespace paClient.Core.FolderTreeSync
{
    /// <summary>
    /// No-operation implementation of <see cref="IFolderSyncApprover"/> that always approves
    /// folder sync operations without prompting the user.
    /// </summary>
    class NoopFolderSyncApprover : IFolderSyncApprover
    {
        /// <inheritdoc />
        public bool Approve(string extensionName, FolderSyncCounts counts)
        {
            // Always returns true, so every counted change is applied without a prompt.
            return true;
        }
    }
}
