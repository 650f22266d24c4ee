/*
 * Collects a search term and a starting folder for a search across selected instances.
 * CreateAdvancedControl must run first: it creates the ucAdvFolders view and subscribes to its
 * tree selection, so choosing a folder updates FullPath and reloads that folder's instances.
 * InitFilesDashbordUC loads the view for the request path, turns a bare drive path into a root
 * path and clears the term. GetFilesDashbordUCResponse returns the term as Target and FullPath as
 * Source.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CalnoRix.FileMasterEngine;
using CalnoRix.FileMasterUI.Controls;
using TreeNodeCollection = System.Windows.Forms.TreeNodeCollection;
namespace CalnoRix.FileMasterUI.Dialogs.UserControls
{
    public partial class ucSearch : UserControl, IFilesDashboardUC
    {
        #region fields

        protected int _originalHeight;
        protected Dictionary<string, EngineFolderInfo> _folders;

        private string _fullPath;
        private Dashboards.Shared.ProviderDescriptor[] _selectedInstances;
        private string _searchTerm;
        private ucAdvFolders _instancesView;

        #endregion

        public ucSearch()
        {
            InitializeComponent();
            _originalHeight = Size.Height;
        }

        public string FullPath
        {
            get { return _fullPath; }
            protected set { _fullPath = value; }
        }

        public Dashboards.Shared.ProviderDescriptor[] SelectedInstances
        {
            get => _selectedInstances;
            protected set { _selectedInstances = value; }
        }

        public string SearchTerm
        {
            get => _searchTerm;
            set { _searchTerm = value; }
        }

        #region Implementation of IFilesDashbordUC

        public string InitFilesDashbordUC(InitFilesDashbordUCRequest request)
        {
            _folders = request.Folders;
            // The lookup uses the path before it is adjusted below, in lower case; a missing key
            // throws KeyNotFoundException.
            _instancesView.Init(
                _folders,
                null,
                _folders[request.Path.ToLower()].Instances.Keys.ToArray(),
                request.Path,
                request.Nodes,
                request.CheckedInstances,
                false);
            // Turns "C:" into "C:\" and "D:Data" into "D:\Data", while "C:\Temp" is left alone;
            // the change is written back into the request object.
            if (!request.Path.Contains(":\\") && request.Path.Contains(":"))
            {
                request.Path = request.Path.Replace(":", ":\\");
            }

            FullPath = request.Path;
            // Clears any earlier term and puts the caret in the box.
            searchTermText.Text = "";
            searchTermText.Select();

            return "Search";
        }

        public Control CreateAdvancedControl()
        {
            _instancesView = new ucAdvFolders();
            _instancesView.TreeViewAfterSelect += treeView_AfterSelect;
            return _instancesView;
        }

        private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Any node that is not a FolderTreeNode makes node null, and the next line then
            // throws.
            FolderTreeNode node = e.Node as FolderTreeNode;
            // FullPath keeps a trailing backslash, but the lookup trims it, e.g. "C:\Temp\" is
            // looked up as "c:\temp"; when nothing matches, the instance list is left as it was.
            FullPath = node.RelativaPath;

            EngineFolderInfo folderInfo;
            if (_folders.TryGetValue(node.RelativaPath.TrimEnd('\\').ToLower(), out folderInfo))
            {
                _instancesView.Init(folderInfo.Instances.Keys.ToArray());
            }
        }

        public bool Validate(ValidateFilesDashboardUCRequest request)
        {
            if (!_instancesView.Validate())
            {
                return false;
            }

            // Only null or empty text is rejected, so a term of spaces passes.
            if (string.IsNullOrEmpty(searchTermText.Text))
            {
                errorProvider1.SetIconAlignment(searchTermText, ErrorIconAlignment.MiddleLeft);
                errorProvider1.SetError(searchTermText, "Please enter the search term name.");
                return false;
            }

            return true;
        }

        public UcFilesDashboardResponse GetFilesDashbordUCResponse()
        {
            // Also stores the term and selection on this control.
            return new UcFilesDashboardResponse()
            {
                Target = SearchTerm = searchTermText.Text,
                SelectedInstances = SelectedInstances = _instancesView.SelectedInstances,
                Source = FullPath
            };
        }

        public string GetDescription()
        {
            return "Please enter a search string to search for files and folders on target machine/s file systems.";
        }
        #endregion

        private void txtTargetPath_TextChanged(object sender, EventArgs e)
        {
            errorProvider1.SetError(searchTermText, null);
        }
    }
}
