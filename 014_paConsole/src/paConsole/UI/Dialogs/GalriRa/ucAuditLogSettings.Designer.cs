namespace paConsole.UI.Dialogs.GalriRa
{
    partial class ucAuditLogSettings
    {
        private System.ComponentModel.IContainer components;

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
            this.pnlTop = new System.Windows.Forms.Panel();
            this.ucLabelHeader1 = new paConsole.UI.Dialogs.GalriRa.ucLabelHeader();
            this.styleManagerAmbient1 =
                new DevComponents.DotNetBar.StyleManagerAmbient(this.components);
            this.chkEnableLogging = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.chkMandatoryMode = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.chkSaveToSysLogServer = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.lblHostName = new DevComponents.DotNetBar.LabelX();
            this.txtHostname = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.labelX2 = new DevComponents.DotNetBar.LabelX();
            this.cmbProtocol = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.numPort = new DevComponents.Editors.IntegerInput();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.pnlTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numPort)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlTop
            // 
            this.pnlTop.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(71)))), ((int)(((byte)(91)))));
            this.pnlTop.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlTop.Controls.Add(this.ucLabelHeader1);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.pnlTop,
                DevComponents.DotNetBar.eAmbientSettings.None);
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(1298, 133);
            this.pnlTop.TabIndex = 19;
            // 
            // ucLabelHeader1
            // 
            this.ucLabelHeader1.Description =
                "Document all actions executed by ZalriVio and any changes in the product configuration.";
            this.ucLabelHeader1.DividerColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(179)))), ((int)(((byte)(193)))));
            this.ucLabelHeader1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucLabelHeader1.Header = "Audit Log";
            this.ucLabelHeader1.Location = new System.Drawing.Point(0, 0);
            this.ucLabelHeader1.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
            this.ucLabelHeader1.Name = "ucLabelHeader1";
            this.ucLabelHeader1.Size = new System.Drawing.Size(1296, 131);
            this.ucLabelHeader1.TabIndex = 2;
            // 
            // chkEnableLogging
            // 
            this.chkEnableLogging.BackColor = System.Drawing.Color.Transparent;
            // 
            // 
            // 
            this.chkEnableLogging.BackgroundStyle.CornerType =
                DevComponents.DotNetBar.eCornerType.Square;
            this.chkEnableLogging.Location = new System.Drawing.Point(28, 147);
            this.chkEnableLogging.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.chkEnableLogging.Name = "chkEnableLogging";
            this.chkEnableLogging.Size = new System.Drawing.Size(286, 35);
            this.chkEnableLogging.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.chkEnableLogging.TabIndex = 21;
            this.chkEnableLogging.Text = "Enable Centralized Auditing";
            this.chkEnableLogging.CheckedChanged +=
                new System.EventHandler(this.OnAuditLoggingCheckboxChanged);
            // 
            // chkMandatoryMode
            // 
            this.chkMandatoryMode.BackColor = System.Drawing.Color.Transparent;
            // 
            // 
            // 
            this.chkMandatoryMode.BackgroundStyle.CornerType =
                DevComponents.DotNetBar.eCornerType.Square;
            this.chkMandatoryMode.Location = new System.Drawing.Point(56, 192);
            this.chkMandatoryMode.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.chkMandatoryMode.Name = "chkMandatoryMode";
            this.chkMandatoryMode.Size = new System.Drawing.Size(248, 35);
            this.chkMandatoryMode.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.chkMandatoryMode.TabIndex = 22;
            this.chkMandatoryMode.Text = "Fail action if auditing fails";
            this.chkMandatoryMode.CheckedChanged += new System.EventHandler(this.chkMandatoryMode_CheckedChanged);
            // 
            // chkSaveToSysLogServer
            // 
            this.chkSaveToSysLogServer.BackColor = System.Drawing.Color.Transparent;
            // 
            // 
            // 
            this.chkSaveToSysLogServer.BackgroundStyle.CornerType =
                DevComponents.DotNetBar.eCornerType.Square;
            this.chkSaveToSysLogServer.Location = new System.Drawing.Point(28, 258);
            this.chkSaveToSysLogServer.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.chkSaveToSysLogServer.Name = "chkSaveToSysLogServer";
            this.chkSaveToSysLogServer.Size = new System.Drawing.Size(274, 35);
            this.chkSaveToSysLogServer.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.chkSaveToSysLogServer.TabIndex = 24;
            this.chkSaveToSysLogServer.Text = "Send to SysLog server";
            this.chkSaveToSysLogServer.CheckedChanged +=
                new System.EventHandler(this.OnAuditSyslogCheckboxChanged);
            // 
            // lblHostName
            // 
            this.lblHostName.BackColor = System.Drawing.Color.Transparent;
            // 
            // 
            // 
            this.lblHostName.BackgroundStyle.CornerType =
                DevComponents.DotNetBar.eCornerType.Square;
            this.lblHostName.Location = new System.Drawing.Point(56, 298);
            this.lblHostName.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.lblHostName.Name = "lblHostName";
            this.lblHostName.Size = new System.Drawing.Size(104, 35);
            this.lblHostName.TabIndex = 25;
            this.lblHostName.Text = "IP/hostname";
            // 
            // txtHostname
            // 
            this.txtHostname.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            this.txtHostname.Border.Class = "TextBoxBorder";
            this.txtHostname.Border.CornerType =
                DevComponents.DotNetBar.eCornerType.Square;
            this.txtHostname.DisabledBackColor = System.Drawing.Color.White;
            this.txtHostname.ForeColor = System.Drawing.Color.Black;
            this.txtHostname.Location = new System.Drawing.Point(168, 302);
            this.txtHostname.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.txtHostname.Name = "txtHostname";
            this.txtHostname.Size = new System.Drawing.Size(322, 26);
            this.txtHostname.TabIndex = 26;
            this.txtHostname.TextChanged += new System.EventHandler(this.OnSettingTextboxChanged);
            // 
            // labelX1
            // 
            this.labelX1.BackColor = System.Drawing.Color.Transparent;
            // 
            // 
            // 
            this.labelX1.BackgroundStyle.CornerType =
                DevComponents.DotNetBar.eCornerType.Square;
            this.labelX1.Location = new System.Drawing.Point(56, 342);
            this.labelX1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(104, 35);
            this.labelX1.TabIndex = 27;
            this.labelX1.Text = "Port";
            // 
            // labelX2
            // 
            this.labelX2.BackColor = System.Drawing.Color.Transparent;
            // 
            // 
            // 
            this.labelX2.BackgroundStyle.CornerType =
                DevComponents.DotNetBar.eCornerType.Square;
            this.labelX2.Location = new System.Drawing.Point(56, 387);
            this.labelX2.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.labelX2.Name = "labelX2";
            this.labelX2.Size = new System.Drawing.Size(104, 35);
            this.labelX2.TabIndex = 29;
            this.labelX2.Text = "Protocol";
            // 
            // cmbProtocol
            // 
            this.cmbProtocol.AutoCompleteCustomSource.AddRange(new string[] {
            "UDP",
            "TCP"});
            this.cmbProtocol.DisplayMember = "Text";
            this.cmbProtocol.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmbProtocol.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbProtocol.ForeColor = System.Drawing.Color.Black;
            this.cmbProtocol.FormattingEnabled = true;
            this.cmbProtocol.ItemHeight = 14;
            this.cmbProtocol.Location = new System.Drawing.Point(168, 392);
            this.cmbProtocol.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.cmbProtocol.Name = "cmbProtocol";
            this.cmbProtocol.Size = new System.Drawing.Size(109, 20);
            this.cmbProtocol.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.cmbProtocol.TabIndex = 30;
            this.cmbProtocol.SelectedIndexChanged += new System.EventHandler(this.OnProtocolSelectionChanged);
            // 
            // numPort
            // 
            // 
            // 
            // 
            this.numPort.BackgroundStyle.Class = "DateTimeInputBackground";
            this.numPort.BackgroundStyle.CornerType =
                DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.numPort.ButtonFreeText.Shortcut = DevComponents.DotNetBar.eShortcut.F2;
            this.numPort.Location = new System.Drawing.Point(168, 352);
            this.numPort.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.numPort.MaxValue = 65534;
            this.numPort.MinValue = 0;
            this.numPort.Name = "numPort";
            this.numPort.ShowUpDown = true;
            this.numPort.Size = new System.Drawing.Size(111, 26);
            this.numPort.TabIndex = 31;
            this.numPort.Value = 514;
            this.numPort.ValueChanged += new System.EventHandler(this.OnSettingControlChanged);
            // 
            // toolTip
            // 
            this.toolTip.AutoPopDelay = 5000;
            this.toolTip.InitialDelay = 0;
            this.toolTip.ReshowDelay = 100;
            this.toolTip.ShowAlways = true;
            // 
            // ucAuditLogSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.chkSaveToSysLogServer);
            this.Controls.Add(this.chkEnableLogging);
            this.Controls.Add(this.numPort);
            this.Controls.Add(this.chkMandatoryMode);
            this.Controls.Add(this.lblHostName);
            this.Controls.Add(this.cmbProtocol);
            this.Controls.Add(this.txtHostname);
            this.Controls.Add(this.pnlTop);
            this.Controls.Add(this.labelX2);
            this.Controls.Add(this.labelX1);
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "ucAuditLogSettings";
            this.Size = new System.Drawing.Size(1298, 698);
            this.pnlTop.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numPort)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel pnlTop;
        private DevComponents.DotNetBar.StyleManagerAmbient styleManagerAmbient1;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkEnableLogging;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkMandatoryMode;
        private ucLabelHeader ucLabelHeader1;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkSaveToSysLogServer;
        private DevComponents.DotNetBar.LabelX lblHostName;
        private DevComponents.DotNetBar.Controls.TextBoxX txtHostname;
        private DevComponents.DotNetBar.LabelX labelX1;
        private DevComponents.DotNetBar.LabelX labelX2;
        private DevComponents.DotNetBar.Controls.ComboBoxEx cmbProtocol;
        private DevComponents.Editors.IntegerInput numPort;
        private System.Windows.Forms.ToolTip toolTip;
    }
}
