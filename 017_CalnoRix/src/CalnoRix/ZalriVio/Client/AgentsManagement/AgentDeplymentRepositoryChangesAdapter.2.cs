/*
 * When a deployment repository change arrives, removes the affected computer from the public
 * configuration's folder tree. This happens only if removal after uninstall is configured and the
 * public configuration is loaded, and it goes through a batch taken from the repository and
 * submitted back to it.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.Core.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using ZalriVio.Common.Enums;

namespace CalnoRix.ZalriVio.Client.AgentsManagement
{
    public partial class AgentDeplymentRepositoryChangesAdapter : IAgentDeplymentRepositoryChangesAdapter
    {
        #region DeploymentRepositoryChangeEvents

        
       
        private async Task RemoveTreeItemFromFolder(DeploymentRepositoryChangedArgs e)
        {
            if (!context.ConfigurationManager.NeedRemoveAfterUninstall()) return;
            if (!context.PublicConfiguration.IsPublicConfigurationLoaded) return;


            PublicConfiguration publicConfig = context.PublicConfiguration.PublicConfig;
            // The as cast yields null for an item that is not a cuComputerTreeItem; the Contains
            // check below uses the base item's guid, not this cast.
            cuComputerTreeItem computer = e.TreeItemConfiguration as cuComputerTreeItem;
            
            if (publicConfig.FolderTree.Contains(e.TreeItemConfiguration.ObjectGuid, eItemType.Computer))
            {
                BatchFolderUpdate batchUpdate = deploymentRepository.InitializeUpdate();
                batchUpdate.RemoveFolderItem(computer);
                await this.deploymentRepository.SubmitChanges(batchUpdate);
            } 
        }

        #endregion

    }
}
