using log4net;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Interfaces;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;
using CalnoRix.ZalriVio.Configuration.Common.Client;

namespace CalnoRix.ZalriVio.Client.FolderTreeSync.Interfaces
{
    /// <summary>
    /// Decides whether a folder sync may go ahead by checking the counts against the configured
    /// maximums.
    /// </summary>
    public interface IFolderSyncApprover
    {
        /// <summary>
        /// Evaluate the counts based on the configuration max allowed
        /// </summary>
        /// <param name="extensionName">The extension count which initialized that evaluation</param>
        /// <param name="counts">Extension computers(user count) and folders count, all extensions</param>
        bool Approve(string extensionName, FolderSyncCounts counts);
    }

    /// <summary>
    /// Reads the folder tree sync configuration each time it is called.
    /// </summary>
    public interface IFolderTreeSyncConfigProvider
    {
        FolderTreeSyncConfig ReadConfiguration();
    }
}
