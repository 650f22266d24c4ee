namespace ZalriVio.MultiDomainSupport
{
    partial class ucCredentialKeychain
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucCredentialKeychain));
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.pnlTop = new System.Windows.Forms.Panel();
            this.ucLabelHeader1 = new paConsole.UI.Dialogs.GalriRa.ucLabelHeader();
            this.transparentTableLayoutPanel1 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
            this.btnAddCloudCredentials = new DevComponents.DotNetBar.ButtonX();
            this.btnAddCredentialsSet = new DevComponents.DotNetBar.ButtonX();
            this.btnValidate = new DevComponents.DotNetBar.ButtonX();
            this.btnRemove = new DevComponents.DotNetBar.ButtonX();
            this.btnChange = new DevComponents.DotNetBar.ButtonX();
            this.btnAddSSHCredentials = new DevComponents.DotNetBar.ButtonX();
            this.dgvCredentials = new System.Windows.Forms.DataGridView();
            this.Image = new System.Windows.Forms.DataGridViewImageColumn();
            this.IsSharedColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FriendlyName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UserName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UserDomain = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Remove = new paConsole.UI.ActionsUIComponents.DataGridViewDisableButtonColumn();
            this.Edit = new paConsole.UI.ActionsUIComponents.DataGridViewDisableButtonColumn();
            this.ValidateColumn = new paConsole.UI.ActionsUIComponents.DataGridViewDisableButtonColumn();
            this.gridMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addCredentialsSetMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addCloudCredentialsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.changeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.validateMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.styleManagerAmbient1 = new DevComponents.DotNetBar.StyleManagerAmbient(this.components);
            this.dataGridViewImageColumn1 = new System.Windows.Forms.DataGridViewImageColumn();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewDisableButtonColumn1 = new paConsole.UI.ActionsUIComponents.DataGridViewDisableButtonColumn();
            this.dataGridViewDisableButtonColumn2 = new paConsole.UI.ActionsUIComponents.DataGridViewDisableButtonColumn();
            this.dataGridViewDisableButtonColumn3 = new paConsole.UI.ActionsUIComponents.DataGridViewDisableButtonColumn();
            this.superTooltip1 = new DevComponents.DotNetBar.SuperTooltip();
            this.addKeyBasedCredentialsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panelEx1.SuspendLayout();
            this.pnlTop.SuspendLayout();
            this.transparentTableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvCredentials)).BeginInit();
            this.gridMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelEx1.Controls.Add(this.pnlTop);
            this.panelEx1.Controls.Add(this.transparentTableLayoutPanel1);
            this.panelEx1.Controls.Add(this.dgvCredentials);
            this.panelEx1.DisabledBackColor = System.Drawing.Color.Empty;
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEx1.Location = new System.Drawing.Point(0, 0);
            this.panelEx1.Margin = new System.Windows.Forms.Padding(12);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(1227, 731);
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.Color = System.Drawing.Color.White;
            this.panelEx1.Style.BackColor2.Color = System.Drawing.Color.White;
            this.panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 0;
            // 
            // pnlTop
            // 
            this.pnlTop.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(71)))), ((int)(((byte)(91)))));
            this.pnlTop.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pnlTop.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlTop.Controls.Add(this.ucLabelHeader1);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.pnlTop, DevComponents.DotNetBar.eAmbientSettings.Disable);
            this.pnlTop.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(1227, 134);
            this.pnlTop.TabIndex = 5;
            // 
            // ucLabelHeader1
            // 
            this.ucLabelHeader1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(71)))), ((int)(((byte)(91)))));
            this.ucLabelHeader1.Description = resources.GetString("ucLabelHeader1.Description");
            this.ucLabelHeader1.DividerColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(179)))), ((int)(((byte)(193)))));
            this.ucLabelHeader1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucLabelHeader1.Header = "Manage Credential Store ";
            this.ucLabelHeader1.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
            this.ucLabelHeader1.Name = "ucLabelHeader1";
            this.ucLabelHeader1.Size = new System.Drawing.Size(1225, 132);
            this.ucLabelHeader1.TabIndex = 0;
            // 
            // transparentTableLayoutPanel1
            // 
            this.transparentTableLayoutPanel1.ColumnCount = 6;
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 238F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 266F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 300F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 28.84293F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 35.75732F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 35.39975F));
            this.transparentTableLayoutPanel1.Controls.Add(this.btnAddCloudCredentials, 0, 0);
            this.transparentTableLayoutPanel1.Controls.Add(this.btnAddCredentialsSet, 0, 0);
            this.transparentTableLayoutPanel1.Controls.Add(this.btnValidate, 5, 0);
            this.transparentTableLayoutPanel1.Controls.Add(this.btnRemove, 4, 0);
            this.transparentTableLayoutPanel1.Controls.Add(this.btnChange, 3, 0);
            this.transparentTableLayoutPanel1.Controls.Add(this.btnAddSSHCredentials, 1, 0);
            this.transparentTableLayoutPanel1.Location = new System.Drawing.Point(16, 145);
            this.transparentTableLayoutPanel1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.transparentTableLayoutPanel1.Name = "transparentTableLayoutPanel1";
            this.transparentTableLayoutPanel1.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.transparentTableLayoutPanel1.RowCount = 1;
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.transparentTableLayoutPanel1.Size = new System.Drawing.Size(1194, 46);
            this.superTooltip1.SetSuperTooltip(this.transparentTableLayoutPanel1, new DevComponents.DotNetBar.SuperTooltipInfo("", "", "Shared credentials are managed through the monitors settings screen", null, null, DevComponents.DotNetBar.eTooltipColor.White, false, false, new System.Drawing.Size(360, 20)));
            this.transparentTableLayoutPanel1.TabIndex = 0;
            this.transparentTableLayoutPanel1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.tableLayoutPanel1_MouseMove);
            // 
            // btnAddCloudCredentials
            // 
            this.btnAddCloudCredentials.AccessibleRole = System.Windows.Forms.AccessibleRole.CheckButton;
            this.btnAddCloudCredentials.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnAddCloudCredentials.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnAddCloudCredentials.Image = global::paConsole.UI.Properties.Resources.Cloud;
            this.btnAddCloudCredentials.Location = new System.Drawing.Point(246, 10);
            this.btnAddCloudCredentials.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnAddCloudCredentials.Name = "btnAddCloudCredentials";
            this.btnAddCloudCredentials.Size = new System.Drawing.Size(258, 26);
            this.btnAddCloudCredentials.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnAddCloudCredentials.TabIndex = 5;
            this.btnAddCloudCredentials.Text = "Add &Cloud Credentials";
            this.btnAddCloudCredentials.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            this.btnAddCloudCredentials.Click += new System.EventHandler(this.AddCloudCredentialsButtonClick);
            // 
            // btnAddCredentialsSet
            // 
            this.btnAddCredentialsSet.AccessibleRole = System.Windows.Forms.AccessibleRole.CheckButton;
            this.btnAddCredentialsSet.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnAddCredentialsSet.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnAddCredentialsSet.Image = global::paConsole.UI.Properties.Resources.New_Report;
            this.btnAddCredentialsSet.Location = new System.Drawing.Point(8, 10);
            this.btnAddCredentialsSet.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnAddCredentialsSet.Name = "btnAddCredentialsSet";
            this.btnAddCredentialsSet.Size = new System.Drawing.Size(230, 26);
            this.btnAddCredentialsSet.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnAddCredentialsSet.TabIndex = 0;
            this.btnAddCredentialsSet.Text = "&Add Credentials Set";
            this.btnAddCredentialsSet.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            this.btnAddCredentialsSet.TextColor = System.Drawing.Color.Black;
            this.btnAddCredentialsSet.Click += new System.EventHandler(this.btnAddCredentialsSet_Click);
            // 
            // btnValidate
            // 
            this.btnValidate.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnValidate.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnValidate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnValidate.Image = global::paConsole.UI.Properties.Resources.ok_16;
            this.btnValidate.Location = new System.Drawing.Point(1058, 10);
            this.btnValidate.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnValidate.Name = "btnValidate";
            this.btnValidate.Size = new System.Drawing.Size(128, 26);
            this.btnValidate.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnValidate.TabIndex = 3;
            this.btnValidate.Text = "&Validate";
            this.btnValidate.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            this.btnValidate.TextColor = System.Drawing.Color.Black;
            this.btnValidate.Tooltip = "Validate this credentials set";
            this.btnValidate.Click += new System.EventHandler(this.btnValidate_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnRemove.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnRemove.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnRemove.Image = global::paConsole.UI.Properties.Resources.Delete;
            this.btnRemove.Location = new System.Drawing.Point(922, 10);
            this.btnRemove.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(128, 26);
            this.btnRemove.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.superTooltip1.SetSuperTooltip(this.btnRemove, new DevComponents.DotNetBar.SuperTooltipInfo("", "", "Shared credentials are managed through the monitors settings screen", null, null, DevComponents.DotNetBar.eTooltipColor.White, false, false, new System.Drawing.Size(360, 20)));
            this.btnRemove.TabIndex = 2;
            this.btnRemove.Text = "&Remove";
            this.btnRemove.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            this.btnRemove.TextColor = System.Drawing.Color.Black;
            this.btnRemove.Tooltip = "Remove this credentials set from the Credentials Store";
            this.btnRemove.Click += new System.EventHandler(this.RemoveClick);
            // 
            // btnChange
            // 
            this.btnChange.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnChange.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnChange.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnChange.Image = global::paConsole.UI.Properties.Resources.Rename_16;
            this.btnChange.Location = new System.Drawing.Point(812, 10);
            this.btnChange.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnChange.Name = "btnChange";
            this.btnChange.Size = new System.Drawing.Size(102, 26);
            this.btnChange.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.superTooltip1.SetSuperTooltip(this.btnChange, new DevComponents.DotNetBar.SuperTooltipInfo("", "", "Shared credentials are managed through the monitors settings screen", null, null, DevComponents.DotNetBar.eTooltipColor.White, false, false, new System.Drawing.Size(360, 20)));
            this.btnChange.TabIndex = 1;
            this.btnChange.Text = "&Edit";
            this.btnChange.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            this.btnChange.TextColor = System.Drawing.Color.Black;
            this.btnChange.Tooltip = "Edit this credentials set";
            this.btnChange.Click += new System.EventHandler(this.ChangeClick);
            // 
            // btnAddSSHCredentials
            // 
            this.btnAddSSHCredentials.AccessibleRole = System.Windows.Forms.AccessibleRole.CheckButton;
            this.btnAddSSHCredentials.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnAddSSHCredentials.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnAddSSHCredentials.Image = global::paConsole.UI.Properties.Resources.SSH_Creds;
            this.btnAddSSHCredentials.Location = new System.Drawing.Point(512, 10);
            this.btnAddSSHCredentials.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnAddSSHCredentials.Name = "btnAddSSHCredentials";
            this.btnAddSSHCredentials.Size = new System.Drawing.Size(292, 26);
            this.btnAddSSHCredentials.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnAddSSHCredentials.TabIndex = 4;
            this.btnAddSSHCredentials.Text = "Add &Key-Based Credentials";
            this.btnAddSSHCredentials.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            this.btnAddSSHCredentials.Click += new System.EventHandler(this.AddSSHCredentialsButtonClick);
            // 
            // dgvCredentials
            // 
            this.dgvCredentials.AllowUserToAddRows = false;
            this.dgvCredentials.AllowUserToDeleteRows = false;
            this.dgvCredentials.AllowUserToResizeRows = false;
            this.dgvCredentials.BackgroundColor = System.Drawing.Color.White;
            this.dgvCredentials.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvCredentials.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Image,
            this.IsSharedColumn,
            this.FriendlyName,
            this.UserName,
            this.UserDomain,
            this.Remove,
            this.Edit,
            this.ValidateColumn});
            this.dgvCredentials.ContextMenuStrip = this.gridMenu;
            this.dgvCredentials.GridColor = System.Drawing.Color.White;
            this.dgvCredentials.Location = new System.Drawing.Point(16, 200);
            this.dgvCredentials.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.dgvCredentials.Name = "dgvCredentials";
            this.dgvCredentials.ReadOnly = true;
            this.dgvCredentials.RowHeadersVisible = false;
            this.dgvCredentials.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvCredentials.Size = new System.Drawing.Size(1194, 515);
            this.dgvCredentials.TabIndex = 1;
            this.dgvCredentials.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvCredentials_CellButtonClick);
            this.dgvCredentials.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvCredentials_CellDoubleClick);
            this.dgvCredentials.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dgvCredentials_CellFormatting);
            this.dgvCredentials.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dgvCredentials_CellPainting);
            this.dgvCredentials.SelectionChanged += new System.EventHandler(this.dgvCredentials_SelectionChanged);
            this.dgvCredentials.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgvCredentials_KeyDown);
            // 
            // Image
            // 
            this.Image.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Image.DataPropertyName = "Image";
            this.Image.HeaderText = "";
            this.Image.ImageLayout = System.Windows.Forms.DataGridViewImageCellLayout.Zoom;
            this.Image.Name = "Image";
            this.Image.ReadOnly = true;
            this.Image.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Image.Width = 30;
            // 
            // IsSharedColumn
            // 
            this.IsSharedColumn.DataPropertyName = "IsSharedDisplay";
            this.IsSharedColumn.HeaderText = "Shared";
            this.IsSharedColumn.Name = "IsSharedColumn";
            this.IsSharedColumn.ReadOnly = true;
            this.IsSharedColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // FriendlyName
            // 
            this.FriendlyName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.FriendlyName.DataPropertyName = "FriendlyName";
            this.FriendlyName.HeaderText = "Friendly Name";
            this.FriendlyName.Name = "FriendlyName";
            this.FriendlyName.ReadOnly = true;
            // 
            // UserName
            // 
            this.UserName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.UserName.DataPropertyName = "UserName";
            this.UserName.HeaderText = "User Name";
            this.UserName.Name = "UserName";
            this.UserName.ReadOnly = true;
            this.UserName.Width = 120;
            // 
            // UserDomain
            // 
            this.UserDomain.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.UserDomain.DataPropertyName = "UserDomain";
            this.UserDomain.HeaderText = "Domain";
            this.UserDomain.Name = "UserDomain";
            this.UserDomain.ReadOnly = true;
            // 
            // Remove
            // 
            this.Remove.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Remove.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.Remove.HeaderText = "";
            this.Remove.Image = ((System.Drawing.Image)(resources.GetObject("Remove.Image")));
            this.Remove.Name = "Remove";
            this.Remove.ReadOnly = true;
            this.Remove.Text = null;
            this.Remove.Width = 20;
            // 
            // Edit
            // 
            this.Edit.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Edit.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.Edit.HeaderText = "";
            this.Edit.Image = ((System.Drawing.Image)(resources.GetObject("Edit.Image")));
            this.Edit.Name = "Edit";
            this.Edit.ReadOnly = true;
            this.Edit.Text = null;
            this.Edit.Width = 20;
            // 
            // ValidateColumn
            // 
            this.ValidateColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.ValidateColumn.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.ValidateColumn.HeaderText = "";
            this.ValidateColumn.Image = ((System.Drawing.Image)(resources.GetObject("ValidateColumn.Image")));
            this.ValidateColumn.Name = "ValidateColumn";
            this.ValidateColumn.ReadOnly = true;
            this.ValidateColumn.Text = null;
            this.ValidateColumn.Width = 20;
            // 
            // gridMenu
            // 
            this.gridMenu.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.gridMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addCredentialsSetMenuItem,
            this.addCloudCredentialsMenuItem,
            this.addKeyBasedCredentialsToolStripMenuItem,
            this.changeMenuItem,
            this.removeMenuItem,
            this.validateMenuItem});
            this.gridMenu.Name = "gridMenu";
            this.gridMenu.Size = new System.Drawing.Size(306, 217);
            // 
            // addCredentialsSetMenuItem
            // 
            this.addCredentialsSetMenuItem.Image = global::paConsole.UI.Properties.Resources.New_Report;
            this.addCredentialsSetMenuItem.Name = "addCredentialsSetMenuItem";
            this.addCredentialsSetMenuItem.Size = new System.Drawing.Size(305, 30);
            this.addCredentialsSetMenuItem.Text = "Add Credentials Set...";
            this.addCredentialsSetMenuItem.Click += new System.EventHandler(this.addCredentialsSetMenuItem_Click);
            // 
            // addCloudCredentialsMenuItem
            // 
            this.addCloudCredentialsMenuItem.Image = global::paConsole.UI.Properties.Resources.Cloud;
            this.addCloudCredentialsMenuItem.Name = "addCloudCredentialsMenuItem";
            this.addCloudCredentialsMenuItem.Size = new System.Drawing.Size(305, 30);
            this.addCloudCredentialsMenuItem.Text = "Add Cloud Credentials";
            this.addCloudCredentialsMenuItem.Click += new System.EventHandler(this.addCloudCredentialsMenuItem_Click);
            // 
            // changeMenuItem
            // 
            this.changeMenuItem.Image = global::paConsole.UI.Properties.Resources.Rename_16;
            this.changeMenuItem.Name = "changeMenuItem";
            this.changeMenuItem.Size = new System.Drawing.Size(305, 30);
            this.changeMenuItem.Text = "Change";
            this.changeMenuItem.Click += new System.EventHandler(this.changeMenuItem_Click);
            // 
            // removeMenuItem
            // 
            this.removeMenuItem.Image = global::paConsole.UI.Properties.Resources.Delete;
            this.removeMenuItem.Name = "removeMenuItem";
            this.removeMenuItem.Size = new System.Drawing.Size(305, 30);
            this.removeMenuItem.Text = "Remove";
            this.removeMenuItem.Click += new System.EventHandler(this.removeMenuItem_Click);
            // 
            // validateMenuItem
            // 
            this.validateMenuItem.Image = global::paConsole.UI.Properties.Resources.ok_16;
            this.validateMenuItem.Name = "validateMenuItem";
            this.validateMenuItem.Size = new System.Drawing.Size(305, 30);
            this.validateMenuItem.Text = "Validate";
            this.validateMenuItem.Click += new System.EventHandler(this.validateMenuItem_Click);
            // 
            // dataGridViewImageColumn1
            // 
            this.dataGridViewImageColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.dataGridViewImageColumn1.DataPropertyName = "Image";
            this.dataGridViewImageColumn1.Frozen = true;
            this.dataGridViewImageColumn1.HeaderText = "";
            this.dataGridViewImageColumn1.Image = global::paConsole.UI.Properties.Resources.agent_32;
            this.dataGridViewImageColumn1.ImageLayout = System.Windows.Forms.DataGridViewImageCellLayout.Zoom;
            this.dataGridViewImageColumn1.Name = "dataGridViewImageColumn1";
            this.dataGridViewImageColumn1.ReadOnly = true;
            this.dataGridViewImageColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewImageColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.dataGridViewImageColumn1.Width = 30;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.HeaderText = "Col";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn2.DataPropertyName = "FriendlyName";
            this.dataGridViewTextBoxColumn2.HeaderText = "Friendly Name";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.dataGridViewTextBoxColumn3.DataPropertyName = "UserName";
            this.dataGridViewTextBoxColumn3.HeaderText = "User Name";
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.Width = 120;
            // 
            // dataGridViewTextBoxColumn4
            // 
            this.dataGridViewTextBoxColumn4.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.dataGridViewTextBoxColumn4.DataPropertyName = "UserDomain";
            this.dataGridViewTextBoxColumn4.HeaderText = "Domain";
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            // 
            // dataGridViewDisableButtonColumn1
            // 
            this.dataGridViewDisableButtonColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.dataGridViewDisableButtonColumn1.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.dataGridViewDisableButtonColumn1.HeaderText = "";
            this.dataGridViewDisableButtonColumn1.Image = ((System.Drawing.Image)(resources.GetObject("dataGridViewDisableButtonColumn1.Image")));
            this.dataGridViewDisableButtonColumn1.Name = "dataGridViewDisableButtonColumn1";
            this.dataGridViewDisableButtonColumn1.Text = null;
            this.dataGridViewDisableButtonColumn1.Width = 20;
            // 
            // dataGridViewDisableButtonColumn2
            // 
            this.dataGridViewDisableButtonColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.dataGridViewDisableButtonColumn2.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.dataGridViewDisableButtonColumn2.HeaderText = "";
            this.dataGridViewDisableButtonColumn2.Image = ((System.Drawing.Image)(resources.GetObject("dataGridViewDisableButtonColumn2.Image")));
            this.dataGridViewDisableButtonColumn2.Name = "dataGridViewDisableButtonColumn2";
            this.dataGridViewDisableButtonColumn2.Text = null;
            this.dataGridViewDisableButtonColumn2.Width = 20;
            // 
            // dataGridViewDisableButtonColumn3
            // 
            this.dataGridViewDisableButtonColumn3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.dataGridViewDisableButtonColumn3.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.dataGridViewDisableButtonColumn3.HeaderText = "";
            this.dataGridViewDisableButtonColumn3.Image = ((System.Drawing.Image)(resources.GetObject("dataGridViewDisableButtonColumn3.Image")));
            this.dataGridViewDisableButtonColumn3.Name = "dataGridViewDisableButtonColumn3";
            this.dataGridViewDisableButtonColumn3.Text = null;
            this.dataGridViewDisableButtonColumn3.Width = 20;
            // 
            // superTooltip1
            // 
            this.superTooltip1.DefaultTooltipSettings = new DevComponents.DotNetBar.SuperTooltipInfo("", "", "", null, null, DevComponents.DotNetBar.eTooltipColor.White);
            this.superTooltip1.LicenseKey = "YOUR-LICENSE-KEY";
            // 
            // addKeyBasedCredentialsToolStripMenuItem
            // 
            this.addKeyBasedCredentialsToolStripMenuItem.Image = global::paConsole.UI.Properties.Resources.SSH_Creds;
            this.addKeyBasedCredentialsToolStripMenuItem.Name = "addKeyBasedCredentialsToolStripMenuItem";
            this.addKeyBasedCredentialsToolStripMenuItem.Size = new System.Drawing.Size(305, 30);
            this.addKeyBasedCredentialsToolStripMenuItem.Text = "Add Key-Based Credentials";
            this.addKeyBasedCredentialsToolStripMenuItem.Click += new System.EventHandler(this.addKeyBasedCredentialsMenuItem_Click_1);
            // 
            // ucCredentialKeychain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelEx1);
            this.Name = "ucCredentialKeychain";
            this.Size = new System.Drawing.Size(1227, 731);
            this.panelEx1.ResumeLayout(false);
            this.pnlTop.ResumeLayout(false);
            this.transparentTableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvCredentials)).EndInit();
            this.gridMenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.PanelEx panelEx1;
        private System.Windows.Forms.DataGridView dgvCredentials;
        private DevComponents.DotNetBar.ButtonX btnAddCredentialsSet;
        private DevComponents.DotNetBar.ButtonX btnRemove;
        private DevComponents.DotNetBar.ButtonX btnChange;
        private System.Windows.Forms.ContextMenuStrip gridMenu;
        private System.Windows.Forms.ToolStripMenuItem changeMenuItem;
        private System.Windows.Forms.ToolStripMenuItem removeMenuItem;
        private System.Windows.Forms.ToolStripMenuItem validateMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addCredentialsSetMenuItem;
        private System.Windows.Forms.DataGridViewImageColumn Image;
        private paConsole.UI.ActionsUIComponents.DataGridViewDisableButtonColumn Remove;
        private paConsole.UI.ActionsUIComponents.DataGridViewDisableButtonColumn Edit;
        private paConsole.UI.ActionsUIComponents.DataGridViewDisableButtonColumn ValidateColumn;
        private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel1;
        private System.Windows.Forms.Panel pnlTop;
        private DevComponents.DotNetBar.StyleManagerAmbient styleManagerAmbient1;
        private paConsole.UI.Dialogs.GalriRa.ucLabelHeader ucLabelHeader1;
        private DevComponents.DotNetBar.ButtonX btnAddCloudCredentials;
        private DevComponents.DotNetBar.ButtonX btnAddSSHCredentials;
        private DevComponents.DotNetBar.ButtonX btnValidate;
        private System.Windows.Forms.ToolStripMenuItem addCloudCredentialsMenuItem;
        private System.Windows.Forms.DataGridViewTextBoxColumn IsSharedColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn FriendlyName;
        private System.Windows.Forms.DataGridViewTextBoxColumn UserName;
        private System.Windows.Forms.DataGridViewTextBoxColumn UserDomain;
        private System.Windows.Forms.DataGridViewImageColumn dataGridViewImageColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private paConsole.UI.ActionsUIComponents.DataGridViewDisableButtonColumn dataGridViewDisableButtonColumn1;
        private paConsole.UI.ActionsUIComponents.DataGridViewDisableButtonColumn dataGridViewDisableButtonColumn2;
        private paConsole.UI.ActionsUIComponents.DataGridViewDisableButtonColumn dataGridViewDisableButtonColumn3;
        private DevComponents.DotNetBar.SuperTooltip superTooltip1;
        private System.Windows.Forms.ToolStripMenuItem addKeyBasedCredentialsToolStripMenuItem;
    }
}
