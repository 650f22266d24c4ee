/*
 * Routes toolbar operations on the computers repository view to their handlers, and removes,
 * disconnects, edits and moves the repository records those handlers work on.
 * ProcessOperationEvent switches on the operation type, awaits the async handlers and uses the
 * operation's Tag as an extra argument for some cases. Every exception raised in a handler ends in
 * one error box. To remove records, RemoveRecords first calls FilterSelectedRecords, then
 * PrepareLinuxConnectionsForRemoval, then GetTopLevelRecords, and only then passes the result to
 * FolderTree.Remove. ManageRecord asks for a target folder in a dialog and moves the selected tree
 * nodes into it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using static CalnoRix.Controls.msTreeView;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.AWS;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.General;
using paConsole.UI.Wizards;
using paConsole.UI.Dialogs;
using paConsole.UI.AWS;
using paConsole.UI.LinuxDC;

namespace paConsole.UI.TreeViews
{
    public partial class ucComputersRepository : UserControl
    {
        #region ProcessToolBarMenuButton

        /// <summary>
        /// This is async void, so an exception escaping it would be raised on the synchronization
        /// context instead of reaching the caller; the catch below keeps every handler's failure
        /// inside this method.
        /// </summary>
        private async void ProcessOperationEvent(ToolBarOperationEventArgs<eToolBarHomeOperations> args)
        {
            try
            {
                switch (args.OperationInfo.OperationType)
                {
                    case eToolBarHomeOperations.AddFolder:
                        AddFolder();
                        break;
                    case eToolBarHomeOperations.MoveItem:
                        await MoveSelected();
                        break;
                    case eToolBarHomeOperations.Rename:
                        RenameSelected();
                        break;
                    case eToolBarHomeOperations.Delete:
                        // A null Tag deletes the current tree selection. Any other Tag is read
                        // with "as", so a Tag that is not a List<paMachineRecord> reaches
                        // RemoveDuplicateStaticAgents as null.
                        if (args.OperationInfo.Tag == null)
                        {
                            await RemoveSelected();
                        }
                        else
                        {

                            var machinesToDelete = args.OperationInfo.Tag as List<paMachineRecord>;

                            RemoveDuplicateStaticAgents(machinesToDelete);
                        }
                        break;
                    case eToolBarHomeOperations.Focus:
                        FocusSelectedFolder();
                        break;
                    case eToolBarHomeOperations.RemoveFocus:
                        // Removing focus only clears the engine's focused folder; the tree is not
                        // touched here.
                        engine.sFocusedFolder = null;
                        break;
                    case eToolBarHomeOperations.ToogleHideComputersDomain:
                        // This is an unboxing cast, so a null or non-bool Tag throws and ends in
                        // the error box below.
                        ToogleShowOnlyWThisComputersDomain((bool)args.OperationInfo.Tag);
                        break;
                    case eToolBarHomeOperations.AgentProperties:
                        ShowSelectedItemProperties(this, null);
                        break;
                    case eToolBarHomeOperations.RDP:
                        RDPToSelectedItem(this, null);
                        break;
                    case eToolBarHomeOperations.AgentOperation:
                        RunSelectedItemTERMINALOperation((AgentOperations)args.OperationInfo.Tag);
                        break;
                    case eToolBarHomeOperations.AddHypervisorConnection:
                        // The Tag is optional here: an eAddComputerSource Tag is passed through,
                        // and anything else, null included, becomes eAddComputerSource.Other. The
                        // three cases that follow use the same rule.
                        await AddHypervisorConnection(args.OperationInfo.Tag is eAddComputerSource ? (eAddComputerSource)args.OperationInfo.Tag : eAddComputerSource.Other);
                        break;
                    case eToolBarHomeOperations.AddXDSiteConnection:
                        await AddXDSiteConnection(args.OperationInfo.Tag is eAddComputerSource ? (eAddComputerSource)args.OperationInfo.Tag : eAddComputerSource.Other);
                        break;
                    case eToolBarHomeOperations.AddCloudConnection:
                        await AddCloudConnection(args.OperationInfo.Tag is eAddComputerSource ? (eAddComputerSource)args.OperationInfo.Tag : eAddComputerSource.Other);
                        break;
                    case eToolBarHomeOperations.AddNetScalerConnection:
                        await AddNetScalerConnection(args.OperationInfo.Tag is eAddComputerSource ? (eAddComputerSource)args.OperationInfo.Tag : eAddComputerSource.Other);
                        break;
                    case eToolBarHomeOperations.SwitchConsoleEdition:
                        SwitchEdition();
                        break;
                    case eToolBarHomeOperations.SyncFolder:
                        await SyncFolderNow();
                        break;

                    case eToolBarHomeOperations.Connect:
                        Connect();
                        break;
                    case eToolBarHomeOperations.Disconnect:
                        Disconnect();
                        break;
                    case eToolBarHomeOperations.AddMachine:
                        await AddNew(args.OperationInfo.Tag is eAddComputerSource ? (eAddComputerSource)args.OperationInfo.Tag : eAddComputerSource.Other);
                        break;
                }
            }
            catch (Exception Ex)
            {
                // The box is titled with the host form's text, so FindForm must return a form when
                // this runs.
                MessageBoxEx.Show(sxDebug.GetRecursiveException(Ex), FindForm().Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Removes the computers of the given Linux direct connections and returns the connections that can be removed.
        /// </summary>
        private async Task<List<paRepositoryRecord>> PrepareLinuxConnectionsForRemoval(List<paRepositoryRecord> selectedRepoRecords)
        {
            //remove unrelated linux computers
            var dcOfflineRepoMachineGuids = new List<Guid>();
            // Collects the records whose connections may be removed; records left out of it stay
            // in the repository.
            var recordsToRemove = new List<paRepositoryRecord>();
            // The entries are key/value pairs; the lookup below matches the value's InstanceGuid
            // to the record's EntityGuid.
            var directConnections = engine.FolderTree.GetLinuxConnections();

            foreach (var record in selectedRepoRecords)
            {
                var currentLinuxConnection = directConnections.FirstOrDefault(entry => entry.Value.InstanceGuid == record.EntityGuid).Value;
                var linuxDcManager = new LinuxDCManager(engine, currentLinuxConnection, false);

                // The record's connection state is read before the removal attempt, so a
                // connection that has to stay can be reconnected afterwards.
                var hasToTryConnect = record.IsConnected;

                var allLinuxComputers = currentLinuxConnection.LinuxComputers.Select(entry => entry.Guid).ToList();

                // A connection with no Linux computers counts as removable at once, because the ||
                // skips PerformRemoveComputers.
                var related = allLinuxComputers.Count == 0 || await linuxDcManager.PerformRemoveComputers(allLinuxComputers, dcOfflineRepoMachineGuids);

                // A record is removable if removing its computers succeeded or if no related
                // computers are left; for example, a failed removal with zero related computers
                // still allows the record to be removed.
                if (related || linuxDcManager.GetRelatedLinuxComputers(allLinuxComputers).Count == 0)
                {
                    recordsToRemove.Add(record);
                }
                else if (hasToTryConnect)
                {
                    ConnectionsManager.Connect(record);
                }

                // dcOfflineRepoMachineGuids is created once before the loop and is filled by
                // PerformRemoveComputers, so it is shared by all records.
                if (dcOfflineRepoMachineGuids.Count > 0)
                    linuxDcManager.DeleteRepoMachines(dcOfflineRepoMachineGuids);
            }

            return recordsToRemove;
        }

        /// <summary>
        /// Remove the given records from the repository.
        /// </summary>
        private async Task RemoveRecords(List<paRepositoryRecord> selectedRepoRecords)
        {
            // A null or empty list, or no engine, ends the call with no change.
            if (selectedRepoRecords == null || selectedRepoRecords.Count == 0 || engine == null) return;

            // The count is checked again afterwards because FilterSelectedRecords can leave the
            // list empty.
            FilterSelectedRecords(selectedRepoRecords);

            if (selectedRepoRecords.Count == 0) return;

            var removableRecords = await PrepareLinuxConnectionsForRemoval(selectedRepoRecords);
            // Top-level records are removed when any exist. Otherwise every removable record is
            // removed. For example, if the top-level set is empty but two records are removable,
            // both go to FolderTree.Remove.
            var topLevelRecords = GetTopLevelRecords(removableRecords);

            if (topLevelRecords.Any())
                await engine.FolderTree.Remove(topLevelRecords, TreeUpdateSource.ComputersView, true);
            else if (removableRecords.Any())
                await engine.FolderTree.Remove(removableRecords, TreeUpdateSource.ComputersView, true);
        }

        /// <summary>
        /// Disconnect from selected items.
        /// </summary>
        private async Task PerformDisconnectSelectedItems(List<paRepositoryRecord> selectedRepoRecords, bool rebuildNodes)
        {
            // Each record is disconnected before it is removed from the folder tree; rebuildNodes
            // is passed through to FolderTree.Remove.
            if (!selectedRepoRecords.Any() || engine == null) return;

            foreach (var recordItem in selectedRepoRecords)
                ConnectionsManager.Disconnect(recordItem);

            await engine.FolderTree.Remove(selectedRepoRecords, TreeUpdateSource.ComputersView, rebuildNodes);
        }

        /// <summary>
        /// Show properties of a connection.
        /// </summary>
        /// <param name="connection">AWS connection.</param>
        private async Task ShowAWSConnectionProperties(paAwsConnection connection)
        {
            try
            {
                // A null connection returns at once, without opening the dialog.
                if (connection == null) return;

                using (var wizard = new CloudSettingsDialog())
                {
                    wizard.Icon = CalnoRix.ZalriVio.Icons.Zalrivio;
                    wizard.InitAwsEditMode(engine, connection);

                    // If the dialog does not return OK, nothing is submitted or saved.
                    if (wizard.ShowDialog() != DialogResult.OK)
                        return;
                    log.Debug("ShowAWSConnectionProperties after closing the dialog");
                    // Apply updates
                    var batchFolderUpdate = wizard.FillBatchFolderUpdateForAwsConnection();

                    // The batch is submitted first and the private configuration is saved after
                    // it, so the save only runs once SubmitChanges has completed without throwing.
                    await TreeItemUpdateDispatcher.SubmitChanges(batchFolderUpdate, false);

                    engine.ConfigurationManager.SavePrivateConfiguration();
                }
            }
            catch (Exception e)
            {
                log.Error("ShowAWSConnectionProperties has error:", e);
                MessageBoxEx.Show("The following error occurred while trying to add a new AWS connection.\r\n" + sxDebug.GetRecursiveException(e), "Add New AWS Connection", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion

        #region ManageRecords
        /// <summary>
        /// Manage all selected records.
        /// </summary>
        private async Task ManageRecord()
        {
            // Holds the folder picked in the dialog; it stays null if the dialog returns no
            // location.
            paFolderRecord selectedFolderRecord = null;

            // If the selected item type cannot be found, no dialog is shown.
            if (!GetSelectedItemType(out var type))
                return;

            CalnoRix.Controls.msTreeView.__dragedNodesCollection drgNodesCollection = null;

            using (var dialog = new Dialogs.SelectFolderDialog())
            {
                // The dialog opens at the host form's top-left corner.
                Point p = new Point(HostForm.Left, HostForm.Top);
                // The dialog gets the EntityGuid of each selected record along with the item type.
                dialog.Init(engine, type, GetSelectedRecords().Select(entry => entry.EntityGuid));
                dialog.Location = p;

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    selectedFolderRecord = dialog.SelectedLocation;
                }
                else
                {
                    // Any result other than OK leaves the selection where it is.
                    return;
                }
            }

            if (selectedFolderRecord == null) return;

            // The dragged-nodes collection is filled from the tree's selection as it stands after
            // the dialog closes.
            drgNodesCollection = new CalnoRix.Controls.msTreeView.__dragedNodesCollection();
            drgNodesCollection.Fill(foldersTree.SelectedNodes);

            // If the chosen folder has no node in the tree, nothing is moved.
            var parent = foldersTree.GetNode(selectedFolderRecord);
            if (parent == null)
                return;

            // Only TopNodes are moved, so a selected node whose parent is also selected is not
            // moved on its own.
            await foldersTree.MoveNodes(drgNodesCollection.TopNodes, parent);
        }

        #endregion
    }
}
