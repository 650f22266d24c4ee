/*
 * Handles the panel's list and engine events: it switches, binds and closes the instance list for
 * the provider type in DescriptorsTypeToShow, tracks each instance's image and status as the files
 * engine starts and finishes work, and keeps one progress or report dialog per folder-size path,
 * copy collection id and permission-migration id. Most handlers first pass through
 * sxGeneralHelper.QueueSafeInvoke and run their body only when it returns false. The mirror list
 * in _viewGroups is shared state: a list switch creates it, Instances_ListChanged keeps the totals
 * and welcome view in step with it, the status handlers look rows up in it by unique name, and
 * closing the list clears it and sets it to null. Completed actions refresh the parent folder,
 * drop cached folders and tree nodes, and report through DisplayMessage or the action-completed
 * events.
 */
namespace CalnoRix.FileMasterUI.Controls
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Collections.Specialized;
    using System.Drawing;
    using System.Windows.Forms;
    using Syncfusion.Windows.Forms.Grid.Grouping;
    using CalnoRix.FileMasterEngine;
    using CalnoRix.FileMasterUI;
    using CalnoRix.General;
    using CalnoRix.Controls;
    using CalnoRix.Collections;
    using CalnoRix.FileMasterShared;
    using Dashboards.Shared.Interfaces;
    using Dashboards.Shared;
    using System.Security.AccessControl;
    using Configuration;
    using DevComponents.DotNetBar;
    using CalnoRix.FileMasterUI.Dialogs;
    using CalnoRix.FileMasterUI.AddInstanceWizard;
    using CalnoRix.NTFSPermissions;
    using Win32;
    using Microsoft.Win32;
    using System.Diagnostics;
    using System.ComponentModel;
    using Dashboards.GUI;
    using Dashboards.Shared.Action_Engine;

    public partial class InstanceViewPanel : UserControl, Dashboards.Shared.Interfaces.IInstanceViewPanelController
    {
        //////////////////////////////////////////////////////////
        private void OnInstancesListSwitched(object sender, EventArgs e)
        {
            // When the helper returns true the handler stops here; the rest of the body runs only
            // on a call where it returns false.
            if (sxGeneralHelper.QueueSafeInvoke(this, sender, e))
                return;

            // Only Computer and Share build a mirror; for any other provider type _viewGroups
            // keeps whatever it held before.
            switch (DescriptorsTypeToShow)
            {
                case ProviderType.Computer:
                    _viewGroups = ControllerManager.ComputersListManager.CreateMiror();
                    break;
                case ProviderType.Share:
                    _viewGroups = ControllerManager.SharedListManager.CreateMiror();
                    break;
            }

            // Subscribing to the new mirror is what keeps the total text and the welcome view
            // current after this first pass, through Instances_ListChanged.
            if (_viewGroups != null)
                _viewGroups.ListChanged += new ListChangedEventHandler(Instances_ListChanged);

            MP.DataSource = _viewGroups;
            MP.Sort(MP.Columns["Machine"], ListSortDirection.Ascending);
            MP.ClearSelection();
            // The count is shown once here because binding a new data source does not pass through
            // Instances_ListChanged.
            QZ.Text = "Total " + IZ.Text + ": " + _viewGroups.Count.ToString();
            // After a switch the welcome view is always shown, even with rows, so data is fetched
            // only when the user clicks it; its label reads "Click to fetch data" only when the
            // list has rows and is empty otherwise.
            _welcomeView.Visible = true;
            BW.Visible = _viewGroups.Count <= 0;
            _welcomeView.LabelText = _viewGroups.Count > 0 ? "Click to fetch data" : "";
        }

        private void instancesGrid_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            // Each rebind can reset the order, so the sort by the Machine column and the cleared
            // selection are applied again here; any failure is written to the trace and not shown
            // to the user.
            try
            {
                MP.Sort(MP.Columns["Machine"], ListSortDirection.Ascending);
                MP.ClearSelection();
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during sort instances controllers.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        /// <summary>
        /// Tears down the current mirror and every manager's list data source, including the users
        /// list, then clears the engine's providers without disposing them.
        /// </summary>
        private void OnInstancesListClosed(object sender, EventArgs e)
        {
            if (sxGeneralHelper.QueueSafeInvoke(this, sender, e))
                return;

            // The handler is removed before Clear so that clearing the rows does not run
            // Instances_ListChanged on a list that is about to be dropped.
            if (_viewGroups != null)
            {
                _viewGroups.ListChanged -= new ListChangedEventHandler(Instances_ListChanged);
                _viewGroups.Clear();
            }

            _viewGroups = null;
            ControllerManager.SharedListManager.InstancesListDataSource.Clear();
            ControllerManager.ComputersListManager.InstancesListDataSource.Clear();
            ControllerManager.UsersListManager.InstancesListDataSource.Clear();
            ClearProviders();
        }

        private void Instances_ListChanged(object sender, ListChangedEventArgs e)
        {
            ListChangedType changeType = e.ListChangedType;
            // Only changes that alter the row count are handled; other change types, such as
            // ItemChanged, leave the total and the views alone.
            if (changeType == ListChangedType.Reset || changeType == ListChangedType.ItemAdded || changeType == ListChangedType.ItemDeleted)
            {
                QZ.Text = "Total " + IZ.Text + ": " + _viewGroups.Count.ToString();
                // The welcome view hides only when this panel's view is current and has rows; for
                // example, 3 rows in a view that is not current still leave it visible.
                _welcomeView.Visible = !(IsCurrentView && _viewGroups.Count > 0);
                BW.Visible = _viewGroups.Count <= 0;
                _welcomeView.LabelText = _viewGroups.Count > 0 ? "Click to fetch data" : "";
            }
        }

        /// <summary>
        /// Providers are cleared only when the level that changed is the one this panel shows.
        /// </summary>
        private void OnCurrentLevelChanged(object sender, EventArgs e)
        {
            if (ControllerManager.CurrentLevel == DescriptorsTypeToShow)
                ClearProviders();
        }

        private void ClearProviders()
        {
            _filesEngine.ClearProvidersWithoutDispose();
        }

        private void OnMachineRecordUnavailable(object sender, MachineRecordUnavailableEventArgs e)
        {
            SetMachineUnavailable(e);
        }

        /// <summary>
        /// Marks the instance named in the event as unavailable: the row gets image 1 and a status
        /// of "&lt;machine name&gt; is not available.", and IsUnavailable is set last, with no
        /// Update call.
        /// </summary>
        internal void SetMachineUnavailable(MachineRecordUnavailableEventArgs e)
        {
            if (sxGeneralHelper.QueueSafeInvoke(this, e))
                return;

            try
            {
                // Returning inside the try also skips RaiseActionCompleted, so no completion is
                // raised while no mirror exists; a name missing from the mirror still raises it.
                if (_viewGroups == null)
                    return;

                RootInstance instance;
                if (_viewGroups.TryGetValue(e.UniqueName, out instance))
                {
                    // Each property is assigned and then pushed with Update for that property
                    // alone; both steps are needed for the row to show the new value.
                    instance.Image = 1;
                    instance.Update(RootInstanceProperty.Image);
                    instance.Status = string.Format("{0} is not available.", e.MachineRecord.sName);
                    instance.Update(RootInstanceProperty.Status);
                    instance.IsUnavailable = true;
                }
            }
            catch
            {
            }

            RaiseActionCompleted(new ActionCompletedEventArgs());
        }

        private void OnInstancesListsChanged(object sender, EventArgs e)
        {
            if (sxGeneralHelper.QueueSafeInvoke(this, sender, e))
                return;

            BindInstancesLists();
        }

        /// <summary>
        /// Rebinds the list combo to the manager for the panel's provider type and reselects the
        /// manager's current list.
        /// </summary>
        private void BindInstancesLists()
        {
            try
            {
                // While this flag is set, comboInstancesLists_SelectedIndexChanged ignores the
                // selection changes that come from clearing and reassigning the DataSource.
                _isSwitchingList = true;
                cmbExplorerList.DataSource = null;

                InstancesList currentList;
                switch (DescriptorsTypeToShow)
                {
                    case ProviderType.Computer:
                        // The Computer case reads the current list of the Services view type,
                        // while the Share case reads FileSystemShared.
                        currentList = ControllerManager.GetCurrentList(ControllersViewType.Services);
                        cmbExplorerList.DataSource = ControllerManager.ComputersListManager.InstancesListDataSource;
                        break;
                    case ProviderType.Share:
                        currentList = ControllerManager.GetCurrentList(ControllersViewType.FileSystemShared);
                        cmbExplorerList.DataSource = ControllerManager.SharedListManager.InstancesListDataSource;
                        break;
                    default:
                        // For any other provider type the combo stays unbound, and the finally
                        // block still resets the flag.
                        return;
                }

                // The flag is cleared before the selection is set, so setting SelectedItem here
                // can switch the controller to the current list through the SelectedIndexChanged
                // handler.
                _isSwitchingList = false;
                cmbExplorerList.SelectedItem = currentList;
                // When the manager has no current list, the first entry is picked; for example,
                // with two lists and none current, index 0 becomes selected and is switched to.
                if (currentList == null && cmbExplorerList.Items.Count > 0)
                    cmbExplorerList.SelectedIndex = 0;
            }
            finally
            {
                // Resetting in finally keeps the combo responsive after an early return or an
                // exception.
                _isSwitchingList = false;
            }
        }

        /// <summary>
        /// Switches the controller to the list chosen in the combo, but only when this panel's type
        /// matches the current controllers view and no rebind is running.
        /// </summary>
        private void comboInstancesLists_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (DescriptorsTypeToShow == ProviderType.Computer && ControllerManager.CurrentControllersView != ControllersViewType.FileSystemComputers)
                return;

            if (DescriptorsTypeToShow == ProviderType.Share && ControllerManager.CurrentControllersView != ControllersViewType.FileSystemShared)
                return;

            if (_isSwitchingList)
                return;

            InstancesList list = cmbExplorerList.SelectedItem as InstancesList;
            if (list != null)
            {
                // ManageListChanged runs before SwitchList, and the list is passed by its Id as a
                // string.
                ControllerManager.ManageListChanged();
                ControllerManager.SwitchList(ControllerManager.CurrentControllersView, list.Id.ToString());
            }
        }

        private void ResetGridsView()
        {
            instanceViewPanelActions1.ClearAll();
        }

        /// <summary>
        /// Only the two file-system view types can match; every other view type returns false.
        /// </summary>
        private bool IsViewOfDescriptorsType(ControllersViewType viewType)
        {
            switch (viewType)
            {
                case ControllersViewType.FileSystemComputers:
                    return DescriptorsTypeToShow == ProviderType.Computer;
                case ControllersViewType.FileSystemShared:
                    return DescriptorsTypeToShow == ProviderType.Share;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Clicking starts a fetch only when the mirror has rows; any error is shown to the user in
        /// a message box.
        /// </summary>
        private void welcomeView_Click(object sender, EventArgs e)
        {
            try
            {
                if (_viewGroups.Count > 0)
                {
                    FetchData(true);
                    _welcomeView.Visible = false;
                }
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show("Unexpected error occurred during fetch data.\r\nError: " + ex.Message, "ZalriVio - Controllers", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// With isFetch true and a non-empty mirror, a folders request is sent with a null path and
        /// false, and the welcome view is hidden by the row count; any other call only shows the
        /// welcome view.
        /// </summary>
        protected void FetchData(bool isFetch)
        {
            if (isFetch && _viewGroups != null && _viewGroups.Count > 0)
            {
                SendFoldersRequest(null, false);
                _welcomeView.Visible = _viewGroups.Count <= 0;
            }
            else
            {
                _welcomeView.Visible = true;
            }
        }

        /// <summary>
        /// Provider types other than Computer and Share add nothing.
        /// </summary>
        public void AddInstance()
        {
            switch (DescriptorsTypeToShow)
            {
                case ProviderType.Computer:
                    AddComputerInstances();
                    return;
                case ProviderType.Share:
                    AddSharedInstances();
                    return;
            }
        }

        /// <summary>
        /// Runs the shared-instance wizard and, on OK, passes the unique names of the selected
        /// descriptors that are not already present to the shared list manager.
        /// </summary>
        private void AddSharedInstances()
        {
            using (FilesDashboardActionWizard wizard = new FilesDashboardActionWizard())
            {
                wizard.InitControl(new ucAddNetworkSharedInstance(), new InitFilesDashbordUCRequest());
                if (wizard.ShowDialog(this) == DialogResult.OK)
                {
                    // StringDictionary keys compare case-insensitively, and each unique name is
                    // stored as both key and value.
                    StringDictionary instances = new StringDictionary();
                    // The panel is marked dirty as soon as OK is pressed, even when every selected
                    // descriptor already exists and nothing is added.
                    IsDirty = true;
                    foreach (ProviderDescriptor descriptor in wizard.SelectedInstances)
                    {
                        if (!InstanceExists(descriptor))
                            instances.Add(descriptor.UniqueName, descriptor.UniqueName);
                    }

                    ControllerManager.SharedListManager.AddInstances(instances);
                }
            }
        }

        private void AddComputerInstances()
        {
            using (AddComputersForm form = new AddComputersForm())
            {
                // The current list's instances are handed to the form so it knows what is already
                // present; without a current list the form gets an empty collection.
                InstancesList currentList = ControllerManager.GetCurrentList(ControllersViewType.Services);
                KeyedConfigurationCollection<ControllerInstance> instances = currentList == null ? new KeyedConfigurationCollection<ControllerInstance>() : currentList.Instances;
                form.Init(instances, ProviderType.Computer, ControllerManager);
                if (form.ShowDialog() == DialogResult.OK)
                    ControllerManager.ComputersListManager.AddInstances(form.Instances);
            }
        }

        /// <summary>
        /// True only when a ControllerManager exists and the view for this panel's type is current;
        /// Computer maps to FileSystemComputers, and every other type maps to FileSystemShared.
        /// </summary>
        public bool IsCurrentView
        {
            get
            {
                if (ControllerManager == null)
                    return false;

                return ControllerManager.IsCurrentView(DescriptorsTypeToShow == ProviderType.Computer ? ControllersViewType.FileSystemComputers : ControllersViewType.FileSystemShared);
            }
        }

        /// <summary>
        /// Reads the showActionResult flag from the current user's console key; a missing key, a
        /// missing value or any error yields true.
        /// </summary>
        private bool LoadShowActionResultValue()
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\Calnorix\\ZalriVio\\Console", false))
                {
                    if (key == null)
                        return true;

                    object value = key.GetValue("showActionResult");
                    if (value == null)
                        return true;

                    // Any non-zero number turns the flag on: 0 gives false and 1 gives true, while
                    // a value that cannot be converted throws, which lands in the catch below and
                    // yields true.
                    return Convert.ToInt32(value) != 0;
                }
            }
            catch (Exception ex)
            {
                // If the event log cannot be written either, the message falls back to Trace, so
                // the read never throws to the caller.
                try
                {
                    EventLog.WriteEntry("GarmeRo", "Unexpected error occurred during Load 'ShowActionResultValue' From Registry.\r\n" + sxEventLog.GetExceptionDescription(ex, true), EventLogEntryType.Error, 1004);
                }
                catch (Exception logEx)
                {
                    Trace.WriteLine("Unexpected error occurred during Load 'ShowActionResultValue' From Registry.\r\nError Message: " + logEx.Message);
                }

                return true;
            }
        }

        private void OnMyNetworkCreateFolderActionCompleted(object sender, ActionResultArgs e)
        {
            // Empty results are dropped before any marshalling, since the first result's path is
            // needed below.
            if (e.Result.Count == 0)
                return;

            if (sxGeneralHelper.QueueSafeInvoke(this, sender, e))
                return;

            string parent;
            try
            {
                // The parent of the first result path is refreshed; for example, "C:\Data\New"
                // gives "C:\Data", while a root such as "C:\" yields null, so TrimEnd throws and
                // parent falls back to empty.
                parent = Path.GetDirectoryName(e.Result.First().Value.Path).TrimEnd('\\');
            }
            catch (Exception)
            {
                parent = string.Empty;
            }

            // The copy report dialog tied to this operation's collection id is closed before the
            // view refreshes.
            _filesEngine_FileCopyInfoCollectionClosed(e.CopyCollectionId);

            // A message that starts with "Gathered" skips the refresh, and the result is still
            // reported below.
            if (!e.Message.StartsWith("Gathered"))
                RefreshView(parent);

            FireActionCompleted(e.Result, e.Message);

            // The node held in _selectedNode is removed from the tree once the action is done and
            // the field is cleared so it is not removed twice.
            if (_selectedNode != null)
            {
                _selectedNode.Remove();
                _selectedNode = null;
            }
        }

        /// <summary>
        /// Wraps the results and message in ActionCompletedEventArgs, passing null as its second
        /// argument, and raises OnActionCompleted.
        /// </summary>
        private void FireActionCompleted(SynchronizedDictionary<ProviderDescriptor, ActionResultValue> result, string message)
        {
            ActionCompletedEventArgs args = new ActionCompletedEventArgs(result, null);
            args.Message = message;
            OnActionCompleted(args);
        }

        private void _filesEngine_FolderSizeRetrieved(object sender, FolderSizeEventArgs e)
        {
            if (sxGeneralHelper.QueueSafeInvoke(this, sender, e))
                return;
            // Without a selected tree node there is no path to refresh, so neither the folder
            // refresh nor the size dialog runs.
            if (foldersTreeView1.SelectedNode == null)
                return;

            FolderTreeNode node = foldersTreeView1.SelectedNode as FolderTreeNode;

            // The relative path is lowercased to match how keys are looked up in _retrivedFolders.
            FireFileSearchCompleted(node.RelativaPath.ToLower());
            ShowFolderzieDialog(e);
        }

        /// <summary>
        /// Keeps a single size-progress dialog per path: the first request creates, registers and
        /// shows one, and a repeat for the same path only brings the existing dialog to the front.
        /// </summary>
        private void ShowFolderzieDialog(FolderSizeEventArgs e)
        {
            try
            {
                // Every shown access to _folderSizeProgressReport happens inside a lock on HE,
                // which keeps create, lookup and removal from overlapping.
                lock (HE)
                {
                    FolderSizeProgressDialog folderSizeDialog;
                    if (!_folderSizeProgressReport.TryGetValue(e.Path, out folderSizeDialog))
                    {
                        folderSizeDialog = new FolderSizeProgressDialog();
                        folderSizeDialog.Init(e.Collection.ToArray(), e.Path);
                        // Aborting the dialog asks the engine to stop the size retrieval for this
                        // path, and StopRetrivedSizeFinished completes the teardown later.
                        folderSizeDialog.Aborted += folderSizeDialog_Aborted;
                        _folderSizeProgressReport[e.Path] = folderSizeDialog;
                        folderSizeDialog.AddToNotificationArea(NE);
                        ApplicationRunner.Current.ShowForm(folderSizeDialog);
                    }
                    else
                    {
                        folderSizeDialog.BringToFront();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show(sxDebug.GetRecursiveException(ex), "Folder Size Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Closes and forgets the size dialog for a path; an empty path or one with no registered
        /// dialog does nothing.
        /// </summary>
        void CloseFolderSizeDialog(string path)
        {
            if (string.IsNullOrEmpty(path))
                return;

            FolderSizeProgressDialog folderSizeDialog = null;
            lock (HE)
            {
                if (!_folderSizeProgressReport.TryGetValue(path, out folderSizeDialog))
                    return;

                folderSizeDialog.Closed();
                folderSizeDialog.Aborted -= folderSizeDialog_Aborted;
                _folderSizeProgressReport.Remove(path);
            }
        }

        void folderSizeDialog_Aborted(object sender, FolderSizeEventArgs e)
        {
            _filesEngine.StopProvidersRetrivedSize(e.Path);
        }

        /// <summary>
        /// Runs after the engine has stopped a size retrieval: the dialog is removed from the map
        /// under the lock, then told that all providers aborted outside it.
        /// </summary>
        void _filesEngine_StopRetrivedSizeFinished(object sender, FolderSizeEventArgs e)
        {
            if (sxGeneralHelper.QueueSafeInvoke(this, sender, e))
                return;

            FolderSizeProgressDialog folderSizeDialog = null;
            lock (HE)
            {
                if (!_folderSizeProgressReport.TryGetValue(e.Path, out folderSizeDialog))
                    return;

                folderSizeDialog.Aborted -= folderSizeDialog_Aborted;
                _folderSizeProgressReport.Remove(e.Path);
            }

            folderSizeDialog.AllProvidersAborted(); 

        }

        /// <summary>
        /// Routes each per-provider size result to the dialog for its path; results for a path
        /// without a dialog are dropped.
        /// </summary>
        void _filesEngine_FolderSizeRetrivedResult(object sender, FolderSizeEventArgs e)
        {
            if (sxGeneralHelper.QueueSafeInvoke(this, sender, e))
                return;

            FolderSizeProgressDialog folderSizeDialog = null;
           
            lock (HE)
            {
                if (!_folderSizeProgressReport.TryGetValue(e.Path, out folderSizeDialog))
                    return;
            }

            // An error result reports its message against the provider's absolute path, and a
            // success marks that path as retrieved.
            if (e.IsError)
            {
                folderSizeDialog.FolderSizeRetrievdedError(e.AbsoulotePath, e.Message);
                return;
            }

            folderSizeDialog.FolderSizeRetrievded(e.AbsoulotePath);

        }

        /// <summary>
        /// When the engine finishes a permission migration, the report for that id receives the
        /// combined results and then shows its finished state; ids without a report are ignored.
        /// </summary>
        void _filesEngine_FilePermissionsMigrateFinished(object sender, FileSystemMigrateAclEventArgs e)
        {
            if (sxGeneralHelper.QueueSafeInvoke(this, sender, e))
                return;

            MigrateAclReport box;
            if (_moveOperationReports.TryGetValue(e.Id, out box))
            {
                _moveOperationReports[e.Id].EnsureFinish(e.ResultMulti);
                _moveOperationReports[e.Id].ShowOperationFinish();
            }
            
        }

        /// <summary>
        /// One report exists per migration id; a repeated start for the same id only brings the
        /// existing report to the front, and the map entry stays in place after the operation
        /// finishes.
        /// </summary>
        void _filesEngine_FilePermissionsMigrateStart(object sender, FileSystemMigrateAclEventArgs e)
        {
            if (_moveOperationReports.ContainsKey(e.Id))
            {
                _moveOperationReports[e.Id].BringToFront();
                return;
            }

            _moveOperationReports[e.Id] = new MigrateAclReport();
            _moveOperationReports[e.Id].Init(e.Permission, e.Id, e.Instances);
            // The report's Abort and Error events are wired back to this panel before it is shown,
            // so stopping and error forwarding work from its first display.
            _moveOperationReports[e.Id].Abort += new EventHandler<FileSystemMigrateAclEventArgs>(MigrateAclDialog_Abort);
            _moveOperationReports[e.Id].Error += new EventHandler<MigrateErrorOccurredEventArgs>(MigrateAclDialog_Error);
            _moveOperationReports[e.Id].AddToNotificationArea(NE);
            ApplicationRunner.Current.ShowForm(_moveOperationReports[e.Id]);
        }

        void MigrateAclDialog_Error(object sender, MigrateErrorOccurredEventArgs e)
        {
            // Errors from a report are re-raised as this panel's MigrateError event when anything
            // subscribes to it.
            if (MigrateError != null)
                MigrateError(this, e);
        }

        /// <summary>
        /// The abort is forwarded to the engine only while a report for that id is registered.
        /// </summary>
        void MigrateAclDialog_Abort(object sender, FileSystemMigrateAclEventArgs e)
        {
            MigrateAclReport box = null;
            _moveOperationReports.TryGetValue(e.Id, out box);
            if (box == null)
                return;

            _filesEngine.StopProvidersMigrateOperation(e);
        }

        /// <summary>
        /// At the start of a directory retrieval the row gets image 2 and a status such as
        /// Retrieving data for "C:\Temp"; with an empty path the status is just "Retrieving data "
        /// with a trailing space.
        /// </summary>
        void _filesEngine_DirectoriesRetrieveStart(object sender, DirectoriesRetrievedEventArgs e)
        {
            RootInstance pd;

            if (_viewGroups.TryGetValue(e.UniqueName, out pd))
            {
                pd.Image = 2;
                pd.Update(RootInstanceProperty.Image);
                pd.Status = string.Format("Retrieving data {0}", string.IsNullOrEmpty(e.Path) ? "" : "for \"" + e.Path + "\"");
                pd.Update(RootInstanceProperty.Status);
            }
        }

        /// <summary>
        /// When a directory retrieval ends, success sets image 0 and "Done", and failure sets image
        /// 1 with the engine's message as the status.
        /// </summary>
        void _filesEngine_DirectoriesRetrieveFinished(object sender, DirectoriesRetrievedEventArgs e)
        {
            if (sxGeneralHelper.QueueSafeInvoke(this, sender, e))
                return;

            RootInstance pd;
            if (_viewGroups.TryGetValue(e.UniqueName, out pd))
            {
                if (e.IsSuccess)
                {
                    pd.Image = 0;
                    pd.Update(RootInstanceProperty.Image);
                    pd.Status = string.Format("Done");
                    pd.Update(RootInstanceProperty.Status);
                }
                else
                {
                    pd.Image = 1;
                    pd.Update(RootInstanceProperty.Image);
                    pd.Status = e.Message;
                    pd.Update(RootInstanceProperty.Status);
                }
            }
        }

        /// <summary>
        /// The file-retrieval start and finish handlers set the same images and status texts as the
        /// directory-retrieval handlers above.
        /// </summary>
        void _filesEngine_StartRetriveFiles(object sender, FilesRetrievedEventArgs e)
        {
            RootInstance pd;

            if (_viewGroups.TryGetValue(e.UniqueName, out pd))
            {
                pd.Image = 2;
                pd.Update(RootInstanceProperty.Image);
                pd.Status = string.Format("Retrieving data {0}", string.IsNullOrEmpty(e.Path) ? "" : "for \"" + e.Path + "\"");
                pd.Update(RootInstanceProperty.Status);
            }
        }

        void _filesEngine_FinishRetriveFiles(object sender, FilesRetrievedEventArgs e)
        {
            if (sxGeneralHelper.QueueSafeInvoke(this, sender, e))
                return;

            RootInstance pd;
            if (_viewGroups.TryGetValue(e.UniqueName, out pd))
            {
                if (e.IsSuccess)
                {
                    pd.Image = 0;
                    pd.Update(RootInstanceProperty.Image);
                    pd.Status = string.Format("Done");
                    pd.Update(RootInstanceProperty.Status);
                }
                else
                {
                    pd.Image = 1;
                    pd.Update(RootInstanceProperty.Image);
                    pd.Status = e.Message;
                    pd.Update(RootInstanceProperty.Status);
                }
            }
        }
        void _filesEngine_ProviderUnavilable(object sender, ProviderUnavailableEventArgs e)
        {
            FireProviderUnavailable(e);
        }
        /// <summary>
        /// WC, RE and HZ are each shown relative to instanceViewPanelActions1 at the click point
        /// moved 25 pixels down.
        /// </summary>
        void boxBrowser_MouseClicked(object sender, GridTableControlMouseEventArgs e)
        {
            WC.Show(instanceViewPanelActions1, new Point(e.Inner.X, e.Inner.Y + 25));
        }

        void boxBrowser_MouseClicked2(object sender, GridTableControlMouseEventArgs e)
        {
            RE.Show(instanceViewPanelActions1, new Point(e.Inner.X, e.Inner.Y + 25));
        }

        void boxBrowser_MouseClicked3(object sender, GridTableControlMouseEventArgs e)
        {
            HZ.Show(instanceViewPanelActions1, new Point(e.Inner.X, e.Inner.Y + 25));
        }

        /// <summary>
        /// Keeps one copy report dialog per collection id, using the same create-or-bring-to-front
        /// rule as the size dialogs, with every shown access to _copyOperationReport inside a lock
        /// on TE.
        /// </summary>
        void _filesEngine_FileCopyInfoCollectionCreated(object sender, FileCopyInfoCollectionEventArgs e)
        {
            lock (TE)
            {
                CopyOperationReportDialog dialog;
                if (!_copyOperationReport.TryGetValue(e.Collection.CollectionId, out dialog))
                {
                    dialog = new CopyOperationReportDialog(e.Collection);
                    dialog.Aborted += dialog_Aborted;
                    dialog.ErrorForMonitor += dialog_ErrorForMonitor;
                    dialog.InShutDown += new EventHandler<FileCopyInfoEventArgs>(dialog_InShutDown);
                    _copyOperationReport[e.Collection.CollectionId] = dialog;
                    dialog.AddToNotificationArea(NE);
                    ApplicationRunner.Current.ShowForm(dialog);
                }
                else
                {
                    dialog.BringToFront();
                }
            }
        }

        /// <summary>
        /// When a copy dialog shuts down, the engine's copy for its collection is stopped and the
        /// dialog is unhooked and unregistered; Closed is not called on this path.
        /// </summary>
        void dialog_InShutDown(object sender, FileCopyInfoEventArgs e)
        {
            lock (TE)
            {
                CopyOperationReportDialog currentDialog = null;

                _copyOperationReport.TryGetValue(e.OperationId, out currentDialog);
                if (currentDialog == null)
                    return;

                _filesEngine.StopProvidersCopyOperation(currentDialog.Collection);
                currentDialog.Aborted -= dialog_Aborted;
                currentDialog.ErrorForMonitor -= dialog_ErrorForMonitor;
                currentDialog.InShutDown -= new EventHandler<FileCopyInfoEventArgs>(dialog_InShutDown);
                _copyOperationReport.Remove(e.OperationId);
            }
        }

        /// <summary>
        /// When the engine closes a collection, its dialog gets Closed, is unhooked and is removed;
        /// unlike the shutdown path, the engine is not asked to stop anything.
        /// </summary>
        void _filesEngine_FileCopyInfoCollectionClosed(int collectionId)
        {
            lock (TE)
            {
                CopyOperationReportDialog dialog = null;
                if (!_copyOperationReport.TryGetValue(collectionId, out dialog))
                    return;

                dialog.Closed();
                dialog.Aborted -= dialog_Aborted;
                dialog.ErrorForMonitor -= dialog_ErrorForMonitor;
                dialog.InShutDown -= new EventHandler<FileCopyInfoEventArgs>(dialog_InShutDown);
                _copyOperationReport.Remove(collectionId);
            }
        }

        void dialog_ErrorForMonitor(object sender, FileCopyInfoEventArgs e)
        {
            ProviderInFail(e);
        }

        /// <summary>
        /// Aborting stops the engine's copy but leaves the dialog registered, so a later close or
        /// shutdown can still find and unhook it.
        /// </summary>
        void dialog_Aborted(object sender, FileCopyInfoEventArgs e)
        {
            lock (TE)
            {
                CopyOperationReportDialog currentDialog = null;

                _copyOperationReport.TryGetValue(e.OperationId, out currentDialog);
                if (currentDialog == null)
                    return;

                _filesEngine.StopProvidersCopyOperation(currentDialog.Collection);
            }
        }

        /// <summary>
        /// Handles a finished provider action: empty results and a null first value are ignored,
        /// then the size dialog for the first result's path is closed and that folder's cached data
        /// is shown again.
        /// </summary>
        void _filesEngine_ResultReceived(object sender, ActionResultArgs e)
        {
            if (e.Result.Count == 0)
                return;

            if (sxGeneralHelper.QueueSafeInvoke(this, sender, e))
                return;

            if (e.Result.Count == 0)
                return;

            if (e.Result.First().Value == null)
                return;

            CloseFolderSizeDialog(e.Result.First().Value.Path);

            OnProviderFinishActionHandle(e);
        }

        private void OnProviderFinishActionHandle(ActionResultArgs e)
        {
            try
            {
                string path = e.Result.First().Value.Path;
                FireFileSearchCompleted(path);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Shows the cached folder data for a path when it is present; the lookup lowercases the
        /// path, so "C:\Data" and "c:\data" find the same entry, and an empty path does nothing.
        /// </summary>
        private void FireFileSearchCompleted(string path)
        {
            EngineFolderInfo objFolderInfo;
            if (!string.IsNullOrEmpty(path) && _retrivedFolders.TryGetValue(path.ToLower(), out objFolderInfo))
            {
                instanceViewPanelActions1.ShowFolders(objFolderInfo, _viewGroups.InstancesValuesToArray(), filesListView1.CompareFilesParameters);
            }
        }
        void floderBrowser_OperationCanceled(object sender, EventArgs e)
        {
            StopSearch(StopSearchReason.User);
        }

        private void buttonOperationCancel_Click(object sender, EventArgs e)
        {
            StopSearch(StopSearchReason.User);
        }

        /// <summary>
        /// A rename refreshes the parent of the renamed folder's path and reports the results under
        /// the RenameFolder code.
        /// </summary>
        void _filesEngine_RenameFolderCompleted(object sender, ActionResultArgs e)
        {
            if (e.Result.Count == 0)
                return;

            if (sxGeneralHelper.QueueSafeInvoke(this, sender, e))
                return;

            RefreshView(Path.GetDirectoryName(e.Result.First().Value.Path).TrimEnd('\\'));

            DisplayMessage(e.Result, e.Message, FilesControllerOperationCode.RenameFolder);
        }

        void _filesEngine_SetAttributesCompleted(object sender, ActionResultArgs e)
        {
            if (e.Result.Count == 0)
                return;

            if (sxGeneralHelper.QueueSafeInvoke(this, sender, e))
                return;

            string parent;
            try
            {
                // As with folder creation, a root path leaves parent empty instead of failing the
                // handler.
                parent = Path.GetDirectoryName(e.Result.First().Value.Path).TrimEnd('\\');
            }
            catch (Exception)
            {
                parent = string.Empty;
            }

            RefreshView(parent);
            DisplayMessage(e.Result, e.Message, FilesControllerOperationCode.SetAttributes);

        }

        /// <summary>
        /// The multi-item variant only reports the results and refreshes no folder.
        /// </summary>
        void _filesEngine_SetAttributesMultiCompleted(object sender, ActionResultArgs e)
        {
            if (e.Result.Count == 0)
                return;

            if (sxGeneralHelper.QueueSafeInvoke(this, sender, e))
                return;

            DisplayMessage(e.Result, e.Message, FilesControllerOperationCode.SetAttributes);
        }

        void _filesEngine_ActionCompleted(object sender, ActionResultArgs e)
        {
            if (e.Result.Count == 0)
                return;

            if (sxGeneralHelper.QueueSafeInvoke(this, sender, e))
                return;

            // The first result's path, trimmed of trailing backslashes, becomes the root for cache
            // and tree cleanup.
            string root;
            try
            {
                root = e.Result.First().Value.Path.TrimEnd('\\');
            }
            catch (Exception)
            {
                root = string.Empty;
            }
            
            // Any cleanup error message is appended to the reported message on a new line; for
            // example, "Done" with an error "X" is shown as "Done\r\nX".
            string faliedPath = SelectBrowserView(e, root);
            DisplayMessage(e.Result, e.Message + (string.IsNullOrEmpty(faliedPath) ? "" : "\r\n" + faliedPath), e.OperationCode);

            if (_selectedNode != null)
            {
                _selectedNode.Remove();
                _selectedNode = null;
            }
        }

        /// <summary>
        /// Drops each ';'-separated path from the folder cache and the tree, unless the results
        /// contain access-denied errors, in which case nothing is removed; an exception returns its
        /// message instead.
        /// </summary>
        private string SelectBrowserView(ActionResultArgs e, string root)
        {
            try
            {
                if (ErrorResultsContainsAccessDeniedMessages(e.Result))
                    return string.Empty;

                // A root such as "C:\A;C:\B" gives two paths, each handled in turn.
                string[] pathes = root.Split(';');

                foreach (string path in pathes)
                {
                    EngineFolderInfo folderInfo;
                    if (_retrivedFolders.TryGetValue(path, out folderInfo))
                        _retrivedFolders.Remove(path.ToLower());

                    foldersTreeView1.RemoveNode(path);
                }
            }
            catch (Exception ex)
            {
               return ex.Message;
            }

            return string.Empty;
        }
    }
}
