/*
 * Turns agent deployment events into configuration tree updates through the console engine. Plain
 * updates are queued on the engine's tree item dispatcher. Removing an uninstalled computer
 * instead builds a batch on the dispatcher singleton and submits it.
 */
using System;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.ConfigurationModels;
using CalnoRix.ZalriVio.CoreComponents;

namespace CalnoRix.ZalriVio.Client.AgentsManagement
{
    public partial class AgentDeplymentRepositoryChangesAdapter : IAgentDeplymentRepositoryChangesAdapter
    {
        /// <summary>
        /// Required; the constructor throws ArgumentNullException on null, so later members use it
        /// without checks.
        /// </summary>
        private readonly paConsoleEngine _engine;

        private ITreeItemUpdateDispatcher TreeItemConfigurationUpdateDispatcher => TreeItemUpdateDispatcher.Instance;

        public AgentDeplymentRepositoryChangesAdapter(paConsoleEngine engine)
        {
            _engine = engine ?? throw new ArgumentNullException(nameof(engine));
        }

        public void ApplyConfigurationChangesAsync(cuTreeItem item)
        {
            // Passes a no-op update action, so the item is queued without any change applied to
            // it.
            _engine.TreeItemUpdateDispatcher.QueueUpdate(item, (cuTreeItem treeItem) => { });
        }

        public void ApplyConfigurationChangesAsync<T>(T item, Action<T> updateAction) where T : cuTreeItem
        {
            _engine.TreeItemUpdateDispatcher.QueueUpdate(item, updateAction);
        }

        public async Task RemoveUninstalledComputer(paMachineRecord computer)
        {
            if (_engine.ConfigurationManager.NeedRemoveAfterUninstall())
            {
                if (_engine.PublicConfiguration.IsPublicConfigurationLoaded)
                {
                    var publConf = _engine.PublicConfiguration.PublicConfig;
                    var item = computer.TreeItemConfiguration as cuComputerTreeItem;
                    // Removal goes ahead only when the configuration asks for removal after
                    // uninstall, the public configuration is loaded, and its folder tree holds
                    // this computer's guid as a Computer item; otherwise the method returns
                    // without doing anything.
                    if (publConf.FolderTree.Contains(computer.TreeItemConfiguration.ObjectGuid, eItemType.Computer))
                    {
                        // The batch comes from TreeItemUpdateDispatcher.Instance rather than from
                        // the engine's dispatcher used by the methods above.
                        var batchUpdate = TreeItemConfigurationUpdateDispatcher.InitializeUpdate();
                        batchUpdate.RemoveFolderItem(item);
                        await TreeItemConfigurationUpdateDispatcher.SubmitChanges(batchUpdate, false, null, false);
                    }
                }
            }
        }


    }
}
