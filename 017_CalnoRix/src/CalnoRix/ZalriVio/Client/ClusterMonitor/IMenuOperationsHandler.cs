/*
 * Internal contract that takes an updated cuFolderTreeConfiguration and a current folder name;
 * both members return void, so any effect is a side effect.
 */
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    internal interface IMenuOperationsHandler
    {
        void UpdateOperations(cuFolderTreeConfiguration updatedConfig);
        void GetNamesOfUpdatedOperations(string currentFolder);
    }
}
