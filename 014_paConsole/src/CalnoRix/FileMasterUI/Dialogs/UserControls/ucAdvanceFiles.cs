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
    /// A user control for choosing the target file and the instances to apply it to.
    /// </summary>
    public partial class ucAdvanceFiles : UserControl
    {
        /// <summary>
        /// Keys are lower-case file names; lookups lower-case the displayed item text before
        /// searching, so entries must be stored lower-cased or they are never found.
        /// </summary>
        internal Dictionary<string, EngineFileInfo> _FilesDictionary;
        ProviderDescriptor[] _Descriptors;

        /// <summary>
        /// A parameterless Constructor
        /// </summary>
        public ucAdvanceFiles()
        {
            InitializeComponent();
        }

        //Local Vars
        private EventHandler _SelectedIndexChanged;

        /// <summary>
        /// Gets the selected items in the ListView control.
        /// </summary>
        public ListView.SelectedListViewItemCollection SelectedItems
        {
            get { return filesListView1.SelectedItems; }
            private set { }
        }



        /// <summary>
        /// Gets the checked instances from instances list view.
        /// </summary>
        public ProviderDescriptor[] SelectedInstances
        {
            get { return instancesListView1.CheckedInstances; }
            private set { }
        }

        /// <summary>
        /// Raises the SelectedIndexChanged event.
        /// </summary>
        public event EventHandler SelectedIndexChanged
        {
            add { _SelectedIndexChanged += value; }
            remove { _SelectedIndexChanged -= value; }
        }

        /// <summary>
        /// Handles the AfterSelect event of files listview.
        /// </summary>
        private void filesListView1_AfterSelect(object sender, EventArgs e)
        {
            try
            {
                // With nothing selected the instances list is left as it was, but subscribers are
                // still notified.
                if (filesListView1.SelectedItems.Count > 0)
                {
                    //Fill Instances list
                    string fileName = filesListView1.SelectedItems[0].Text;
                    EngineFileInfo currentFile;
                    // A file missing from the dictionary leaves the instances list unchanged
                    // rather than clearing it.
                    if (_FilesDictionary.TryGetValue(fileName.ToLower(), out currentFile))
                    {
                        instancesListView1.Init(currentFile.Instances.Keys.ToArray(), _Descriptors);
                    }
                }

                if (_SelectedIndexChanged != null)
                    _SelectedIndexChanged(this, e);
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, string.Format("Unexpected error occurred during selected index changed on ListView.\r\n{0}",
                    sxEventLog.GetExceptionDescription(ex, true)));
            }

        }

        /// <summary>
        /// Initialize user control for Advance operation.
        /// </summary>
        /// <param name="advanceFilesDictionary">A dictionary of module files.</param>
        /// <param name="instances">The queried handled instances.</param>
        /// <param name="imgsPanel">The image list for the folders.</param>
        /// <param name="Items">Items to add to the list.</param>
        /// <param name="selectedInstances">The selected instances by the user</param>
        /// <param name="fileNames">The main folder names</param>
        internal void Init(Dictionary<string, EngineFileInfo>
            advanceFilesDictionary,
            ProviderDescriptor[] instances,
            System.Windows.Forms.ImageList imgsPanel,
            System.Windows.Forms.ListView.ListViewItemCollection Items,
            ProviderDescriptor[] selectedInstances,
            string[] fileNames)
        {
            // Only the user's selected instances are kept here; the handler on the files list
            // passes them back when the instances list is refilled for a chosen file.
            _Descriptors = selectedInstances;
            filesListView1.SmallImageList = imgsPanel;
            filesListView1.LargeImageList = imgsPanel;
            //Remove unchecked instances
            instancesListView1.Init(instances, selectedInstances);

            //Fill the existing files
            _FilesDictionary = advanceFilesDictionary;
            foreach (ListViewItem item in Items)
            {
                // The match is case-insensitive, so an item named "Setup.INI" is kept when
                // fileNames holds "setup.ini".
                if (IsItemExist(item.Text, fileNames))
                {
                    //clone the item in order to aviod it from wrong redirect.
                    filesListView1.Items.Add((ListViewItem)item.Clone())
                        .BackColor = filesListView1.BackColor;
                }
            }
            //disable the files view list because double files is invalid.
            filesListView1.Enabled = false;
        }

        private bool IsItemExist(string toCheck, string[] Source)
        {
            bool isExist = false;
            try
            {
                foreach (string item in Source)
                {
                    // Ignore-case comparison; a null Source array throws inside the loop, which
                    // the catch turns into "not found".
                    if (string.Compare(toCheck, item, true) == 0)
                    {
                        isExist = true;
                        break;
                    }
                }
            }
            catch { }
            return isExist;
        }

        internal bool ValidateChildControl()
        {
            // An empty instances list also fails here, so a dialog with no instances can never
            // validate through this control.
            if (instancesListView1.CheckedInstances.Length == 0)
            {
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

            // When every row has the same check state, Select All follows the row just toggled;
            // any mix clears it. Setting it from code raises CheckedChangedEx with source Code,
            // which the handler below ignores, so there is no feedback loop.
            if (instancesListView1.AllEqualCheck())
                this.cbxSelectAll.Checked = e.Item.Checked;
            else
                this.cbxSelectAll.Checked = false;
        }

        private void cbxSelectAll_CheckedChangedEx(object sender, DevComponents.DotNetBar.Controls.CheckBoxXChangeEventArgs e)
        {
            //clear error
            errPRV.SetError(instancesListView1, null);

            // Only a user click on Select All pushes its state to every row; changes made from
            // code just mirror the rows.
            if (e.EventSource != DevComponents.DotNetBar.eEventSource.Code)
                instancesListView1.SelectAll(this.cbxSelectAll.Checked);
        }
    }
}
