namespace Dashboards.GUI
{
    partial class AddComputersForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private DevComponents.DotNetBar.ButtonX cancelBtn;
        private DevComponents.DotNetBar.ButtonX executeBtn;
        private DevComponents.DotNetBar.ButtonX addMachineBtn;
        private System.Windows.Forms.ColumnHeader instanceHeader;
        private DevComponents.DotNetBar.ButtonX removeMachineBtn;
        private DevComponents.DotNetBar.ButtonX addAllMachineBtn;
        private System.Windows.Forms.ColumnHeader instancesListHeader;
        private DevComponents.DotNetBar.ButtonX removeAllMachineBtn;
        private DevComponents.DotNetBar.PanelEx panelEx1;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddComputersForm));
            this.cancelBtn = new DevComponents.DotNetBar.ButtonX();
            this.executeBtn = new DevComponents.DotNetBar.ButtonX();
            this.removeAllMachineBtn = new DevComponents.DotNetBar.ButtonX();
            this.addAllMachineBtn = new DevComponents.DotNetBar.ButtonX();
            this.selectedInstancesList = new System.Windows.Forms.ListView();
            this.instancesListHeader = new System.Windows.Forms.ColumnHeader();
            this.removeMachineBtn = new DevComponents.DotNetBar.ButtonX();
            this.addMachineBtn = new DevComponents.DotNetBar.ButtonX();
            this.instancesList = new System.Windows.Forms.ListView();
            this.instanceHeader = new System.Windows.Forms.ColumnHeader();
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.metroStyleManager1 = new DevComponents.DotNetBar.StyleManagerAmbient(this.components);
            this.panelEx1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cancelBtn
            // 
            this.cancelBtn.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.cancelBtn.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.cancelBtn.ColorTable = DevComponents.DotNetBar.eButtonColor.Office2007WithBackground;
            this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelBtn.Location = new System.Drawing.Point(721, 318);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new System.Drawing.Size(75, 23);
            this.cancelBtn.TabIndex = 5;
            this.cancelBtn.Text = "&Cancel";
            this.cancelBtn.Click += new System.EventHandler(this.CancelClick);
            // 
            // executeBtn
            // 
            this.executeBtn.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.executeBtn.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.executeBtn.ColorTable = DevComponents.DotNetBar.eButtonColor.Office2007WithBackground;
            this.executeBtn.Location = new System.Drawing.Point(640, 318);
            this.executeBtn.Name = "executeBtn";
            this.executeBtn.Size = new System.Drawing.Size(75, 23);
            this.executeBtn.TabIndex = 3;
            this.executeBtn.Text = "&OK";
            this.executeBtn.Click += new System.EventHandler(this.ExecuteClick);
            // 
            // removeAllMachineBtn
            // 
            this.removeAllMachineBtn.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.removeAllMachineBtn.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.removeAllMachineBtn.ColorTable = DevComponents.DotNetBar.eButtonColor.Office2007WithBackground;
            this.removeAllMachineBtn.Location = new System.Drawing.Point(360, 183);
            this.removeAllMachineBtn.Name = "removeAllMachineBtn";
            this.removeAllMachineBtn.Size = new System.Drawing.Size(88, 23);
            this.removeAllMachineBtn.TabIndex = 23;
            this.removeAllMachineBtn.Text = "< Remove All";
            this.removeAllMachineBtn.Click += new System.EventHandler(this.RemoveAllMachineBtnClick);
            // 
            // addAllMachineBtn
            // 
            this.addAllMachineBtn.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.addAllMachineBtn.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.addAllMachineBtn.ColorTable = DevComponents.DotNetBar.eButtonColor.Office2007WithBackground;
            this.addAllMachineBtn.Location = new System.Drawing.Point(360, 102);
            this.addAllMachineBtn.Name = "addAllMachineBtn";
            this.addAllMachineBtn.Size = new System.Drawing.Size(88, 23);
            this.addAllMachineBtn.TabIndex = 22;
            this.addAllMachineBtn.Text = "Add All >";
            this.addAllMachineBtn.Click += new System.EventHandler(this.AddAllMachineClick);
            // 
            // selectedInstancesList
            // 
            this.selectedInstancesList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.selectedInstancesList.BackColor = System.Drawing.Color.White;
            this.selectedInstancesList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.instancesListHeader});
            this.selectedInstancesList.ForeColor = System.Drawing.Color.Black;
            this.selectedInstancesList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.selectedInstancesList.HideSelection = false;
            this.selectedInstancesList.Location = new System.Drawing.Point(456, 12);
            this.selectedInstancesList.Name = "selectedInstancesList";
            this.selectedInstancesList.Size = new System.Drawing.Size(342, 291);
            this.selectedInstancesList.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.selectedInstancesList.TabIndex = 21;
            this.selectedInstancesList.UseCompatibleStateImageBehavior = false;
            this.selectedInstancesList.View = System.Windows.Forms.View.List;
            // 
            // instancesListHeader
            // 
            this.instancesListHeader.Text = "Machine";
            this.instancesListHeader.Width = 300;
            // 
            // removeMachineBtn
            // 
            this.removeMachineBtn.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.removeMachineBtn.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.removeMachineBtn.ColorTable = DevComponents.DotNetBar.eButtonColor.Office2007WithBackground;
            this.removeMachineBtn.Location = new System.Drawing.Point(360, 154);
            this.removeMachineBtn.Name = "removeMachineBtn";
            this.removeMachineBtn.Size = new System.Drawing.Size(88, 23);
            this.removeMachineBtn.TabIndex = 20;
            this.removeMachineBtn.Text = "< Remove";
            this.removeMachineBtn.Click += new System.EventHandler(this.RemoveMachineClick);
            // 
            // addMachineBtn
            // 
            this.addMachineBtn.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.addMachineBtn.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.addMachineBtn.ColorTable = DevComponents.DotNetBar.eButtonColor.Office2007WithBackground;
            this.addMachineBtn.Location = new System.Drawing.Point(360, 73);
            this.addMachineBtn.Name = "addMachineBtn";
            this.addMachineBtn.Size = new System.Drawing.Size(88, 23);
            this.addMachineBtn.TabIndex = 19;
            this.addMachineBtn.Text = "Add >";
            this.addMachineBtn.Click += new System.EventHandler(this.AddMachineClick);
            // 
            // instancesList
            // 
            this.instancesList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.instancesList.BackColor = System.Drawing.Color.White;
            this.instancesList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.instanceHeader});
            this.instancesList.ForeColor = System.Drawing.Color.Black;
            this.instancesList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.instancesList.HideSelection = false;
            this.instancesList.Location = new System.Drawing.Point(12, 12);
            this.instancesList.Name = "instancesList";
            this.instancesList.Size = new System.Drawing.Size(342, 291);
            this.instancesList.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.instancesList.TabIndex = 18;
            this.instancesList.UseCompatibleStateImageBehavior = false;
            this.instancesList.View = System.Windows.Forms.View.List;
            this.instancesList.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.ListView_MouseDoubleClick);
            // 
            // instanceHeader
            // 
            this.instanceHeader.Text = "Machine";
            this.instanceHeader.Width = 300;
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelEx1.Controls.Add(this.instancesList);
            this.panelEx1.Controls.Add(this.removeAllMachineBtn);
            this.panelEx1.Controls.Add(this.executeBtn);
            this.panelEx1.Controls.Add(this.addAllMachineBtn);
            this.panelEx1.Controls.Add(this.cancelBtn);
            this.panelEx1.Controls.Add(this.selectedInstancesList);
            this.panelEx1.Controls.Add(this.addMachineBtn);
            this.panelEx1.Controls.Add(this.removeMachineBtn);
            this.panelEx1.DisabledBackColor = System.Drawing.Color.Empty;
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.metroStyleManager1.SetEnableAmbientSettings(this.panelEx1, DevComponents.DotNetBar.eAmbientSettings.None);
            this.panelEx1.Location = new System.Drawing.Point(0, 0);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(811, 352);
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.Color = System.Drawing.Color.White;
            this.panelEx1.Style.BackColor2.Color = System.Drawing.Color.White;
            this.panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 24;
            // 
            // AddComputersForm
            // 
            this.AcceptButton = this.executeBtn;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.cancelBtn;
            this.ClientSize = new System.Drawing.Size(811, 352);
            this.Controls.Add(this.panelEx1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddComputersForm";
            this.ShowInTaskbar = false;
            this.Text = "Add Machine";
            this.panelEx1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private DevComponents.DotNetBar.StyleManagerAmbient metroStyleManager1;

        #endregion Windows Form Designer generated code
    }
}
