/*
 * Opens modal dialogs that edit the selected computer records and the Azure, Horizon, hypervisor,
 * Linux data collection, NetScaler and XenDesktop connections, then applies what the user
 * confirmed. Most connection methods follow the same order: create the dialog, initialize it with
 * the connection and the engine, and stop unless it closes with OK. They then obtain a
 * BatchFolderUpdate, submit it through TreeItemUpdateDispatcher.SubmitChanges, and save the
 * configuration last. Exceptions are caught inside each method and shown in a message box, so
 * awaiting callers never see a faulted task. The file also syncs selected folders and pushes a
 * tree node's check state to a configuration adapter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using paConsole.UI.AWS;
using paConsole.UI.Dialogs;
using paConsole.UI.Hypervisors;
using paConsole.UI.Properties;
using paConsole.UI.XenDesktop;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Azure;
using CalnoRix.ZalriVio.Client.Records.LinuxDC;
using CalnoRix.ZalriVio.Client.Records.NetScaler;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.General;

namespace paConsole.UI.TreeViews
{
    public partial class ucComputersRepository : UserControl
    {
        /// <summary>
        /// Applies the dialog's two settings independently. Auto-connect and exclude-from-monitor
        /// are each written back only when the dialog reports that setting as changed. An exception
        /// from the awaited monitor update also ends in the message box instead of propagating.
        /// </summary>
        private async Task OfferShowAgentsPropertiesDialog(List<paRepositoryRecord> records)
        {
            try
            {
                using frmComputersProperties frmComputersProperties = new frmComputersProperties();
                frmComputersProperties.Init(records, engine);
                // Closing the dialog any other way leaves the records untouched.
                if (frmComputersProperties.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                var AutoConnectState = frmComputersProperties.GetAutoConnectState(out var Changed);
                if (Changed)
                {
                    UpdateAutoConnectState(records, AutoConnectState);
                }
                // The out parameter overwrites Changed, so this test covers only the
                // exclude-from-monitor state, whatever the auto-connect result was.
                var excludeFromMonitorState = frmComputersProperties.GetExcludeFromMonitorState(out Changed);
                if (!Changed)
                {
                    return;
                }
                await UpdateExcludeFromMonitorState(records, excludeFromMonitorState);
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show("Error during show agent properties.\r\n" + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private async Task ShowAzureConnectionProperties(paAzureConnection azureConnection)
        {
            if (azureConnection == null)
            {
                return;
            }
            try
            {
                using CloudSettingsDialog dialog = new CloudSettingsDialog();
                dialog.Icon = Resources.Zalrivio;
                dialog.InitAzureEditMode(engine, azureConnection);
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                log.Debug("ShowAzureConnectionProperties after closing the dialog");
                // The batch is started before anything is added, so the subscriptions added below
                // and the dialog's own connection changes are collected together and submitted in
                // one call.
                BatchFolderUpdate batchFolderUpdate = TreeItemUpdateDispatcher.InitializeUpdate();
                var subscriptionDisplayList = dialog.GetSubscriptionDisplayList();
                // The folder returned here is the parent under which the Azure subscriptions are
                // added.
                cuAwsFolderTreeItem cuFolder = engine.ConfigurationManager.CreateAwsRoot(out var Changed);
                AddAzureSubscriptions(batchFolderUpdate, subscriptionDisplayList, cuFolder);
                dialog.FillBatchFolderUpdateForAzureConnection(batchFolderUpdate);
                // Saving comes after the awaited submission, so a submission that throws skips the
                // save and goes straight to the error box.
                await TreeItemUpdateDispatcher.SubmitChanges(batchFolderUpdate, false, null, false);
                engine.ConfigurationManager.SavePrivateConfiguration();
            }
            catch (Exception ex)
            {
                log.Error("ShowAzureConnectionProperties has error:", ex);
                MessageBoxEx.Show("The following error occurred while trying to add a new Azure connection.\r\n" + sxDebug.GetRecursiveException(ex), "Add New Azure Connection", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Reconciles the pods shown in the dialog with the connections already under this folder,
        /// matching them by ObjectGuid. For example, with existing A and B and a dialog list of A
        /// (added), B (not added) and C (added): A is updated, B is queued for removal, and C is
        /// created under the folder. A new pod that is not marked added is ignored.
        /// </summary>
        private async Task ShowHorizonEnvProperties(paXDContainer Folder)
        {
            try
            {
                using EucEnvironmentSettingsDialog eucEnvironmentSettingsDialog = new EucEnvironmentSettingsDialog();
                eucEnvironmentSettingsDialog.Icon = Resources.Zalrivio;
                // The lookup below uses this dictionary by connection ObjectGuid, so its keys must
                // be those GUIDs.
                Dictionary<string, paXDSiteConnection> currentConnections = GetCurrentConnections(Folder);
                eucEnvironmentSettingsDialog.InitHorizonEnvEditMode(Folder.sName, currentConnections.Values.ToList(), engine);
                if (eucEnvironmentSettingsDialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                List<paRepositoryRecord> list = new List<paRepositoryRecord>();
                BatchFolderUpdate batchFolderUpdate = TreeItemUpdateDispatcher.InitializeUpdate();
                foreach (HorizonPodDisplayData value in eucEnvironmentSettingsDialog.PodDisplayList.Values)
                {
                    if (currentConnections.TryGetValue(value.Connection.ObjectGuid, out var value2))
                    {
                        // An existing connection still marked added is edited in place; one that
                        // was unmarked is queued for removal instead.
                        if (value.IsAdded)
                        {
                            UpdateHorizonConnection(batchFolderUpdate, value2.XDConfiguration, value.Connection);
                        }
                        else
                        {
                            list.Add(value2);
                        }
                        continue;
                    }
                    if (value.IsAdded)
                    {
                        // The new connection gets this folder as its parent before it is added,
                        // which places it inside the environment being edited.
                        value.Connection.ParentGuid = Folder.ObjectGuid;
                        engine.FolderTree.AddNewConnection(batchFolderUpdate, Folder.TreeItemConfiguration, value.Connection);
                    }
                }
                // Updates and additions are submitted first. Removals run afterwards through
                // RemoveRecords and are not part of this batch.
                await TreeItemUpdateDispatcher.SubmitChanges(batchFolderUpdate, false, null, false);
                // RemoveRecords is skipped entirely when no pod was unmarked.
                if (list.Any())
                {
                    await RemoveRecords(list, false);
                }
                engine.ConfigurationManager.SavePrivateConfiguration();
            }
            catch (Exception ex)
            {
                log.Error("ShowHorizonEnvProperties has error:", ex);
                MessageBoxEx.Show("The following error occurred while trying to edit an Horizon environment.\r\n" + sxDebug.GetRecursiveException(ex), "Edit EUC Environment Connection", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private async Task ShowHypervisorProperties(paHypervisorConnection Connection)
        {
            if (Connection == null)
            {
                return;
            }
            try
            {
                using HypervisorSettingsDialog hypervisorSettingsDialog = new HypervisorSettingsDialog();
                hypervisorSettingsDialog.Icon = Resources.Zalrivio;
                // This dialog is initialized from the connection's ObjectGuid rather than from the
                // connection object that the other dialogs receive.
                hypervisorSettingsDialog.InitEditMode(Connection.ObjectGuid, engine);
                if (hypervisorSettingsDialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                // The dialog builds the complete update batch itself from the edited values.
                var sysUpdate = hypervisorSettingsDialog.FillBatchFolderUpdate();
                await TreeItemUpdateDispatcher.SubmitChanges(sysUpdate, false, null, false);
                engine.ConfigurationManager.SavePrivateConfiguration();
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show("The following error occurred while trying to add a new hypervisor connection.\r\n" + sxDebug.GetRecursiveException(ex), "Add New Hypervisor", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private async Task ShowLinuxWithDataCollectionProperties(paLinuxDCConnection Connection)
        {
            if (Connection == null)
            {
                return;
            }
            try
            {
                using LinuxDCSettingsDialog linuxDCSettingsDialog = new LinuxDCSettingsDialog();
                linuxDCSettingsDialog.Icon = Resources.Zalrivio;
                linuxDCSettingsDialog.InitEditMode(Connection, engine);
                if (linuxDCSettingsDialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                var sysUpdate = linuxDCSettingsDialog.FillBatchFolderUpdate();
                await TreeItemUpdateDispatcher.SubmitChanges(sysUpdate, false, null, false);
                // The Linux and NetScaler paths save through engine.SaveConfiguration, not
                // ConfigurationManager.SavePrivateConfiguration.
                engine.SaveConfiguration();
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show("The following error occurred while trying to edit a Linux data collection connection.\r\n" + sxDebug.GetRecursiveException(ex), " Edit a Linux data collection", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private async Task ShowNetScalerProperties(paNetScalerConnection connection)
        {
            if (connection == null)
            {
                return;
            }
            try
            {
                using NetScalerSettingsDialog netScalerSettingsDialog = new NetScalerSettingsDialog();
                netScalerSettingsDialog.Icon = Resources.Zalrivio;
                netScalerSettingsDialog.InitEditMode(connection, engine);
                if (netScalerSettingsDialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                var sysUpdate = netScalerSettingsDialog.FillBatchFolderUpdate();
                await TreeItemUpdateDispatcher.SubmitChanges(sysUpdate, false, null, false);
                engine.SaveConfiguration();
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show("The following error occurred while trying to add a new NetScaler connection.\r\n" + sxDebug.GetRecursiveException(ex), "Add New NetScaler Appliance", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private async Task ShowXDSiteProperties(paXDSiteConnection Connection)
        {
            if (Connection == null)
            {
                return;
            }
            try
            {
                using EucEnvironmentSettingsDialog eucEnvironmentSettingsDialog = new EucEnvironmentSettingsDialog();
                eucEnvironmentSettingsDialog.Icon = Resources.Zalrivio;
                eucEnvironmentSettingsDialog.InitEditMode(Connection, engine);
                if (eucEnvironmentSettingsDialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                log.Debug("ShowXDSiteProperties after closing the dialog");
                var sysUpdate = eucEnvironmentSettingsDialog.FillBatchFolderUpdate();
                await TreeItemUpdateDispatcher.SubmitChanges(sysUpdate, false, null, false);
                engine.ConfigurationManager.SavePrivateConfiguration();
            }
            catch (Exception ex)
            {
                log.Error("ShowXDSiteProperties has error:", ex);
                MessageBoxEx.Show("The following error occurred while trying to edit XenDesktop connection.\r\n" + sxDebug.GetRecursiveException(ex), "Edit EUC Environment Connection", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Only selected records whose folder type is Folder are considered. Condition splits them
        /// into records that may be synced and records that are refused. For example, selecting F1
        /// (allowed), F2 (refused) and a computer shows one warning naming F2, then syncs F1, and
        /// ignores the computer.
        /// </summary>
        private async Task OfferSyncFolder()
        {
            List<paRepositoryRecord> list = new List<paRepositoryRecord>();
            List<paRepositoryRecord> list2 = new List<paRepositoryRecord>();
            GetSelectedRecords().Where((paRepositoryRecord e) => e.FolderType == cuFolder.eFolderType.Folder).ForEach(delegate (paRepositoryRecord record)
            {
                if (Condition(record))
                {
                    list.Add(record);
                }
                else
                {
                    list2.Add(record);
                }
            });
            // All refused folders are reported together in one message before any sync starts.
            if (list2.Count > 0)
            {
                // Names are joined with ';'. Trim(';') strips separators left at either end, for
                // instance by an empty display name in the first or last position.
                MessageBoxEx.Show("Missing permissions to sync extensions:" + string.Join(";", list2.Select((paRepositoryRecord m) => m.DisplayName)).Trim(';'), "ZalriVio - Security Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            foreach (paRepositoryRecord item in list)
            {
                // Folders are synced one at a time, and each sync finishes before the next begins.
                // An exception here is not caught in this method.
                await FolderSyncService.SyncFolder(item, FolderSyncApprover);
            }
        }

        /// <summary>
        /// Writes the node's check state as that record's enable-synchronization setting. When the
        /// engine provides no such adapter, the call does nothing. A Tag that is not a
        /// paRepositoryRecord is passed on as null.
        /// </summary>
        private async Task UpdateTreeViewItem(TreeNode treeNode)
        {
            var configAdapter = engine.GetProvider<IRepositoryTreeConfigurationAdapter>();
            if (configAdapter == null)
            {
                return;
            }

            var record = treeNode.Tag as paRepositoryRecord;
            // With ConfigureAwait(false), any code added after this await may run off the UI
            // thread, so it must not touch controls directly.
            await configAdapter.UpdateEnableSynchronization(record, treeNode.Checked)
                .ConfigureAwait(continueOnCapturedContext: false);
        }
    }
}
