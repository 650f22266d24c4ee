namespace paConsole.UI.Dialogs
{
	partial class ucFoldersProperties
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose (bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent ()
		{
			this.components = new System.ComponentModel.Container();
			this.txtPath = new DevComponents.DotNetBar.Controls.TextBoxX();
			this.labelX2 = new DevComponents.DotNetBar.LabelX();
			this.txtName = new DevComponents.DotNetBar.Controls.TextBoxX();
			this.labelX1 = new DevComponents.DotNetBar.LabelX();
			this.pictureBoxDescription = new System.Windows.Forms.ToolTip(this.components);
			this.tooltipCuDescription = new System.Windows.Forms.ToolTip(this.components);
			this.toolTipDescription = new System.Windows.Forms.ToolTip(this.components);
			this.panel1 = new System.Windows.Forms.Panel();
			this.styleManagerAmbient1 = new DevComponents.DotNetBar.StyleManagerAmbient(this.components);
			this.tooltipdExcludeSpecificItems = new System.Windows.Forms.ToolTip(this.components);
			this.tooltipExcludedVDisks = new System.Windows.Forms.ToolTip(this.components);
			this.tblProperties = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
			this.cbKeepConnected = new DevComponents.DotNetBar.Controls.CheckBoxX();
			this.lblKeepConnected = new DevComponents.DotNetBar.LabelX();
			this.txtDescription = new DevComponents.DotNetBar.Controls.TextBoxX();
			this.lblDescription = new DevComponents.DotNetBar.LabelX();
			this.cbExcludeFromMonitor = new DevComponents.DotNetBar.Controls.CheckBoxX();
			this.cbDescription = new DevComponents.DotNetBar.Controls.CheckBoxX();
			this.lblExcludeFromMonitor = new DevComponents.DotNetBar.LabelX();
			this.comboKeepConnected = new DevComponents.DotNetBar.Controls.ComboBoxEx();
			this.comboItem1 = new DevComponents.Editors.ComboItem();
			this.comboItem2 = new DevComponents.Editors.ComboItem();
			this.comboItem3 = new DevComponents.Editors.ComboItem();
			this.pictureBoxKeepConnected = new System.Windows.Forms.PictureBox();
			this.lblPreset = new DevComponents.DotNetBar.LabelX();
			this.comboExcludeFromMonitor = new DevComponents.DotNetBar.Controls.ComboBoxEx();
			this.comboItemYes = new DevComponents.Editors.ComboItem();
			this.comboItemNo = new DevComponents.Editors.ComboItem();
			this.comboItemInherit = new DevComponents.Editors.ComboItem();
			this.pictureBoxExcludeFromBelmeZo = new System.Windows.Forms.PictureBox();
			this.linkPresetSettings = new System.Windows.Forms.LinkLabel();
			this.labelX3 = new DevComponents.DotNetBar.LabelX();
			this.labelX4 = new DevComponents.DotNetBar.LabelX();
			this.txtExcludedDatastores = new DevComponents.DotNetBar.Controls.TextBoxX();
			this.txtExcludedVDisks = new DevComponents.DotNetBar.Controls.TextBoxX();
			this.pictureBoxExcludedDatastores = new System.Windows.Forms.PictureBox();
			this.pictureBoxExcludedVDisks = new System.Windows.Forms.PictureBox();
			this.panel1.SuspendLayout();
			this.tblProperties.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxKeepConnected)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxExcludeFromBelmeZo)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxExcludedDatastores)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxExcludedVDisks)).BeginInit();
			this.SuspendLayout();
			// 
			// txtPath
			// 
			this.txtPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.txtPath.BackColor = System.Drawing.Color.White;
			this.txtPath.Border.Class = "TextBoxBorder";
			this.txtPath.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.txtPath.DisabledBackColor = System.Drawing.Color.White;
			this.txtPath.ForeColor = System.Drawing.Color.Black;
			this.txtPath.Location = new System.Drawing.Point(68, 46);
			this.txtPath.Name = "txtPath";
			this.txtPath.ReadOnly = true;
			this.txtPath.Size = new System.Drawing.Size(586, 20);
			this.txtPath.TabIndex = 1;
			// 
			// labelX2
			// 
			this.labelX2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.labelX2.Location = new System.Drawing.Point(16, 46);
			this.labelX2.Name = "labelX2";
			this.labelX2.Size = new System.Drawing.Size(46, 23);
			this.labelX2.TabIndex = 3;
			this.labelX2.Text = "Path:";
			// 
			// txtName
			// 
			this.txtName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.txtName.BackColor = System.Drawing.Color.White;
			this.txtName.Border.Class = "TextBoxBorder";
			this.txtName.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.txtName.DisabledBackColor = System.Drawing.Color.White;
			this.txtName.Enabled = false;
			this.txtName.ForeColor = System.Drawing.Color.Black;
			this.txtName.Location = new System.Drawing.Point(68, 17);
			this.txtName.Name = "txtName";
			this.txtName.ReadOnly = true;
			this.txtName.Size = new System.Drawing.Size(586, 20);
			this.txtName.TabIndex = 0;
			// 
			// labelX1
			// 
			this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.labelX1.Location = new System.Drawing.Point(16, 14);
			this.labelX1.Name = "labelX1";
			this.labelX1.Size = new System.Drawing.Size(46, 23);
			this.labelX1.TabIndex = 2;
			this.labelX1.Text = "Name:";
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.Transparent;
			this.panel1.Controls.Add(this.labelX1);
			this.panel1.Controls.Add(this.txtName);
			this.panel1.Controls.Add(this.labelX2);
			this.panel1.Controls.Add(this.txtPath);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(677, 74);
			this.panel1.TabIndex = 89;
			// 
			// tblProperties
			// 
			this.tblProperties.BackColor = System.Drawing.Color.Transparent;
			this.tblProperties.ColumnCount = 7;
			this.tblProperties.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 14F));
			this.tblProperties.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tblProperties.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 188F));
			this.tblProperties.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 359F));
			this.tblProperties.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this.tblProperties.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tblProperties.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tblProperties.Controls.Add(this.cbKeepConnected, 1, 2);
			this.tblProperties.Controls.Add(this.lblKeepConnected, 2, 2);
			this.tblProperties.Controls.Add(this.txtDescription, 2, 1);
			this.tblProperties.Controls.Add(this.lblDescription, 2, 0);
			this.tblProperties.Controls.Add(this.cbExcludeFromMonitor, 1, 3);
			this.tblProperties.Controls.Add(this.cbDescription, 1, 0);
			this.tblProperties.Controls.Add(this.lblExcludeFromMonitor, 2, 3);
			this.tblProperties.Controls.Add(this.comboKeepConnected, 3, 2);
			this.tblProperties.Controls.Add(this.pictureBoxKeepConnected, 4, 2);
			this.tblProperties.Controls.Add(this.lblPreset, 2, 6);
			this.tblProperties.Controls.Add(this.comboExcludeFromMonitor, 3, 3);
			this.tblProperties.Controls.Add(this.pictureBoxExcludeFromBelmeZo, 4, 3);
			this.tblProperties.Controls.Add(this.linkPresetSettings, 3, 6);
			this.tblProperties.Controls.Add(this.labelX3, 2, 4);
			this.tblProperties.Controls.Add(this.labelX4, 2, 5);
			this.tblProperties.Controls.Add(this.txtExcludedDatastores, 3, 4);
			this.tblProperties.Controls.Add(this.txtExcludedVDisks, 3, 5);
			this.tblProperties.Controls.Add(this.pictureBoxExcludedDatastores, 4, 4);
			this.tblProperties.Controls.Add(this.pictureBoxExcludedVDisks, 4, 5);
			this.tblProperties.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tblProperties.Location = new System.Drawing.Point(0, 74);
			this.tblProperties.Name = "tblProperties";
			this.tblProperties.RowCount = 9;
			this.tblProperties.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
			this.tblProperties.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 52F));
			this.tblProperties.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
			this.tblProperties.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
			this.tblProperties.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
			this.tblProperties.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
			this.tblProperties.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tblProperties.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tblProperties.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
			this.tblProperties.Size = new System.Drawing.Size(677, 362);
			this.tblProperties.TabIndex = 90;
			// 
			// cbKeepConnected
			// 
			this.cbKeepConnected.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.cbKeepConnected.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cbKeepConnected.FocusCuesEnabled = false;
			this.cbKeepConnected.Location = new System.Drawing.Point(17, 80);
			this.cbKeepConnected.Name = "cbKeepConnected";
			this.cbKeepConnected.Size = new System.Drawing.Size(14, 20);
			this.cbKeepConnected.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.cbKeepConnected.TabIndex = 11;
			this.cbKeepConnected.CheckedChanged += new System.EventHandler(this.OnVMToolsCheckChanged);
			// 
			// lblKeepConnected
			// 
			this.lblKeepConnected.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.lblKeepConnected.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblKeepConnected.Location = new System.Drawing.Point(37, 80);
			this.lblKeepConnected.Name = "lblKeepConnected";
			this.lblKeepConnected.Size = new System.Drawing.Size(182, 20);
			this.lblKeepConnected.TabIndex = 2;
			this.lblKeepConnected.Text = "Keep Connected";
			this.lblKeepConnected.Click += new System.EventHandler(this.lblKeepConnected_Click);
			// 
			// txtDescription
			// 
			this.txtDescription.BackColor = System.Drawing.Color.White;
			this.txtDescription.Border.Class = "TextBoxBorder";
			this.txtDescription.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.tblProperties.SetColumnSpan(this.txtDescription, 4);
			this.txtDescription.DisabledBackColor = System.Drawing.Color.White;
			this.txtDescription.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtDescription.ForeColor = System.Drawing.Color.Black;
			this.txtDescription.Location = new System.Drawing.Point(37, 28);
			this.txtDescription.Multiline = true;
			this.txtDescription.Name = "txtDescription";
			this.txtDescription.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtDescription.Size = new System.Drawing.Size(617, 46);
			this.txtDescription.TabIndex = 5;
			// 
			// lblDescription
			// 
			this.lblDescription.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.lblDescription.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblDescription.Location = new System.Drawing.Point(37, 3);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new System.Drawing.Size(182, 19);
			this.lblDescription.TabIndex = 4;
			this.lblDescription.Text = "Description";
			this.lblDescription.Click += new System.EventHandler(this.lblDescription_Click);
			// 
			// cbExcludeFromMonitor
			// 
			this.cbExcludeFromMonitor.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.cbExcludeFromMonitor.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cbExcludeFromMonitor.FocusCuesEnabled = false;
			this.cbExcludeFromMonitor.Location = new System.Drawing.Point(17, 106);
			this.cbExcludeFromMonitor.Name = "cbExcludeFromMonitor";
			this.cbExcludeFromMonitor.Size = new System.Drawing.Size(14, 20);
			this.cbExcludeFromMonitor.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.cbExcludeFromMonitor.TabIndex = 88;
			this.cbExcludeFromMonitor.CheckedChanged += new System.EventHandler(this.cbExcludeFromMonitor_CheckedChanged);
			// 
			// cbDescription
			// 
			this.cbDescription.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.cbDescription.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cbDescription.FocusCuesEnabled = false;
			this.cbDescription.Location = new System.Drawing.Point(17, 3);
			this.cbDescription.Name = "cbDescription";
			this.cbDescription.Size = new System.Drawing.Size(14, 19);
			this.cbDescription.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.cbDescription.TabIndex = 10;
			this.cbDescription.CheckedChanged += new System.EventHandler(this.OnDescriptionCheckChanged);
			// 
			// lblExcludeFromMonitor
			// 
			this.lblExcludeFromMonitor.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.lblExcludeFromMonitor.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblExcludeFromMonitor.Location = new System.Drawing.Point(37, 106);
			this.lblExcludeFromMonitor.Name = "lblExcludeFromMonitor";
			this.lblExcludeFromMonitor.Size = new System.Drawing.Size(182, 20);
			this.lblExcludeFromMonitor.TabIndex = 86;
			this.lblExcludeFromMonitor.Text = "Exclude from ZalriVio Monitor";
			this.lblExcludeFromMonitor.Click += new System.EventHandler(this.lblExcludeFromMonitor_Click);
			// 
			// comboKeepConnected
			// 
			this.comboKeepConnected.DisplayMember = "Text";
			this.comboKeepConnected.Dock = System.Windows.Forms.DockStyle.Fill;
			this.comboKeepConnected.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.comboKeepConnected.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboKeepConnected.ForeColor = System.Drawing.Color.Black;
			this.comboKeepConnected.FormattingEnabled = true;
			this.comboKeepConnected.ItemHeight = 14;
			this.comboKeepConnected.Items.AddRange(new object[] {
			this.comboItem1,
			this.comboItem2,
			this.comboItem3});
			this.comboKeepConnected.Location = new System.Drawing.Point(225, 80);
			this.comboKeepConnected.Name = "comboKeepConnected";
			this.comboKeepConnected.Size = new System.Drawing.Size(353, 20);
			this.comboKeepConnected.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.comboKeepConnected.TabIndex = 3;
			// 
			// comboItem1
			// 
			this.comboItem1.Text = "Yes";
			// 
			// comboItem2
			// 
			this.comboItem2.Text = "No";
			// 
			// comboItem3
			// 
			this.comboItem3.Text = "Inherit";
			// 
			// pictureBoxKeepConnected
			// 
			this.pictureBoxKeepConnected.Dock = System.Windows.Forms.DockStyle.Left;
			this.pictureBoxKeepConnected.Image = Properties.Resources.Remote_Assistance;
			this.pictureBoxKeepConnected.Location = new System.Drawing.Point(584, 80);
			this.pictureBoxKeepConnected.Name = "pictureBoxKeepConnected";
			this.pictureBoxKeepConnected.Size = new System.Drawing.Size(17, 20);
			this.pictureBoxKeepConnected.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureBoxKeepConnected.TabIndex = 80;
			this.pictureBoxKeepConnected.TabStop = false;
			// 
			// lblPreset
			// 
			this.lblPreset.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.lblPreset.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblPreset.Location = new System.Drawing.Point(37, 184);
			this.lblPreset.Name = "lblPreset";
			this.lblPreset.Size = new System.Drawing.Size(182, 14);
			this.lblPreset.TabIndex = 12;
			this.lblPreset.Text = "Preset Columns";
			// 
			// comboExcludeFromMonitor
			// 
			this.comboExcludeFromMonitor.DisplayMember = "Text";
			this.comboExcludeFromMonitor.Dock = System.Windows.Forms.DockStyle.Fill;
			this.comboExcludeFromMonitor.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.comboExcludeFromMonitor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboExcludeFromMonitor.ForeColor = System.Drawing.Color.Black;
			this.comboExcludeFromMonitor.FormattingEnabled = true;
			this.comboExcludeFromMonitor.ItemHeight = 14;
			this.comboExcludeFromMonitor.Items.AddRange(new object[] {
			this.comboItemYes,
			this.comboItemNo,
			this.comboItemInherit});
			this.comboExcludeFromMonitor.Location = new System.Drawing.Point(225, 106);
			this.comboExcludeFromMonitor.Name = "comboExcludeFromMonitor";
			this.comboExcludeFromMonitor.Size = new System.Drawing.Size(353, 20);
			this.comboExcludeFromMonitor.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.comboExcludeFromMonitor.TabIndex = 87;
			// 
			// comboItemYes
			// 
			this.comboItemYes.Text = "Yes";
			// 
			// comboItemNo
			// 
			this.comboItemNo.Text = "No";
			// 
			// comboItemInherit
			// 
			this.comboItemInherit.Text = "Inherit";
			// 
			// pictureBoxExcludeFromBelmeZo
			// 
			this.pictureBoxExcludeFromBelmeZo.Dock = System.Windows.Forms.DockStyle.Left;
			this.pictureBoxExcludeFromBelmeZo.Image = Properties.Resources.Remote_Assistance;
			this.pictureBoxExcludeFromBelmeZo.Location = new System.Drawing.Point(584, 106);
			this.pictureBoxExcludeFromBelmeZo.Name = "pictureBoxExcludeFromBelmeZo";
			this.pictureBoxExcludeFromBelmeZo.Size = new System.Drawing.Size(17, 20);
			this.pictureBoxExcludeFromBelmeZo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureBoxExcludeFromBelmeZo.TabIndex = 81;
			this.pictureBoxExcludeFromBelmeZo.TabStop = false;
			// 
			// linkPresetSettings
			// 
			this.linkPresetSettings.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.linkPresetSettings.Location = new System.Drawing.Point(225, 184);
			this.linkPresetSettings.Name = "linkPresetSettings";
			this.linkPresetSettings.Size = new System.Drawing.Size(353, 17);
			this.linkPresetSettings.TabIndex = 89;
			this.linkPresetSettings.TabStop = true;
			this.linkPresetSettings.Text = "Click here for preset definition";
			this.linkPresetSettings.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.linkPresetSettings.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkPresetSettings_LinkClicked);
			// 
			// labelX3
			// 
			this.labelX3.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.labelX3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelX3.Location = new System.Drawing.Point(37, 132);
			this.labelX3.Name = "labelX3";
			this.labelX3.Size = new System.Drawing.Size(182, 20);
			this.labelX3.TabIndex = 90;
			this.labelX3.Text = "Excluded Datastores";
			// 
			// labelX4
			// 
			this.labelX4.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.labelX4.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelX4.Location = new System.Drawing.Point(37, 158);
			this.labelX4.Name = "labelX4";
			this.labelX4.Size = new System.Drawing.Size(182, 20);
			this.labelX4.TabIndex = 91;
			this.labelX4.Text = "Excluded Virtual Disks";
			// 
			// txtExcludedDatastores
			// 
			this.txtExcludedDatastores.BackColor = System.Drawing.Color.White;
			this.txtExcludedDatastores.Border.Class = "TextBoxBorder";
			this.txtExcludedDatastores.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.txtExcludedDatastores.DisabledBackColor = System.Drawing.Color.White;
			this.txtExcludedDatastores.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtExcludedDatastores.ForeColor = System.Drawing.Color.Black;
			this.txtExcludedDatastores.Location = new System.Drawing.Point(225, 132);
			this.txtExcludedDatastores.Name = "txtExcludedDatastores";
			this.txtExcludedDatastores.PreventEnterBeep = true;
			this.txtExcludedDatastores.Size = new System.Drawing.Size(353, 20);
			this.txtExcludedDatastores.TabIndex = 92;
			// 
			// txtExcludedVDisks
			// 
			this.txtExcludedVDisks.BackColor = System.Drawing.Color.White;
			this.txtExcludedVDisks.Border.Class = "TextBoxBorder";
			this.txtExcludedVDisks.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.txtExcludedVDisks.DisabledBackColor = System.Drawing.Color.White;
			this.txtExcludedVDisks.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtExcludedVDisks.ForeColor = System.Drawing.Color.Black;
			this.txtExcludedVDisks.Location = new System.Drawing.Point(225, 158);
			this.txtExcludedVDisks.Name = "txtExcludedVDisks";
			this.txtExcludedVDisks.PreventEnterBeep = true;
			this.txtExcludedVDisks.Size = new System.Drawing.Size(353, 20);
			this.txtExcludedVDisks.TabIndex = 93;
			// 
			// pictureBoxExcludedDatastores
			// 
			this.pictureBoxExcludedDatastores.Image = Properties.Resources.Remote_Assistance;
			this.pictureBoxExcludedDatastores.Location = new System.Drawing.Point(584, 132);
			this.pictureBoxExcludedDatastores.Name = "pictureBoxExcludedDatastores";
			this.pictureBoxExcludedDatastores.Size = new System.Drawing.Size(18, 20);
			this.pictureBoxExcludedDatastores.TabIndex = 94;
			this.pictureBoxExcludedDatastores.TabStop = false;
			// 
			// pictureBoxExcludedVDisks
			// 
			this.pictureBoxExcludedVDisks.Image = Properties.Resources.Remote_Assistance;
			this.pictureBoxExcludedVDisks.Location = new System.Drawing.Point(584, 158);
			this.pictureBoxExcludedVDisks.Name = "pictureBoxExcludedVDisks";
			this.pictureBoxExcludedVDisks.Size = new System.Drawing.Size(18, 20);
			this.pictureBoxExcludedVDisks.TabIndex = 95;
			this.pictureBoxExcludedVDisks.TabStop = false;
			// 
			// ucFoldersProperties
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.tblProperties);
			this.Controls.Add(this.panel1);
			this.styleManagerAmbient1.SetEnableAmbientSettings(this, DevComponents.DotNetBar.eAmbientSettings.None);
			this.Name = "ucFoldersProperties";
			this.Size = new System.Drawing.Size(677, 436);
			this.panel1.ResumeLayout(false);
			this.tblProperties.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxKeepConnected)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxExcludeFromBelmeZo)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxExcludedDatastores)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxExcludedVDisks)).EndInit();
			this.ResumeLayout(false);
		}

		private DevComponents.DotNetBar.Controls.TextBoxX txtPath;
		private DevComponents.DotNetBar.LabelX labelX2;
		private DevComponents.DotNetBar.Controls.TextBoxX txtName;
		private DevComponents.DotNetBar.LabelX labelX1;
		private DevComponents.DotNetBar.LabelX lblDescription;
		private DevComponents.DotNetBar.LabelX lblKeepConnected;
		private DevComponents.DotNetBar.Controls.TextBoxX txtDescription;
		private DevComponents.DotNetBar.Controls.ComboBoxEx comboKeepConnected;
		private DevComponents.Editors.ComboItem comboItem1;
		private DevComponents.Editors.ComboItem comboItem2;
		private DevComponents.Editors.ComboItem comboItem3;
		private DevComponents.DotNetBar.Controls.CheckBoxX cbDescription;
		private DevComponents.DotNetBar.Controls.CheckBoxX cbKeepConnected;
		private DevComponents.DotNetBar.LabelX lblPreset;
		private System.Windows.Forms.PictureBox pictureBoxExcludeFromBelmeZo;
		private System.Windows.Forms.PictureBox pictureBoxKeepConnected;
		private System.Windows.Forms.ToolTip pictureBoxDescription;
		private System.Windows.Forms.ToolTip tooltipCuDescription;
		private System.Windows.Forms.ToolTip toolTipDescription;
		private DevComponents.DotNetBar.LabelX lblExcludeFromMonitor;
		private DevComponents.DotNetBar.Controls.ComboBoxEx comboExcludeFromMonitor;
		private DevComponents.Editors.ComboItem comboItemYes;
		private DevComponents.Editors.ComboItem comboItemNo;
		private DevComponents.Editors.ComboItem comboItemInherit;
		private DevComponents.DotNetBar.Controls.CheckBoxX cbExcludeFromMonitor;
		private System.Windows.Forms.Panel panel1;
		private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel tblProperties;
		private System.Windows.Forms.LinkLabel linkPresetSettings;
		private DevComponents.DotNetBar.StyleManagerAmbient styleManagerAmbient1;
		private DevComponents.DotNetBar.LabelX labelX3;
		private DevComponents.DotNetBar.LabelX labelX4;
		private DevComponents.DotNetBar.Controls.TextBoxX txtExcludedDatastores;
		private DevComponents.DotNetBar.Controls.TextBoxX txtExcludedVDisks;
		private System.Windows.Forms.PictureBox pictureBoxExcludedDatastores;
		private System.Windows.Forms.PictureBox pictureBoxExcludedVDisks;
		private System.Windows.Forms.ToolTip tooltipdExcludeSpecificItems;
		private System.Windows.Forms.ToolTip tooltipExcludedVDisks;
	}
}
