using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CalnoRix.FileMasterUI.Dialogs.Forms;
using CalnoRix.FileMasterUI.Interfaces;
using CalnoRix.General;
using Dashboards.Shared;
using CalnoRix.FileMasterEngine;
using System.Diagnostics;

namespace CalnoRix.FileMasterUI.Dialogs.UserControls
{
	/// <summary>
	/// A user control for choosing a folder and the instances to apply it to.
	/// </summary>
	public partial class ucAdvFolders : UserControl
	{
        //Local Vars
        EventHandler<TreeViewEventArgs> _TreeViewAfterSelect;

        /// <summary>
        /// A parameterless Constructor
        /// </summary>
        public ucAdvFolders()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets the checked instances of instances list view.
        /// </summary>
        public ProviderDescriptor[] SelectedInstances
        {
            get { return instancesListView1.CheckedInstances; }
            private set { }
        }

        internal Dictionary<string, EngineFileInfo> _FilesDictionary;
        internal Dictionary<string, EngineFolderInfo> _FoldersDictionary;
        ProviderDescriptor[] _Descriptors;

        internal bool ValidateChildControl()
        {
            if (instancesListView1.CheckedInstances.Length == 0)
            {
                // The icon sits left of the list so it does not cover the Select All box or the
                // right edge.
                errPRV.SetIconAlignment(instancesListView1, ErrorIconAlignment.MiddleLeft);
                errPRV.SetError(instancesListView1, "No instances were checked.");
                return false;
            }
            return true;
        }

        private void instancesListView1_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            //clear error
            errPRV.SetError(instancesListView1, null);

            // Mirrors the row states into Select All; setting it here from code is ignored by the
            // Select All handler, avoiding a loop.
            if (instancesListView1.AllEqualCheck())
                this.cbxSelectAll.Checked = e.Item.Checked;
            else
                this.cbxSelectAll.Checked = false;
        }

        private void cbxSelectAll_CheckedChangedEx(object sender, DevComponents.DotNetBar.Controls.CheckBoxXChangeEventArgs e)
        {
            //clear error
            errPRV.SetError(instancesListView1, null);

            if (e.EventSource != DevComponents.DotNetBar.eEventSource.Code)
            {
                instancesListView1.SelectAll(this.cbxSelectAll.Checked);
            }
        }

        /// <summary>
        /// Initialize user control for folders operations.
        /// </summary>
        /// <param name="foldersDictionary">A dictionary of module folders of type CalnoRix.FileMasterEngine.EngineFolderInfo.</param>
        /// <param name="filesDictionary">A dictionary of module files to check if folder is also file.</param>
        /// <param name="instances">The descriptors of all the queried instances.</param>
        /// <param name="selectedItem">The initial path to path the focus to.</param>
        /// <param name="Nodes">The folder path in TreeNode format to populate in the list</param>
        /// <param name="selectedInstances">The instances selectod by the user</param>
        /// <param name="bringAll">true to include files, false to exclude. In this case filesDictionary input is not important.</param>
        internal void Init(Dictionary<string, EngineFolderInfo> foldersDictionary,
            Dictionary<string, EngineFileInfo> filesDictionary,
            ProviderDescriptor[] instances,
            string selectedItem,
            TreeNodeCollection Nodes,
            ProviderDescriptor[] selectedInstances,
            bool bringAll)
        {
            try
            {
                _Descriptors = selectedInstances;

                _FilesDictionary = filesDictionary;
                _FoldersDictionary = foldersDictionary;

                string itemToSelect = selectedItem;

                // When a files dictionary is given, the folders dictionary is not consulted at
                // all, even if the path is not a file.
                if (filesDictionary != null)
                {
                    EngineFileInfo fInfo;
                    // A selected path that names a known file narrows the instances to those
                    // holding that file, and the tree then selects its parent folder, e.g.
                    // "C:\Data\a.txt" selects "C:\Data".
                    if (filesDictionary.TryGetValue(System.IO.Path.GetFileName(selectedItem).ToLower(), out fInfo))
                    {
                        instancesListView1.Init(fInfo.Instances.Keys.ToArray(), selectedInstances);
                        itemToSelect = System.IO.Path.GetDirectoryName(selectedItem);
                    }
                }
                else
                {
                    EngineFolderInfo folderInfo;
                    // With bringAll the lookup result is ignored and every queried instance is
                    // listed; without it, an unknown folder leaves the instances list unfilled.
                    if (foldersDictionary.TryGetValue(selectedItem.ToLower(), out folderInfo) || bringAll)
                    {
                        instancesListView1.Init(bringAll ? instances : folderInfo.Instances.Keys.ToArray(), selectedInstances);
                    }
                }

                // The tree type follows the first instance only, so instances must be non-empty
                // and every instance is assumed to share that provider type.
                foldersTreeView1.Init(instances[0].Type == ProviderType.Share ? ProviderType.Share : ProviderType.Storage);
                foldersTreeView1.Fill( Nodes);

                if (bringAll)
                {
                    // In bringAll mode the tree is shown but frozen and no selection is pushed or
                    // forwarded.
                    foldersTreeView1.Enabled = false;
                }
                else
                {
                    // The handler is attached before SelectNode so the initial selection is also
                    // forwarded to TreeViewAfterSelect subscribers. Calling Init again adds it a
                    // second time, firing subscribers twice per selection.
                    foldersTreeView1.AfterSelect += FoldersTreeView1AfterSelect;
                    // Trailing backslashes are stripped so "C:\Data\" and "C:\Data" pick the same
                    // node.
                    foldersTreeView1.SelectNode(itemToSelect.TrimEnd('\\'));
                }
            }
            catch (Exception ex)
            {
                // Any failure during setup is only traced; the control stays partly filled and no
                // exception reaches the caller.
                sxTrace.WriteEvent(TraceEventType.Error,
                    string.Format("Unexpected error occurred during initialize user control for folders operations.\r\n{0}",
                    sxEventLog.GetExceptionDescription(ex, true)));
            }

        }

        /// <summary>
        /// Handles the FoldersTreeView1AfterSelect event.
        /// </summary>
        /// <param name="sender">object which sends the event.</param>
        /// <param name="e">The event arguments.</param>
        protected virtual void FoldersTreeView1AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Re-raised with this control as sender, not the tree, so subscribers see the user
            // control.
            if (_TreeViewAfterSelect != null)
                _TreeViewAfterSelect(this, e);
        }

        /// <summary>
        /// Handles the evemt when a different node is selected in tree.
        /// </summary>
        public event EventHandler<TreeViewEventArgs> TreeViewAfterSelect
        {
            add { _TreeViewAfterSelect += value; }
            remove { _TreeViewAfterSelect -= value; }
        }

        /// <summary>
        /// Refills the instances list using the selection stored by the main Init; if that was
        /// never called, the stored selection is null.
        /// </summary>
        internal void Init(ProviderDescriptor[] instances)
        {
            //Join To installed instances (Master/Reg/Share).
            instancesListView1.Init(instances , this._Descriptors);
        }
	}
}
