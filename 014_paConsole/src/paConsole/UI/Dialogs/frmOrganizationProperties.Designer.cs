namespace paConsole.UI.Dialogs
{
    partial class frmOrganizationProperties
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmOrganizationProperties));
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.btnRemove = new DevComponents.DotNetBar.ButtonX();
            this.btnAddEmail = new DevComponents.DotNetBar.ButtonX();
            this.btnAdvancedAuthentication = new DevComponents.DotNetBar.ButtonX();
            this.circularProgress1 = new DevComponents.DotNetBar.Controls.CircularProgress();
            this.labelX2 = new DevComponents.DotNetBar.LabelX();
            this.dgvOrgMembers = new DevComponents.DotNetBar.Controls.DataGridViewX();
            this.txtName = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.panel1 = new DevComponents.DotNetBar.PanelEx();
            this.btnApply = new DevComponents.DotNetBar.ButtonX();
            this.btnOK = new DevComponents.DotNetBar.ButtonX();
            this.btnClose = new DevComponents.DotNetBar.ButtonX();
            this.styleManagerAmbient1 = new DevComponents.DotNetBar.StyleManagerAmbient(this.components);
            this.panelEx2 = new DevComponents.DotNetBar.PanelEx();
            this.ucLabelHeader1 = new paConsole.UI.Dialogs.GalriRa.ucLabelHeader();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewDisableCheckBoxColumn1 = new DataGridViewDisableCheckBoxColumn();
            this.dataGridViewDisableCheckBoxColumn2 = new DataGridViewDisableCheckBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FullName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UserName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.IsLoginAccessChecked = new DataGridViewDisableCheckBoxColumn();
            this.IsRealtimeChecked = new DataGridViewDisableCheckBoxColumn();
            this.User = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panelEx1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvOrgMembers)).BeginInit();
            this.panel1.SuspendLayout();
            this.panelEx2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelEx1.Controls.Add(this.btnRemove);
            this.panelEx1.Controls.Add(this.btnAddEmail);
            this.panelEx1.Controls.Add(this.btnAdvancedAuthentication);
            this.panelEx1.Controls.Add(this.circularProgress1);
            this.panelEx1.Controls.Add(this.labelX2);
            this.panelEx1.Controls.Add(this.dgvOrgMembers);
            this.panelEx1.Controls.Add(this.txtName);
            this.panelEx1.Controls.Add(this.labelX1);
            this.panelEx1.DisabledBackColor = System.Drawing.Color.Empty;
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEx1.Location = new System.Drawing.Point(0, 100);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(733, 344);
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.Color = System.Drawing.Color.White;
            this.panelEx1.Style.BackColor2.Color = System.Drawing.Color.White;
            this.panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 0;
            // 
            // btnRemove
            // 
            this.btnRemove.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnRemove.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnRemove.DisabledImage = global::paConsole.UI.Properties.Resources.Delete_Disable;
            this.btnRemove.FocusCuesEnabled = false;
            this.btnRemove.Image = global::paConsole.UI.Properties.Resources.Delete;
            this.btnRemove.Location = new System.Drawing.Point(291, 43);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(142, 23);
            this.btnRemove.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnRemove.TabIndex = 20;
            this.btnRemove.Text = "&Remove";
            this.btnRemove.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            this.btnRemove.TextColor = System.Drawing.Color.Black;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnAddEmail
            // 
            this.btnAddEmail.AccessibleRole = System.Windows.Forms.AccessibleRole.CheckButton;
            this.btnAddEmail.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnAddEmail.DisabledImage = global::paConsole.UI.Properties.Resources.New_Report_disabled;
            this.btnAddEmail.FocusCuesEnabled = false;
            this.btnAddEmail.Image = global::paConsole.UI.Properties.Resources.New_Report;
            this.btnAddEmail.Location = new System.Drawing.Point(175, 43);
            this.btnAddEmail.Name = "btnAddEmail";
            this.btnAddEmail.Size = new System.Drawing.Size(142, 23);
            this.btnAddEmail.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnAddEmail.TabIndex = 19;
            this.btnAddEmail.Text = "Add New Email";
            this.btnAddEmail.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            this.btnAddEmail.TextColor = System.Drawing.Color.Black;
            this.btnAddEmail.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnAdvancedAuthentication
            // 
            this.btnAdvancedAuthentication.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnAdvancedAuthentication.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnAdvancedAuthentication.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnAdvancedAuthentication.ImageTextSpacing = 10;
            this.btnAdvancedAuthentication.Location = new System.Drawing.Point(12, 312);
            this.btnAdvancedAuthentication.Name = "btnAdvancedAuthentication";
            this.btnAdvancedAuthentication.Size = new System.Drawing.Size(172, 23);
            this.btnAdvancedAuthentication.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnAdvancedAuthentication.TabIndex = 18;
            this.btnAdvancedAuthentication.Text = "Advanced Authentication";
            this.btnAdvancedAuthentication.Click += new System.EventHandler(this.btnAdvancedAuthentication_Click);
            // 
            // circularProgress1
            // 
            this.circularProgress1.BackColor = System.Drawing.Color.Transparent;
            this.circularProgress1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.circularProgress1.FocusCuesEnabled = false;
            this.circularProgress1.Location = new System.Drawing.Point(133, 43);
            this.circularProgress1.Name = "circularProgress1";
            this.circularProgress1.PieBorderDark = System.Drawing.Color.White;
            this.circularProgress1.ProgressBarType = DevComponents.DotNetBar.eCircularProgressType.Dot;
            this.circularProgress1.ProgressColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(103)))), ((int)(((byte)(0)))));
            this.circularProgress1.Size = new System.Drawing.Size(36, 23);
            this.circularProgress1.Style = DevComponents.DotNetBar.eDotNetBarStyle.OfficeXP;
            this.circularProgress1.TabIndex = 16;
            this.circularProgress1.Visible = false;
            // 
            // labelX2
            // 
            this.labelX2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX2.Location = new System.Drawing.Point(12, 43);
            this.labelX2.Name = "labelX2";
            this.labelX2.Size = new System.Drawing.Size(160, 23);
            this.labelX2.TabIndex = 12;
            this.labelX2.Text = "Organization Members:";
            // 
            // dgvOrgMembers
            // 
            this.dgvOrgMembers.AllowUserToAddRows = false;
            this.dgvOrgMembers.AllowUserToDeleteRows = false;
            this.dgvOrgMembers.AllowUserToOrderColumns = true;
            this.dgvOrgMembers.AllowUserToResizeRows = false;
            this.dgvOrgMembers.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvOrgMembers.BackgroundColor = System.Drawing.Color.White;
            this.dgvOrgMembers.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvOrgMembers.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.FullName,
            this.UserName,
            this.IsLoginAccessChecked,
            this.IsRealtimeChecked,
            this.User});
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvOrgMembers.DefaultCellStyle = dataGridViewCellStyle1;
            this.dgvOrgMembers.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(170)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))));
            this.dgvOrgMembers.Location = new System.Drawing.Point(12, 72);
            this.dgvOrgMembers.Name = "dgvOrgMembers";
            this.dgvOrgMembers.RowHeadersVisible = false;
            this.dgvOrgMembers.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvOrgMembers.Size = new System.Drawing.Size(709, 230);
            this.dgvOrgMembers.TabIndex = 11;
            this.dgvOrgMembers.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dgvOrgMembers_CellBeginEdit);
            this.dgvOrgMembers.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvOrgMembers_CellClick);
            this.dgvOrgMembers.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvOrgMembers_CellContentClick);
            this.dgvOrgMembers.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvOrgMembers_CellEndEdit);
            this.dgvOrgMembers.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dgvOrgMembers_CellFormatting);
            this.dgvOrgMembers.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dgvOrgMembers_CellPainting);
            this.dgvOrgMembers.RowLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvOrgMembers_RowLeave);
            // 
            // txtName
            // 
            this.txtName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtName.BackColor = System.Drawing.Color.White;
            this.txtName.Border.Class = "TextBoxBorder";
            this.txtName.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtName.DisabledBackColor = System.Drawing.Color.White;
            this.txtName.Enabled = false;
            this.txtName.ForeColor = System.Drawing.Color.Black;
            this.txtName.Location = new System.Drawing.Point(133, 15);
            this.txtName.Name = "txtName";
            this.txtName.ReadOnly = true;
            this.txtName.Size = new System.Drawing.Size(588, 20);
            this.txtName.TabIndex = 3;
            // 
            // labelX1
            // 
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX1.Location = new System.Drawing.Point(12, 12);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(115, 23);
            this.labelX1.TabIndex = 4;
            this.labelX1.Text = "Organization Name:";
            // 
            // panel1
            // 
            this.panel1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panel1.Controls.Add(this.btnApply);
            this.panel1.Controls.Add(this.btnOK);
            this.panel1.Controls.Add(this.btnClose);
            this.panel1.DisabledBackColor = System.Drawing.Color.Empty;
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 444);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(733, 41);
            this.panel1.Style.BackColor1.Color = System.Drawing.Color.White;
            this.panel1.TabIndex = 1;
            // 
            // btnApply
            // 
            this.btnApply.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnApply.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnApply.Location = new System.Drawing.Point(462, 9);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(75, 23);
            this.btnApply.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnApply.TabIndex = 2;
            this.btnApply.Text = "&Apply";
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // btnOK
            // 
            this.btnOK.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnOK.Location = new System.Drawing.Point(554, 9);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "&OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnClose
            // 
            this.btnClose.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(646, 9);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnClose.TabIndex = 0;
            this.btnClose.Text = "&Cancel";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // panelEx2
            // 
            this.panelEx2.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx2.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelEx2.Controls.Add(this.ucLabelHeader1);
            this.panelEx2.DisabledBackColor = System.Drawing.Color.Empty;
            this.panelEx2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelEx2.Location = new System.Drawing.Point(0, 0);
            this.panelEx2.Name = "panelEx2";
            this.panelEx2.Size = new System.Drawing.Size(733, 100);
            this.panelEx2.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx2.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx2.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx2.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx2.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx2.Style.GradientAngle = 90;
            this.panelEx2.TabIndex = 3;
            this.panelEx2.Text = "panelEx2";
            // 
            // ucLabelHeader1
            // 
            this.ucLabelHeader1.Description = "List of all ZalriVio users and login permissions.";
            this.ucLabelHeader1.DividerColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(179)))), ((int)(((byte)(193)))));
            this.ucLabelHeader1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucLabelHeader1.Header = "Login Setup";
            this.ucLabelHeader1.Location = new System.Drawing.Point(0, 0);
            this.ucLabelHeader1.Margin = new System.Windows.Forms.Padding(10, 9, 10, 9);
            this.ucLabelHeader1.Name = "ucLabelHeader1";
            this.ucLabelHeader1.Size = new System.Drawing.Size(733, 100);
            this.ucLabelHeader1.TabIndex = 0;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.DataPropertyName = "FullName";
            this.dataGridViewTextBoxColumn1.HeaderText = "Name";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.Width = 250;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn2.DataPropertyName = "UserName";
            this.dataGridViewTextBoxColumn2.HeaderText = "User Name";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            // 
            // dataGridViewDisableCheckBoxColumn1
            // 
            this.dataGridViewDisableCheckBoxColumn1.DataPropertyName = "IsLoginAccessManager";
            this.dataGridViewDisableCheckBoxColumn1.HeaderText = "Login Access Manager";
            this.dataGridViewDisableCheckBoxColumn1.Name = "dataGridViewDisableCheckBoxColumn1";
            this.dataGridViewDisableCheckBoxColumn1.Width = 80;
            // 
            // dataGridViewDisableCheckBoxColumn2
            // 
            this.dataGridViewDisableCheckBoxColumn2.DataPropertyName = "IsRealTimeDX";
            this.dataGridViewDisableCheckBoxColumn2.HeaderText = "Real-Time DX";
            this.dataGridViewDisableCheckBoxColumn2.Name = "dataGridViewDisableCheckBoxColumn2";
            this.dataGridViewDisableCheckBoxColumn2.Width = 70;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn3.DataPropertyName = "Mail";
            this.dataGridViewTextBoxColumn3.HeaderText = "E-mail";
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            this.dataGridViewTextBoxColumn3.Visible = false;
            // 
            // FullName
            // 
            this.FullName.DataPropertyName = "FullName";
            this.FullName.HeaderText = "Name";
            this.FullName.Name = "FullName";
            this.FullName.ReadOnly = true;
            this.FullName.Width = 150;
            // 
            // UserName
            // 
            this.UserName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.UserName.DataPropertyName = "Mail";
            this.UserName.HeaderText = "E-mail";
            this.UserName.Name = "ConnectedFrom";
            this.UserName.ReadOnly = true;
            // 
            // IsLoginAccessChecked
            // 
            this.IsLoginAccessChecked.DataPropertyName = "IsLoginAccessManager";
            this.IsLoginAccessChecked.HeaderText = "Login Access Manager";
            this.IsLoginAccessChecked.Name = "IsLoginAccessManager";
            this.IsLoginAccessChecked.Width = 80;
            // 
            // IsRealtimeChecked
            // 
            this.IsRealtimeChecked.DataPropertyName = "IsRealTimeDX";
            this.IsRealtimeChecked.HeaderText = "Real-Time DX";
            this.IsRealtimeChecked.Name = "IsRealTimeDX";
            this.IsRealtimeChecked.Width = 70;
            // 
            // User
            // 
            this.User.DataPropertyName = "UserName";
            this.User.HeaderText = "User Name";
            this.User.Name = "User";
            this.User.ReadOnly = true;
            this.User.Visible = false;
            this.User.Width = 200;
            // 
            // frmOrganizationProperties
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(733, 485);
            this.Controls.Add(this.panelEx1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panelEx2);
            this.DoubleBuffered = true;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this, DevComponents.DotNetBar.eAmbientSettings.None);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimizeBox = false;
            this.Name = "frmOrganizationProperties";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Login Setup";
            this.panelEx1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvOrgMembers)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panelEx2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private DevComponents.DotNetBar.PanelEx panelEx1;
        private DevComponents.DotNetBar.Controls.TextBoxX txtName;
        private DevComponents.DotNetBar.LabelX labelX1;
        private DevComponents.DotNetBar.Controls.DataGridViewX dgvOrgMembers;
        private DevComponents.DotNetBar.PanelEx panel1;
        private DevComponents.DotNetBar.ButtonX btnClose;
        private DevComponents.DotNetBar.ButtonX btnOK;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private DataGridViewDisableCheckBoxColumn dataGridViewDisableCheckBoxColumn1;
        private DevComponents.DotNetBar.StyleManagerAmbient styleManagerAmbient1;
        private DevComponents.DotNetBar.PanelEx panelEx2;
        private paConsole.UI.Dialogs.GalriRa.ucLabelHeader ucLabelHeader1;
        private DevComponents.DotNetBar.Controls.CircularProgress circularProgress1;
        private DevComponents.DotNetBar.LabelX labelX2;
        private DevComponents.DotNetBar.ButtonX btnAdvancedAuthentication;
        private DevComponents.DotNetBar.ButtonX btnApply;
        private DevComponents.DotNetBar.ButtonX btnAddEmail;
        private DevComponents.DotNetBar.ButtonX btnRemove;
        private DataGridViewDisableCheckBoxColumn dataGridViewDisableCheckBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn FullName;
        private System.Windows.Forms.DataGridViewTextBoxColumn UserName;
        private DataGridViewDisableCheckBoxColumn IsLoginAccessChecked;
        private DataGridViewDisableCheckBoxColumn IsRealtimeChecked;
        private System.Windows.Forms.DataGridViewTextBoxColumn User;
    }
}
