namespace paConsole.UI.Dialogs.GalriRa
{
    partial class ucHRPermissions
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
            this.pnlTop = new System.Windows.Forms.Panel();
            this.ucLabelHeader1 = new ucLabelHeader();
            this.groupPanel1 = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.ckbMobile = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.ckbByEmail = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.groupPanel2 = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.btnRemoveIp = new DevComponents.DotNetBar.ButtonX();
            this.btnAddIp = new DevComponents.DotNetBar.ButtonX();
            this.listBoxIPs = new System.Windows.Forms.ListBox();
            this.txtAddIp = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.btnRemoveSuffix = new DevComponents.DotNetBar.ButtonX();
            this.btnAddSuffix = new DevComponents.DotNetBar.ButtonX();
            this.listBoxMailSuffixes = new System.Windows.Forms.ListBox();
            this.txtAddDomain = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.ckbRestrictByIps = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.ckbRestrictBySuffixes = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.styleManagerAmbient1 = new DevComponents.DotNetBar.StyleManagerAmbient(this.components);
            this.panelDisconnected = new DevComponents.DotNetBar.PanelEx();
            this.lblText = new DevComponents.DotNetBar.LabelX();
            this.gpSSO = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.ckbSSO = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.pnlTop.SuspendLayout();
            this.groupPanel1.SuspendLayout();
            this.groupPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.panelDisconnected.SuspendLayout();
            this.gpSSO.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlTop
            // 
            this.pnlTop.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(71)))), ((int)(((byte)(91)))));
            this.pnlTop.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlTop.Controls.Add(this.ucLabelHeader1);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.pnlTop, DevComponents.DotNetBar.eAmbientSettings.None);
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(865, 87);
            this.pnlTop.TabIndex = 20;
            // 
            // ucLabelHeader1
            // 
            this.ucLabelHeader1.Description = "Settings that define the access restrictions to ZalriVio Insights portal.";
            this.ucLabelHeader1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucLabelHeader1.Header = "ZalriVio Insights Access Settings";
            this.ucLabelHeader1.Location = new System.Drawing.Point(0, 0);
            this.ucLabelHeader1.Name = "ucLabelHeader1";
            this.ucLabelHeader1.Size = new System.Drawing.Size(863, 85);
            this.ucLabelHeader1.TabIndex = 0;
            // 
            // groupPanel1
            // 
            this.groupPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupPanel1.BackColor = System.Drawing.Color.White;
            this.groupPanel1.CanvasColor = System.Drawing.SystemColors.Control;
            this.groupPanel1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.groupPanel1.Controls.Add(this.ckbMobile);
            this.groupPanel1.Controls.Add(this.ckbByEmail);
            this.groupPanel1.DisabledBackColor = System.Drawing.Color.Empty;
            this.groupPanel1.Location = new System.Drawing.Point(17, 116);
            this.groupPanel1.Name = "groupPanel1";
            this.groupPanel1.Size = new System.Drawing.Size(821, 82);
            this.groupPanel1.Style.BackColor = System.Drawing.Color.White;
            this.groupPanel1.Style.BackColor2 = System.Drawing.Color.White;
            this.groupPanel1.Style.BackColorGradientAngle = 90;
            this.groupPanel1.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupPanel1.Style.BorderBottomWidth = 1;
            this.groupPanel1.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.groupPanel1.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupPanel1.Style.BorderLeftWidth = 1;
            this.groupPanel1.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupPanel1.Style.BorderRightWidth = 1;
            this.groupPanel1.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupPanel1.Style.BorderTopWidth = 1;
            this.groupPanel1.Style.CornerDiameter = 4;
            this.groupPanel1.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.groupPanel1.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.groupPanel1.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            this.groupPanel1.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupPanel1.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupPanel1.TabIndex = 21;
            this.groupPanel1.Text = "Two-factor authentication:";
            // 
            // ckbMobile
            // 
            this.ckbMobile.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ckbMobile.Location = new System.Drawing.Point(35, 35);
            this.ckbMobile.Name = "ckbMobile";
            this.ckbMobile.Size = new System.Drawing.Size(349, 23);
            this.ckbMobile.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.ckbMobile.TabIndex = 2;
            this.ckbMobile.Text = "Also send the authentication code by ZalriVio Mobile App";
            this.ckbMobile.CheckedChanged += new System.EventHandler(this.ckbMobile_CheckedChanged);
            // 
            // ckbByEmail
            // 
            this.ckbByEmail.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ckbByEmail.Location = new System.Drawing.Point(13, 9);
            this.ckbByEmail.Name = "ckbByEmail";
            this.ckbByEmail.Size = new System.Drawing.Size(417, 23);
            this.ckbByEmail.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.ckbByEmail.TabIndex = 1;
            this.ckbByEmail.Text = "Enable two-factor authentication by email";
            this.ckbByEmail.CheckedChanged += new System.EventHandler(this.ckbByEmail_CheckedChanged);
            // 
            // groupPanel2
            // 
            this.groupPanel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupPanel2.BackColor = System.Drawing.Color.White;
            this.groupPanel2.CanvasColor = System.Drawing.SystemColors.Control;
            this.groupPanel2.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.groupPanel2.Controls.Add(this.label1);
            this.groupPanel2.Controls.Add(this.btnRemoveIp);
            this.groupPanel2.Controls.Add(this.btnAddIp);
            this.groupPanel2.Controls.Add(this.listBoxIPs);
            this.groupPanel2.Controls.Add(this.txtAddIp);
            this.groupPanel2.Controls.Add(this.btnRemoveSuffix);
            this.groupPanel2.Controls.Add(this.btnAddSuffix);
            this.groupPanel2.Controls.Add(this.listBoxMailSuffixes);
            this.groupPanel2.Controls.Add(this.txtAddDomain);
            this.groupPanel2.Controls.Add(this.ckbRestrictByIps);
            this.groupPanel2.Controls.Add(this.ckbRestrictBySuffixes);
            this.groupPanel2.DisabledBackColor = System.Drawing.Color.Empty;
            this.groupPanel2.Location = new System.Drawing.Point(17, 201);
            this.groupPanel2.Name = "groupPanel2";
            this.groupPanel2.Size = new System.Drawing.Size(821, 225);
            this.groupPanel2.Style.BackColor = System.Drawing.Color.White;
            this.groupPanel2.Style.BackColor2 = System.Drawing.Color.White;
            this.groupPanel2.Style.BackColorGradientAngle = 90;
            this.groupPanel2.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupPanel2.Style.BorderBottomWidth = 1;
            this.groupPanel2.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.groupPanel2.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupPanel2.Style.BorderLeftWidth = 1;
            this.groupPanel2.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupPanel2.Style.BorderRightWidth = 1;
            this.groupPanel2.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupPanel2.Style.BorderTopWidth = 1;
            this.groupPanel2.Style.CornerDiameter = 4;
            this.groupPanel2.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.groupPanel2.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.groupPanel2.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            this.groupPanel2.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupPanel2.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupPanel2.TabIndex = 22;
            this.groupPanel2.Text = "Portal sign-on restrictions:";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(430, 81);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(279, 29);
            this.label1.TabIndex = 11;
            this.label1.Text = "Enter a single IP address (50.1.2.3),\r\nA range (50.1.2.3-50.1.2.10) or a subnet (10.1.2.0/24)";
            // 
            // btnRemoveIp
            // 
            this.btnRemoveIp.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnRemoveIp.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnRemoveIp.Location = new System.Drawing.Point(634, 144);
            this.btnRemoveIp.Name = "btnRemoveIp";
            this.btnRemoveIp.Size = new System.Drawing.Size(75, 23);
            this.btnRemoveIp.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnRemoveIp.TabIndex = 10;
            this.btnRemoveIp.Text = "Remove";
            this.btnRemoveIp.Click += new System.EventHandler(this.btnRemoveIP_Click);
            // 
            // btnAddIp
            // 
            this.btnAddIp.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnAddIp.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnAddIp.Location = new System.Drawing.Point(634, 115);
            this.btnAddIp.Name = "btnAddIp";
            this.btnAddIp.Size = new System.Drawing.Size(75, 23);
            this.btnAddIp.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnAddIp.TabIndex = 9;
            this.btnAddIp.Text = "Add";
            this.btnAddIp.Click += new System.EventHandler(this.btnAddIP_Click);
            // 
            // listBoxIPs
            // 
            this.listBoxIPs.FormattingEnabled = true;
            this.listBoxIPs.Location = new System.Drawing.Point(430, 115);
            this.listBoxIPs.Name = "listBoxIPs";
            this.listBoxIPs.Size = new System.Drawing.Size(197, 82);
            this.listBoxIPs.TabIndex = 8;
            // 
            // txtAddIp
            // 
            this.txtAddIp.BackColor = System.Drawing.Color.White;
            this.txtAddIp.Border.Class = "TextBoxBorder";
            this.txtAddIp.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtAddIp.DisabledBackColor = System.Drawing.Color.White;
            this.txtAddIp.ForeColor = System.Drawing.Color.Black;
            this.txtAddIp.Location = new System.Drawing.Point(430, 54);
            this.txtAddIp.Name = "txtAddIp";
            this.txtAddIp.PreventEnterBeep = true;
            this.txtAddIp.Size = new System.Drawing.Size(279, 20);
            this.txtAddIp.TabIndex = 7;
            this.txtAddIp.WatermarkBehavior = DevComponents.DotNetBar.eWatermarkBehavior.HideNonEmpty;
            this.txtAddIp.WatermarkText = "Add IP";
            this.txtAddIp.TextChanged += new System.EventHandler(this.txtAddIP_TextChanged);
            this.txtAddIp.Enter += new System.EventHandler(this.txtAddIp_Enter);
            // 
            // btnRemoveSuffix
            // 
            this.btnRemoveSuffix.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnRemoveSuffix.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnRemoveSuffix.Location = new System.Drawing.Point(220, 144);
            this.btnRemoveSuffix.Name = "btnRemoveSuffix";
            this.btnRemoveSuffix.Size = new System.Drawing.Size(75, 23);
            this.btnRemoveSuffix.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnRemoveSuffix.TabIndex = 6;
            this.btnRemoveSuffix.Text = "Remove";
            this.btnRemoveSuffix.Click += new System.EventHandler(this.btnRemoveSuffix_Click);
            // 
            // btnAddSuffix
            // 
            this.btnAddSuffix.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnAddSuffix.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnAddSuffix.Location = new System.Drawing.Point(220, 115);
            this.btnAddSuffix.Name = "btnAddSuffix";
            this.btnAddSuffix.Size = new System.Drawing.Size(75, 23);
            this.btnAddSuffix.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnAddSuffix.TabIndex = 5;
            this.btnAddSuffix.Text = "Add";
            this.btnAddSuffix.Click += new System.EventHandler(this.btnAddSuffix_Click);
            // 
            // listBoxMailSuffixes
            // 
            this.listBoxMailSuffixes.FormattingEnabled = true;
            this.listBoxMailSuffixes.Location = new System.Drawing.Point(16, 115);
            this.listBoxMailSuffixes.Name = "listBoxMailSuffixes";
            this.listBoxMailSuffixes.Size = new System.Drawing.Size(197, 82);
            this.listBoxMailSuffixes.TabIndex = 4;
            // 
            // txtAddDomain
            // 
            this.txtAddDomain.BackColor = System.Drawing.Color.White;
            this.txtAddDomain.Border.Class = "TextBoxBorder";
            this.txtAddDomain.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtAddDomain.DisabledBackColor = System.Drawing.Color.White;
            this.txtAddDomain.ForeColor = System.Drawing.Color.Black;
            this.txtAddDomain.Location = new System.Drawing.Point(16, 54);
            this.txtAddDomain.Name = "txtAddDomain";
            this.txtAddDomain.PreventEnterBeep = true;
            this.txtAddDomain.Size = new System.Drawing.Size(279, 20);
            this.txtAddDomain.TabIndex = 3;
            this.txtAddDomain.WatermarkBehavior = DevComponents.DotNetBar.eWatermarkBehavior.HideNonEmpty;
            this.txtAddDomain.WatermarkText = "Add Domain";
            this.txtAddDomain.TextChanged += new System.EventHandler(this.txtAddSuffix_TextChanged);
            this.txtAddDomain.Enter += new System.EventHandler(this.txtAddDomain_Enter);
            // 
            // ckbRestrictByIps
            // 
            this.ckbRestrictByIps.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ckbRestrictByIps.Location = new System.Drawing.Point(430, 3);
            this.ckbRestrictByIps.Name = "ckbRestrictByIps";
            this.ckbRestrictByIps.Size = new System.Drawing.Size(279, 45);
            this.ckbRestrictByIps.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.ckbRestrictByIps.TabIndex = 2;
            this.ckbRestrictByIps.Text = "Limit access to ZalriVio Insights to users\r\nfrom the following source IP range/s:";
            this.ckbRestrictByIps.CheckedChanged += new System.EventHandler(this.ckbRestrictByIps_CheckedChanged);
            // 
            // ckbRestrictBySuffixes
            // 
            this.ckbRestrictBySuffixes.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ckbRestrictBySuffixes.Location = new System.Drawing.Point(6, 3);
            this.ckbRestrictBySuffixes.Name = "ckbRestrictBySuffixes";
            this.ckbRestrictBySuffixes.Size = new System.Drawing.Size(289, 45);
            this.ckbRestrictBySuffixes.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.ckbRestrictBySuffixes.TabIndex = 1;
            this.ckbRestrictBySuffixes.Text = "Limit access to ZalriVio Insights to users\r\n from the following email domain/s:";
            this.ckbRestrictBySuffixes.CheckedChanged += new System.EventHandler(this.ckbRestrictBySuffixes_CheckedChanged);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // panelDisconnected
            // 
            this.panelDisconnected.Controls.Add(this.lblText);
            this.panelDisconnected.DisabledBackColor = System.Drawing.Color.Empty;
            this.panelDisconnected.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelDisconnected.Location = new System.Drawing.Point(0, 87);
            this.panelDisconnected.Name = "panelDisconnected";
            this.panelDisconnected.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.panelDisconnected.Size = new System.Drawing.Size(865, 25);
            this.panelDisconnected.Style.BackColor1.Color = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
            this.panelDisconnected.Style.BackColor2.Color = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
            this.panelDisconnected.Style.ForeColor.Color = System.Drawing.Color.White;
            this.panelDisconnected.TabIndex = 23;
            this.panelDisconnected.Visible = false;
            // 
            // lblText
            // 
            this.lblText.BackColor = System.Drawing.Color.Transparent;
            this.lblText.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblText.Cursor = System.Windows.Forms.Cursors.Default;
            this.lblText.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblText.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblText.ForeColor = System.Drawing.Color.White;
            this.lblText.Location = new System.Drawing.Point(10, 0);
            this.lblText.Name = "lblText";
            this.lblText.Size = new System.Drawing.Size(508, 25);
            this.lblText.TabIndex = 6;
            this.lblText.Text = "ZalriVio Insights is offline. Please try again after the connection is restored";
            // 
            // gpSSO
            // 
            this.gpSSO.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpSSO.BackColor = System.Drawing.Color.White;
            this.gpSSO.CanvasColor = System.Drawing.SystemColors.Control;
            this.gpSSO.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.gpSSO.Controls.Add(this.ckbSSO);
            this.gpSSO.DisabledBackColor = System.Drawing.Color.Empty;
            this.gpSSO.Location = new System.Drawing.Point(17, 432);
            this.gpSSO.Name = "gpSSO";
            this.gpSSO.Size = new System.Drawing.Size(821, 65);
            this.gpSSO.Style.BackColor = System.Drawing.Color.White;
            this.gpSSO.Style.BackColor2 = System.Drawing.Color.White;
            this.gpSSO.Style.BackColorGradientAngle = 90;
            this.gpSSO.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.gpSSO.Style.BorderBottomWidth = 1;
            this.gpSSO.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.gpSSO.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.gpSSO.Style.BorderLeftWidth = 1;
            this.gpSSO.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.gpSSO.Style.BorderRightWidth = 1;
            this.gpSSO.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.gpSSO.Style.BorderTopWidth = 1;
            this.gpSSO.Style.CornerDiameter = 4;
            this.gpSSO.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.gpSSO.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.gpSSO.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            this.gpSSO.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.gpSSO.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.gpSSO.TabIndex = 24;
            this.gpSSO.Text = "Single Sign-On for Insights access:";
            // 
            // ckbSSO
            // 
            this.ckbSSO.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ckbSSO.Location = new System.Drawing.Point(3, 8);
            this.ckbSSO.Name = "cbxEnableSSO";
            this.ckbSSO.Size = new System.Drawing.Size(403, 23);
            this.ckbSSO.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.ckbSSO.TabIndex = 1;
            this.ckbSSO.Text = "Enable single sign-on for Insights access from the console\r\n";
            this.ckbSSO.CheckedChanged += new System.EventHandler(this.ckbSSO_CheckedChanged);
            // 
            // ucHRPermissions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.gpSSO);
            this.Controls.Add(this.panelDisconnected);
            this.Controls.Add(this.groupPanel2);
            this.Controls.Add(this.groupPanel1);
            this.Controls.Add(this.pnlTop);
            this.styleManagerAmbient1.SetEnableAmbientSettings(this, DevComponents.DotNetBar.eAmbientSettings.None);
            this.Name = "ucHRPermissions";
            this.Size = new System.Drawing.Size(865, 577);
            this.pnlTop.ResumeLayout(false);
            this.groupPanel1.ResumeLayout(false);
            this.groupPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.panelDisconnected.ResumeLayout(false);
            this.gpSSO.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Panel pnlTop;
        private DevComponents.DotNetBar.Controls.GroupPanel groupPanel1;
        private DevComponents.DotNetBar.Controls.CheckBoxX ckbMobile;
        private DevComponents.DotNetBar.Controls.CheckBoxX ckbByEmail;
        private DevComponents.DotNetBar.Controls.GroupPanel groupPanel2;
        private DevComponents.DotNetBar.Controls.CheckBoxX ckbRestrictByIps;
        private DevComponents.DotNetBar.Controls.CheckBoxX ckbRestrictBySuffixes;
        private DevComponents.DotNetBar.ButtonX btnRemoveIp;
        private DevComponents.DotNetBar.ButtonX btnAddIp;
        private System.Windows.Forms.ListBox listBoxIPs;
        private DevComponents.DotNetBar.Controls.TextBoxX txtAddIp;
        private DevComponents.DotNetBar.ButtonX btnRemoveSuffix;
        private DevComponents.DotNetBar.ButtonX btnAddSuffix;
        private System.Windows.Forms.ListBox listBoxMailSuffixes;
        private DevComponents.DotNetBar.Controls.TextBoxX txtAddDomain;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private DevComponents.DotNetBar.StyleManagerAmbient styleManagerAmbient1;
        private DevComponents.DotNetBar.PanelEx panelDisconnected;
        private DevComponents.DotNetBar.LabelX lblText;
        private ucLabelHeader ucLabelHeader1;
        private System.Windows.Forms.Label label1;
        private DevComponents.DotNetBar.Controls.GroupPanel gpSSO;
        private DevComponents.DotNetBar.Controls.CheckBoxX ckbSSO;
    }
}
