/*
 * Lets the user pick target machines for a wake-on-LAN action by moving entries between two lists.
 * At construction, machine records are read from the stored UI manager's folder tree, filtered by
 * client state, and shown in the left list, with each item's Tag holding the machine's Guid. The
 * add and remove buttons and a double-click move items between the left list and the right,
 * selected list. SetProperties gathers the Guid tags from the right list into the "machineRecords"
 * property. ValidateProperties demands at least one selected machine unless no machine was
 * available at all.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio;
using paConsole.UI.Properties;

namespace paConsole.UI.ActionsUIComponents
{
    /// <summary>
    /// UI for send wake on LAN signal action
    /// </summary>
    public class ucSendWakeOnLANsignal : UserControl, IActionUIComponent
    {
        /// <summary>
        /// Set when the left list holds only the placeholder row. It lets validation pass with
        /// nothing selected and stops a double-click from moving the placeholder, whose Tag holds
        /// no Guid.
        /// </summary>
        private bool _machinesIsNotAvailable;
        private Image _image;

        #region Constructor
        public ucSendWakeOnLANsignal()
        {
            InitializeComponent();
            // Runs during construction, so the lists reflect the UI manager's records at the
            // moment the control is created, not when it is later shown.
            PrepareMachinesList();
        }

        private void PrepareMachinesList()
        {
            List<paMachineRecord> machines = EnumNetworkMachines();
            FillMachinesList(machines);
        }
        /// <summary>
        /// Both lists share one image list with the single key "machine", so an item keeps its icon
        /// after being moved to either list.
        /// </summary>
        private void FillMachinesList(List<paMachineRecord> machines)
        {
            // Create an image list for the machines view.
            ImageList computersImageList = new ImageList() { ImageSize = new Size(16, 16) };
            // Just in case for some reason we will have a "not available machines item"
            computersImageList.Images.Add("machine", Resources.Disabled);
            machinesList.SmallImageList = computersImageList;
            machinesList.LargeImageList = computersImageList;

            machinesList.View = View.Details;

            selectedMachinesList.SmallImageList = computersImageList;
            selectedMachinesList.LargeImageList = computersImageList;
            selectedMachinesList.View = View.Details;

            // There are no machines available.
            if ((machines == null) || (machines.Count <= 0))
            {
                machinesList.Items.Add("There are no machines available.", "machine");
                // Disable the buttons
                addMachineBtn.Enabled = removeMachineBtn.Enabled = addAllMachineBtn.Enabled = removeAllMachineBtn.Enabled = false;
                _machinesIsNotAvailable = true;
                return;
            }
            // Fill in the list
            foreach (paMachineRecord machine in machines)
            {
                // Add the machines
                ListViewItem oMachineLVI = new ListViewItem(machine.sName, "machine");
                // SetProperties casts this Tag straight to Guid, so every real item in either list
                // must carry the machine's Guid here.
                oMachineLVI.Tag = machine.oGuid;
                machinesList.Items.Add(oMachineLVI);
            }
        }

        /// <summary>
        /// This function collects all available remote machines and returns a list of them
        /// </summary>
        public List<paMachineRecord> EnumNetworkMachines()
        {
            ZalriVioUIManager controlUiManager;
            // The UI manager is looked up by the key "uiManager" among the factory's stored
            // objects. If it is missing or of another type, an empty list is returned, which
            // FillMachinesList shows as the placeholder row.
            controlUiManager = InstructionFactory.CreateFactory().GetStoredObject("uiManager") as ZalriVioUIManager;

            if (controlUiManager == null)
            {
                return new List<paMachineRecord>();
            }
            List<paRepositoryRecord> oMachines = controlUiManager.Engine.FolderTree.RootFolder.ExtractRecordsWithNoFolders();
            List<paMachineRecord> machines = new List<paMachineRecord>();
            foreach (paRepositoryRecord oRepository in oMachines)
            {
                paMachineRecord oMachineRec = oRepository as paMachineRecord;
                if (oMachineRec != null)
                {
                    // Keeps only machines whose state is none of Ready, Pending or
                    // Different_Agent_Console_Version. For example, a record in Ready state is
                    // left out, while a record in any other state is listed.
                    if ((oMachineRec.eState != eClientState.Ready) && (oMachineRec.eState != eClientState.Pending) && (oMachineRec.eState != eClientState.Different_Agent_Console_Version))
                    {
                        machines.Add(oMachineRec);
                    }
                }
            }

            return machines;
        }
        #endregion

        #region IActionUIComponent
        public Image Image
        {
            get
            {
                return _image;
            }
            set
            {
                _image = value;
            }
        }

        public void SetProperties(ActionConfig oActionConfig)
        {
            List<Guid> selectedMachineGuids = new List<Guid>();
            foreach (ListViewItem item in selectedMachinesList.Items)
            {
                // The Guids come out in the list's display order, which is ascending by machine
                // name because the list is sorted.
                selectedMachineGuids.Add((Guid)item.Tag);
            }
            oActionConfig.SetProperty("machineRecords", selectedMachineGuids);
        }

        /// <summary>
        /// Returns true or throws with a user-facing message; it never returns false.
        /// </summary>
        public bool ValidateProperties(ActionConfig oActionConfig)
        {
            // No machines in list.
            if (_machinesIsNotAvailable)
                return true;
            if (selectedMachinesList.Items.Count > 0)
                return true;
            throw new Exception("Please select machines to send a wake on LAN signal.");

        }

        /// <summary>
        /// No stored "machineRecords" selection is restored here, so reopening the action starts
        /// with an empty selected list and every machine on the left.
        /// </summary>
        public void InitFormPropertyBag(InitActionUIArgs args)
        {


        }
        #endregion

        #region Buttons Event Handler
        private void addMachineBtn_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem oSelectedMachine in machinesList.SelectedItems)
            {
                // The item is cloned because a ListViewItem can belong to only one ListView at a
                // time; the original is then removed from the source list.
                ListViewItem oTobeMachine = oSelectedMachine.Clone() as ListViewItem;
                selectedMachinesList.Items.Add(oTobeMachine);
                oSelectedMachine.Remove();
            }
        }

        private void addAllMachineBtn_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem oSelectedMachine in machinesList.Items)
            {
                ListViewItem oTobeMachine = oSelectedMachine.Clone() as ListViewItem;
                selectedMachinesList.Items.Add(oTobeMachine);
                oSelectedMachine.Remove();
            }
        }

        private void removeAllMachineBtn_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem oSelectedMachine in selectedMachinesList.Items)
            {
                ListViewItem oTobeMachine = oSelectedMachine.Clone() as ListViewItem;
                machinesList.Items.Add(oTobeMachine);
                oSelectedMachine.Remove();
            }
        }

        private void removeMachineBtn_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem oSelectedMachine in selectedMachinesList.SelectedItems)
            {
                ListViewItem oTobeMachine = oSelectedMachine.Clone() as ListViewItem;
                machinesList.Items.Add(oTobeMachine);
                oSelectedMachine.Remove();
            }
        }

        private void machinesList_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Acts only when exactly one item is selected and the list holds real machines, so the
            // placeholder row can never reach the selected list.
            if (!_machinesIsNotAvailable && machinesList.SelectedItems.Count == 1)
            {
                // Add the item to the selected machines list, and remove it from the users machines list.
                foreach (ListViewItem oSelectedMachine in machinesList.SelectedItems)
                {
                    ListViewItem oTobeMachine = oSelectedMachine.Clone() as ListViewItem;
                    selectedMachinesList.Items.Add(oTobeMachine);
                    oSelectedMachine.Remove();
                }
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.machinesList = new System.Windows.Forms.ListView();
            this.chOnlyOne = new System.Windows.Forms.ColumnHeader();
            this.removeAllMachineBtn = new DevComponents.DotNetBar.ButtonX();
            this.addAllMachineBtn = new DevComponents.DotNetBar.ButtonX();
            this.selectedMachinesList = new System.Windows.Forms.ListView();
            this.chMachines = new System.Windows.Forms.ColumnHeader();
            this.addMachineBtn = new DevComponents.DotNetBar.ButtonX();
            this.removeMachineBtn = new DevComponents.DotNetBar.ButtonX();
            this.SuspendLayout();
            // 
            // machinesList
            // 
            this.machinesList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chOnlyOne});
            this.machinesList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.machinesList.Location = new System.Drawing.Point(3, 3);
            this.machinesList.Name = "machinesList";
            this.machinesList.Size = new System.Drawing.Size(272, 198);
            this.machinesList.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.machinesList.TabIndex = 30;
            this.machinesList.UseCompatibleStateImageBehavior = false;
            this.machinesList.View = System.Windows.Forms.View.Details;
            this.machinesList.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.machinesList_MouseDoubleClick);
            // 
            // chOnlyOne
            // 
            this.chOnlyOne.Text = "Machine";
            this.chOnlyOne.Width = 250;
            // 
            // removeAllMachineBtn
            // 
            this.removeAllMachineBtn.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.removeAllMachineBtn.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            this.removeAllMachineBtn.Location = new System.Drawing.Point(281, 143);
            this.removeAllMachineBtn.Name = "removeAllMachineBtn";
            this.removeAllMachineBtn.Size = new System.Drawing.Size(88, 23);
            this.removeAllMachineBtn.TabIndex = 35;
            this.removeAllMachineBtn.Text = "< Remove All";
            this.removeAllMachineBtn.Click += new System.EventHandler(this.removeAllMachineBtn_Click);
            // 
            // addAllMachineBtn
            // 
            this.addAllMachineBtn.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.addAllMachineBtn.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            this.addAllMachineBtn.Location = new System.Drawing.Point(281, 62);
            this.addAllMachineBtn.Name = "addAllMachineBtn";
            this.addAllMachineBtn.Size = new System.Drawing.Size(88, 23);
            this.addAllMachineBtn.TabIndex = 34;
            this.addAllMachineBtn.Text = "Add All >";
            this.addAllMachineBtn.Click += new System.EventHandler(this.addAllMachineBtn_Click);
            // 
            // selectedMachinesList
            // 
            this.selectedMachinesList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chMachines});
            this.selectedMachinesList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.selectedMachinesList.Location = new System.Drawing.Point(375, 3);
            this.selectedMachinesList.Name = "selectedMachinesList";
            this.selectedMachinesList.Size = new System.Drawing.Size(254, 198);
            this.selectedMachinesList.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.selectedMachinesList.TabIndex = 33;
            this.selectedMachinesList.UseCompatibleStateImageBehavior = false;
            this.selectedMachinesList.View = System.Windows.Forms.View.Details;
            // 
            // chMachines
            // 
            this.chMachines.Text = "Machine";
            this.chMachines.Width = 250;
            // 
            // addMachineBtn
            // 
            this.addMachineBtn.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.addMachineBtn.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            this.addMachineBtn.Location = new System.Drawing.Point(281, 33);
            this.addMachineBtn.Name = "addMachineBtn";
            this.addMachineBtn.Size = new System.Drawing.Size(88, 23);
            this.addMachineBtn.TabIndex = 31;
            this.addMachineBtn.Text = "Add >";
            this.addMachineBtn.Click += new System.EventHandler(this.addMachineBtn_Click);
            // 
            // removeMachineBtn
            // 
            this.removeMachineBtn.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.removeMachineBtn.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            this.removeMachineBtn.Location = new System.Drawing.Point(281, 114);
            this.removeMachineBtn.Name = "removeMachineBtn";
            this.removeMachineBtn.Size = new System.Drawing.Size(88, 23);
            this.removeMachineBtn.TabIndex = 32;
            this.removeMachineBtn.Text = "< Remove";
            this.removeMachineBtn.Click += new System.EventHandler(this.removeMachineBtn_Click);
            // 
            // ucSendWakeOnLANsignal
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.machinesList);
            this.Controls.Add(this.removeAllMachineBtn);
            this.Controls.Add(this.addAllMachineBtn);
            this.Controls.Add(this.selectedMachinesList);
            this.Controls.Add(this.addMachineBtn);
            this.Controls.Add(this.removeMachineBtn);
            this.Name = "ucSendWakeOnLANsignal";
            this.Size = new System.Drawing.Size(639, 205);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.ListView machinesList;
        private System.Windows.Forms.ColumnHeader chOnlyOne;
        private DevComponents.DotNetBar.ButtonX removeAllMachineBtn;
        private DevComponents.DotNetBar.ButtonX addAllMachineBtn;
        private System.Windows.Forms.ListView selectedMachinesList;
        private System.Windows.Forms.ColumnHeader chMachines;
        private DevComponents.DotNetBar.ButtonX addMachineBtn;
        private DevComponents.DotNetBar.ButtonX removeMachineBtn;
        #endregion
    }
}
