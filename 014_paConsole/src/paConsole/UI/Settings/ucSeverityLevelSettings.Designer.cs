namespace paConsole.UI.Settings
{
	partial class ucSeverityLevelSettings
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
			this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
			this.groupPanel4 = new DevComponents.DotNetBar.Controls.GroupPanel();
			this.cbSound = new DevComponents.DotNetBar.Controls.CheckBoxX();
			this.cbNoSound = new DevComponents.DotNetBar.Controls.CheckBoxX();
			this.groupPanel1 = new DevComponents.DotNetBar.Controls.GroupPanel();
			this.cbLog = new DevComponents.DotNetBar.Controls.CheckBoxX();
			this.cbDontLog = new DevComponents.DotNetBar.Controls.CheckBoxX();
			this.groupPanel3 = new DevComponents.DotNetBar.Controls.GroupPanel();
			this.ucDatastores = new paConsole.UI.Settings.ucSeveritySettings();
			this.transparentTableLayoutPanel18 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
			this.transparentTableLayoutPanel19 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
			this.transparentTableLayoutPanel20 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
			this.ucvDisks = new paConsole.UI.Settings.ucSeveritySettings();
			this.transparentTableLayoutPanel15 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
			this.transparentTableLayoutPanel16 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
			this.transparentTableLayoutPanel17 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
			this.ucLogicalDisks = new paConsole.UI.Settings.ucSeveritySettings();
			this.transparentTableLayoutPanel12 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
			this.transparentTableLayoutPanel13 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
			this.transparentTableLayoutPanel14 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
			this.ucDSHAs = new paConsole.UI.Settings.ucSeveritySettings();
			this.transparentTableLayoutPanel21 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
			this.transparentTableLayoutPanel10 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
			this.transparentTableLayoutPanel11 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
			this.ucHosts = new paConsole.UI.Settings.ucSeveritySettings();
			this.transparentTableLayoutPanel22 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
			this.transparentTableLayoutPanel9 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
			this.ucFolders = new paConsole.UI.Settings.ucSeveritySettings();
			this.transparentTableLayoutPanel1 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
			this.transparentTableLayoutPanel7 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
			this.transparentTableLayoutPanel8 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
			this.ucExecutables = new paConsole.UI.Settings.ucSeveritySettings();
			this.transparentTableLayoutPanel5 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
			this.transparentTableLayoutPanel6 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
			this.ucAccounts = new paConsole.UI.Settings.ucSeveritySettings();
			this.transparentTableLayoutPanel3 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
			this.transparentTableLayoutPanel4 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
			this.ucProcesses = new paConsole.UI.Settings.ucSeveritySettings();
			this.transparentTableLayoutPanel23 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
			this.transparentTableLayoutPanel2 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
			this.ucSessions = new paConsole.UI.Settings.ucSeveritySettings();
			this.transparentTableLayoutPanel24 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
			this.ucMachines = new paConsole.UI.Settings.ucSeveritySettings();
			this.groupPanel2 = new DevComponents.DotNetBar.Controls.GroupPanel();
			this.cbAlways = new DevComponents.DotNetBar.Controls.CheckBoxX();
			this.cbNever = new DevComponents.DotNetBar.Controls.CheckBoxX();
			this.cbOnlywhenminimized = new DevComponents.DotNetBar.Controls.CheckBoxX();
			this.panelEx2 = new DevComponents.DotNetBar.PanelEx();
			this.ucLabelHeader1 = new paConsole.UI.Dialogs.GalriRa.ucLabelHeader();
			this.panelEx1.SuspendLayout();
			this.groupPanel4.SuspendLayout();
			this.groupPanel1.SuspendLayout();
			this.groupPanel3.SuspendLayout();
			this.ucDatastores.SuspendLayout();
			this.ucvDisks.SuspendLayout();
			this.ucLogicalDisks.SuspendLayout();
			this.ucDSHAs.SuspendLayout();
			this.ucHosts.SuspendLayout();
			this.ucFolders.SuspendLayout();
			this.ucExecutables.SuspendLayout();
			this.ucAccounts.SuspendLayout();
			this.ucProcesses.SuspendLayout();
			this.ucSessions.SuspendLayout();
			this.groupPanel2.SuspendLayout();
			this.panelEx2.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelEx1
			// 
			this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
			this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.panelEx1.Controls.Add(this.groupPanel4);
			this.panelEx1.Controls.Add(this.groupPanel1);
			this.panelEx1.Controls.Add(this.groupPanel3);
			this.panelEx1.Controls.Add(this.groupPanel2);
			this.panelEx1.DisabledBackColor = System.Drawing.Color.Empty;
			this.panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelEx1.Location = new System.Drawing.Point(0, 88);
			this.panelEx1.Name = "panelEx1";
			this.panelEx1.Padding = new System.Windows.Forms.Padding(5, 10, 5, 10);
			this.panelEx1.Size = new System.Drawing.Size(819, 398);
			this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
			this.panelEx1.Style.BackColor1.Color = System.Drawing.Color.White;
			this.panelEx1.Style.BackColor2.Color = System.Drawing.Color.White;
			this.panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
			this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
			this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
			this.panelEx1.Style.GradientAngle = 90;
			this.panelEx1.TabIndex = 0;
			// 
			// groupPanel4
			// 
			this.groupPanel4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.groupPanel4.BackColor = System.Drawing.Color.Transparent;
			this.groupPanel4.CanvasColor = System.Drawing.SystemColors.Control;
			this.groupPanel4.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
			this.groupPanel4.Controls.Add(this.cbSound);
			this.groupPanel4.Controls.Add(this.cbNoSound);
			this.groupPanel4.DisabledBackColor = System.Drawing.Color.Empty;
			this.groupPanel4.DrawTitleBox = false;
			this.groupPanel4.Location = new System.Drawing.Point(8, 239);
			this.groupPanel4.Margin = new System.Windows.Forms.Padding(10);
			this.groupPanel4.Name = "groupPanel4";
			this.groupPanel4.Size = new System.Drawing.Size(809, 45);
			this.groupPanel4.Style.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
			this.groupPanel4.Style.BackColor2 = System.Drawing.Color.FromArgb(255, 255, 255);
			this.groupPanel4.Style.BackColorGradientAngle = 90;
			this.groupPanel4.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
			this.groupPanel4.Style.BorderBottomWidth = 1;
			this.groupPanel4.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
			this.groupPanel4.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
			this.groupPanel4.Style.BorderLeftWidth = 1;
			this.groupPanel4.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
			this.groupPanel4.Style.BorderRightWidth = 1;
			this.groupPanel4.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
			this.groupPanel4.Style.BorderTopWidth = 1;
			this.groupPanel4.Style.CornerDiameter = 4;
			this.groupPanel4.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
			this.groupPanel4.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
			this.groupPanel4.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
			this.groupPanel4.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.groupPanel4.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.groupPanel4.TabIndex = 19;
			this.groupPanel4.Text = "Play a sound alert in the console";
			// 
			// cbSound
			// 
			this.cbSound.BackColor = System.Drawing.Color.Transparent;
			this.cbSound.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.cbSound.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
			this.cbSound.FocusCuesEnabled = false;
			this.cbSound.Location = new System.Drawing.Point(17, 3);
			this.cbSound.Name = "cbSound";
			this.cbSound.Size = new System.Drawing.Size(63, 18);
			this.cbSound.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.cbSound.TabIndex = 0;
			this.cbSound.Text = "Enable";
			// 
			// cbNoSound
			// 
			this.cbNoSound.BackColor = System.Drawing.Color.Transparent;
			this.cbNoSound.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.cbNoSound.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
			this.cbNoSound.FocusCuesEnabled = false;
			this.cbNoSound.Location = new System.Drawing.Point(157, -2);
			this.cbNoSound.Name = "cbNoSound";
			this.cbNoSound.Size = new System.Drawing.Size(134, 23);
			this.cbNoSound.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.cbNoSound.TabIndex = 1;
			this.cbNoSound.Text = "Disable";
			// 
			// groupPanel1
			// 
			this.groupPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.groupPanel1.BackColor = System.Drawing.Color.Transparent;
			this.groupPanel1.CanvasColor = System.Drawing.SystemColors.Control;
			this.groupPanel1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
			this.groupPanel1.Controls.Add(this.cbLog);
			this.groupPanel1.Controls.Add(this.cbDontLog);
			this.groupPanel1.DisabledBackColor = System.Drawing.Color.Empty;
			this.groupPanel1.DrawTitleBox = false;
			this.groupPanel1.Location = new System.Drawing.Point(8, 344);
			this.groupPanel1.Margin = new System.Windows.Forms.Padding(10);
			this.groupPanel1.Name = "groupPanel1";
			this.groupPanel1.Size = new System.Drawing.Size(809, 45);
			this.groupPanel1.Style.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
			this.groupPanel1.Style.BackColor2 = System.Drawing.Color.FromArgb(255, 255, 255);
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
			this.groupPanel1.TabIndex = 18;
			this.groupPanel1.Text = "Log stress level alerts to the Application Event Log";
			// 
			// cbLog
			// 
			this.cbLog.BackColor = System.Drawing.Color.Transparent;
			this.cbLog.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.cbLog.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
			this.cbLog.FocusCuesEnabled = false;
			this.cbLog.Location = new System.Drawing.Point(17, 3);
			this.cbLog.Name = "cbLog";
			this.cbLog.Size = new System.Drawing.Size(63, 18);
			this.cbLog.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.cbLog.TabIndex = 0;
			this.cbLog.Text = "Enable";
			this.cbLog.CheckedChanged += new System.EventHandler(this.CheckedChange);
			// 
			// cbDontLog
			// 
			this.cbDontLog.BackColor = System.Drawing.Color.Transparent;
			this.cbDontLog.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.cbDontLog.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
			this.cbDontLog.FocusCuesEnabled = false;
			this.cbDontLog.Location = new System.Drawing.Point(157, -2);
			this.cbDontLog.Name = "cbDontLog";
			this.cbDontLog.Size = new System.Drawing.Size(134, 23);
			this.cbDontLog.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.cbDontLog.TabIndex = 1;
			this.cbDontLog.Text = "Disable";
			this.cbDontLog.CheckedChanged += new System.EventHandler(this.CheckedChange);
			// 
			// groupPanel3
			// 
			this.groupPanel3.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.groupPanel3.BackColor = System.Drawing.Color.Transparent;
			this.groupPanel3.CanvasColor = System.Drawing.SystemColors.Control;
			this.groupPanel3.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
			this.groupPanel3.Controls.Add(this.ucDatastores);
			this.groupPanel3.Controls.Add(this.ucvDisks);
			this.groupPanel3.Controls.Add(this.ucLogicalDisks);
			this.groupPanel3.Controls.Add(this.ucDSHAs);
			this.groupPanel3.Controls.Add(this.ucHosts);
			this.groupPanel3.Controls.Add(this.ucFolders);
			this.groupPanel3.Controls.Add(this.ucExecutables);
			this.groupPanel3.Controls.Add(this.ucAccounts);
			this.groupPanel3.Controls.Add(this.ucProcesses);
			this.groupPanel3.Controls.Add(this.ucSessions);
			this.groupPanel3.Controls.Add(this.ucMachines);
			this.groupPanel3.DisabledBackColor = System.Drawing.Color.Empty;
			this.groupPanel3.DrawTitleBox = false;
			this.groupPanel3.Location = new System.Drawing.Point(8, 13);
			this.groupPanel3.Name = "groupPanel3";
			this.groupPanel3.Size = new System.Drawing.Size(809, 224);
			this.groupPanel3.Style.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
			this.groupPanel3.Style.BackColor2 = System.Drawing.Color.FromArgb(255, 255, 255);
			this.groupPanel3.Style.BackColorGradientAngle = 90;
			this.groupPanel3.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
			this.groupPanel3.Style.BorderBottomWidth = 1;
			this.groupPanel3.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
			this.groupPanel3.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
			this.groupPanel3.Style.BorderLeftWidth = 1;
			this.groupPanel3.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
			this.groupPanel3.Style.BorderRightWidth = 1;
			this.groupPanel3.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
			this.groupPanel3.Style.BorderTopWidth = 1;
			this.groupPanel3.Style.CornerDiameter = 4;
			this.groupPanel3.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
			this.groupPanel3.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
			this.groupPanel3.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
			this.groupPanel3.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.groupPanel3.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.groupPanel3.TabIndex = 17;
			this.groupPanel3.Text = "Trigger alerts for the following stress levels";
			// 
			// ucDatastores
			// 
			this.ucDatastores.BackColor = System.Drawing.Color.Transparent;
			this.ucDatastores.Controls.Add(this.transparentTableLayoutPanel18);
			this.ucDatastores.Controls.Add(this.transparentTableLayoutPanel19);
			this.ucDatastores.Controls.Add(this.transparentTableLayoutPanel20);
			this.ucDatastores.eEntityType = CalnoRix.ZalriVio.eEntityType.Datastore;
			this.ucDatastores.Location = new System.Drawing.Point(433, 5);
			this.ucDatastores.Name = "ucDatastores";
			this.ucDatastores.Size = new System.Drawing.Size(324, 25);
			this.ucDatastores.TabIndex = 16;
			// 
			// transparentTableLayoutPanel18
			// 
			this.transparentTableLayoutPanel18.ColumnCount = 4;
			this.transparentTableLayoutPanel18.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 110F));
			this.transparentTableLayoutPanel18.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.transparentTableLayoutPanel18.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 194F));
			this.transparentTableLayoutPanel18.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.transparentTableLayoutPanel18.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.transparentTableLayoutPanel18.Dock = System.Windows.Forms.DockStyle.Fill;
			this.transparentTableLayoutPanel18.Location = new System.Drawing.Point(0, 0);
			this.transparentTableLayoutPanel18.Name = "transparentTableLayoutPanel18";
			this.transparentTableLayoutPanel18.RowCount = 1;
			this.transparentTableLayoutPanel18.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.transparentTableLayoutPanel18.Size = new System.Drawing.Size(324, 25);
			this.transparentTableLayoutPanel18.TabIndex = 0;
			// 
			// transparentTableLayoutPanel19
			// 
			this.transparentTableLayoutPanel19.ColumnCount = 6;
			this.transparentTableLayoutPanel19.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 142F));
			this.transparentTableLayoutPanel19.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.transparentTableLayoutPanel19.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 162F));
			this.transparentTableLayoutPanel19.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.transparentTableLayoutPanel19.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
			this.transparentTableLayoutPanel19.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.transparentTableLayoutPanel19.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.transparentTableLayoutPanel19.Dock = System.Windows.Forms.DockStyle.Fill;
			this.transparentTableLayoutPanel19.Location = new System.Drawing.Point(0, 0);
			this.transparentTableLayoutPanel19.Name = "transparentTableLayoutPanel19";
			this.transparentTableLayoutPanel19.RowCount = 1;
			this.transparentTableLayoutPanel19.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.transparentTableLayoutPanel19.Size = new System.Drawing.Size(324, 25);
			this.transparentTableLayoutPanel19.TabIndex = 0;
			// 
			// transparentTableLayoutPanel20
			// 
			this.transparentTableLayoutPanel20.ColumnCount = 6;
			this.transparentTableLayoutPanel20.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 142F));
			this.transparentTableLayoutPanel20.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.transparentTableLayoutPanel20.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 162F));
			this.transparentTableLayoutPanel20.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.transparentTableLayoutPanel20.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
			this.transparentTableLayoutPanel20.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.transparentTableLayoutPanel20.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.transparentTableLayoutPanel20.Dock = System.Windows.Forms.DockStyle.Fill;
			this.transparentTableLayoutPanel20.Location = new System.Drawing.Point(0, 0);
			this.transparentTableLayoutPanel20.Name = "transparentTableLayoutPanel20";
			this.transparentTableLayoutPanel20.RowCount = 1;
			this.transparentTableLayoutPanel20.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.transparentTableLayoutPanel20.Size = new System.Drawing.Size(324, 25);
			this.transparentTableLayoutPanel20.TabIndex = 0;
			// 
			// ucvDisks
			// 
			this.ucvDisks.BackColor = System.Drawing.Color.Transparent;
			this.ucvDisks.Controls.Add(this.transparentTableLayoutPanel15);
			this.ucvDisks.Controls.Add(this.transparentTableLayoutPanel16);
			this.ucvDisks.Controls.Add(this.transparentTableLayoutPanel17);
			this.ucvDisks.eEntityType = CalnoRix.ZalriVio.eEntityType.VDisk;
			this.ucvDisks.Location = new System.Drawing.Point(433, 64);
			this.ucvDisks.Name = "ucvDisks";
			this.ucvDisks.Size = new System.Drawing.Size(324, 25);
			this.ucvDisks.TabIndex = 15;
			// 
			// transparentTableLayoutPanel15
			// 
			this.transparentTableLayoutPanel15.ColumnCount = 4;
			this.transparentTableLayoutPanel15.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 110F));
			this.transparentTableLayoutPanel15.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.transparentTableLayoutPanel15.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 194F));
			this.transparentTableLayoutPanel15.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.transparentTableLayoutPanel15.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.transparentTableLayoutPanel15.Dock = System.Windows.Forms.DockStyle.Fill;
			this.transparentTableLayoutPanel15.Location = new System.Drawing.Point(0, 0);
			this.transparentTableLayoutPanel15.Name = "transparentTableLayoutPanel15";
			this.transparentTableLayoutPanel15.RowCount = 1;
			this.transparentTableLayoutPanel15.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.transparentTableLayoutPanel15.Size = new System.Drawing.Size(324, 25);
			this.transparentTableLayoutPanel15.TabIndex = 0;
			// 
			// transparentTableLayoutPanel16
			// 
			this.transparentTableLayoutPanel16.ColumnCount = 6;
			this.transparentTableLayoutPanel16.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 142F));
			this.transparentTableLayoutPanel16.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.transparentTableLayoutPanel16.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 162F));
			this.transparentTableLayoutPanel16.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.transparentTableLayoutPanel16.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
			this.transparentTableLayoutPanel16.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.transparentTableLayoutPanel16.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.transparentTableLayoutPanel16.Dock = System.Windows.Forms.DockStyle.Fill;
			this.transparentTableLayoutPanel16.Location = new System.Drawing.Point(0, 0);
			this.transparentTableLayoutPanel16.Name = "transparentTableLayoutPanel16";
			this.transparentTableLayoutPanel16.RowCount = 1;
			this.transparentTableLayoutPanel16.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.transparentTableLayoutPanel16.Size = new System.Drawing.Size(324, 25);
			this.transparentTableLayoutPanel16.TabIndex = 0;
			// 
			// transparentTableLayoutPanel17
			// 
			this.transparentTableLayoutPanel17.ColumnCount = 6;
			this.transparentTableLayoutPanel17.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 142F));
			this.transparentTableLayoutPanel17.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.transparentTableLayoutPanel17.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 162F));
			this.transparentTableLayoutPanel17.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.transparentTableLayoutPanel17.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
			this.transparentTableLayoutPanel17.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.transparentTableLayoutPanel17.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.transparentTableLayoutPanel17.Dock = System.Windows.Forms.DockStyle.Fill;
			this.transparentTableLayoutPanel17.Location = new System.Drawing.Point(0, 0);
			this.transparentTableLayoutPanel17.Name = "transparentTableLayoutPanel17";
			this.transparentTableLayoutPanel17.RowCount = 1;
			this.transparentTableLayoutPanel17.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.transparentTableLayoutPanel17.Size = new System.Drawing.Size(324, 25);
			this.transparentTableLayoutPanel17.TabIndex = 0;
			// 
			// ucLogicalDisks
			// 
			this.ucLogicalDisks.BackColor = System.Drawing.Color.Transparent;
			this.ucLogicalDisks.Controls.Add(this.transparentTableLayoutPanel12);
			this.ucLogicalDisks.Controls.Add(this.transparentTableLayoutPanel13);
			this.ucLogicalDisks.Controls.Add(this.transparentTableLayoutPanel14);
			this.ucLogicalDisks.eEntityType = CalnoRix.ZalriVio.eEntityType.LogicalDisk;
			this.ucLogicalDisks.Location = new System.Drawing.Point(433, 95);
			this.ucLogicalDisks.Name = "ucLogicalDisks";
			this.ucLogicalDisks.Size = new System.Drawing.Size(324, 25);
			this.ucLogicalDisks.TabIndex = 14;
			// 
			// transparentTableLayoutPanel12
			// 
			this.transparentTableLayoutPanel12.ColumnCount = 4;
			this.transparentTableLayoutPanel12.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 110F));
			this.transparentTableLayoutPanel12.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.transparentTableLayoutPanel12.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 194F));
			this.transparentTableLayoutPanel12.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.transparentTableLayoutPanel12.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.transparentTableLayoutPanel12.Dock = System.Windows.Forms.DockStyle.Fill;
			this.transparentTableLayoutPanel12.Location = new System.Drawing.Point(0, 0);
			this.transparentTableLayoutPanel12.Name = "transparentTableLayoutPanel12";
			this.transparentTableLayoutPanel12.RowCount = 1;
			this.transparentTableLayoutPanel12.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.transparentTableLayoutPanel12.Size = new System.Drawing.Size(324, 25);
			this.transparentTableLayoutPanel12.TabIndex = 0;
			// 
			// transparentTableLayoutPanel13
			// 
			this.transparentTableLayoutPanel13.ColumnCount = 6;
			this.transparentTableLayoutPanel13.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 142F));
			this.transparentTableLayoutPanel13.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.transparentTableLayoutPanel13.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 162F));
			this.transparentTableLayoutPanel13.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.transparentTableLayoutPanel13.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
			this.transparentTableLayoutPanel13.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.transparentTableLayoutPanel13.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.transparentTableLayoutPanel13.Dock = System.Windows.Forms.DockStyle.Fill;
			this.transparentTableLayoutPanel13.Location = new System.Drawing.Point(0, 0);
			this.transparentTableLayoutPanel13.Name = "transparentTableLayoutPanel13";
			this.transparentTableLayoutPanel13.RowCount = 1;
			this.transparentTableLayoutPanel13.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.transparentTableLayoutPanel13.Size = new System.Drawing.Size(324, 25);
			this.transparentTableLayoutPanel13.TabIndex = 0;
			// 
			// transparentTableLayoutPanel14
			// 
			this.transparentTableLayoutPanel14.ColumnCount = 6;
			this.transparentTableLayoutPanel14.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 142F));
			this.transparentTableLayoutPanel14.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.transparentTableLayoutPanel14.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 162F));
			this.transparentTableLayoutPanel14.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.transparentTableLayoutPanel14.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
			this.transparentTableLayoutPanel14.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.transparentTableLayoutPanel14.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.transparentTableLayoutPanel14.Dock = System.Windows.Forms.DockStyle.Fill;
			this.transparentTableLayoutPanel14.Location = new System.Drawing.Point(0, 0);
			this.transparentTableLayoutPanel14.Name = "transparentTableLayoutPanel14";
			this.transparentTableLayoutPanel14.RowCount = 1;
			this.transparentTableLayoutPanel14.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.transparentTableLayoutPanel14.Size = new System.Drawing.Size(324, 25);
			this.transparentTableLayoutPanel14.TabIndex = 0;
			// 
			// ucDSHAs
			// 
			this.ucDSHAs.BackColor = System.Drawing.Color.Transparent;
			this.ucDSHAs.Controls.Add(this.transparentTableLayoutPanel21);
			this.ucDSHAs.Controls.Add(this.transparentTableLayoutPanel10);
			this.ucDSHAs.Controls.Add(this.transparentTableLayoutPanel11);
			this.ucDSHAs.eEntityType = CalnoRix.ZalriVio.eEntityType.DSHA;
			this.ucDSHAs.Location = new System.Drawing.Point(433, 35);
			this.ucDSHAs.Name = "ucDSHAs";
			this.ucDSHAs.Size = new System.Drawing.Size(324, 25);
			this.ucDSHAs.TabIndex = 13;
			// 
			// transparentTableLayoutPanel21
			// 
			this.transparentTableLayoutPanel21.ColumnCount = 4;
			this.transparentTableLayoutPanel21.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 110F));
			this.transparentTableLayoutPanel21.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.transparentTableLayoutPanel21.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 194F));
			this.transparentTableLayoutPanel21.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.transparentTableLayoutPanel21.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.transparentTableLayoutPanel21.Dock = System.Windows.Forms.DockStyle.Fill;
			this.transparentTableLayoutPanel21.Location = new System.Drawing.Point(0, 0);
			this.transparentTableLayoutPanel21.Name = "transparentTableLayoutPanel21";
			this.transparentTableLayoutPanel21.RowCount = 1;
			this.transparentTableLayoutPanel21.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.transparentTableLayoutPanel21.Size = new System.Drawing.Size(324, 25);
			this.transparentTableLayoutPanel21.TabIndex = 0;
			// 
			// transparentTableLayoutPanel10
			// 
			this.transparentTableLayoutPanel10.ColumnCount = 6;
			this.transparentTableLayoutPanel10.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 142F));
			this.transparentTableLayoutPanel10.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.transparentTableLayoutPanel10.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 162F));
			this.transparentTableLayoutPanel10.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.transparentTableLayoutPanel10.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
			this.transparentTableLayoutPanel10.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.transparentTableLayoutPanel10.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.transparentTableLayoutPanel10.Dock = System.Windows.Forms.DockStyle.Fill;
			this.transparentTableLayoutPanel10.Location = new System.Drawing.Point(0, 0);
			this.transparentTableLayoutPanel10.Name = "transparentTableLayoutPanel10";
			this.transparentTableLayoutPanel10.RowCount = 1;
			this.transparentTableLayoutPanel10.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.transparentTableLayoutPanel10.Size = new System.Drawing.Size(324, 25);
			this.transparentTableLayoutPanel10.TabIndex = 0;
			// 
			// transparentTableLayoutPanel11
			// 
			this.transparentTableLayoutPanel11.ColumnCount = 6;
			this.transparentTableLayoutPanel11.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 142F));
			this.transparentTableLayoutPanel11.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.transparentTableLayoutPanel11.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 162F));
			this.transparentTableLayoutPanel11.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.transparentTableLayoutPanel11.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
			this.transparentTableLayoutPanel11.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.transparentTableLayoutPanel11.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.transparentTableLayoutPanel11.Dock = System.Windows.Forms.DockStyle.Fill;
			this.transparentTableLayoutPanel11.Location = new System.Drawing.Point(0, 0);
			this.transparentTableLayoutPanel11.Name = "transparentTableLayoutPanel11";
			this.transparentTableLayoutPanel11.RowCount = 1;
			this.transparentTableLayoutPanel11.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.transparentTableLayoutPanel11.Size = new System.Drawing.Size(324, 25);
			this.transparentTableLayoutPanel11.TabIndex = 0;
			// 
			// ucHosts
			// 
			this.ucHosts.BackColor = System.Drawing.Color.Transparent;
			this.ucHosts.Controls.Add(this.transparentTableLayoutPanel22);
			this.ucHosts.Controls.Add(this.transparentTableLayoutPanel9);
			this.ucHosts.eEntityType = CalnoRix.ZalriVio.eEntityType.Hosts;
			this.ucHosts.Location = new System.Drawing.Point(1, 35);
			this.ucHosts.Name = "ucHosts";
			this.ucHosts.Size = new System.Drawing.Size(324, 25);
			this.ucHosts.TabIndex = 12;
			// 
			// transparentTableLayoutPanel22
			// 
			this.transparentTableLayoutPanel22.ColumnCount = 4;
			this.transparentTableLayoutPanel22.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 110F));
			this.transparentTableLayoutPanel22.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.transparentTableLayoutPanel22.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 194F));
			this.transparentTableLayoutPanel22.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.transparentTableLayoutPanel22.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.transparentTableLayoutPanel22.Dock = System.Windows.Forms.DockStyle.Fill;
			this.transparentTableLayoutPanel22.Location = new System.Drawing.Point(0, 0);
			this.transparentTableLayoutPanel22.Name = "transparentTableLayoutPanel22";
			this.transparentTableLayoutPanel22.RowCount = 1;
			this.transparentTableLayoutPanel22.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.transparentTableLayoutPanel22.Size = new System.Drawing.Size(324, 25);
			this.transparentTableLayoutPanel22.TabIndex = 0;
			// 
			// transparentTableLayoutPanel9
			// 
			this.transparentTableLayoutPanel9.ColumnCount = 6;
			this.transparentTableLayoutPanel9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 142F));
			this.transparentTableLayoutPanel9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.transparentTableLayoutPanel9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 162F));
			this.transparentTableLayoutPanel9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.transparentTableLayoutPanel9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
			this.transparentTableLayoutPanel9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.transparentTableLayoutPanel9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.transparentTableLayoutPanel9.Dock = System.Windows.Forms.DockStyle.Fill;
			this.transparentTableLayoutPanel9.Location = new System.Drawing.Point(0, 0);
			this.transparentTableLayoutPanel9.Name = "transparentTableLayoutPanel9";
			this.transparentTableLayoutPanel9.RowCount = 1;
			this.transparentTableLayoutPanel9.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.transparentTableLayoutPanel9.Size = new System.Drawing.Size(324, 25);
			this.transparentTableLayoutPanel9.TabIndex = 0;
			// 
			// ucFolders
			// 
			this.ucFolders.BackColor = System.Drawing.Color.Transparent;
			this.ucFolders.Controls.Add(this.transparentTableLayoutPanel1);
			this.ucFolders.Controls.Add(this.transparentTableLayoutPanel7);
			this.ucFolders.Controls.Add(this.transparentTableLayoutPanel8);
			this.ucFolders.eEntityType = CalnoRix.ZalriVio.eEntityType.Folder;
			this.ucFolders.Location = new System.Drawing.Point(1, 5);
			this.ucFolders.Name = "ucFolders";
			this.ucFolders.Size = new System.Drawing.Size(324, 25);
			this.ucFolders.TabIndex = 11;
			this.ucFolders.SeveritySettingsChanged += new System.EventHandler<SeveritySettingsChangedEventArgs>(this.OnSeveritySettingsChanged);
			// 
			// transparentTableLayoutPanel1
			// 
			this.transparentTableLayoutPanel1.ColumnCount = 4;
			this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 110F));
			this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 194F));
			this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.transparentTableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.transparentTableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.transparentTableLayoutPanel1.Name = "transparentTableLayoutPanel1";
			this.transparentTableLayoutPanel1.RowCount = 1;
			this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.transparentTableLayoutPanel1.Size = new System.Drawing.Size(324, 25);
			this.transparentTableLayoutPanel1.TabIndex = 0;
			// 
			// transparentTableLayoutPanel7
			// 
			this.transparentTableLayoutPanel7.ColumnCount = 6;
			this.transparentTableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 142F));
			this.transparentTableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.transparentTableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 162F));
			this.transparentTableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.transparentTableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
			this.transparentTableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.transparentTableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.transparentTableLayoutPanel7.Dock = System.Windows.Forms.DockStyle.Fill;
			this.transparentTableLayoutPanel7.Location = new System.Drawing.Point(0, 0);
			this.transparentTableLayoutPanel7.Name = "transparentTableLayoutPanel7";
			this.transparentTableLayoutPanel7.RowCount = 1;
			this.transparentTableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.transparentTableLayoutPanel7.Size = new System.Drawing.Size(324, 25);
			this.transparentTableLayoutPanel7.TabIndex = 0;
			// 
			// transparentTableLayoutPanel8
			// 
			this.transparentTableLayoutPanel8.ColumnCount = 6;
			this.transparentTableLayoutPanel8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 142F));
			this.transparentTableLayoutPanel8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.transparentTableLayoutPanel8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 162F));
			this.transparentTableLayoutPanel8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.transparentTableLayoutPanel8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
			this.transparentTableLayoutPanel8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.transparentTableLayoutPanel8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.transparentTableLayoutPanel8.Dock = System.Windows.Forms.DockStyle.Fill;
			this.transparentTableLayoutPanel8.Location = new System.Drawing.Point(0, 0);
			this.transparentTableLayoutPanel8.Name = "transparentTableLayoutPanel8";
			this.transparentTableLayoutPanel8.RowCount = 1;
			this.transparentTableLayoutPanel8.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.transparentTableLayoutPanel8.Size = new System.Drawing.Size(324, 25);
			this.transparentTableLayoutPanel8.TabIndex = 0;
			// 
			// ucExecutables
			// 
			this.ucExecutables.BackColor = System.Drawing.Color.Transparent;
			this.ucExecutables.Controls.Add(this.transparentTableLayoutPanel5);
			this.ucExecutables.Controls.Add(this.transparentTableLayoutPanel6);
			this.ucExecutables.eEntityType = CalnoRix.ZalriVio.eEntityType.ProcessGroup;
			this.ucExecutables.Location = new System.Drawing.Point(1, 183);
			this.ucExecutables.Name = "ucExecutables";
			this.ucExecutables.Size = new System.Drawing.Size(324, 25);
			this.ucExecutables.TabIndex = 10;
			this.ucExecutables.SeveritySettingsChanged += new System.EventHandler<SeveritySettingsChangedEventArgs>(this.OnSeveritySettingsChanged);
			// 
			// transparentTableLayoutPanel5
			// 
			this.transparentTableLayoutPanel5.ColumnCount = 6;
			this.transparentTableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 142F));
			this.transparentTableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.transparentTableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 162F));
			this.transparentTableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.transparentTableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
			this.transparentTableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.transparentTableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.transparentTableLayoutPanel5.Dock = System.Windows.Forms.DockStyle.Fill;
			this.transparentTableLayoutPanel5.Location = new System.Drawing.Point(0, 0);
			this.transparentTableLayoutPanel5.Name = "transparentTableLayoutPanel5";
			this.transparentTableLayoutPanel5.RowCount = 1;
			this.transparentTableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.transparentTableLayoutPanel5.Size = new System.Drawing.Size(324, 25);
			this.transparentTableLayoutPanel5.TabIndex = 0;
			// 
			// transparentTableLayoutPanel6
			// 
			this.transparentTableLayoutPanel6.ColumnCount = 6;
			this.transparentTableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 142F));
			this.transparentTableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.transparentTableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 162F));
			this.transparentTableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.transparentTableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
			this.transparentTableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.transparentTableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.transparentTableLayoutPanel6.Dock = System.Windows.Forms.DockStyle.Fill;
			this.transparentTableLayoutPanel6.Location = new System.Drawing.Point(0, 0);
			this.transparentTableLayoutPanel6.Name = "transparentTableLayoutPanel6";
			this.transparentTableLayoutPanel6.RowCount = 1;
			this.transparentTableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.transparentTableLayoutPanel6.Size = new System.Drawing.Size(324, 25);
			this.transparentTableLayoutPanel6.TabIndex = 0;
			// 
			// ucAccounts
			// 
			this.ucAccounts.BackColor = System.Drawing.Color.Transparent;
			this.ucAccounts.Controls.Add(this.transparentTableLayoutPanel3);
			this.ucAccounts.Controls.Add(this.transparentTableLayoutPanel4);
			this.ucAccounts.eEntityType = CalnoRix.ZalriVio.eEntityType.Account;
			this.ucAccounts.Location = new System.Drawing.Point(1, 154);
			this.ucAccounts.Name = "ucAccounts";
			this.ucAccounts.Size = new System.Drawing.Size(324, 25);
			this.ucAccounts.TabIndex = 9;
			this.ucAccounts.SeveritySettingsChanged += new System.EventHandler<SeveritySettingsChangedEventArgs>(this.OnSeveritySettingsChanged);
			// 
			// transparentTableLayoutPanel3
			// 
			this.transparentTableLayoutPanel3.ColumnCount = 6;
			this.transparentTableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 142F));
			this.transparentTableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.transparentTableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 162F));
			this.transparentTableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.transparentTableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
			this.transparentTableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.transparentTableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.transparentTableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.transparentTableLayoutPanel3.Location = new System.Drawing.Point(0, 0);
			this.transparentTableLayoutPanel3.Name = "transparentTableLayoutPanel3";
			this.transparentTableLayoutPanel3.RowCount = 1;
			this.transparentTableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.transparentTableLayoutPanel3.Size = new System.Drawing.Size(324, 25);
			this.transparentTableLayoutPanel3.TabIndex = 0;
			// 
			// transparentTableLayoutPanel4
			// 
			this.transparentTableLayoutPanel4.ColumnCount = 6;
			this.transparentTableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 142F));
			this.transparentTableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.transparentTableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 162F));
			this.transparentTableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.transparentTableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
			this.transparentTableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.transparentTableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.transparentTableLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
			this.transparentTableLayoutPanel4.Location = new System.Drawing.Point(0, 0);
			this.transparentTableLayoutPanel4.Name = "transparentTableLayoutPanel4";
			this.transparentTableLayoutPanel4.RowCount = 1;
			this.transparentTableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.transparentTableLayoutPanel4.Size = new System.Drawing.Size(324, 25);
			this.transparentTableLayoutPanel4.TabIndex = 0;
			// 
			// ucProcesses
			// 
			this.ucProcesses.BackColor = System.Drawing.Color.Transparent;
			this.ucProcesses.Controls.Add(this.transparentTableLayoutPanel23);
			this.ucProcesses.Controls.Add(this.transparentTableLayoutPanel2);
			this.ucProcesses.eEntityType = CalnoRix.ZalriVio.eEntityType.Process;
			this.ucProcesses.Location = new System.Drawing.Point(1, 125);
			this.ucProcesses.Name = "ucProcesses";
			this.ucProcesses.Size = new System.Drawing.Size(324, 25);
			this.ucProcesses.TabIndex = 8;
			this.ucProcesses.SeveritySettingsChanged += new System.EventHandler<SeveritySettingsChangedEventArgs>(this.OnSeveritySettingsChanged);
			// 
			// transparentTableLayoutPanel23
			// 
			this.transparentTableLayoutPanel23.ColumnCount = 6;
			this.transparentTableLayoutPanel23.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 142F));
			this.transparentTableLayoutPanel23.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.transparentTableLayoutPanel23.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 162F));
			this.transparentTableLayoutPanel23.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.transparentTableLayoutPanel23.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
			this.transparentTableLayoutPanel23.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.transparentTableLayoutPanel23.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.transparentTableLayoutPanel23.Dock = System.Windows.Forms.DockStyle.Fill;
			this.transparentTableLayoutPanel23.Location = new System.Drawing.Point(0, 0);
			this.transparentTableLayoutPanel23.Name = "transparentTableLayoutPanel23";
			this.transparentTableLayoutPanel23.RowCount = 1;
			this.transparentTableLayoutPanel23.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.transparentTableLayoutPanel23.Size = new System.Drawing.Size(324, 25);
			this.transparentTableLayoutPanel23.TabIndex = 0;
			// 
			// transparentTableLayoutPanel2
			// 
			this.transparentTableLayoutPanel2.ColumnCount = 6;
			this.transparentTableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 142F));
			this.transparentTableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.transparentTableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 162F));
			this.transparentTableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.transparentTableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
			this.transparentTableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.transparentTableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.transparentTableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.transparentTableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
			this.transparentTableLayoutPanel2.Name = "transparentTableLayoutPanel2";
			this.transparentTableLayoutPanel2.RowCount = 1;
			this.transparentTableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.transparentTableLayoutPanel2.Size = new System.Drawing.Size(324, 25);
			this.transparentTableLayoutPanel2.TabIndex = 0;
			// 
			// ucSessions
			// 
			this.ucSessions.BackColor = System.Drawing.Color.Transparent;
			this.ucSessions.Controls.Add(this.transparentTableLayoutPanel24);
			this.ucSessions.eEntityType = CalnoRix.ZalriVio.eEntityType.Session;
			this.ucSessions.Location = new System.Drawing.Point(1, 95);
			this.ucSessions.Name = "ucSessions";
			this.ucSessions.Size = new System.Drawing.Size(324, 25);
			this.ucSessions.TabIndex = 7;
			this.ucSessions.SeveritySettingsChanged += new System.EventHandler<SeveritySettingsChangedEventArgs>(this.OnSeveritySettingsChanged);
			// 
			// transparentTableLayoutPanel24
			// 
			this.transparentTableLayoutPanel24.ColumnCount = 6;
			this.transparentTableLayoutPanel24.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 142F));
			this.transparentTableLayoutPanel24.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.transparentTableLayoutPanel24.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 162F));
			this.transparentTableLayoutPanel24.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.transparentTableLayoutPanel24.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
			this.transparentTableLayoutPanel24.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.transparentTableLayoutPanel24.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.transparentTableLayoutPanel24.Dock = System.Windows.Forms.DockStyle.Fill;
			this.transparentTableLayoutPanel24.Location = new System.Drawing.Point(0, 0);
			this.transparentTableLayoutPanel24.Name = "transparentTableLayoutPanel24";
			this.transparentTableLayoutPanel24.RowCount = 1;
			this.transparentTableLayoutPanel24.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.transparentTableLayoutPanel24.Size = new System.Drawing.Size(324, 25);
			this.transparentTableLayoutPanel24.TabIndex = 0;
			// 
			// ucMachines
			// 
			this.ucMachines.BackColor = System.Drawing.Color.Transparent;
			this.ucMachines.eEntityType = CalnoRix.ZalriVio.eEntityType.Machine;
			this.ucMachines.Location = new System.Drawing.Point(1, 65);
			this.ucMachines.Name = "ucMachines";
			this.ucMachines.Size = new System.Drawing.Size(324, 25);
			this.ucMachines.TabIndex = 6;
			this.ucMachines.SeveritySettingsChanged += new System.EventHandler<SeveritySettingsChangedEventArgs>(this.OnSeveritySettingsChanged);
			// 
			// groupPanel2
			// 
			this.groupPanel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.groupPanel2.BackColor = System.Drawing.Color.Transparent;
			this.groupPanel2.CanvasColor = System.Drawing.SystemColors.Control;
			this.groupPanel2.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
			this.groupPanel2.Controls.Add(this.cbAlways);
			this.groupPanel2.Controls.Add(this.cbNever);
			this.groupPanel2.Controls.Add(this.cbOnlywhenminimized);
			this.groupPanel2.DisabledBackColor = System.Drawing.Color.Empty;
			this.groupPanel2.DrawTitleBox = false;
			this.groupPanel2.Location = new System.Drawing.Point(8, 291);
			this.groupPanel2.Margin = new System.Windows.Forms.Padding(10);
			this.groupPanel2.Name = "groupPanel2";
			this.groupPanel2.Size = new System.Drawing.Size(809, 45);
			this.groupPanel2.Style.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
			this.groupPanel2.Style.BackColor2 = System.Drawing.Color.FromArgb(255, 255, 255);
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
			this.groupPanel2.TabIndex = 16;
			this.groupPanel2.Text = "Display stress level alert bubbles in the notification area";
			// 
			// cbAlways
			// 
			this.cbAlways.BackColor = System.Drawing.Color.Transparent;
			this.cbAlways.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.cbAlways.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
			this.cbAlways.FocusCuesEnabled = false;
			this.cbAlways.Location = new System.Drawing.Point(157, -1);
			this.cbAlways.Name = "cbAlways";
			this.cbAlways.Size = new System.Drawing.Size(99, 23);
			this.cbAlways.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.cbAlways.TabIndex = 3;
			this.cbAlways.Text = "Always";
			this.cbAlways.CheckedChanged += new System.EventHandler(this.CheckedChange);
			// 
			// cbNever
			// 
			this.cbNever.BackColor = System.Drawing.Color.Transparent;
			this.cbNever.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.cbNever.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
			this.cbNever.FocusCuesEnabled = false;
			this.cbNever.Location = new System.Drawing.Point(262, 3);
			this.cbNever.Name = "cbNever";
			this.cbNever.Size = new System.Drawing.Size(63, 18);
			this.cbNever.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.cbNever.TabIndex = 0;
			this.cbNever.Text = "Never";
			this.cbNever.CheckedChanged += new System.EventHandler(this.CheckedChange);
			// 
			// cbOnlywhenminimized
			// 
			this.cbOnlywhenminimized.BackColor = System.Drawing.Color.Transparent;
			this.cbOnlywhenminimized.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.cbOnlywhenminimized.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
			this.cbOnlywhenminimized.FocusCuesEnabled = false;
			this.cbOnlywhenminimized.Location = new System.Drawing.Point(17, -1);
			this.cbOnlywhenminimized.Name = "cbOnlywhenminimized";
			this.cbOnlywhenminimized.Size = new System.Drawing.Size(134, 23);
			this.cbOnlywhenminimized.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.cbOnlywhenminimized.TabIndex = 1;
			this.cbOnlywhenminimized.Text = "Only when minimized ";
			this.cbOnlywhenminimized.CheckedChanged += new System.EventHandler(this.CheckedChange);
			// 
			// panelEx2
			// 
			this.panelEx2.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.panelEx2.Controls.Add(this.ucLabelHeader1);
			this.panelEx2.DisabledBackColor = System.Drawing.Color.Empty;
			this.panelEx2.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelEx2.Location = new System.Drawing.Point(0, 0);
			this.panelEx2.Name = "panelEx2";
			this.panelEx2.Size = new System.Drawing.Size(819, 88);
			this.panelEx2.Style.Alignment = System.Drawing.StringAlignment.Center;
			this.panelEx2.Style.BackColor1.Color = System.Drawing.Color.FromArgb(51, 71, 91);
			this.panelEx2.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
			this.panelEx2.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
			this.panelEx2.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
			this.panelEx2.Style.GradientAngle = 90;
			this.panelEx2.TabIndex = 1;
			// 
			// ucLabelHeader1
			// 
			this.ucLabelHeader1.Description = "Configure the conditions for displaying desktop notifications.";
			this.ucLabelHeader1.DividerColor = System.Drawing.Color.FromArgb(15, 179, 193);
			this.ucLabelHeader1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ucLabelHeader1.Header = "Alerts Settings";
			this.ucLabelHeader1.Location = new System.Drawing.Point(0, 0);
			this.ucLabelHeader1.Name = "ucLabelHeader1";
			this.ucLabelHeader1.Size = new System.Drawing.Size(819, 88);
			this.ucLabelHeader1.TabIndex = 0;
			// 
			// ucSeverityLevelSettings
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panelEx1);
			this.Controls.Add(this.panelEx2);
			this.MinimumSize = new System.Drawing.Size(819, 486);
			this.Name = "ucSeverityLevelSettings";
			this.Size = new System.Drawing.Size(819, 486);
			this.panelEx1.ResumeLayout(false);
			this.groupPanel4.ResumeLayout(false);
			this.groupPanel1.ResumeLayout(false);
			this.groupPanel3.ResumeLayout(false);
			this.ucDatastores.ResumeLayout(false);
			this.ucvDisks.ResumeLayout(false);
			this.ucLogicalDisks.ResumeLayout(false);
			this.ucDSHAs.ResumeLayout(false);
			this.ucHosts.ResumeLayout(false);
			this.ucFolders.ResumeLayout(false);
			this.ucExecutables.ResumeLayout(false);
			this.ucAccounts.ResumeLayout(false);
			this.ucProcesses.ResumeLayout(false);
			this.ucSessions.ResumeLayout(false);
			this.groupPanel2.ResumeLayout(false);
			this.panelEx2.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		private DevComponents.DotNetBar.PanelEx panelEx1;
		private ucSeveritySettings ucMachines;
		private ucSeveritySettings ucSessions;
		private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel24;
		private ucSeveritySettings ucProcesses;
		private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel23;
		private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel2;
		private ucSeveritySettings ucAccounts;
		private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel3;
		private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel4;
		private ucSeveritySettings ucExecutables;
		private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel5;
		private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel6;
		private DevComponents.DotNetBar.Controls.CheckBoxX cbAlways;
		private DevComponents.DotNetBar.Controls.CheckBoxX cbOnlywhenminimized;
		private DevComponents.DotNetBar.Controls.CheckBoxX cbNever;
		private DevComponents.DotNetBar.Controls.GroupPanel groupPanel2;
		private DevComponents.DotNetBar.Controls.GroupPanel groupPanel3;
		private ucSeveritySettings ucFolders;
		private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel1;
		private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel7;
		private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel8;
		private DevComponents.DotNetBar.Controls.GroupPanel groupPanel1;
		private DevComponents.DotNetBar.Controls.CheckBoxX cbLog;
		private DevComponents.DotNetBar.Controls.CheckBoxX cbDontLog;
		private DevComponents.DotNetBar.PanelEx panelEx2;
		private DevComponents.DotNetBar.Controls.GroupPanel groupPanel4;
		private DevComponents.DotNetBar.Controls.CheckBoxX cbSound;
		private DevComponents.DotNetBar.Controls.CheckBoxX cbNoSound;
		private paConsole.UI.Dialogs.GalriRa.ucLabelHeader ucLabelHeader1;
		private ucSeveritySettings ucDatastores;
		private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel18;
		private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel19;
		private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel20;
		private ucSeveritySettings ucvDisks;
		private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel15;
		private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel16;
		private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel17;
		private ucSeveritySettings ucLogicalDisks;
		private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel12;
		private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel13;
		private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel14;
		private ucSeveritySettings ucDSHAs;
		private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel21;
		private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel10;
		private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel11;
		private ucSeveritySettings ucHosts;
		private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel22;
		private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel9;
	}
}
