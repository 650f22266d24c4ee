/*
 * Connects the file dashboard UI to the files engine: it starts, stops and pages searches, shows
 * or hides the hives list, saves and loads provider descriptors as XML, removes instances, and
 * runs the permission and owner dialogs. Most actions follow one path. A relative path is built
 * from the selected tree node and list item, or from the hive selection helpers when useHives is
 * true. It fills an InitFilesDashbordUCRequest and shows a FilesDashboardActionWizard that hosts a
 * specific user control. On OK it passes the wizard's Source, Target, Tag and SelectedInstances to
 * an asynchronous _filesEngine call. Paths have the "Shares\" text removed before they reach the
 * engine, and failures are caught and shown in a message box.
 */
using DevComponents.DotNetBar;
using libSecureStream;
using CalnoRix.FileMasterEngine;
using Syncfusion.Windows.Forms.Tools;
using Syncfusion.XlsIO;
using Syncfusion.XlsIO.Impl;
using Syncfusion.Grouping;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Diagnostics;
using Syncfusion.GridConverter;
using CalnoRix.FileMasterShared;
using CalnoRix.FileMasterUI.Controls;
using CalnoRix.FileMasterModel;
using Common.Forms;
using CalnoRix.FileMasterUI.Dialogs;
using CalnoRix.FileMasterUI.Utils;
using CalnoRix.General;
using CalnoRix.ZalriVio.Instructions.Core.Actions;
using Dashboards.Shared.Interfaces;
using Dashboards.Shared;
using CalnoRix.NTFSPermissions;
using paConsole;

namespace CalnoRix.FileMasterUI.Controls
{
    public partial class InstanceViewPanel : UserControl, IDisposable, IInstanceViewPanelController
    {
        #region Search Facility
        /// <summary>
        /// Starts a new search from the selected folder. A running search must be stopped first;
        /// answering No leaves it running and starts nothing. After stopping, it resets JB, asks
        /// for a term and instances in the search wizard, clears previous results, and hands JB to
        /// the engine together with the request.
        /// </summary>
        public void FindFirst()
        {
            try
            {
                if (this.IsSearching)
                {
                    var searchRequest = this.GetSearchRequest();
                    // The term of the running request appears in the prompt so the user knows
                    // which search would be stopped.
                    if (MessageBoxEx.Show(string.Format("There is a search in progress for \"{0}\".\r\nIn order to start new search you will have to stop current one.\r\nWould you like to stop current search?",searchRequest.Term),"Searching..", MessageBoxButtons.YesNo)== DialogResult.No)
                        return;

                    // The User reason is the one that marks the request aborted, stops the
                    // providers and clears the collected results.
                    StopSearch(StopSearchReason.User);
                }
                                

                // JB is reset before any early return below, so it is reset even when the dialog
                // is never shown.
                JB.Reset();

                using (var dlg = new FilesDashboardActionWizard())
                {
                    InitFilesDashbordUCRequest request = new InitFilesDashbordUCRequest();
                    request.Folders = _retrivedFolders;
                    request.Nodes = foldersTreeView1.Root.Nodes;
                    var Cnode = this.foldersTreeView1.SelectedNode as FolderTreeNode;
                    // With no folder selected the method returns silently, even if a running
                    // search was already stopped above.
                    if (Cnode == null) return;
                    // The lower-cased relative path of the selected folder becomes the starting
                    // scope offered in the search dialog.
                    request.Path = Cnode.RelativaPath.ToLower();
                    dlg.InitControl(new Dialogs.UserControls.ucSearch(), request);
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                    {
                        // Earlier results are cleared and ZB and MW are reset only after the
                        // dialog is confirmed, so cancelling keeps whatever was shown before.
                        _searchResults.Clear();
                        ZB = false;
                        MW.Clear();
                        // The dialog's Source is the search location, its Target is the term, and
                        // SelectedInstances become the descriptors to search.
                        _filesEngine.FindFirstAsync(dlg.Source, new CalnoRix.FileMasterShared.SearchTerm() { Term = dlg.Target, Descriptors = dlg.SelectedInstances }, JB);
                        // Result retrieval starts right after the asynchronous search is launched;
                        // FindNext repeats this same call to fetch further results.
                        this.GetSearchResultsAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show("Error during Find. " + sxDebug.GetRecursiveException(ex), "Error during Find",
                                MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }

        /// <summary>
        /// Sets ZB for every reason as long as an engine exists. Only a User stop also aborts the
        /// request, stops the providers and clears _searchResults; any other reason leaves the
        /// results in place. It does nothing when _filesEngine is null.
        /// </summary>
        private void StopSearch(StopSearchReason stopSearchReason)
        {
            if (_filesEngine != null)
            {
                var searchRequest = GetSearchRequest();
                this.ZB = true;
                if (stopSearchReason == StopSearchReason.User)
                {
                    // The engine can report no current request, so the abort flag is set only when
                    // one exists.
                    if (searchRequest != null) { searchRequest.Aborted = true; }
                    _filesEngine.StopProvidersSearch();
                    _searchResults.Clear();
                }
            }
        }

        /// <summary>
        /// Reads _filesEngine without a null check. FindFirst calls it only after IsSearching
        /// returned true, which requires an engine, and StopSearch tests the engine first.
        /// </summary>
        private FileSystemSearchRequest GetSearchRequest()
        {
            return this._filesEngine.GetSearchRequest();
        }

        /// <summary>
        /// False when no engine exists, otherwise whatever the engine reports.
        /// </summary>
        public bool IsSearching
        {
            get { return _filesEngine != null && _filesEngine.IsSearching; }
            private set { }
        }

        /// <summary>
        /// Fetches the next batch through the same call FindFirst uses after starting a search.
        /// Failures here are only written to the trace output, with no message box.
        /// </summary>
        public void FindNext()
        {
            try
            {
                this.GetSearchResultsAsync();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Pages back through results already found; as in FindNext, exceptions go only to the
        /// trace output.
        /// </summary>
        public void FindPrev()
        {
            try
            {
                this.GetPrevSearchResults();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Raises SearchStatusChanged with the message. The null check avoids a
        /// NullReferenceException when nothing is subscribed. The owner and permission actions call
        /// it just before starting their asynchronous engine call.
        /// </summary>
        private void ReportAction(string message)
        {
            if (SearchStatusChanged != null)
            {
                SearchStatusChanged(this, new OperationStatusEventArgs(message));
            }
        }

        #endregion

        /// <summary>
        /// Each call inverts the collapsed state of the left panel, so two calls restore the
        /// original layout.
        /// </summary>
        public void ToggleHivesListVisibility()
        {
            this.splitContainer1.Panel1Collapsed = !this.splitContainer1.Panel1Collapsed;
        }

        #region Serialization and Deserialization

        /// <summary>
        /// Writes every instance in _viewGroups.InstancesValues as a List&lt;ProviderDescriptor&gt;
        /// through a SecureStream writer. IsDirty and FileName are updated only after Serialize
        /// returns, so an exception leaves both unchanged.
        /// </summary>
        public void SerializeToXml(String fileName)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(List<ProviderDescriptor>));
            TextWriter streamWriter = SecureStream.GetStreamWriter(fileName);
            serializer.Serialize(streamWriter, _viewGroups.InstancesValues.ToList());
            streamWriter.Close();

            IsDirty = false;
            FileName = fileName;
        }

        /// <summary>
        /// Reads the format that SerializeToXml writes; the serializer type must stay
        /// List&lt;ProviderDescriptor&gt; on both sides for files to round-trip. The result is
        /// returned as an array.
        /// </summary>
        public static ProviderDescriptor[] DeserializeFromXml(String fileName)
        {
            XmlSerializer deserializer = new XmlSerializer(typeof(List<ProviderDescriptor>));
            TextReader streamReader = SecureStream.GetStreamReader(fileName);
            var list = (List<ProviderDescriptor>)deserializer.Deserialize(streamReader);
            streamReader.Close();

            return list.ToArray();
        }

        #endregion

        #region Dashboard Manipulations

        /// <summary>
        /// Passes true so the selection is read from the hives grid rather than the files table.
        /// </summary>
        void RemoveInstanceClick(object sender, EventArgs e)
        {
            RemoveInstance(true);
        }

        /// <summary>
        /// Collects the UniqueName of each selected descriptor. When DescriptorsTypeToShow is
        /// FSProvider the names go to the computers list manager; otherwise they go to the shared
        /// list manager. A null or empty selection removes nothing, and errors are shown to the
        /// user.
        /// </summary>
        void RemoveInstance(bool isHive)
        {
            try
            {
                var root = isHive ? GetSelectedHives() : GetSelectedFile();

                List<string> IDsToRemove = new List<string>();
                // This brace-less if governs the whole if/else that follows, so neither manager is
                // called when nothing is selected.
                if (root != null && root.Length> 0)
                    if (DescriptorsTypeToShow == ProviderType.FSProvider)
                    {
                        foreach (var d in root)
                        {
                            IDsToRemove.Add(d.UniqueName);
                        }
                        this.ControllerManager.ComputersListManager.RemoveInstances(IDsToRemove);
                    }
                    else
                    {                        
                        foreach (var d in root)
                        {
                            IDsToRemove.Add(d.UniqueName);
                        }
                        this.ControllerManager.SharedListManager.RemoveInstances(IDsToRemove);
                    }
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show(sxDebug.GetRecursiveException(ex), "Error During Remove Instance", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Maps each selected table record to a descriptor through its "Root" column. It stops at
        /// the first record whose Root is empty and returns what it collected so far. For example,
        /// roots "A", "", "B" give only A's descriptor. Any exception is swallowed and the partial
        /// list is returned.
        /// </summary>
        ProviderDescriptor[] GetSelectedFile()
        {
            List<ProviderDescriptor> ret = new List<ProviderDescriptor>();
            try
            {
                if (this.instanceViewPanelActions1.TableControl.GetTable() != null && this.instanceViewPanelActions1.TableControl.GetTable().SelectedRecords.Count > 0)
                {
                    // The selection is copied into an array first, so the loop walks a fixed
                    // snapshot of the selected records.
                    var selectedRows = new SelectedRecord[this.instanceViewPanelActions1.TableControl.GetTable().SelectedRecords.Count];
                    this.instanceViewPanelActions1.TableControl.GetTable().SelectedRecords.CopyTo(selectedRows, 0);
                    foreach (var r in selectedRows)
                    {
                        var root = r.Record.GetValue("Root") as string;
                        if (String.IsNullOrEmpty(root))
                            return ret.ToArray();
                        ret.Add(this._viewGroups.GetInstanceByName(root));
                    }
                }
            }
            catch { }
            return ret.ToArray();
        }

        /// <summary>
        /// Keeps only selected rows whose DataBoundItem is a RootInstance and looks each one up by
        /// its UniqueName; other rows are skipped. It returns an empty array when nothing
        /// qualifies.
        /// </summary>
        ProviderDescriptor[] GetSelectedHives()
        {
            var root = new List<ProviderDescriptor>();
            foreach (DataGridViewRow row in this.MP.SelectedRows)
            {
                var instance = row.DataBoundItem as Dashboards.Shared.RootInstance;
                if (instance != null)
                {
                    root.Add(this._viewGroups.GetInstanceByName(instance.UniqueName));
                }
            }
            return root.ToArray();
        }

        /// <summary>
        /// Returns the UniqueName of each descriptor from the hives selection, as an empty list
        /// when nothing is selected.
        /// </summary>
        public List<string> GetSelectedInstances()
        {
            var RetVal = new List<string>();
            foreach (var instance in GetSelectedHives())
            {
                RetVal.Add(instance.UniqueName);
            }
            return RetVal;
        }

        #endregion

        #region Dashboard Actions
        /// <summary>
        /// These menu handlers forward straight to the folder and file action methods with fixed
        /// arguments and add no checks of their own.
        /// </summary>
        void newDirectoryItem_Click(object sender, EventArgs e)
        {
            this.CreateFolder();
        }

        void deleteDirectoryItem_Click(object sender, EventArgs e)
        {
            this.DeleteFolder(false, false);
        }

        void renameDirectoryItem_Click(object sender, EventArgs e)
        {
            this.RenameFolder(false, false);
        }

        void copyMoveDirectoryItem_Click(object sender, EventArgs e)
        {
            this.CopyMoveFolder(false, false);
        }

        private void addInstanceMItem_Click(object sender, EventArgs e)
        {
            // Passes an empty string and false to Distribute.
            this.Distribute(String.Empty,false);
        }

        /// <summary>
        /// Needs a selected folder node; the folder's relative path is passed with an empty file
        /// name.
        /// </summary>
        void gatherDirectoryMenuItem_Click(object sender, EventArgs e)
        {
            var SelectedFolder = this.foldersTreeView1.SelectedNode as FolderTreeNode;
            if (SelectedFolder == null) return;
            this.GatherFile(SelectedFolder.RelativaPath, String.Empty, false, false);
        }

        void refreshToolStrip_Click(object sender, EventArgs e)
        {
            FolderTreeNode SelectedFolder = this.foldersTreeView1.SelectedNode as FolderTreeNode;
            if (SelectedFolder == null) return;
            // Returns when no folder is selected, so the empty-string fallback here is never
            // passed on.
            this.RefreshNode(SelectedFolder != null ? SelectedFolder.RelativaPath : "");
        }

        void getDirectorySize_Click(object sender, EventArgs e)
        {
            this.GetFolderSize(false);
        }

        void renameFileItem_Click(object sender, EventArgs e)
        {
            this.RenameFile(false, false);
        }

        void copyMoveItem_Click(object sender, EventArgs e)
        {
            this.CopyMoveFile(false, false);
        }


        void editAttributesItem_Click(object sender, EventArgs e)
        {
            this.EditFolderAttributes(false, false);
        }

        void fileContextMenu_Opening(object sender, EventArgs e)
        {
        }

        void editFileAttributesItem_Click(object sender, EventArgs e)
        {
            this.EditFileAttributes(false, false);
        }

        #endregion


        #region Hive Instances
        /// <summary>
        /// Any exception from AddInstance is shown in full, inner exceptions included, instead of
        /// propagating to the menu.
        /// </summary>
        void addInstanceItem_Click(object sender, EventArgs e)
        {
            try
            {
                this.AddInstance();
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show(sxDebug.GetRecursiveException(ex), "Error During Add Instance", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion


        /// <summary>
        /// FindFirst handles its own errors, so this handler needs no try block.
        /// </summary>
        void searchToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FindFirst();
        }

        void filesDashboardUC_MouseClick(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Runs only when exactly one file is listed as selected. "Shares\" is removed from the
        /// folder path, and the file path is that folder, a backslash and the lower-cased item
        /// text. For example, "Shares\Data" with item "Report.TXT" gives folder "Data" and file
        /// "Data\report.txt".
        /// </summary>
        void gatherMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.filesListView1.SelectedItems.Count == 1)
                {
                    var SelectedFolder = this.foldersTreeView1.SelectedNode as FolderTreeNode;
                    this.GatherFile(SelectedFolder.RelativaPath.Replace(@"Shares\", string.Empty), SelectedFolder.RelativaPath.Replace(@"Shares\", string.Empty) + @"\" + this.filesListView1.SelectedItems[0].Text.ToLower(), true, false);
                }
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show("Error during Gather. " + sxDebug.GetRecursiveException(ex), "Error during Gather",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Falls back to an empty path when no folder is selected, so the refresh still runs.
        /// </summary>
        void refreshFilesMenuItem_Click(object sender, EventArgs e)
        {
            FolderTreeNode sFolder = this.foldersTreeView1.SelectedNode as FolderTreeNode;
            this.RefreshNode(sFolder != null ? sFolder.RelativaPath : "");
        }

        void setFileOwner_Click(object sender, EventArgs e)
        {
            SetFileOwner(false);
        }

        /// <summary>
        /// Sets a file's owner. With useHives false the path comes from the selected tree folder
        /// and the first selected list item, both lower-cased, and the method returns silently if
        /// either is missing. With useHives true the path comes from the hive-based helpers, and
        /// the providers of the selected files are pre-checked in the dialog.
        /// </summary>
        void SetFileOwner(bool useHives)
        {
            try
            {
                using (var dlg = new FilesDashboardActionWizard())
                {
                    InitFilesDashbordUCRequest request = new InitFilesDashbordUCRequest();
                    request.Files = _retrivedFiles;
                    request.Items = this.filesListView1.Items;
                    if (!useHives)
                    {
                        var folder = this.foldersTreeView1.SelectedNode as FolderTreeNode;
                        if (folder == null) return;
                        if (this.filesListView1.SelectedItems.Count <= 0) return;
                        // Path.Combine adds the separator, so "shares\data" and "a.txt" give
                        // "shares\data\a.txt".
                        request.Path = Path.Combine(folder.RelativaPath.ToLower(), this.filesListView1.SelectedItems[0].Text.ToLower());
                    }
                    else
                    {
                        request.Path = Path.Combine(GetFolderRelativePath(), GetSelectedFileName());
                    }
                    request.FileIconsImageList = this.filesListView1.SmallImageList;
                    request.CheckedInstances = useHives ? GetSelectedFilesProviders() : null;
                    dlg.InitControl(new Dialogs.UserControls.ucSetOwnerFile(), request);
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                    {
                        // The status message uses Target as the dialog returned it, before
                        // "Shares\" is removed for the engine call.
                        ReportAction(String.Format("Sets Owner of {0} To {1}...", dlg.Source, dlg.Target));
                        // Only the target has "Shares\" removed; the source is passed as the
                        // dialog returned it.
                        _filesEngine.SetOwnerAsync(dlg.Source, dlg.Target.Replace(@"Shares\", string.Empty), true, dlg.SelectedInstances);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show("Error during Set Owner. " + sxDebug.GetRecursiveException(ex), "Error during Set Owner",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Appends an ACL entry to a file or folder. It builds the full relative path, shows the
        /// add/replace permission control, and on OK marks the set as Append, records an audit bag
        /// and starts the engine call. The control is the same one ReplaceFileSystemPermission
        /// uses; only OperationType and the audit text differ.
        /// </summary>
        void AddReplaceFileSystemPermission(FileSystemObjectType fsType, bool useHives)
        {
            try
            {
                using (var dlg = new FilesDashboardActionWizard())
                {
                    string fName = String.Empty;
                    string fullPath = String.Empty;
                    if (!useHives)
                    {
                        // A file action with no selected list item returns before the dialog;
                        // folder actions need no list selection.
                        if (fsType == FileSystemObjectType.File && this.filesListView1.SelectedItems.Count <= 0) return;
                        fName = fsType == FileSystemObjectType.Folder ? String.Empty : this.filesListView1.SelectedItems[0].Text.ToLower();
                        var folder = this.foldersTreeView1.SelectedNode as FolderTreeNode;
                        if (folder == null) return;
                        string relativePath = folder.RelativaPath.ToLower();
                        // The trailing backslash is trimmed so joining with a file name gives one
                        // separator: "data\" and "a.txt" give "data\a.txt".
                        if (!string.IsNullOrEmpty(relativePath))
                            relativePath = relativePath.TrimEnd('\\');
                        fullPath = fsType == FileSystemObjectType.Folder ?
                            relativePath : relativePath + @"\" + fName;
                    }
                    else
                    {
                        fName = fsType == FileSystemObjectType.Folder ? String.Empty : GetSelectedFileName();
                        // A folder action uses the selected folder's own path, while a file action
                        // uses the path of the folder that contains the file.
                        var folderRelativePath = fsType == FileSystemObjectType.Folder ?
                                                        GetSelectedFolderRelativePath() : GetFolderRelativePath();
                        if (!string.IsNullOrEmpty(folderRelativePath))
                            folderRelativePath = folderRelativePath.TrimEnd('\\');

                        fullPath = fsType == FileSystemObjectType.Folder ?
                            folderRelativePath : folderRelativePath + @"\" + fName;
                    }

                    InitFilesDashbordUCRequest initFilesRequest = new InitFilesDashbordUCRequest();

                    // For files the dialog's Path is the bare file name and the files list is
                    // supplied; for folders Path is the full path and the folders list is
                    // supplied. Tag always carries the full path.
                    if (fsType == FileSystemObjectType.File)
                    {
                        initFilesRequest.Files = _retrivedFiles;
                        initFilesRequest.Nodes = foldersTreeView1.Root.Nodes;
                        initFilesRequest.Path = fName;
                        var providers = useHives ? GetSelectedFilesProviders() : null;
                        initFilesRequest.CheckedInstances = providers;
                    }
                    else
                    {
                        initFilesRequest.Folders = _retrivedFolders;
                        initFilesRequest.Nodes = foldersTreeView1.Root.Nodes;
                        initFilesRequest.Path = fullPath;
                        var providers = useHives ? GetSelectedFoldersProviders() : null;
                        initFilesRequest.CheckedInstances = providers;
                    }

                    initFilesRequest.Tag = fullPath;
                    dlg.InitControl(new Dialogs.UserControls.ucAddReplacePermission(), initFilesRequest);
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                    {
                        NTFSPermissionSet set = dlg.Tag as NTFSPermissionSet;
                        // Append is what separates this flow from ReplaceFileSystemPermission
                        // after the shared dialog returns.
                        set.OperationType = FileSystemOperations.Append;
                        // The status is reported before "Shares\" is removed, so the message shows
                        // the path as the dialog returned it.
                        ReportAction(String.Format("Sets Permissions of {0} To {1}...", set.Path, set.SourceAccount));
                        set.Path = set.Path.Replace(@"Shares\", string.Empty);
                        string AuditActionName = String.Format("Add Permission to a {0}", (fsType == FileSystemObjectType.File) ? "File" : "Folder");
                        var auditInformationbag = new AuditingInformationBag();
                        auditInformationbag.Add<string>("AuditActionName", AuditActionName);
                        auditInformationbag.Add<string>("selectedAccount", set.SourceAccount);
                        auditInformationbag.Add<string>("newACL", set.NewACL);
                        // Only folders record whether the change applies to subfolders, converted
                        // from Recursive to a yes/no string.
                        if (fsType == FileSystemObjectType.Folder)
                            auditInformationbag.Add<string>("ApplySubFolders", System.Extensions.ConvertToYesNo(set.Recursive));

                        _filesEngine.SetPermissionAsync(set, dlg.SelectedInstances, auditInformationbag);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show("Error during Add Permission. " + sxDebug.GetRecursiveException(ex), "Error during Add Permission",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Removes permissions from a file or folder. The path is built the same way as for adding,
        /// but before the dialog is created. The request carries both the files and folders lists,
        /// and Tag holds the object type instead of the path. A dialog that returns no
        /// NTFSPermissionSet ends the method without starting anything.
        /// </summary>
        void RevokeFileSystemPermission(FileSystemObjectType fsType, bool useHives)
        {
            try
            {
                if (fsType == FileSystemObjectType.File && this.filesListView1.SelectedItems.Count <= 0) return;

                string fName = String.Empty;
                string fullPath = String.Empty;
                if (!useHives)
                {
                    if (fsType == FileSystemObjectType.File && this.filesListView1.SelectedItems.Count <= 0) return;
                    fName = fsType == FileSystemObjectType.Folder ? String.Empty : this.filesListView1.SelectedItems[0].Text.ToLower();
                    var folder = this.foldersTreeView1.SelectedNode as FolderTreeNode;
                    if (folder == null) return;

                    string relativePath = folder.RelativaPath.ToLower();
                    if (!string.IsNullOrEmpty(relativePath))
                        relativePath = relativePath.TrimEnd('\\');
                    fullPath = fsType == FileSystemObjectType.Folder ?
                          relativePath : relativePath + @"\" + fName;
                }
                else
                {
                    fName = fsType == FileSystemObjectType.Folder ? String.Empty : GetSelectedFileName();

                    var folderRelativePath = fsType == FileSystemObjectType.Folder ?
                        GetSelectedFolderRelativePath() : GetFolderRelativePath();

                    if (!string.IsNullOrEmpty(folderRelativePath))
                        folderRelativePath = folderRelativePath.TrimEnd('\\');

                    fullPath = fsType == FileSystemObjectType.Folder ?
                        folderRelativePath : folderRelativePath + @"\" + fName;
                }

                using (var dlg = new FilesDashboardActionWizard())
                {
                    InitFilesDashbordUCRequest initFilesRequest = new InitFilesDashbordUCRequest();

                    initFilesRequest.Files = _retrivedFiles;
                    initFilesRequest.Nodes = foldersTreeView1.Root.Nodes;
                    initFilesRequest.Path = fullPath;
                    initFilesRequest.Folders = _retrivedFolders;
                    // The nested conditional gives null when useHives is false; otherwise it gives
                    // the folder providers for a folder and the file providers for a file.
                    var providers = useHives ? fsType == FileSystemObjectType.Folder ?
                                                       GetSelectedFoldersProviders() : GetSelectedFilesProviders() : null;
                    initFilesRequest.CheckedInstances = providers;
                    initFilesRequest.Tag = fsType;

                    dlg.InitControl(new Dialogs.UserControls.ucRevokePermission(), initFilesRequest);
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                    {
                        NTFSPermissionSet set = dlg.Tag as NTFSPermissionSet;
                        if (set == null) return;

                        ReportAction(String.Format("Sets Permissions of {0} To {1}...", set.Path, set.SourceAccount));
                        set.Path = set.Path.Replace(@"Shares\", string.Empty);
                        var auditInformationbag = new AuditingInformationBag();
                        // The audit action name ends with the enum name, for example "Revoke
                        // Permissions from a Folder".
                        auditInformationbag.Add<string>("AuditActionName", "Revoke Permissions from a " + fsType.ToString());
                        auditInformationbag.Add<string>("selectedAccount", set.SourceAccount);
                        // Records both the Allow and Deny flags as yes/no text in a single entry.
                        auditInformationbag.Add<string>("accessControl ", "Allow:" + System.Extensions.ConvertToYesNo(set.Allow) + ", Deny:" + System.Extensions.ConvertToYesNo(set.Deny));
                        if (fsType == FileSystemObjectType.Folder)
                            auditInformationbag.Add<string>("ApplySubFolders", System.Extensions.ConvertToYesNo(set.Recursive));

                        _filesEngine.SetPermissionAsync(set, dlg.SelectedInstances, auditInformationbag);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show("Error during Revoke Permission. " + sxDebug.GetRecursiveException(ex), "Error during Revoke Permission",
                                            MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Replaces a file's or folder's ACL. Path building and request setup match
        /// AddReplaceFileSystemPermission; after OK the set is marked Replace and the audit name
        /// says Replace.
        /// </summary>
        void ReplaceFileSystemPermission(FileSystemObjectType fsType, bool useHives)
        {
            try
            {
                using (var dlg = new FilesDashboardActionWizard())
                {
                    string fullPath = String.Empty;
                    string fName = String.Empty;
                    if (!useHives)
                    {
                        if (fsType == FileSystemObjectType.File && this.filesListView1.SelectedItems.Count <= 0) return;
                        fName = fsType == FileSystemObjectType.Folder ? String.Empty : this.filesListView1.SelectedItems[0].Text.ToLower();
                        var folder = this.foldersTreeView1.SelectedNode as FolderTreeNode;
                        if (folder == null) return;
                        string relativePath = folder.RelativaPath.ToLower();
                        if (!string.IsNullOrEmpty(relativePath))
                            relativePath = relativePath.TrimEnd('\\');
                        fullPath = fsType == FileSystemObjectType.Folder ?
                            relativePath : relativePath + @"\" + fName;
                    }
                    else
                    {
                        fName = fsType == FileSystemObjectType.Folder ? String.Empty : GetSelectedFileName();
                        var folderRelativePath = fsType == FileSystemObjectType.Folder ?
                                                        GetSelectedFolderRelativePath() : GetFolderRelativePath();

                        if (!string.IsNullOrEmpty(folderRelativePath))
                            folderRelativePath = folderRelativePath.TrimEnd('\\');
                        fullPath = fsType == FileSystemObjectType.Folder ?
                            folderRelativePath : folderRelativePath + @"\" + fName;
                    }

                    // As with adding, a file request gets the bare file name as Path, and the full
                    // path travels in Tag.
                    InitFilesDashbordUCRequest initFilesRequest = new InitFilesDashbordUCRequest();

                    if (fsType == FileSystemObjectType.File)
                    {
                        initFilesRequest.Files = _retrivedFiles;
                        initFilesRequest.Nodes = foldersTreeView1.Root.Nodes;
                        initFilesRequest.Path = fName;
                        var providers = useHives ? GetSelectedFilesProviders() : null;
                        initFilesRequest.CheckedInstances = providers;
                    }
                    else
                    {
                        initFilesRequest.Folders = _retrivedFolders;
                        initFilesRequest.Nodes = foldersTreeView1.Root.Nodes;
                        initFilesRequest.Path = fullPath;
                        var providers = useHives ? GetSelectedFoldersProviders() : null;
                        initFilesRequest.CheckedInstances = providers;
                    }

                    initFilesRequest.Tag = fullPath;
                    dlg.InitControl(new Dialogs.UserControls.ucAddReplacePermission(), initFilesRequest);
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                    {
                        NTFSPermissionSet set = dlg.Tag as NTFSPermissionSet;
                        // Replace, as opposed to the Append used by
                        // AddReplaceFileSystemPermission, is the only operation change between the
                        // two flows.
                        set.OperationType = FileSystemOperations.Replace;
                        ReportAction(String.Format("Sets Permissions of {0} To {1}...", set.Path, set.SourceAccount));
                        set.Path = set.Path.Replace(@"Shares\", string.Empty);

                        var auditInformationbag = new AuditingInformationBag();
                        auditInformationbag.Add<string>("AuditActionName", "Replace Permissions on a " + fsType.ToString());
                        auditInformationbag.Add<string>("selectedAccount", set.SourceAccount);
                        auditInformationbag.Add<string>("newACL", set.NewACL);
                        if (fsType == FileSystemObjectType.Folder)
                            auditInformationbag.Add<string>("ApplySubFolders", System.Extensions.ConvertToYesNo(set.Recursive));

                        _filesEngine.SetPermissionAsync(set, dlg.SelectedInstances, auditInformationbag);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show("Error during Replace Permission. " + sxDebug.GetRecursiveException(ex), "Error during Replace Permission",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Moves one account's permissions on a file or folder to another account. The path is
        /// built as in the revoke flow, with Tag holding the object type. On OK the set is
        /// reported, "Shares\" is removed from its path, and an audit bag from
        /// AddMigrationInformation goes with the asynchronous engine call.
        /// </summary>
        private void MigrateFileSystemPermissionSingle(FileSystemObjectType fsType, bool useHives)
        {
            try
            {
                string fName = String.Empty;
                string fullPath = String.Empty;
                if (!useHives)
                {
                    if (fsType == FileSystemObjectType.File && this.filesListView1.SelectedItems.Count <= 0) return;
                    fName = fsType == FileSystemObjectType.Folder ? String.Empty : this.filesListView1.SelectedItems[0].Text.ToLower();
                    var folder = this.foldersTreeView1.SelectedNode as FolderTreeNode;
                    if (folder == null) return;
                    string relativePath = folder.RelativaPath.ToLower();
                    if (!string.IsNullOrEmpty(relativePath))
                        relativePath = relativePath.TrimEnd(@"\"[0]);
                    fullPath = fsType == FileSystemObjectType.Folder ?
                        relativePath : relativePath + @"\" + fName;
                }
                else
                {
                    fName = fsType == FileSystemObjectType.Folder ? String.Empty : GetSelectedFileName();
                    string relativePath = fsType == FileSystemObjectType.Folder ? GetSelectedFolderRelativePath() : GetFolderRelativePath();
                    if (!string.IsNullOrEmpty(relativePath))
                        relativePath= relativePath.TrimEnd(@"\"[0]);

                    fullPath = fsType == FileSystemObjectType.Folder ?
                        relativePath: relativePath + @"\" + fName;
                }

                using (var dlg = new FilesDashboardActionWizard())
                {
                    InitFilesDashbordUCRequest request = new InitFilesDashbordUCRequest();
                    request.Files = _retrivedFiles;
                    request.Nodes = foldersTreeView1.Root.Nodes;
                    request.Path = fullPath;
                    request.Folders = _retrivedFolders;
                    // Pre-checks folder or file providers only in hive mode; null otherwise,
                    // matching the revoke flow.
                    var providers = useHives ? fsType == FileSystemObjectType.Folder ?
                                                   GetSelectedFoldersProviders() : GetSelectedFilesProviders() : null;
                    request.CheckedInstances = providers;
                    request.Tag = fsType;
                    dlg.InitControl(new Dialogs.UserControls.ucMigrationSingle(), request);
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                    {
                        NTFSPermissionSet set = dlg.Tag as NTFSPermissionSet;

                        // A cancelled or empty result from the control leaves no set, and the
                        // method ends without contacting the engine.
                        if (set == null) return;

                        // The status names both accounts, source first, with the path before
                        // "Shares\" is removed.
                        ReportAction(String.Format("Migrates Permissions of {0} from {1} to {2}...", set.Path, set.SourceAccount, set.TargetAccount));
                        set.Path = set.Path.Replace(@"Shares\", string.Empty);

                        var auditInformationbag = new AuditingInformationBag();
                        AddMigrationInformation(fsType, auditInformationbag, set, "single");

                        _filesEngine.SetPermissionAsync(set, dlg.SelectedInstances, auditInformationbag);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show("Error during Migrate Single Permission. " + sxDebug.GetRecursiveException(ex), "Error during Migrate Single Permission",
                                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Fills the audit bag for a migration. It records the path, both accounts and the
        /// migration type name, taken by casting PermissionMigrationType to MigrationType. Files
        /// get only their action name; folders also record whether subfolders are included. The
        /// caller passes the path after "Shares\" has been removed.
        /// </summary>
        private void AddMigrationInformation(FileSystemObjectType fsType, AuditingInformationBag auditInformationbag, NTFSPermissionSet set, string action)
        {
            auditInformationbag.Add<string>("selectedPath", set.Path);
            auditInformationbag.Add<string>("sourceAccount", set.SourceAccount);
            auditInformationbag.Add<string>("targetAccount", set.TargetAccount);
            auditInformationbag.Add<string>("action", ((MigrationType)set.PermissionMigrationType).ToString());
            // Files return right after their action name, so applyToAllSubFolders is recorded only
            // for folders.
            if (fsType == FileSystemObjectType.File)
            {
                auditInformationbag.Add<string>("AuditActionName", " Migrate permission to a file");
                return;
            }

            auditInformationbag.Add<string>("AuditActionName", " Migrate permission to a folder");
            auditInformationbag.Add<string>("applyToAllSubFolders", set.Recursive ? "Yes" : "No");
        }
    }
}
