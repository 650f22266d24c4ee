/*
 * Receives progress from a folder sync, each call tagged with a sync id: compared source and
 * target counts, single counts, text messages and errors.
 */
namespace A
{
    internal interface IFolderSyncFeedback
    {
        void OnCountsCompared(string syncId, global::CalnoRix.ZalriVio.Client.FolderTreeSync.Models.FolderSyncCounts sourceCounts, global::CalnoRix.ZalriVio.Client.FolderTreeSync.Models.FolderSyncCounts targetCounts);

        void OnCounts(string syncId, global::CalnoRix.ZalriVio.Client.FolderTreeSync.Models.FolderSyncCounts counts);

        void OnMessage(string syncId, string message);

        void OnError(string syncId, System.Exception error);
    }
}
