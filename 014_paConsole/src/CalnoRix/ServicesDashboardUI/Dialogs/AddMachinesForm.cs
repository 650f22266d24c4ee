/*
 * A dialog for picking machines: it moves names between an available list and a selected list, and
 * on OK returns the selected ones as provider descriptors. Callers must run Init after
 * construction to fill the available list. The add and remove handlers move items between the two
 * lists and re-add each one with the shared "machine" icon. OK is reached through the OK button,
 * Enter or Ctrl+O, and only that path sets Machines and a DialogResult of OK.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Linq;
using System.ComponentModel;
using DevComponents.DotNetBar.Metro;
using paConsole.UI;

namespace CalnoRix.ServicesDashboardUI.Dialogs
{
	public class AddMachinesForm : DevComponents.DotNetBar.Metro.MetroForm
	{
        private IContainer components;
        private DevComponents.DotNetBar.ButtonX cancelBtn;
        private DevComponents.DotNetBar.ButtonX executeBtn;
        private DevComponents.DotNetBar.ButtonX removeAllMachineBtn;
        private DevComponents.DotNetBar.ButtonX addAllMachineBtn;
        private ColumnHeader MachineC;
        private DevComponents.DotNetBar.ButtonX removeMachineBtn;
        private DevComponents.DotNetBar.ButtonX addMachineBtn;
        private ColumnHeader Machine;
        private DevComponents.DotNetBar.PanelEx panelEx1;
        protected ListView selectedMachinesList;
        protected ListView machinesList;

        public Dashboards.Shared.ProviderDescriptor[] Machines { get; set; }

		public AddMachinesForm()
		{
			InitializeComponent();
			
			// Preset to Cancel, so closing the window any way other than OK reports Cancel to the
			// caller.
			DialogResult = System.Windows.Forms.DialogResult.Cancel;

            // Both lists share one image list. Items added with the key "machine" show the icon in
            // either list, so an item keeps its icon when it moves.
            var imageList = new ImageList {ImageSize = new Size(16, 16)};
            imageList.Images.Add("machine", paConsole.UI.Properties.Resources.connected);

            machinesList.SmallImageList = imageList;
            machinesList.LargeImageList = imageList;
            machinesList.View = View.Details;

            selectedMachinesList.SmallImageList = imageList;
            selectedMachinesList.LargeImageList = imageList;
            selectedMachinesList.View = View.Details;
		}

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(AddMachinesForm));
            cancelBtn = new DevComponents.DotNetBar.ButtonX();
            executeBtn = new DevComponents.DotNetBar.ButtonX();
            removeAllMachineBtn = new DevComponents.DotNetBar.ButtonX();
            addAllMachineBtn = new DevComponents.DotNetBar.ButtonX();
            selectedMachinesList = new ListView();
            MachineC = new ColumnHeader();
            removeMachineBtn = new DevComponents.DotNetBar.ButtonX();
            addMachineBtn = new DevComponents.DotNetBar.ButtonX();
            machinesList = new ListView();
            Machine = new ColumnHeader();
            panelEx1 = new DevComponents.DotNetBar.PanelEx();
            panelEx1.SuspendLayout();
            SuspendLayout();

            cancelBtn.AccessibleRole = AccessibleRole.PushButton;
            cancelBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            cancelBtn.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            cancelBtn.Location = new Point(439, 225);
            cancelBtn.Name = "cancelBtn";
            cancelBtn.Size = new Size(75, 23);
            cancelBtn.TabIndex = 5;
            cancelBtn.Text = "&Cancel";
            cancelBtn.Click += CancelBtnClick;

            executeBtn.AccessibleRole = AccessibleRole.PushButton;
            executeBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            executeBtn.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            executeBtn.Location = new Point(358, 225);
            executeBtn.Name = "executeBtn";
            executeBtn.Size = new Size(75, 23);
            executeBtn.TabIndex = 3;
            executeBtn.Text = "&OK";
            executeBtn.Click += ExecuteBtnClick;

            removeAllMachineBtn.AccessibleRole = AccessibleRole.PushButton;
            removeAllMachineBtn.Anchor = AnchorStyles.Top;
            removeAllMachineBtn.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            removeAllMachineBtn.Location = new Point(221, 152);
            removeAllMachineBtn.Name = "removeAllMachineBtn";
            removeAllMachineBtn.Size = new Size(88, 23);
            removeAllMachineBtn.TabIndex = 23;
            removeAllMachineBtn.Text = "< Remove All";
            removeAllMachineBtn.Click += RemoveAllMachineBtnClick;

            addAllMachineBtn.AccessibleRole = AccessibleRole.PushButton;
            addAllMachineBtn.Anchor = AnchorStyles.Top;
            addAllMachineBtn.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            addAllMachineBtn.Location = new Point(221, 71);
            addAllMachineBtn.Name = "addAllMachineBtn";
            addAllMachineBtn.Size = new Size(88, 23);
            addAllMachineBtn.TabIndex = 22;
            addAllMachineBtn.Text = "Add All >";
            addAllMachineBtn.Click += AddAllMachineBtnClick;

            selectedMachinesList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            selectedMachinesList.Columns.AddRange(new[] { MachineC });
            selectedMachinesList.HeaderStyle = ColumnHeaderStyle.None;
            selectedMachinesList.Location = new Point(315, 12);
            selectedMachinesList.Name = "selectedMachinesList";
            selectedMachinesList.Size = new Size(199, 198);
            selectedMachinesList.Sorting = SortOrder.Ascending;
            selectedMachinesList.TabIndex = 21;
            selectedMachinesList.UseCompatibleStateImageBehavior = false;
            selectedMachinesList.View = View.Details;

            MachineC.Text = "Machine";
            MachineC.Width = 150;

            removeMachineBtn.AccessibleRole = AccessibleRole.PushButton;
            removeMachineBtn.Anchor = AnchorStyles.Top;
            removeMachineBtn.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            removeMachineBtn.Location = new Point(221, 123);
            removeMachineBtn.Name = "removeMachineBtn";
            removeMachineBtn.Size = new Size(88, 23);
            removeMachineBtn.TabIndex = 20;
            removeMachineBtn.Text = "< Remove";
            removeMachineBtn.Click += RemoveMachineBtnClick;

            addMachineBtn.AccessibleRole = AccessibleRole.PushButton;
            addMachineBtn.Anchor = AnchorStyles.Top;
            addMachineBtn.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            addMachineBtn.Location = new Point(221, 42);
            addMachineBtn.Name = "addMachineBtn";
            addMachineBtn.Size = new Size(88, 23);
            addMachineBtn.TabIndex = 19;
            addMachineBtn.Text = "Add >";
            addMachineBtn.Click += AddMachineBtnClick;

            machinesList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            machinesList.Columns.AddRange(new[] { Machine });
            machinesList.HeaderStyle = ColumnHeaderStyle.None;
            machinesList.Location = new Point(12, 12);
            machinesList.Name = "machinesList";
            machinesList.Size = new Size(203, 198);
            machinesList.Sorting = SortOrder.Ascending;
            machinesList.TabIndex = 18;
            machinesList.UseCompatibleStateImageBehavior = false;
            machinesList.View = View.Details;

            Machine.Text = "Machine";
            Machine.Width = 150;

            panelEx1.CanvasColor = SystemColors.Control;
            panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            panelEx1.Controls.Add(machinesList);
            panelEx1.Controls.Add(removeAllMachineBtn);
            panelEx1.Controls.Add(executeBtn);
            panelEx1.Controls.Add(addAllMachineBtn);
            panelEx1.Controls.Add(cancelBtn);
            panelEx1.Controls.Add(selectedMachinesList);
            panelEx1.Controls.Add(addMachineBtn);
            panelEx1.Controls.Add(removeMachineBtn);
            panelEx1.Dock = DockStyle.Fill;
            panelEx1.Location = new Point(0, 0);
            panelEx1.Name = "panelEx1";
            panelEx1.Size = new Size(529, 259);
            panelEx1.Style.Alignment = StringAlignment.Center;
            panelEx1.Style.BackColor1.Color = Color.Gainsboro;
            panelEx1.Style.BackColor2.Color = Color.Gainsboro;
            panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            panelEx1.Style.GradientAngle = 90;
            panelEx1.TabIndex = 24;

            AcceptButton = executeBtn;
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.Gainsboro;
            CancelButton = cancelBtn;
            ClientSize = new Size(529, 259);
            Controls.Add(panelEx1);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Icon = (Icon)resources.GetObject("$this.Icon");
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AddMachinesForm";
            ShowInTaskbar = false;
            Text = "Add Machine";
            panelEx1.ResumeLayout(false);
            ResumeLayout(false);
        }
        
        /// <summary>
        /// Fills the available list with network machines whose names are not already keys in
        /// oldInstance. oldInstance must not be null, because ContainsKey is called on it for every
        /// machine.
        /// </summary>
        public void Init(System.Collections.Generic.Dictionary<string, string> oldInstance)
        {
            var machines = CalnoRix.ServicesDashboardShared.ServicesProvider.Provider.EnumNetworkMachines();

            foreach (var machine in machines)
            {
                if (oldInstance.ContainsKey(machine)) continue;
                    machinesList.Items.Add(machine, "machine");
            }
            
            // With nothing to offer, two placeholder rows make up a message and every action
            // button is disabled. The second row has no image key, so it shows without an icon.
            if(machinesList.Items.Count==0)
            {
                machinesList.Items.Add("There are no", "machine");
                machinesList.Items.Add("available hives to add.");
                
                executeBtn.Enabled = addAllMachineBtn.Enabled = addMachineBtn.Enabled = removeAllMachineBtn.Enabled = removeMachineBtn.Enabled = false;
            }
        }

        void ExecuteBtnClick(object sender, EventArgs e)
        {
            // Builds one descriptor per selected row, with Name set from the row text. An empty
            // selection yields an empty array, not null.
            Machines = selectedMachinesList.Items.Cast<ListViewItem>().Select(machine => new Dashboards.Shared.ProviderDescriptor() { Name = machine.Text }).ToArray();

            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }

        void CancelBtnClick(object sender, EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
        }

        
        void AddMachineBtnClick(object sender, EventArgs e)
        {
            // Each moved item is re-added by text to the other list, which is sorted ascending,
            // and then removed from its source list.
            foreach (ListViewItem machine in machinesList.SelectedItems)
            {
                selectedMachinesList.Items.Add(machine.Text, "machine");
                machine.Remove();
            }
        }

        void AddAllMachineBtnClick(object sender, EventArgs e)
        {
            foreach (ListViewItem machine in machinesList.Items)
            {
                selectedMachinesList.Items.Add(machine.Text, "machine");
                machine.Remove();
            }

        }

        void RemoveMachineBtnClick(object sender, EventArgs e)
        {
            foreach (ListViewItem machine in selectedMachinesList.SelectedItems)
            {
                machinesList.Items.Add(machine.Text, "machine");
                machine.Remove();
            }
        }

        void RemoveAllMachineBtnClick(object sender, EventArgs e)
        {
            foreach (ListViewItem machine in selectedMachinesList.Items)
            {
                machinesList.Items.Add(machine.Text, "machine");
                machine.Remove();
            }

        }
        
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Ctrl+O and Ctrl+C run the OK and Cancel handlers directly. Returning true marks the
            // key as handled, so it goes no further.
            if (keyData == (Keys.Control | Keys.O))
            {
				ExecuteBtnClick(null, null);
				return true;
			}
			
			if (keyData == (Keys.Control | Keys.C))
			{
				CancelBtnClick(null, null);
				return true;
			}

			return base.ProcessCmdKey(ref msg, keyData);
		}
	}
}
