namespace CalnoRix.FileMasterUI.Dialogs.UserControls
{
    partial class ucRevokePermission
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            CalnoRix.ObjectPicker.ObjectPickerSettings objectPickerSettings1 = new CalnoRix.ObjectPicker.ObjectPickerSettings();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.rbAllow = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.txtAccount = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.ckbRecoursive = new System.Windows.Forms.CheckBox();
            this.txtPath = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.rbDeny = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.label2 = new DevComponents.DotNetBar.LabelX();
            this.label4 = new DevComponents.DotNetBar.LabelX();
            this.btnBrowseUserSource = new DevComponents.DotNetBar.ButtonX();
            this._picker = new CalnoRix.ObjectPicker.ObjectPickerComponent(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // labelX1
            // 
            this.labelX1.AutoSize = true;
            this.labelX1.BackColor = System.Drawing.Color.Transparent;
            this.labelX1.BackgroundStyle.Class = "";
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX1.Location = new System.Drawing.Point(9, 61);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(36, 15);
            this.labelX1.TabIndex = 80;
            this.labelX1.Text = "Action:";
            // 
            // rbAllow
            // 
            this.rbAllow.BackgroundStyle.Class = "";
            this.rbAllow.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.rbAllow.FocusCuesEnabled = false;
            this.rbAllow.Location = new System.Drawing.Point(6, 19);
            this.rbAllow.Name = "rbAllow";
            this.rbAllow.Size = new System.Drawing.Size(100, 23);
            this.rbAllow.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.rbAllow.TabIndex = 0;
            this.rbAllow.Text = "Allow";
            this.rbAllow.CheckedChanged += new System.EventHandler(this.rbAllow_CheckedChanged);
            // 
            // txtAccount
            // 
            this.txtAccount.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtAccount.Border.Class = "TextBoxBorder";
            this.txtAccount.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtAccount.Location = new System.Drawing.Point(119, 35);
            this.txtAccount.Name = "txtAccount";
            this.txtAccount.Size = new System.Drawing.Size(266, 20);
            this.txtAccount.TabIndex = 0;
            this.txtAccount.TextChanged += new System.EventHandler(this.txtAccountSource_TextChanged);
            // 
            // ckbRecoursive
            // 
            this.ckbRecoursive.AutoSize = true;
            this.ckbRecoursive.BackColor = System.Drawing.Color.Transparent;
            this.ckbRecoursive.Location = new System.Drawing.Point(128, 120);
            this.ckbRecoursive.Name = "ckbRecoursive";
            this.ckbRecoursive.Size = new System.Drawing.Size(131, 17);
            this.ckbRecoursive.TabIndex = 2;
            this.ckbRecoursive.Text = "Apply to all sub folders";
            this.ckbRecoursive.UseVisualStyleBackColor = false;
            // 
            // txtPath
            // 
            this.txtPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtPath.Border.Class = "TextBoxBorder";
            this.txtPath.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtPath.Location = new System.Drawing.Point(120, 9);
            this.txtPath.Name = "txtPath";
            this.txtPath.Size = new System.Drawing.Size(292, 20);
            this.txtPath.TabIndex = 3;
            this.txtPath.Text = "      ";
            this.txtPath.TextChanged += new System.EventHandler(this.txtSourcePath_TextChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.Color.Transparent;
            this.groupBox1.Controls.Add(this.rbDeny);
            this.groupBox1.Controls.Add(this.rbAllow);
            this.groupBox1.Location = new System.Drawing.Point(119, 63);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(196, 51);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Access control";
            // 
            // rbDeny
            // 
            this.rbDeny.BackgroundStyle.Class = "";
            this.rbDeny.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.rbDeny.FocusCuesEnabled = false;
            this.rbDeny.Location = new System.Drawing.Point(96, 20);
            this.rbDeny.Name = "rbDeny";
            this.rbDeny.Size = new System.Drawing.Size(94, 23);
            this.rbDeny.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.rbDeny.TabIndex = 1;
            this.rbDeny.Text = "Deny";
            this.rbDeny.CheckedChanged += new System.EventHandler(this.rbDeny_CheckedChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.BackgroundStyle.Class = "";
            this.label2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.label2.Location = new System.Drawing.Point(9, 15);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(74, 15);
            this.label2.TabIndex = 75;
            this.label2.Text = "Selected Path:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.BackgroundStyle.Class = "";
            this.label4.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.label4.Location = new System.Drawing.Point(9, 38);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(91, 15);
            this.label4.TabIndex = 76;
            this.label4.Text = "Selected Account:";
            // 
            // btnBrowseUserSource
            // 
            this.btnBrowseUserSource.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnBrowseUserSource.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowseUserSource.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnBrowseUserSource.Location = new System.Drawing.Point(391, 35);
            this.btnBrowseUserSource.Name = "btnBrowseUserSource";
            this.btnBrowseUserSource.Size = new System.Drawing.Size(21, 20);
            this.btnBrowseUserSource.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnBrowseUserSource.TabIndex = 83;
            this.btnBrowseUserSource.TabStop = false;
            this.btnBrowseUserSource.Text = "...";
            this.btnBrowseUserSource.Click += new System.EventHandler(this.btnBrowseUserSource_Click);
            this.btnBrowseUserSource.Leave += new System.EventHandler(this.btn_Search_Leave);
            // 
            // _picker
            // 
            objectPickerSettings1.DownLevelFilter = CalnoRix.ObjectPicker.ObjectPickerDownlevelFilter.ALL_WELLKNOWN_SIDS;
            objectPickerSettings1.MultiSelect = true;
            objectPickerSettings1.Scope = CalnoRix.ObjectPicker.ObjectPickerScopeType.ENTERPRISE_DOMAIN;
            objectPickerSettings1.ScopeOptions = ((CalnoRix.ObjectPicker.ObjectPickerScopeOptions)((CalnoRix.ObjectPicker.ObjectPickerScopeOptions.PROVIDER_LDAP | CalnoRix.ObjectPicker.ObjectPickerScopeOptions.SELECT_USERS)));
            objectPickerSettings1.SkipTargetComputerDCCheck = true;
            objectPickerSettings1.UpLevelFilter = ((CalnoRix.ObjectPicker.ObjectPickerUplevelFilter)((((((((((CalnoRix.ObjectPicker.ObjectPickerUplevelFilter.INCLUDE_ADVANCED_VIEW | CalnoRix.ObjectPicker.ObjectPickerUplevelFilter.USERS) 
            | CalnoRix.ObjectPicker.ObjectPickerUplevelFilter.BUILTIN_GROUPS) 
            | CalnoRix.ObjectPicker.ObjectPickerUplevelFilter.WELL_KNOWN_PRINCIPALS) 
            | CalnoRix.ObjectPicker.ObjectPickerUplevelFilter.UNIVERSAL_GROUPS_DL) 
            | CalnoRix.ObjectPicker.ObjectPickerUplevelFilter.UNIVERSAL_GROUPS_SE) 
            | CalnoRix.ObjectPicker.ObjectPickerUplevelFilter.GLOBAL_GROUPS_DL) 
            | CalnoRix.ObjectPicker.ObjectPickerUplevelFilter.GLOBAL_GROUPS_SE) 
            | CalnoRix.ObjectPicker.ObjectPickerUplevelFilter.DOMAIN_LOCAL_GROUPS_DL) 
            | CalnoRix.ObjectPicker.ObjectPickerUplevelFilter.DOMAIN_LOCAL_GROUPS_SE)));
            this._picker.Settings = objectPickerSettings1;
            // 
            // ucRevokePermission
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnBrowseUserSource);
            this.Controls.Add(this.labelX1);
            this.Controls.Add(this.txtAccount);
            this.Controls.Add(this.ckbRecoursive);
            this.Controls.Add(this.txtPath);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label4);
            this.Name = "ucRevokePermission";
            this.Size = new System.Drawing.Size(422, 143);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ErrorProvider errorProvider1;
        protected DevComponents.DotNetBar.LabelX labelX1;
        protected DevComponents.DotNetBar.Controls.TextBoxX txtAccount;
        private System.Windows.Forms.CheckBox ckbRecoursive;
        protected DevComponents.DotNetBar.Controls.TextBoxX txtPath;
        private System.Windows.Forms.GroupBox groupBox1;
        private DevComponents.DotNetBar.Controls.CheckBoxX rbDeny;
        private DevComponents.DotNetBar.Controls.CheckBoxX rbAllow;
        protected DevComponents.DotNetBar.LabelX label2;
        protected DevComponents.DotNetBar.LabelX label4;
        private DevComponents.DotNetBar.ButtonX btnBrowseUserSource;
        private CalnoRix.ObjectPicker.ObjectPickerComponent _picker;
    }
}
