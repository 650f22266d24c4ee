namespace paConsole.UI.IncidentTriggers.AddEditTrigger.FollowupActions
{
    partial class ucOrganizationUsersSelections
    {
        private System.ComponentModel.IContainer components;
        private DevComponents.DotNetBar.PanelEx panelEx1;
        protected System.Windows.Forms.ListView usersList;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ImageList imageList1;
        private DevComponents.DotNetBar.ButtonX removeAllMachineBtn;
        private DevComponents.DotNetBar.ButtonX addAllMachineBtn;
        protected System.Windows.Forms.ListView selectedUsersList;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private DevComponents.DotNetBar.ButtonX addMachineBtn;
        private DevComponents.DotNetBar.ButtonX removeMachineBtn;
        private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel1;
        private DevComponents.DotNetBar.LabelX labelX1;
        private DevComponents.DotNetBar.LabelX labelX2;
        private DevComponents.DotNetBar.ButtonX btnRefresh;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucOrganizationUsersSelections));
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.transparentTableLayoutPanel1 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
            this.usersList = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.addMachineBtn = new DevComponents.DotNetBar.ButtonX();
            this.addAllMachineBtn = new DevComponents.DotNetBar.ButtonX();
            this.removeMachineBtn = new DevComponents.DotNetBar.ButtonX();
            this.removeAllMachineBtn = new DevComponents.DotNetBar.ButtonX();
            this.selectedUsersList = new System.Windows.Forms.ListView();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.labelX2 = new DevComponents.DotNetBar.LabelX();
            this.btnRefresh = new DevComponents.DotNetBar.ButtonX();
            this.panelEx1.SuspendLayout();
            this.transparentTableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelEx1.Controls.Add(this.transparentTableLayoutPanel1);
            this.panelEx1.DisabledBackColor = System.Drawing.Color.Empty;
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEx1.Location = new System.Drawing.Point(0, 0);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(397, 216);
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.Color = System.Drawing.Color.White;
            this.panelEx1.Style.BackColor2.Color = System.Drawing.Color.White;
            this.panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 1;
            // 
            // transparentTableLayoutPanel1
            // 
            this.transparentTableLayoutPanel1.ColumnCount = 7;
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 9F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 11F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 9F));
            this.transparentTableLayoutPanel1.Controls.Add(this.usersList, 1, 2);
            this.transparentTableLayoutPanel1.Controls.Add(this.addMachineBtn, 3, 3);
            this.transparentTableLayoutPanel1.Controls.Add(this.addAllMachineBtn, 3, 5);
            this.transparentTableLayoutPanel1.Controls.Add(this.removeMachineBtn, 3, 7);
            this.transparentTableLayoutPanel1.Controls.Add(this.removeAllMachineBtn, 3, 9);
            this.transparentTableLayoutPanel1.Controls.Add(this.selectedUsersList, 5, 2);
            this.transparentTableLayoutPanel1.Controls.Add(this.labelX1, 1, 1);
            this.transparentTableLayoutPanel1.Controls.Add(this.labelX2, 5, 1);
            this.transparentTableLayoutPanel1.Controls.Add(this.btnRefresh, 2, 1);
            this.transparentTableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.transparentTableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.transparentTableLayoutPanel1.Name = "transparentTableLayoutPanel1";
            this.transparentTableLayoutPanel1.RowCount = 12;
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 14F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 44F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.transparentTableLayoutPanel1.Size = new System.Drawing.Size(397, 216);
            this.transparentTableLayoutPanel1.TabIndex = 8;
            // 
            // usersList
            // 
            this.usersList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.usersList.BackColor = System.Drawing.Color.White;
            this.usersList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.usersList.ForeColor = System.Drawing.Color.Black;
            this.usersList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.usersList.LargeImageList = this.imageList1;
            this.usersList.Location = new System.Drawing.Point(11, 24);
            this.usersList.Name = "usersList";
            this.transparentTableLayoutPanel1.SetRowSpan(this.usersList, 8);
            this.usersList.Size = new System.Drawing.Size(124, 183);
            this.usersList.SmallImageList = this.imageList1;
            this.usersList.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.usersList.TabIndex = 0;
            this.usersList.UseCompatibleStateImageBehavior = false;
            this.usersList.View = System.Windows.Forms.View.List;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Machine";
            this.columnHeader1.Width = 300;
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "user_green.png");
            // 
            // addMachineBtn
            // 
            this.addMachineBtn.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.addMachineBtn.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.addMachineBtn.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.addMachineBtn.Location = new System.Drawing.Point(153, 38);
            this.addMachineBtn.Name = "addMachineBtn";
            this.addMachineBtn.Size = new System.Drawing.Size(88, 23);
            this.addMachineBtn.TabIndex = 2;
            this.addMachineBtn.Text = "Add >";
            this.addMachineBtn.Click += new System.EventHandler(this.btnAddUsers_Click);
            // 
            // addAllMachineBtn
            // 
            this.addAllMachineBtn.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.addAllMachineBtn.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.addAllMachineBtn.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.addAllMachineBtn.Location = new System.Drawing.Point(153, 75);
            this.addAllMachineBtn.Name = "addAllMachineBtn";
            this.addAllMachineBtn.Size = new System.Drawing.Size(88, 23);
            this.addAllMachineBtn.TabIndex = 3;
            this.addAllMachineBtn.Text = "Add All >";
            this.addAllMachineBtn.Click += new System.EventHandler(this.AddAllUsers_Click);
            // 
            // removeMachineBtn
            // 
            this.removeMachineBtn.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.removeMachineBtn.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.removeMachineBtn.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.removeMachineBtn.Location = new System.Drawing.Point(153, 131);
            this.removeMachineBtn.Name = "removeMachineBtn";
            this.removeMachineBtn.Size = new System.Drawing.Size(88, 23);
            this.removeMachineBtn.TabIndex = 4;
            this.removeMachineBtn.Text = "< Remove";
            this.removeMachineBtn.Click += new System.EventHandler(this.removeUsers_Click);
            // 
            // removeAllMachineBtn
            // 
            this.removeAllMachineBtn.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.removeAllMachineBtn.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.removeAllMachineBtn.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.removeAllMachineBtn.Location = new System.Drawing.Point(153, 169);
            this.removeAllMachineBtn.Name = "removeAllMachineBtn";
            this.removeAllMachineBtn.Size = new System.Drawing.Size(88, 23);
            this.removeAllMachineBtn.TabIndex = 5;
            this.removeAllMachineBtn.Text = "< Remove All";
            this.removeAllMachineBtn.Click += new System.EventHandler(this.removeAllUsers);
            // 
            // selectedUsersList
            // 
            this.selectedUsersList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.selectedUsersList.BackColor = System.Drawing.Color.White;
            this.selectedUsersList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader2});
            this.selectedUsersList.ForeColor = System.Drawing.Color.Black;
            this.selectedUsersList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.selectedUsersList.LargeImageList = this.imageList1;
            this.selectedUsersList.Location = new System.Drawing.Point(261, 24);
            this.selectedUsersList.Name = "selectedUsersList";
            this.transparentTableLayoutPanel1.SetRowSpan(this.selectedUsersList, 8);
            this.selectedUsersList.Size = new System.Drawing.Size(124, 183);
            this.selectedUsersList.SmallImageList = this.imageList1;
            this.selectedUsersList.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.selectedUsersList.TabIndex = 1;
            this.selectedUsersList.UseCompatibleStateImageBehavior = false;
            this.selectedUsersList.View = System.Windows.Forms.View.List;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Machine";
            this.columnHeader2.Width = 150;
            // 
            // labelX1
            // 
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelX1.Location = new System.Drawing.Point(11, 1);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(124, 17);
            this.labelX1.TabIndex = 6;
            this.labelX1.Text = "Organization users:";
            // 
            // labelX2
            // 
            this.labelX2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelX2.Location = new System.Drawing.Point(261, 1);
            this.labelX2.Name = "labelX2";
            this.labelX2.Size = new System.Drawing.Size(124, 17);
            this.labelX2.TabIndex = 7;
            this.labelX2.Text = "Selected users:";
            // 
            // btnRefresh
            // 
            this.btnRefresh.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnRefresh.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.transparentTableLayoutPanel1.SetColumnSpan(this.btnRefresh, 2);
            this.btnRefresh.FocusCuesEnabled = false;
            this.btnRefresh.Image = Properties.Resources.Refresh_16;
            this.btnRefresh.Location = new System.Drawing.Point(141, 1);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Shape = new DevComponents.DotNetBar.EllipticalShapeDescriptor();
            this.btnRefresh.Size = new System.Drawing.Size(15, 17);
            this.btnRefresh.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnRefresh.TabIndex = 9;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefreshListFromServer_Click);
            // 
            // ucOrganizationUsersSelections
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelEx1);
            this.MinimumSize = new System.Drawing.Size(362, 216);
            this.Name = "ucOrganizationUsersSelections";
            this.Size = new System.Drawing.Size(397, 216);
            this.panelEx1.ResumeLayout(false);
            this.transparentTableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
