/*
 * Turns the synchronization flag of one folder-tree item on or off. It finds the item by id in the
 * public configuration's folder tree, records the change in a batch taken from the update
 * dispatcher, and then submits that batch.
 */
using log4net;
using CalnoRix.ZalriVio.Client.Engine;
using CalnoRix.ZalriVio.CoreComponents;
using System;
using System.Threading.Tasks;
using UserManagement;

namespace CalnoRix.ZalriVio.Client.Records
{
    public partial class RepositoryTreeConfigurationAdapter : IRepositoryTreeConfigurationAdapter
    {
        public async Task UpdateEnableSynchronization(string itemId, bool enableSynchronization)
        {
            cuTreeItem treeItem = FindTreeItem(Engine.PublicConfiguration.PublicConfig.FolderTree, itemId);
            // An id that matches no tree item ends the call silently, and nothing is submitted.
            if (treeItem == null)
                return;

            BatchFolderUpdate folderUpdate = _treeItemUpdateDispatcher.InitializeUpdate();
            folderUpdate.UpdateItem<cuTreeItem>(treeItem, item => item.EnableSynchronization = enableSynchronization);

            try
            {
                await _treeItemUpdateDispatcher.SubmitChanges(folderUpdate, false, null, false).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // Submission failures are logged and swallowed, so callers never see the exception
                // and cannot tell that the change was not applied.
                log.Error("Failed during submitting the changes for \"Update Enable Synchronization\" action", ex);
            }
        }
    }
}
