namespace paConsole.UI.IncidentTriggers.AddEditTrigger.FollowupActions
{
    partial class ucFollowupEmail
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucFollowupEmail));
            this._imageList1 = new System.Windows.Forms.ImageList(this.components);
            this._cbxResend = new System.Windows.Forms.CheckBox();
            this._numericUpDownResendValue = new System.Windows.Forms.NumericUpDown();
            this._cbxResendUnits = new System.Windows.Forms.ComboBox();
            this._lblUpTo = new System.Windows.Forms.Label();
            this._lblTimes = new System.Windows.Forms.Label();
            this._numericUpDownMaxResend = new System.Windows.Forms.NumericUpDown();
            this._label8 = new System.Windows.Forms.Label();
            this._errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this._pbInterval = new System.Windows.Forms.PictureBox();
            this._ttInterval = new System.Windows.Forms.ToolTip(this.components);
            this._styleManagerAmbient1 = new DevComponents.DotNetBar.StyleManagerAmbient(this.components);
            this._linkActivate = new DevComponents.DotNetBar.LabelX();
            this._cpiLoadingAccount = new DevComponents.DotNetBar.Controls.CircularProgress();
            this._transparentTableLayoutPanel1 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
            this._ucMembers = new ucOrganizationUsersSelections();
            this._panel1 = new System.Windows.Forms.Panel();
            this._ucTemplateComboBox1 = new ucTemplateComboBox();
            this._label1 = new System.Windows.Forms.Label();
            this._ucScheduler = new paConsole.UI.IncidentTriggers.IncidentsTriggersScheduler.ucScheduler();
            ((System.ComponentModel.ISupportInitialize)(this._numericUpDownResendValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numericUpDownMaxResend)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._pbInterval)).BeginInit();
            this._transparentTableLayoutPanel1.SuspendLayout();
            this._panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _imageList1
            // 
            this._imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this._imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this._imageList1.Images.SetKeyName(0, "user_green.png");
            // 
            // _cbxResend
            // 
            this._cbxResend.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._cbxResend.AutoSize = true;
            this._cbxResend.Location = new System.Drawing.Point(25, 75);
            this._cbxResend.Name = "cbxResend";
            this._cbxResend.Size = new System.Drawing.Size(92, 17);
            this._cbxResend.TabIndex = 1;
            this._cbxResend.Text = "Resend every";
            this._cbxResend.UseVisualStyleBackColor = true;
            this._cbxResend.CheckedChanged += new System.EventHandler(this._cbxResend_CheckedChanged);
            // 
            // _numericUpDownResendValue
            // 
            this._numericUpDownResendValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._numericUpDownResendValue.Location = new System.Drawing.Point(126, 73);
            this._numericUpDownResendValue.Name = "numericUpDownResendValue";
            this._numericUpDownResendValue.Size = new System.Drawing.Size(41, 20);
            this._numericUpDownResendValue.TabIndex = 2;
            // 
            // _cbxResendUnits
            // 
            this._cbxResendUnits.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._cbxResendUnits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbxResendUnits.FormattingEnabled = true;
            this._cbxResendUnits.Location = new System.Drawing.Point(173, 73);
            this._cbxResendUnits.Name = "cbxTimeUnits";
            this._cbxResendUnits.Size = new System.Drawing.Size(209, 21);
            this._cbxResendUnits.TabIndex = 3;
            // 
            // _lblUpTo
            // 
            this._lblUpTo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._lblUpTo.AutoSize = true;
            this._lblUpTo.Location = new System.Drawing.Point(85, 107);
            this._lblUpTo.Name = "lblUpTo";
            this._lblUpTo.Size = new System.Drawing.Size(31, 13);
            this._lblUpTo.TabIndex = 4;
            this._lblUpTo.Text = "up to";
            // 
            // _lblTimes
            // 
            this._lblTimes.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._lblTimes.AutoSize = true;
            this._lblTimes.Location = new System.Drawing.Point(173, 104);
            this._lblTimes.Name = "lblTimes";
            this._lblTimes.Size = new System.Drawing.Size(31, 13);
            this._lblTimes.TabIndex = 6;
            this._lblTimes.Text = "times";
            // 
            // _numericUpDownMaxResend
            // 
            this._numericUpDownMaxResend.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._numericUpDownMaxResend.Location = new System.Drawing.Point(126, 102);
            this._numericUpDownMaxResend.Name = "numericUpDownMaxResend";
            this._numericUpDownMaxResend.Size = new System.Drawing.Size(41, 20);
            this._numericUpDownMaxResend.TabIndex = 5;
            // 
            // _label8
            // 
            this._label8.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._label8.AutoSize = true;
            this._label8.Location = new System.Drawing.Point(2, 48);
            this._label8.Name = "label8";
            this._label8.Size = new System.Drawing.Size(55, 13);
            this._label8.TabIndex = 7;
            this._label8.Text = "Schedule:";
            this._label8.Visible = false;
            // 
            // _errorProvider1
            // 
            this._errorProvider1.ContainerControl = this;
            // 
            // _pbInterval
            // 
            this._pbInterval.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._pbInterval.Image = global::paConsole.UI.Properties.Resources.Remote_Assistance;
            this._pbInterval.Location = new System.Drawing.Point(5, 73);
            this._pbInterval.Name = "pictureBoxInfoOrg";
            this._pbInterval.Size = new System.Drawing.Size(17, 19);
            this._pbInterval.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this._pbInterval.TabIndex = 77;
            this._pbInterval.TabStop = false;
            // 
            // _linkActivate
            // 
            this._linkActivate.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
            this._linkActivate.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this._linkActivate.Dock = System.Windows.Forms.DockStyle.Top;
            this._styleManagerAmbient1.SetEnableAmbientSettings(this._linkActivate, DevComponents.DotNetBar.eAmbientSettings.None);
            this._linkActivate.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this._linkActivate.ForeColor = System.Drawing.Color.Black;
            this._linkActivate.Location = new System.Drawing.Point(0, 0);
            this._linkActivate.Name = "lblActivate";
            this._linkActivate.Size = new System.Drawing.Size(396, 22);
            this._linkActivate.TabIndex = 79;
            this._linkActivate.Text = "   Alerts for your account are disabled - <a href=\"http://www.google.com\">click here to activate</a>";
            this._linkActivate.Visible = false;
            this._linkActivate.MarkupLinkClick += new DevComponents.DotNetBar.MarkupLinkClickEventHandler(this._linkActivate_MarkupLinkClick);
            // 
            // _cpiLoadingAccount
            // 
            this._cpiLoadingAccount.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
            this._cpiLoadingAccount.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this._styleManagerAmbient1.SetEnableAmbientSettings(this._cpiLoadingAccount, DevComponents.DotNetBar.eAmbientSettings.None);
            this._cpiLoadingAccount.Location = new System.Drawing.Point(364, 3);
            this._cpiLoadingAccount.Name = "circularProgress1";
            this._cpiLoadingAccount.ProgressBarType = DevComponents.DotNetBar.eCircularProgressType.Dot;
            this._cpiLoadingAccount.Size = new System.Drawing.Size(29, 18);
            this._cpiLoadingAccount.Style = DevComponents.DotNetBar.eDotNetBarStyle.OfficeXP;
            this._cpiLoadingAccount.TabIndex = 80;
            this._cpiLoadingAccount.Visible = false;
            // 
            // _transparentTableLayoutPanel1
            // 
            this._transparentTableLayoutPanel1.ColumnCount = 3;
            this._transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._transparentTableLayoutPanel1.Controls.Add(this._ucMembers, 1, 1);
            this._transparentTableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this._styleManagerAmbient1.SetEnableAmbientSettings(this._transparentTableLayoutPanel1, DevComponents.DotNetBar.eAmbientSettings.None);
            this._transparentTableLayoutPanel1.Location = new System.Drawing.Point(0, 22);
            this._transparentTableLayoutPanel1.Name = "transparentTableLayoutPanel1";
            this._transparentTableLayoutPanel1.RowCount = 3;
            this._transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 16F));
            this._transparentTableLayoutPanel1.Size = new System.Drawing.Size(396, 259);
            this._transparentTableLayoutPanel1.TabIndex = 78;
            // 
            // _ucMembers
            // 
            this._ucMembers.Dock = System.Windows.Forms.DockStyle.Fill;
            this._ucMembers.Location = new System.Drawing.Point(11, 11);
            this._ucMembers.MinimumSize = new System.Drawing.Size(362, 245);
            this._ucMembers.Name = "ucOrganizationUsersSelections1";
            this._ucMembers.Size = new System.Drawing.Size(374, 245);
            this._ucMembers.TabIndex = 0;
            this._ucMembers.RefreshControl += new System.EventHandler(this._ucMembers_RefreshControl);
            this._ucMembers.OrganizationCacheRefreshed += new System.EventHandler(this._ucMembers_OrganizationCacheRefreshed);
            // 
            // _panel1
            // 
            this._panel1.BackColor = System.Drawing.Color.Transparent;
            this._panel1.Controls.Add(this._ucTemplateComboBox1);
            this._panel1.Controls.Add(this._label1);
            this._panel1.Controls.Add(this._lblTimes);
            this._panel1.Controls.Add(this._cbxResend);
            this._panel1.Controls.Add(this._numericUpDownResendValue);
            this._panel1.Controls.Add(this._cbxResendUnits);
            this._panel1.Controls.Add(this._lblUpTo);
            this._panel1.Controls.Add(this._pbInterval);
            this._panel1.Controls.Add(this._numericUpDownMaxResend);
            this._panel1.Controls.Add(this._ucScheduler);
            this._panel1.Controls.Add(this._label8);
            this._panel1.Location = new System.Drawing.Point(3, 270);
            this._panel1.Name = "panel1";
            this._panel1.Size = new System.Drawing.Size(390, 167);
            this._panel1.TabIndex = 82;
            // 
            // _ucTemplateComboBox1
            // 
            this._ucTemplateComboBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._ucTemplateComboBox1.Location = new System.Drawing.Point(60, 15);
            this._ucTemplateComboBox1.Name = "cbxTemplate";
            this._ucTemplateComboBox1.Size = new System.Drawing.Size(322, 21);
            this._ucTemplateComboBox1.TabIndex = 79;
            // 
            // _label1
            // 
            this._label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._label1.AutoSize = true;
            this._label1.Location = new System.Drawing.Point(2, 18);
            this._label1.Name = "label1";
            this._label1.Size = new System.Drawing.Size(54, 13);
            this._label1.TabIndex = 78;
            this._label1.Text = "Template:";
            // 
            // _ucScheduler
            // 
            this._ucScheduler.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._ucScheduler.BackColor = System.Drawing.Color.White;
            this._ucScheduler.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._ucScheduler.FormattingEnabled = true;
            this._ucScheduler.IncludeAddNew = false;
            this._ucScheduler.IncludeAllDays = true;
            this._ucScheduler.IncludeManage = false;
            this._ucScheduler.IncludeWeekdays = true;
            this._ucScheduler.IncludeWeekends = true;
            this._ucScheduler.Location = new System.Drawing.Point(60, 44);
            this._ucScheduler.Name = "ucScheduler1";
            this._ucScheduler.Size = new System.Drawing.Size(322, 21);
            this._ucScheduler.TabIndex = 8;
            this._ucScheduler.Visible = false;
            // 
            // ucFollowupEmail
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this._panel1);
            this.Controls.Add(this._cpiLoadingAccount);
            this.Controls.Add(this._transparentTableLayoutPanel1);
            this.Controls.Add(this._linkActivate);
            this.MinimumSize = new System.Drawing.Size(396, 378);
            this.Name = "ucFollowupEmail";
            this.Size = new System.Drawing.Size(396, 442);
            ((System.ComponentModel.ISupportInitialize)(this._numericUpDownResendValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numericUpDownMaxResend)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._pbInterval)).EndInit();
            this._transparentTableLayoutPanel1.ResumeLayout(false);
            this._panel1.ResumeLayout(false);
            this._panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.CheckBox _cbxResend;
        private System.Windows.Forms.NumericUpDown _numericUpDownResendValue;
        private System.Windows.Forms.ComboBox _cbxResendUnits;
        private System.Windows.Forms.Label _lblUpTo;
        private System.Windows.Forms.Label _lblTimes;
        private System.Windows.Forms.NumericUpDown _numericUpDownMaxResend;
        private System.Windows.Forms.Label _label8;
        private paConsole.UI.IncidentTriggers.IncidentsTriggersScheduler.ucScheduler _ucScheduler;
        private System.Windows.Forms.ErrorProvider _errorProvider1;
        private System.Windows.Forms.ImageList _imageList1;
        private System.Windows.Forms.PictureBox _pbInterval;
        private System.Windows.Forms.ToolTip _ttInterval;
        private DevComponents.DotNetBar.StyleManagerAmbient _styleManagerAmbient1;
        private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel _transparentTableLayoutPanel1;
        private ucOrganizationUsersSelections _ucMembers;
        private DevComponents.DotNetBar.LabelX _linkActivate;
        private DevComponents.DotNetBar.Controls.CircularProgress _cpiLoadingAccount;
        private System.Windows.Forms.Panel _panel1;
        private ucTemplateComboBox _ucTemplateComboBox1;
        private System.Windows.Forms.Label _label1;
    }
}
