/*
 * Maps a sync instance record to a folder path.
 */
using CalnoRix.ZalriVio.Client.FolderTreeSync;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;

namespace A
{
    internal class KFY : QFY<SyncInstanceRecord>
    {
        public KFY(string orgName) : base(orgName)
        {
        }

        /// <summary>
        /// Falls back to xdBrokerFolderPath when ParentFolderPath is null. Replace is
        /// case-sensitive, so only the lowercase form of Constants.S is rewritten; trailing
        /// backslashes are then trimmed.
        /// </summary>
        public override string N(SyncInstanceRecord source) => (source.ParentFolderPath ?? source.xdBrokerFolderPath)
            .Replace(Constants.S.ToLowerInvariant(), Constants.LFY.G)
            .TrimEnd('\\');
    }
}
