using System.Collections.Generic;
using DevComponents.DotNetBar;
using System.Windows.Forms;
using Dashboards.Shared;
using CalnoRix.FileMasterEngine;

namespace CalnoRix.FileMasterUI.Dialogs.UserControls
{
	/// <summary>
	/// A user control for choosing the instances an operation applies to.
	/// </summary>
	public partial class ucAdvInstances : UserControl
	{
        /// <summary>
        /// A parameterless Constructor
        /// </summary>
        public ucAdvInstances()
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

        internal bool ValidateChildControl()
        {
            // Unlike the file and folder panels, an empty instances list passes validation; a
            // check is required only when there is something to check.
            if (instancesListView1.Items.Count > 0 && instancesListView1.CheckedInstances.Length == 0)
            {
                errPRV.SetIconAlignment(instancesListView1, ErrorIconAlignment.MiddleLeft);
                errPRV.SetError(instancesListView1, "No instances were checked.");
                return false;
            }
            return true;
        }

        internal Dictionary<string, EngineFileInfo> _FilesDictionary;
        internal Dictionary<string, EngineFolderInfo> _FoldersDictionary;
        ProviderDescriptor[] _Descriptors;

        private void instancesListView1_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            //clear error
            errPRV.SetError(instancesListView1, null);

            // Select All is checked only when all rows are checked and cleared as soon as states
            // differ.
            if (instancesListView1.AllEqualCheck())
                this.cbxSelectAll.Checked = e.Item.Checked;
            else
                this.cbxSelectAll.Checked = false;
        }

        private void cbxSelectAll_CheckedChangedEx(object sender, DevComponents.DotNetBar.Controls.CheckBoxXChangeEventArgs e)
        {
            //clear error
            errPRV.SetError(instancesListView1, null);
            // Only a user click on Select All changes the rows; code updates from the row handler
            // just reflect the current state.
            if (e.EventSource != DevComponents.DotNetBar.eEventSource.Code)
            {
                instancesListView1.SelectAll(this.cbxSelectAll.Checked);
            }
        }

        /// <summary>
        /// Initialize user control for advance instances operations.
        /// </summary>
        /// <param name="foldersDictionary">A dictionary of module folders.</param>
        /// <param name="filesDictionary">A dictionary of module files.</param>
        /// <param name="instances">The queried handled instances.</param>
        /// <param name="selectedInstances">The selected instances by the user</param>
        internal void Init(Dictionary<string, EngineFolderInfo> foldersDictionary,
            Dictionary<string, EngineFileInfo> filesDictionary,
            ProviderDescriptor[] instances,
            ProviderDescriptor[] selectedInstances)
        {
            // The stored dictionaries and selection are not read elsewhere in this control; the
            // list itself receives the instances and the user's prior selection.
            this._Descriptors = selectedInstances;
            _FilesDictionary = filesDictionary;
            _FoldersDictionary = foldersDictionary;

            //Remove unchecked instances from repository or master/share
            instancesListView1.Init(instances, selectedInstances);

        }

	}
}
