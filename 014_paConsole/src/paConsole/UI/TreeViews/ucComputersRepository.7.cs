/*
 * Menu handlers of the repository control that add XenDesktop, hypervisor, NetScaler and Linux
 * data collector connections, switch records in or out of monitoring, and delete selected folders
 * and connections. The hypervisor, NetScaler and Linux handlers first pick a configuration folder
 * and then open a settings dialog for it. They put the returned connections into one batch from
 * TreeItemUpdateDispatcher and await its submission. Those three handlers show errors in a message
 * box instead of rethrowing them. The delete handler sorts the grid selection, asks for
 * confirmation and sends Azure connections down a separate deletion path from the other records.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

using DevComponents.AdvTree;
using DevComponents.DotNetBar;

using CalnoRix.General;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.NetScaler;
using CalnoRix.ZalriVio.Client.Folders;
using paConsole.UI;
using paConsole.UI.Forms;
using paConsole.UI.Hypervisors;
using paConsole.UI.Properties;
using paConsole.UI.XenDesktop.XDService;
using paConsole.UI.LinuxDC;
using paConsole.UI.AWS;
using paConsole.UI.Wizards;

namespace paConsole.UI.TreeViews
{
    public partial class ucComputersRepository : UserControl
    {
        private async Task OnAddXenDesktop(eAddComputerSource source)
        {
            // In this console mode the synchronous AddXenDesktop is called and the source is not
            // passed on; otherwise the async variant is awaited with the source.
            if (ConsoleEdition.IsConsoleInCuForVirtualServersMode)
                AddXenDesktop();
            else await AddXenDesktopAsync(source);
        }

        private async Task OnAddHypervisorMenu(eAddComputerSource source)
        {
            bool hasDefaultRoot;
            // The out flag decides two things: whether this folder is kept or replaced by one
            // taken from the tree, and whether the folder itself is queued in the batch.
            cuHyperFolderTreeItem configurationFolder = engine.ConfigurationManager.CreateHFolderRoot(out hasDefaultRoot);
            if (!hasDefaultRoot) // Otherwise we couldn't find the default hypervisor root. We had to create it.
            {
                // Only the first selected container is examined; if it is not a paHyperContainter,
                // the cast yields null and the code falls back to the root folder.
                paHyperContainter folder = GetSelectedContainers().Select(record => record as paHyperContainter).FirstOrDefault();

                // A selected hypervisor container whose entity type is not HFolder is also
                // rejected in favour of the root folder.
                if (folder == null || folder.EntityType != eEntityType.HFolder)
                {
                    folder = engine.FolderTree.GetHypervisorRootFolder() as paHyperContainter;
                    // When no hypervisor root folder exists either, the handler returns silently
                    // without showing the dialog.
                    if (folder == null) return;
                }

                configurationFolder = folder.TreeItemConfiguration as cuHyperFolderTreeItem;
            }

            try
            {
                List<cuHypervisorConnectionItem> hvConnections;
                using (var hvSettingsDialog = new HypervisorSettingsDialog
                {
                    Icon = Resources.Zalrivio
                })
                {
                    // The dialog is bound to the chosen folder's ObjectGuid, so the connections it
                    // builds belong under that folder.
                    hvSettingsDialog.InitCreateNew(configurationFolder.ObjectGuid, this.engine, source);

                    // Cancelling returns before any batch is created, and leaving the using block
                    // disposes the dialog.
                    if (hvSettingsDialog.ShowDialog() != DialogResult.OK) return;

                    // The connection list is read before the dialog is disposed at the end of the
                    // using block.
                    hvConnections = hvSettingsDialog.Connections;
                }

                var configurationUpdate = this.TreeItemUpdateDispatcher.InitializeUpdate();
                // The folder returned by CreateHFolderRoot is queued ahead of the connections; a
                // folder taken from the tree is not re-added.
                if (hasDefaultRoot)
                    configurationUpdate.AddFolderItem(configurationFolder);

                foreach (cuHypervisorConnectionItem configuration in hvConnections)
                    this.engine.FolderTree.AddNewConnection(configurationUpdate, configurationFolder, configuration);

                // All new connections, plus the root folder when it was queued, are submitted
                // together in one batch.
                await this.TreeItemUpdateDispatcher.SubmitChanges(configurationUpdate);

                // The private configuration is saved only after the submit completes; an exception
                // thrown while submitting skips the save and goes to the error box.
                this.engine.ConfigurationManager.SavePrivateConfiguration();
            }
            catch (Exception exception)
            {
                // The recursive exception text is appended to the fixed message, so nested errors
                // are shown as well.
                MessageBoxEx.Show("The following error occurred while trying to add a new hypervisor connection.\r\n" + sxDebug.GetRecursiveException(exception), "Add New Hypervisor", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Adds a netScaler connection with connection dialog.
        /// </summary>
        private async Task OnAddNetScalerMenu(eAddComputerSource source)
        {
            bool hasDefaultRoot;
            // Same folder resolution as the hypervisor handler, but with the NetScaler root and
            // the NetScalerFolder entity type.
            cuNetScalerFolderTreeItem configurationFolder = engine.ConfigurationManager.CreateNetScalerRoot(out hasDefaultRoot);
            if (!hasDefaultRoot) // Otherwise we couldn't find the default NetScaler root. We had to create it.
            {
                paNetScalerContainer folder = null;
                // The loop breaks after the first selected container, so only that one is tried; a
                // non-NetScaler container yields null.
                foreach (var record in GetSelectedContainers())
                {
                    folder = record as paNetScalerContainer;
                    break;
                }

                if (folder == null || folder.EntityType != eEntityType.NetScalerFolder)
                {
                    folder = engine.FolderTree.GetNetScalerRootFolder() as paNetScalerContainer;
                    if (folder == null) return;
                }

                configurationFolder = folder.TreeItemConfiguration as cuNetScalerFolderTreeItem;
            }

            try
            {
                List<cuNetScalerConnectionTreeItem> nsConnections;
                using (NetScalerSettingsDialog nsSettingsDialog = new NetScalerSettingsDialog())
                {
                    nsSettingsDialog.Icon = Resources.Zalrivio;
                    nsSettingsDialog.InitCreateNew(configurationFolder.ObjectGuid, this.engine, source);

                    // A cancelled dialog ends the handler with nothing submitted or saved.
                    if (nsSettingsDialog.ShowDialog() != DialogResult.OK) return;

                    nsConnections = nsSettingsDialog.Connections;
                }

                BatchFolderUpdate configurationUpdate = this.TreeItemUpdateDispatcher.InitializeUpdate();
                if (hasDefaultRoot)
                    configurationUpdate.AddFolderItem(configurationFolder);

                foreach (cuNetScalerConnectionTreeItem configuration in nsConnections)
                    this.engine.FolderTree.AddNewConnection(configurationUpdate, configurationFolder, configuration);

                await this.TreeItemUpdateDispatcher.SubmitChanges(configurationUpdate);

                // As with hypervisors, the configuration is saved only after a successful submit.
                this.engine.ConfigurationManager.SavePrivateConfiguration();
            }
            catch (Exception exception)
            {
                MessageBoxEx.Show("The following error occurred while trying to add a new NetScaler connection.\r\n" + sxDebug.GetRecursiveException(exception), "Add New NetScaler Connection", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Adds a Linux data collector with connection dialog.
        /// </summary>
        private async Task OnAddLinuxDCMenu(eAddComputerSource source)
        {
            bool hasDefaultRoot;
            // Unlike the other add handlers, the folder always comes from CreateLinuxDCFolder and
            // the current selection is ignored.
            cuLinuxDCFolderTreeItem configurationFolder = engine.ConfigurationManager.CreateLinuxDCFolder(out hasDefaultRoot);

            try
            {
                List<cuLinuxDCConnectionTreeItem> linuxDCconnections;
                using (LinuxDCSettingsDialog linuxDCSettingsDialog = new LinuxDCSettingsDialog())
                {
                    linuxDCSettingsDialog.Icon = Resources.Zalrivio;
                    linuxDCSettingsDialog.InitCreateNew(configurationFolder.ObjectGuid, this.engine, source);

                    if (linuxDCSettingsDialog.ShowDialog() != DialogResult.OK) return;

                    linuxDCconnections = linuxDCSettingsDialog.Connections;
                    // Here the private configuration is saved while the dialog is still open and
                    // before the batch is submitted, so it is saved even if the later submit
                    // throws.
                    this.engine.ConfigurationManager.SavePrivateConfiguration();
                }

                BatchFolderUpdate configurationUpdate = this.TreeItemUpdateDispatcher.InitializeUpdate();
                // The folder is queued only when the out flag is true, as in the other add
                // handlers.
                if (hasDefaultRoot)
                    configurationUpdate.AddFolderItem(configurationFolder);

                foreach (cuLinuxDCConnectionTreeItem configuration in linuxDCconnections)
                    this.engine.FolderTree.AddNewConnection(configurationUpdate, configurationFolder, configuration);

                await this.TreeItemUpdateDispatcher.SubmitChanges(configurationUpdate);
            }
            catch (Exception exception)
            {
                MessageBoxEx.Show("The following error occurred while trying to add a new Linux data collector.\r\n" + sxDebug.GetRecursiveException(exception), "Add New Linux Data Collector", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Include/exclude from monitoring
        /// </summary>
        private async Task ExcludeIncludeFromMonitoringAsync(List<paRepositoryRecord> records, AutoConnectState stateExcludeMonitor)
        {
            // All records write their monitoring state into one shared batch, so the change
            // reaches the tree in a single submit; an empty list submits an empty batch.
            BatchFolderUpdate configurationUpdate = this.TreeItemUpdateDispatcher.InitializeUpdate();
            foreach (var record in records)
                record.SetExcludeFromMonitorState(stateExcludeMonitor, configurationUpdate);

            await this.TreeItemUpdateDispatcher.SubmitChanges(configurationUpdate);
        }

        /// <summary>
        /// Delete item from the current container.
        /// </summary>
        private async Task OnDeleteFolderOrConnectionMenuAsync()
        {
            // Records are sorted into folders and connections only to decide which confirmations
            // to show; other entity types land in neither list.
            List<paRepositoryRecord> selectedRecords = this.RecordsGrid.GetSelectedRecords();
            var folders = new List<paRepositoryRecord>();
            var connections = new List<paRepositoryRecord>();

            for (int index = 0; index < selectedRecords.Count; index++)
            {
                var selectedRecord = selectedRecords[index];

                switch (selectedRecord.EntityType)
                {
                    case eEntityType.XDFolder:
                    case eEntityType.HFolder:
                    case eEntityType.HRFolder:
                    case eEntityType.Folder:
                    case eEntityType.XDRFolder:
                        // Default folders cannot be removed
                        if (selectedRecord is paFolderRecord && (selectedRecord as paFolderRecord)?.Parent == null) continue;
                        folders.Add(selectedRecord);
                        break;
                    case eEntityType.XDSite:
                    case eEntityType.Hypervisor:
                    case eEntityType.AWSConnection:
                    case eEntityType.NetScaler:
                    case eEntityType.AzureConnection:
                        connections.Add(selectedRecord);
                        break;
                }
            }

            // With both folders and connections selected, the combined prompt comes first and the
            // two separate prompts follow, so three confirmations are shown; answering No to any
            // of them aborts.
            if (folders.Count > 0 && connections.Count > 0)
                if (MessageBoxEx.Show("The selected folder/s and connection/s will be deleted permanently.\r\nAre you sure you want to continue?", "Delete warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No) return;

            if (folders.Count > 0)
                if (MessageBoxEx.Show("The selected folder/s will be deleted permanently.\r\nAre you sure you want to continue?", "Delete folders warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No) return;

            if (connections.Count > 0)
                if (MessageBoxEx.Show("The selected connection/s will be deleted permanently.\r\nAre you sure you want to continue?", "Delete connections warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No) return;

            // Azure connections are split off because they are removed through
            // DeleteAzureSubscriptionsAsync rather than DeleteEntitiesAsync.
            var subscriptions = selectedRecords.Where(record => record.EntityType == eEntityType.AzureConnection).ToList();
            // Items holds every other selected record, including types the switch above did not
            // classify.
            var items = selectedRecords.Except(subscriptions).ToList();
            // This check runs after the confirmations, so a selection containing an Azure
            // subscription is refused even after the user has confirmed.
            if (selectedRecords.Any(record => record.EntityType == eEntityType.AzureSubscription))
            {
                MessageBoxEx.Show("You must first disconnect from the subscription before you remove it.", "Fleetwatch Management Console", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The selection is moved to a parent before anything is deleted, while the records
            // still exist in the tree.
            SelectParentOfDeletedItemIfNecessary(items);

            // Delete the items
            await DeleteEntitiesAsync(items, true);
            // This runs only after DeleteEntitiesAsync has finished, so the general items are
            // always deleted before the Azure connections.
            await DeleteAzureSubscriptionsAsync(subscriptions);
        }
    }
}
