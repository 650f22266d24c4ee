/*
 * Implements a folder sync approver that approves every request, whatever the extension name or
 * folder sync counts.
 */
using CalnoRix.ZalriVio.Client.FolderTreeSync.Interfaces;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;

namespace FolderTreeSync
{
    internal class AllowAllFolderSyncApprover : IFolderSyncApprover
    {
        public AllowAllFolderSyncApprover()
        {
        }

        public bool Approve(string extensionName, FolderSyncCounts counts)
        {
            return true;
        }
    }
}
