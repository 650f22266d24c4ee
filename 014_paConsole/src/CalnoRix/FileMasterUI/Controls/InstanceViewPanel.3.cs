/*
 * Implements the panel's folder and file actions: copy, move, rename, edit attributes, set owner,
 * folder size, distribute and gather. Each action finds its source path from the right grid, the
 * toolbar's right-pane selection or the folder tree, fills an InitFilesDashbordUCRequest and shows
 * a FilesDashboardActionWizard hosting the matching user control. When that dialog returns OK, the
 * method reads the chosen Source, Target, SelectedInstances and Tag from the form and starts the
 * matching async call on _filesEngine after a ReportAction status line. Search results are pulled
 * one at a time from _searchResults, which either loads missing tree levels through the engine or
 * selects the file in the list on the UI thread.
 */
using System;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections.Generic;
using DevComponents.DotNetBar;

using CalnoRix.General;
using CalnoRix.FileMasterFSP;
using CalnoRix.FileMasterShared;
using CalnoRix.FileMasterEngine;
using CalnoRix.FileMasterUI.Dialogs;
using CalnoRix.FileMasterEngine.Common;
using CalnoRix.FileMasterUI.Dialogs.UserControls;

using LocalFileInfo = CalnoRix.FileMasterFSP.FileInfo;

using Dashboards.Shared;
using Dashboards.Shared.Enums;
using Dashboards.Shared.Controllers;
using Dashboards.Shared.Interfaces;
using Dashboards.Shared.ApplicationLayer;

namespace CalnoRix.FileMasterUI.Controls
{
    public partial class InstanceViewPanel : System.Windows.Forms.UserControl, IInstanceViewPanelController
    {
        #region CopyMove Operations Handlers

        /// <summary>
        /// Opens the copy/move wizard for a folder and, on OK, starts either MoveFolderAsync or
        /// CopyFolderAsync on the selected instances. Any exception, from path lookup through the
        /// engine call, is caught and shown in an error message box, so callers never see it.
        /// </summary>
        public void CopyMoveFolder(bool isRightGrid, bool isToolBar)
        {
            try
            {
                // Retrieving Path
                String sourceFolder = String.Empty;
                // Path precedence: from the right grid only the right-pane selection counts; from
                // the toolbar the right-pane selection is tried first and the tree node is the
                // fallback; from the tree menu the tree node alone is used.
                if (isRightGrid)
                {
                    sourceFolder = GetRightPaneSelectedPath();
                    if (!String.IsNullOrEmpty(sourceFolder))
                    {
                        // Trailing backslashes are trimmed so the path matches the form used for
                        // the checks below, e.g. "data\logs\" becomes "data\logs".
                        sourceFolder = sourceFolder.TrimEnd('\\');
                    }
                }
                else
                {
                    if (isToolBar)
                    {
                        sourceFolder = GetRightPaneSelectedPath();
                        if (!String.IsNullOrEmpty(sourceFolder))
                        {
                            sourceFolder = sourceFolder.TrimEnd('\\');
                        }
                    }

                    // Reached from the toolbar when the right pane has no selection, or directly
                    // from the tree; with no FolderTreeNode selected the method does nothing.
                    if (String.IsNullOrEmpty(sourceFolder))
                    {
                        FolderTreeNode fromTreeView = foldersTreeView1.SelectedNode as FolderTreeNode;
                        if (fromTreeView == null)
                        {
                            return;
                        }

                        // Tree paths are lowercased here, while right-pane paths keep their case;
                        // the comparison below is case-insensitive either way.
                        sourceFolder = fromTreeView.RelativaPath.TrimEnd('\\').ToLower();
                    }
                }

                // Cannot copy or move the root nodes
                if (String.Compare(WE, sourceFolder, true) == 0 ||
                    String.Compare(BE, sourceFolder, true) == 0)
                {
                    return;
                }

                // Call to copy or move dialog
                using (FilesDashboardActionWizard fileActionForm = new FilesDashboardActionWizard())
                {
                    // The request hands the wizard the cached folder map and the tree's top-level
                    // nodes, so the control can browse targets without a new query.
                    InitFilesDashbordUCRequest inf = new InitFilesDashbordUCRequest();
                    inf.Folders = _retrivedFolders;
                    inf.Nodes = foldersTreeView1.Root.Nodes;
                    inf.Path = sourceFolder;

                    // Pre-checked instances come from the selected grid rows only for right-grid
                    // or toolbar calls; a tree call passes null and leaves the choice to the
                    // wizard.
                    ProviderDescriptor[] gettedDescriptors = isRightGrid | isToolBar ? getSelectedRowes() : null;
                    inf.CheckedInstances = gettedDescriptors;

                    fileActionForm.InitControl(new ucCopyMove(), inf);

                    // AdvencedClickHandler runs after InitControl and before ShowDialog, and only
                    // for toolbar calls, so the control is already set up when it is invoked.
                    if (isToolBar)
                    {
                        fileActionForm.AdvencedClickHandler();
                    }

                    // On OK the wizard's Tag must carry CopyMoveAttributes; a missing Tag or an
                    // empty instance list ends the method without any engine call or status
                    // report.
                    if (fileActionForm.ShowDialog(this) == DialogResult.OK)
                    {
                        CopyMoveAttributes attributes = fileActionForm.Tag as CopyMoveAttributes;
                        if (attributes == null)
                        {
                            return;
                        }

                        if (fileActionForm.SelectedInstances.Length == 0)
                        {

                            return;
                        }

                        // Only the move branch stores the current tree selection in _selectedNode,
                        // and it does so after the async move has been started.
                        if (attributes.IsMoveOperation)
                        {
                            ReportAction(string.Format("Moves {0} To {1}...", fileActionForm.Source, fileActionForm.Target));
                            _filesEngine.MoveFolderAsync(fileActionForm.Source, fileActionForm.Target, attributes.Overwrite, attributes.IsIgnoreFailure, fileActionForm.SelectedInstances);
                            _selectedNode = foldersTreeView1.SelectedNode;
                        }
                        else
                        {

                            ReportAction(string.Format("Copying {0} To {1}...", fileActionForm.Source, fileActionForm.Target));
                            // Folder copy passes the wizard's Source and Target unchanged, unlike
                            // the file actions, which strip "Shares\" first.
                            _filesEngine
                                .CopyFolderAsync
                                (
                                    fileActionForm.Source,
                                    fileActionForm.Target,
                                    attributes.Overwrite,
                                    attributes.IsIgnoreFailure,
                                    fileActionForm.SelectedInstances);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // The message includes sxDebug.GetRecursiveException(ex) so inner exception
                // details are shown as well.
                MessageBoxEx.Show("Error during Copy or Move Folder. " + sxDebug.GetRecursiveException(ex), "Error during Copy or Move Folder", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Same source-path rules and root check as CopyMoveFolder, but hosts ucRenameFolder and on
        /// OK calls RenameFolderAsync with the wizard's Source, Target and SelectedInstances.
        /// </summary>
        public void RenameFolder(bool isRightGrid, bool isToolBar)
        {
            try
            {
                string sourceFolder = String.Empty;
                if (isRightGrid)
                {
                    sourceFolder = GetRightPaneSelectedPath();
                    if (!String.IsNullOrEmpty(sourceFolder))
                    {
                        sourceFolder = sourceFolder.TrimEnd('\\');
                    }

                }
                else
                {
                    if (isToolBar)
                    {
                        sourceFolder = GetRightPaneSelectedPath();

                        if (!String.IsNullOrEmpty(sourceFolder))
                        {
                            sourceFolder = sourceFolder.TrimEnd('\\');
                        }
                    }

                    if (String.IsNullOrEmpty(sourceFolder))
                    {
                        FolderTreeNode fromTreeView = foldersTreeView1.SelectedNode as FolderTreeNode;
                        if (fromTreeView == null)
                        {
                            return;
                        }
                        
                        // Unlike the copy/move and attribute paths, the tree path is not
                        // lowercased here, so the original case reaches the wizard.
                        sourceFolder = fromTreeView.RelativaPath.TrimEnd('\\');
                    }
                }

                // Cannot copy or move the root nodes 
                if (String.Compare(WE, sourceFolder, true) == 0 ||
                    String.Compare(BE, sourceFolder, true) == 0)
                {
                    return;
                }

                using (FilesDashboardActionWizard fileActionForm = new FilesDashboardActionWizard())
                {
                    InitFilesDashbordUCRequest inf = new InitFilesDashbordUCRequest();
                    inf.Folders = _retrivedFolders;
                    inf.Nodes = foldersTreeView1.Root.Nodes;
                    inf.Path = sourceFolder;

                    // Right-grid and toolbar calls pre-check the selected grid rows; tree calls
                    // pass null.
                    ProviderDescriptor[] gettedDescriptors = isRightGrid | isToolBar ? getSelectedRowes() : null;
                    inf.CheckedInstances = gettedDescriptors;


                    fileActionForm.InitControl(new ucRenameFolder(), inf);

                    if (isToolBar)
                    {
                        fileActionForm.AdvencedClickHandler();
                    }

                    // No Tag is read for rename: the wizard's Source, Target and SelectedInstances
                    // are all the engine call needs.
                    if (fileActionForm.ShowDialog(this) == DialogResult.OK)
                    {
                        ReportAction(string.Format("Renames {0} To {1}...", fileActionForm.Source, fileActionForm.Target));
                        _filesEngine.RenameFolderAsync(fileActionForm.Source, fileActionForm.Target, fileActionForm.SelectedInstances);
                    }
                }

            }
            catch (Exception ex)
            {
                MessageBoxEx.Show("Error during Rename Folder. " + sxDebug.GetRecursiveException(ex), "Error during Rename Folder", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        /// <summary>
        /// Uses the same path selection and root check as the other folder actions, then hosts
        /// ucEditFolderAttributes and applies the returned attribute set to the chosen instances.
        /// </summary>
        public void EditFolderAttributes(bool isRightGrid, bool isToolBar)
        {
            try
            {
                String sourceFolder = String.Empty;
                if (isRightGrid)
                {
                    sourceFolder = GetRightPaneSelectedPath();
                    if (!String.IsNullOrEmpty(sourceFolder))
                    {
                        sourceFolder = sourceFolder.TrimEnd('\\');
                    }
                }
                else
                {
                    if (isToolBar)
                    {
                        sourceFolder = GetRightPaneSelectedPath();

                        if (!String.IsNullOrEmpty(sourceFolder))
                        {
                            sourceFolder = sourceFolder.TrimEnd('\\');
                        }
                    }

                    if (String.IsNullOrEmpty(sourceFolder))
                    {
                        FolderTreeNode fromTreeView = foldersTreeView1.SelectedNode as FolderTreeNode;
                        if (fromTreeView == null)
                        {
                            return;
                        }

                        sourceFolder = fromTreeView.RelativaPath.TrimEnd('\\').ToLower();
                    }
                }

                // Cannot copy or move the root nodes
                if (String.Compare(WE, sourceFolder, true) == 0 ||
                    String.Compare(BE, sourceFolder, true) == 0)
                {
                    return;
                }

                using (FilesDashboardActionWizard fileActionForm = new FilesDashboardActionWizard())
                {
                    InitFilesDashbordUCRequest inf = new InitFilesDashbordUCRequest();
                    inf.Folders = _retrivedFolders;
                    inf.Nodes = foldersTreeView1.Root.Nodes;
                    inf.Path = sourceFolder;

                    ProviderDescriptor[] gettedDescriptors = isRightGrid | isToolBar ? getSelectedRowes() : null;
                    inf.CheckedInstances = gettedDescriptors;

                    fileActionForm.InitControl(new ucEditFolderAttributes(), inf);

                    if (isToolBar)
                    {
                        fileActionForm.AdvencedClickHandler();
                    }


                    if (fileActionForm.ShowDialog(this) == DialogResult.OK)
                    {
                        // The wizard returns the chosen attributes as a FileAttributes array in
                        // Tag; any other type or null cancels the action silently.
                        FileAttributes[] attributes = fileActionForm.Tag as FileAttributes[];
                        if (attributes == null)
                        {
                            return;
                        }

                        ReportAction(string.Format("Edites {0} attributes...", fileActionForm.Source));
                        // The status line names Source while the engine call acts on Target; the
                        // third argument is true here and false in EditFileAttributes.
                        _filesEngine.SetAttributesAsync(fileActionForm.Target, attributes, true, fileActionForm.SelectedInstances);
                    }
                }

            }
            catch (Exception ex)
            {
                MessageBoxEx.Show("Error during Edit Folder Attributes. " + sxDebug.GetRecursiveException(ex), "Error during Edit Folder Attributes", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Opens the rename wizard for a single file; the request carries the cached file map, the
        /// list items and the list's small icon images so the control can show them.
        /// </summary>
        public void RenameFile(bool isRightGrid, bool isToolBar)
        {
            try
            {
                using (FilesDashboardActionWizard fileActionForm = new FilesDashboardActionWizard())
                {
                    InitFilesDashbordUCRequest inf = new InitFilesDashbordUCRequest();
                    inf.Files = _retrivedFiles;
                    inf.Items = filesListView1.Items;
                    inf.Path = string.Empty;

                    // File path precedence: right grid uses the tree's current path plus the
                    // right-pane name; the toolbar uses the right-pane name under the tree node;
                    // otherwise the first selected list item is used.
                    if (isRightGrid)
                    {
                        inf.Path = Path.Combine(GetTreeCurrentPath(), GetRightPaneSelectedName());
                    }
                    else
                    {
                        FolderTreeNode selectedFolder = foldersTreeView1.SelectedNode as FolderTreeNode;
                        if (selectedFolder == null)
                        {
                            // With no tree selection, a toolbar call builds a temporary
                            // FolderTreeNode from GetTreeCurrentPath, passing that path as both
                            // arguments, so a path can still be formed; a context-menu call just
                            // returns.
                            if (isToolBar)
                            {
                                string gettedPath = GetTreeCurrentPath();
                                selectedFolder = new FolderTreeNode(gettedPath, gettedPath);
                            }
                            else
                            {
                                return;
                            }
                        }
                        if (isToolBar)
                        {
                            string gettedName = GetRightPaneSelectedName();
                            if (!string.IsNullOrEmpty(gettedName))
                            {
                                inf.Path = Path.Combine(selectedFolder.RelativaPath, gettedName);
                            }
                        }

                        // Fallback when no right-pane name was found: with nothing selected in the
                        // list the method returns before the dialog opens.
                        if (string.IsNullOrEmpty(inf.Path))
                        {
                            if (filesListView1.SelectedItems.Count <= 0)
                            {
                                return;
                            }

                            inf.Path = Path.Combine(selectedFolder.RelativaPath, filesListView1.SelectedItems[0].Text);
                        }
                    }

                    inf.FileIconsImageList = filesListView1.SmallImageList;
                    // File actions pre-check instances from getSelectedFileRowes, not the folder
                    // rows used by the folder actions.
                    ProviderDescriptor[] gettedDescriptors = isRightGrid | isToolBar ? getSelectedFileRowes() : null;
                    inf.CheckedInstances = gettedDescriptors;

                    fileActionForm.InitControl(new ucRenameFile(), inf);

                    if (isToolBar)
                    {
                        fileActionForm.AdvencedClickHandler();
                    }


                    if (fileActionForm.ShowDialog(this) == DialogResult.OK)
                    {
                        ReportAction(string.Format("Renames {0} To {1}...", fileActionForm.Source, fileActionForm.Target));


                        // Every "Shares\" segment is removed before the engine call,
                        // case-sensitively, e.g. "Shares\dept\a.txt" becomes "dept\a.txt"; the
                        // status line still shows the unstripped paths.
                        var sourceString = fileActionForm.Source.Replace("Shares\\", string.Empty);
                        var destinationString = fileActionForm.Target.Replace("Shares\\", string.Empty);

                        _filesEngine
                            .RenameFileAsync
                            (
                                sourceString,
                                destinationString,
                                fileActionForm.SelectedInstances

                            );

                    }
                }

            }
            catch (Exception ex)
            {
                MessageBoxEx.Show("Error during Rename File. " + sxDebug.GetRecursiveException(ex), "Error during Rename File", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Opens the copy/move wizard for a single file and, on OK, starts MoveFileAsync or
        /// CopyFileAsync according to the returned CopyMoveAttributes, with Overwrite and
        /// IsIgnoreFailure passed through.
        /// </summary>
        public void CopyMoveFile(bool isRightGrid, bool isToolBar)
        {
            try
            {
                using (FilesDashboardActionWizard fileActionForm = new FilesDashboardActionWizard())
                {
                    InitFilesDashbordUCRequest inf = new InitFilesDashbordUCRequest();
                    inf.Files = _retrivedFiles;
                    // Both the file and folder maps and the tree nodes are supplied, since the
                    // copy/move control also needs folder targets.
                    inf.Folders = _retrivedFolders;
                    inf.Nodes = foldersTreeView1.Root.Nodes;
                    inf.Path = string.Empty;

                    if (isRightGrid)
                    {
                        inf.Path = Path.Combine(GetTreeCurrentPath(), GetRightPaneSelectedName());
                    }
                    else
                    {
                        FolderTreeNode selectedFolder = foldersTreeView1.SelectedNode as FolderTreeNode;
                        if (selectedFolder == null)
                        {
                            if (isToolBar)
                            {
                                string gettedPath = GetTreeCurrentPath();
                                selectedFolder = new FolderTreeNode(gettedPath, gettedPath);
                            }
                            else
                            {
                                return;
                            }
                        }
                        if (isToolBar)
                        {
                            string gettedName = GetRightPaneSelectedName();
                            if (!string.IsNullOrEmpty(gettedName))
                            {
                                // Here the folder part is lowercased but the right-pane name keeps
                                // its case; the list-item fallback below lowercases both parts.
                                inf.Path = Path.Combine(selectedFolder.RelativaPath.ToLower(), gettedName);
                            }
                        }

                        if (string.IsNullOrEmpty(inf.Path))
                        {
                            if (filesListView1.SelectedItems.Count <= 0)
                            {
                                return;
                            }

                            inf.Path = Path.Combine(selectedFolder.RelativaPath.ToLower(), filesListView1.SelectedItems[0].Text.ToLower());
                        }
                    }

                    ProviderDescriptor[] gettedDescriptors = isRightGrid | isToolBar ? getSelectedFileRowes() : null;
                    inf.CheckedInstances = gettedDescriptors;

                    fileActionForm.InitControl(new ucCopyMove(), inf);

                    if (isToolBar)
                    {
                        fileActionForm.AdvencedClickHandler();
                    }


                    // Same guards as the folder copy/move: a missing CopyMoveAttributes Tag or
                    // zero selected instances ends the action with no report.
                    if (fileActionForm.ShowDialog(this) == DialogResult.OK)
                    {
                        CopyMoveAttributes attributes = fileActionForm.Tag as CopyMoveAttributes;
                        if (attributes == null)
                        {
                            return;
                        }

                        if (fileActionForm.SelectedInstances.Length == 0)
                        {
                            return;
                        }

                        // Source and target lose every "Shares\" segment before the engine sees
                        // them, e.g. "Shares\x\f.txt" becomes "x\f.txt".
                        var sourceString = fileActionForm.Source.Replace("Shares\\", string.Empty);
                        var destinationString = fileActionForm.Target.Replace("Shares\\", string.Empty);

                        if (attributes.IsMoveOperation)
                        {
                            ReportAction(string.Format("Moves {0} To {1}...", fileActionForm.Source, fileActionForm.Target));
                            _filesEngine
                                .MoveFileAsync
                                (
                                    sourceString,
                                    destinationString,
                                    attributes.Overwrite,
                                    attributes.IsIgnoreFailure,
                                    fileActionForm.SelectedInstances
                                );
                        }
                        else
                        {
                            ReportAction(string.Format("Copying {0} To {1}...", fileActionForm.Source, fileActionForm.Target));
                            _filesEngine
                                .CopyFileAsync
                                (
                                    sourceString,
                                    destinationString,
                                    attributes.Overwrite,
                                    attributes.IsIgnoreFailure,
                                    fileActionForm.SelectedInstances
                                );
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                MessageBoxEx.Show("Error during Copy or Move File. " + sxDebug.GetRecursiveException(ex), "Error during Copy or Move File", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion

        #region Main Toolbar Handlers

        /// <summary>
        /// Distributes a file or folder to other instances, using the selected tree folder as the
        /// target path; with no FolderTreeNode selected nothing happens.
        /// </summary>
        public void Distribute(string source, bool isFile)
        {
            try
            {

                FolderTreeNode selectedFolder = foldersTreeView1.SelectedNode as FolderTreeNode;
                if (selectedFolder == null)
                {
                    return;
                }
                var target = selectedFolder.RelativaPath.ToLower();


                using (FilesDashboardActionWizard distributeForm = new FilesDashboardActionWizard())
                {
                    InitFilesDashbordUCRequest inf = new InitFilesDashbordUCRequest();

                    DistributeGatherAttributes attributes = new DistributeGatherAttributes();
                    attributes.IsFile = isFile;
                    attributes.Source = source;
                    // An empty source turns on UseLastFolderNamePath, so the control receives a
                    // flag rather than a source path.
                    attributes.UseLastFolderNamePath = String.IsNullOrEmpty(source);

                    inf.Folders = _retrivedFolders;
                    inf.Nodes = foldersTreeView1.Root.Nodes;
                    inf.Path = target;
                    inf.Tag = attributes;
                    // All instances of every view group are offered to the control, not only the
                    // checked rows.
                    inf.AllInstances = _viewGroups.InstancesValues.ToArray();

                    // With an explicit source and just one view group there is nothing to
                    // distribute to, so the user is told and the wizard never opens.
                    if (!String.IsNullOrEmpty(source) && _viewGroups.Count == 1)
                    {
                        MessageBoxEx.Show("There are no targets available.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }

                    distributeForm.InitControl(new ucDistribute(), inf);

                    if (distributeForm.ShowDialog(this) == DialogResult.OK)
                    {
                        // The attributes returned by the wizard replace the ones passed in; if Tag
                        // is not DistributeGatherAttributes the thrown exception lands in the
                        // catch below and becomes an error box.
                        attributes = distributeForm.Tag as DistributeGatherAttributes;
                        if (attributes == null)
                        {
                            throw new NullReferenceException("Failed to retrieve attributes of distribute operation.");
                        }

                        // An OK result with no instances chosen is treated as no targets, and
                        // nothing is started.
                        if (attributes.IsInstancesEmpty)
                        {
                            MessageBoxEx.Show("There are no targets available.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return;
                        }

                        // Register Impersonation object to impersonate the file path query.
                        if (DescriptorsTypeToShow == ProviderType.File)
                        {
                            // For File providers the impersonation credentials from the wizard are
                            // set on the engine before DistributeAsync, so the operation uses
                            // them.
                            ImpersonationObject impersonationObject = new ImpersonationObject(attributes.UserName, attributes.Password, attributes.Domain);
                            _filesEngine.SetProviderFactoryImpersonationObject(impersonationObject);
                        }

                        ReportAction(string.Format("Distributes {0} To {1}...", distributeForm.Source, distributeForm.Target));
                        _filesEngine.DistributeAsync(distributeForm.Source, distributeForm.Target, attributes, distributeForm.SelectedInstances);
                    }
                }
            }
            catch (Exception ex)
            {
                // Besides the message box, the exception message is written to the trace output.
                MessageBoxEx.Show($"Unexpected error occurred during Distribute operation.\r\nError Description: {sxDebug.GetRecursiveException(ex)}", "Error during Distribute", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Trace.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Requests the size of the selected folder; from the tree the node path is used, from the
        /// right grid the right-pane path, both with trailing backslashes trimmed.
        /// </summary>
        public void GetFolderSize(bool isRightGrid)
        {
            try
            {
                string gettedPath = String.Empty;
                if (!isRightGrid)
                {
                    FolderTreeNode selectedFolder = foldersTreeView1.SelectedNode as FolderTreeNode;
                    if (selectedFolder == null)
                    {
                        return;
                    }
                    gettedPath = selectedFolder.RelativaPath.ToLower();

                    if (!String.IsNullOrEmpty(gettedPath))
                    {
                        gettedPath = gettedPath.TrimEnd('\\');
                    }
                }
                else
                {
                    gettedPath = GetRightPaneSelectedPath();
                    if (!String.IsNullOrEmpty(gettedPath))
                    {
                        gettedPath = gettedPath.TrimEnd('\\');
                    }
                }

                EngineFolderInfo folder;
                // The cache key is lowercase; a folder not in _retrivedFolders ends the call with
                // no request and no message.
                if (_retrivedFolders.TryGetValue(gettedPath.ToLower(), out folder))
                {
                    ProviderDescriptor[] gettedDescriptors = (isRightGrid) ? getSelectedRowes() : null;
                    // Right-grid calls use the selected rows; tree calls, or a null row selection,
                    // fall back to every instance known for that folder, e.g. a folder cached on
                    // three instances is sized on all three.
                    ProviderDescriptor[] descriptors = gettedDescriptors ?? folder.Instances.Keys.ToArray();

                    _filesEngine.GetFolderSizeAsync(gettedPath, descriptors);
                }
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show("Error during Get Folder Size. " + sxDebug.GetRecursiveException(ex), "Error during Get Folder Size", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Tree-menu handler, so the path always comes from the selected tree node.
        /// </summary>
        private void OnSetFolderOwnerClick(object sender, EventArgs e)
        {
            SetFolderOwner(false);
        }

        /// <summary>
        /// Opens ucSetFolderOwner for a folder and, on OK, starts SetOwnerAsync with the wizard's
        /// Source as path and Target as owner; unlike the other folder actions there is no root
        /// check and no toolbar mode.
        /// </summary>
        private void SetFolderOwner(bool isRightGrid)
        {
            try
            {
                using (FilesDashboardActionWizard fileActionForm = new FilesDashboardActionWizard())
                {
                    InitFilesDashbordUCRequest inf = new InitFilesDashbordUCRequest();
                    inf.Folders = _retrivedFolders;
                    inf.Nodes = foldersTreeView1.Root.Nodes;

                    String sourceFolder = String.Empty;
                    if (!isRightGrid)
                    {
                        FolderTreeNode fromTreeView = foldersTreeView1.SelectedNode as FolderTreeNode;
                        if (fromTreeView == null)
                        {
                            return;
                        }

                        sourceFolder = fromTreeView.RelativaPath.TrimEnd('\\').ToLower();
                    }
                    else
                    {
                        sourceFolder = GetRightPaneSelectedPath();
                        if (!String.IsNullOrEmpty(sourceFolder))
                        {
                            sourceFolder = sourceFolder.TrimEnd('\\');
                        }
                    }

                    // Path is set after the tree lookup, because a missing tree node returns
                    // before the request is complete.
                    inf.Path = sourceFolder;

                    ProviderDescriptor[] gettedDescriptors = isRightGrid ? getSelectedRowes() : null;
                    inf.CheckedInstances = gettedDescriptors;
                    fileActionForm.InitControl(new ucSetFolderOwner(), inf);

                    if (fileActionForm.ShowDialog(this) == DialogResult.OK)
                    {
                        ReportAction(string.Format("Sets Owner of {0} To {1}...", fileActionForm.Source, fileActionForm.Target));
                        // The third argument to SetOwnerAsync is false here.
                        _filesEngine.SetOwnerAsync(fileActionForm.Source, fileActionForm.Target, false, fileActionForm.SelectedInstances);
                    }
                }

            }
            catch (Exception ex)
            {
                MessageBoxEx.Show("Error during Set Folder Owner. " + sxDebug.GetRecursiveException(ex), "Error during Set Folder Owner", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Opens ucEditFileAttributes for one file, choosing the path by the same precedence as
        /// RenameFile, and on OK applies the returned FileAttributes array.
        /// </summary>
        public void EditFileAttributes(bool isRightGrid, bool isToolBar)
        {
            try
            {
                using (FilesDashboardActionWizard fileActionForm = new FilesDashboardActionWizard())
                {
                    InitFilesDashbordUCRequest inf = new InitFilesDashbordUCRequest();
                    inf.Files = _retrivedFiles;
                    inf.Items = filesListView1.Items;
                    inf.Path = string.Empty;

                    if (isRightGrid)
                    {
                        inf.Path = Path.Combine(GetTreeCurrentPath(), GetRightPaneSelectedName());
                    }
                    else
                    {
                        FolderTreeNode selectedFolder = foldersTreeView1.SelectedNode as FolderTreeNode;
                        if (selectedFolder == null)
                        {
                            if (isToolBar)
                            {
                                string gettedPath = GetTreeCurrentPath();
                                selectedFolder = new FolderTreeNode(gettedPath, gettedPath);
                            }
                            else
                            {
                                return;
                            }
                        }
                        if (isToolBar)
                        {
                            string gettedName = GetRightPaneSelectedName();
                            if (!string.IsNullOrEmpty(gettedName))
                            {
                                inf.Path = Path.Combine(selectedFolder.RelativaPath.ToLower(), gettedName);
                            }
                        }

                        if (string.IsNullOrEmpty(inf.Path))
                        {
                            if (filesListView1.SelectedItems.Count <= 0)
                            {
                                return;
                            }
                            inf.Path = Path.Combine(selectedFolder.RelativaPath.ToLower(), filesListView1.SelectedItems[0].Text.ToLower());
                        }
                    }

                    inf.FileIconsImageList = filesListView1.SmallImageList;
                    ProviderDescriptor[] gettedDescriptors = isRightGrid | isToolBar ? getSelectedFileRowes() : null;
                    inf.CheckedInstances = gettedDescriptors;

                    fileActionForm.InitControl(new ucEditFileAttributes(), inf);

                    if (isToolBar)
                    {
                        fileActionForm.AdvencedClickHandler();
                    }

                    if (fileActionForm.ShowDialog(this) == DialogResult.OK)
                    {
                        FileAttributes[] attributes = fileActionForm.Tag as FileAttributes[];
                        if (attributes == null)
                        {
                            return;
                        }

                        ReportAction(string.Format("Edites {0} attributes...", fileActionForm.Source));


                        // The target path loses every "Shares\" segment before the engine call,
                        // e.g. "Shares\d\f.txt" becomes "d\f.txt".
                        var cuPath = fileActionForm.Target.Replace("Shares\\", string.Empty);

                        // Unlike EditFolderAttributes, the third argument is false for files.
                        _filesEngine.SetAttributesAsync(cuPath, attributes, false, fileActionForm.SelectedInstances);
                    }
                }

            }
            catch (Exception ex)
            {
                MessageBoxEx.Show("Error during Edit File Attributes. " + sxDebug.GetRecursiveException(ex), "Error during Edit File Attributes", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Opens the gather wizard for the selected tree folder or, when isFile is set, for the
        /// first selected file inside it, and on OK starts GatherAsync with the returned
        /// attributes.
        /// </summary>
        public void GatherFile(string target, string source, bool isFile, bool isRightGrid)
        {
            try
            {
                using (FilesDashboardActionWizard distributeForm = new FilesDashboardActionWizard())
                {
                    InitFilesDashbordUCRequest inf = new InitFilesDashbordUCRequest();
                    inf.Folders = _retrivedFolders;
                    inf.Nodes = foldersTreeView1.Root.Nodes;
                    inf.Files = _retrivedFiles;
                    inf.Items = filesListView1.Items;
                    // Tag carries the bool itself, so the control can tell a file gather from a
                    // folder gather.
                    inf.Tag = isFile;

                    FolderTreeNode selectedFolder = foldersTreeView1.SelectedNode as FolderTreeNode;
                    // A file gather needs a list selection; with none, the method returns before
                    // any dialog opens.
                    if (isFile)
                    {
                        if (filesListView1.SelectedItems.Count <= 0)
                        {
                            return;
                        }

                        inf.Path = Path.Combine(selectedFolder.RelativaPath.ToLower(), filesListView1.SelectedItems[0].Text.ToLower());
                    }
                    else
                    {
                        inf.Path = selectedFolder.RelativaPath.ToLower();
                    }
                    // Pre-checked rows only for right-grid calls: file rows when isFile, folder
                    // rows otherwise; other calls pass null.
                    ProviderDescriptor[] gettedDescriptors = isRightGrid ? isFile ? getSelectedFileRowes() : getSelectedRowes() : null;
                    inf.CheckedInstances = gettedDescriptors;

                    distributeForm.InitControl(new ucGather(), inf);

                    if (distributeForm.ShowDialog(this) == DialogResult.OK)
                    {
                        DistributeGatherAttributes attributes = distributeForm.Tag as DistributeGatherAttributes;
                        if (attributes == null)
                        {
                            throw new NullReferenceException("Failed to retrieve attributes of distribute operation.");
                        }

                        // Register Impersonation object to impersonate the file path query.
                        if (DescriptorsTypeToShow == ProviderType.File)
                        {
                            // As in Distribute, File providers get the wizard's credentials set on
                            // the engine before the gather starts.
                            ImpersonationObject impersonationObject = new ImpersonationObject(attributes.UserName, attributes.Password, attributes.Domain);
                            _filesEngine.SetProviderFactoryImpersonationObject(impersonationObject);
                        }


                        // Both paths lose every "Shares\" segment before GatherAsync, while the
                        // status line keeps the wizard's original text.
                        var source_string = distributeForm.Source.Replace("Shares\\", string.Empty);
                        var target_string = distributeForm.Target.Replace("Shares\\", string.Empty);

                        ReportAction(string.Format("Gathers {0} To {1}...", distributeForm.Source, distributeForm.Target));

                        _filesEngine.GatherAsync(source_string,
                            target_string,
                            attributes,
                            distributeForm.SelectedInstances
                            );

                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are shown to the user and also written to the trace output.
                MessageBoxEx.Show(string.Format("Unexpected error occurred during Distribute operation.\r\nError Description: {0}", sxDebug.GetRecursiveException(ex)), "Error during Gather File", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Trace.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Brings a search result into view; the work is wrapped in a delegate so it runs on the UI
        /// thread, and does nothing when no tree node is selected.
        /// </summary>
        private void ShowSearchResultFile(string path)
        {
            Action showFile = () =>
            {
                if (foldersTreeView1.SelectedNode != null)
                {
                    // The file's folder is compared in lowercase against the selected node's path.
                    if ((foldersTreeView1.SelectedNode as FolderTreeNode).RelativaPath.ToLower() !=
                        Path.GetDirectoryName(path).ToLower())
                    {
                        // When the file is in another folder, its name is marked in the list first
                        // and then the tree switches to that folder; if it is already the current
                        // folder the file is selected straight away.
                        filesListView1.MarkFile(Path.GetFileName(path));
                        foldersTreeView1.SelectFolderByPath(Path.GetDirectoryName(path));
                    }
                    else
                    {
                        filesListView1.SelectFile(Path.GetFileName(path));
                    }
                }
            };

            // When called off the UI thread the delegate is queued with BeginInvoke and this
            // method returns without waiting.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(showFile));
            }
            else
            {
                showFile();
            }
        }

        /// <summary>
        /// Asks the engine for the missing tree levels down to a search result's folder, starting
        /// from the deepest node already in the tree.
        /// </summary>
        private void LoadSearchResultFolder(string path, SearchResults result)
        {
            try
            {
                FolderTreeNode fromTreeView = foldersTreeView1.GetPartialNodeByPath(Path.GetDirectoryName(path)) as FolderTreeNode;
                // If the deepest loaded node already is the result's folder nothing needs loading;
                // the status line is cleared and the method returns.
                if (fromTreeView != null && fromTreeView.RelativaPath.ToLower() == Path.GetDirectoryName(path.ToLower()))
                {
                    ReportAction(null);
                    return;
                }

                // Splits the path at the loaded node, e.g. path "a\b\c\d" and node "a\b":
                // remainingPath = "c\d" (remove 3+1 chars) and parentPath = path minus 3+1
                // trailing chars = "a\b".
                string remainingPath = path.Remove(0, fromTreeView.RelativaPath.Length + 1).ToLower();
                string parentPath = path.Remove(path.Length - remainingPath.Length - 1).ToLower();

                EngineFolderInfo folder;
                // Only a parent present in the cache can supply the instance list; otherwise no
                // request is sent.
                if (_retrivedFolders.TryGetValue(parentPath.ToLower(), out folder))
                {
                    // The callback carries the search result and two handlers, one for the loaded
                    // tree and one for the search-result folder.
                    _filesEngine
                        .GetFoldersTreeAsync
                        (
                            path,
                            fromTreeView.RelativaPath,
                            folder.Instances.Keys.ToArray(),
                            new FilesViewPanelGetFolderCallback(
                                result,
                                new Action<GetFoldersResults>(OnFoldersTreeRetrieved),
                                new Action<SearchResults>(OnSearchResultFolderRetrieved))
                        );
                }
            }
            catch (Exception ex)
            {
                // Errors here are only traced, so a failed load shows nothing to the user.
                Trace.WriteLine(ex.Message);
            }
        }


        private void PrepareSearch()
        {
        }

        /// <summary>
        /// Raises HasNextSearchResult with this panel as sender; with no subscribers nothing
        /// happens.
        /// </summary>
        private void RaiseHasNextSearchResult(HasNextSearchResultEventArgs args)
        {
            if (HasNextSearchResult != null)
            {
                HasNextSearchResult(this, args);
            }
        }

        /// <summary>
        /// Takes the next search result from _searchResults and shows it, skipping entries with the
        /// same path as the last one shown.
        /// </summary>
        private void ShowNextSearchResult()
        {
            try
            {
                SearchResults item = _searchResults.Remove();
                if (_lastSearchResults != null)
                {
                    // Consecutive duplicates are dropped, e.g. queue [x, x, y] after x was shown
                    // yields y.
                    while (item != null && item.Path == _lastSearchResults.Path)
                    {
                        item = _searchResults.Remove();
                    }
                }

                _lastSearchResults = item;
                if (item != null)
                {
                    // Listeners are told a further result exists only when the queue still holds
                    // items after this one.
                    if (_searchResults.Count != 0)
                    {
                        RaiseHasNextSearchResult(new HasNextSearchResultEventArgs(true));
                    }
                    ShowSearchResult(item);
                }
                else if (!ZB)
                {
                    // With the queue empty and ZB false, the engine is asked for more results,
                    // listeners hear that none is pending, and the method calls itself to try the
                    // queue again.
                    _filesEngine.FindNext();
                    RaiseHasNextSearchResult(new HasNextSearchResultEventArgs(false));
                    ShowNextSearchResult();
                }
                else
                {
                    RaiseHasNextSearchResult(new HasNextSearchResultEventArgs(false));
                    // Otherwise the search is over; the message shows the engine's search term, or
                    // the literal "registry" when _filesEngine is null.
                    MessageBoxEx.Show(string.Format("Search for \"{0}\" ended.", (_filesEngine != null ? _filesEngine.GetSearchRequest().Term : "registry")), "Search", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during FileSystem operation.\r\nError: " + sxDebug.GetRecursiveException(ex));
            }
        }

        /// <summary>
        /// Shows one result: if its folder is not yet in the tree the folder is loaded through the
        /// engine, otherwise the file is shown at once.
        /// </summary>
        private void ShowSearchResult(SearchResults result)
        {
            try
            {
                string item = result.Path;
                // Loading the folder sets a status line; the direct path clears it with
                // ReportAction(null).
                if (!foldersTreeView1.IsFolderLoaded(item))
                {
                    ReportAction(string.Format("Search result '{0}'", item));
                    LoadSearchResultFolder(item, result);
                }
                else
                {
                    ReportAction(null);
                    ShowSearchResultFile(item);
                }
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during FileSystem operation.\r\nError: " + sxDebug.GetRecursiveException(ex));
            }
        }
        #endregion
    }
}
