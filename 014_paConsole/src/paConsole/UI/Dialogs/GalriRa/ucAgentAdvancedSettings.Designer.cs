namespace paConsole.UI.Dialogs.GalriRa
{
    partial class ucAgentAdvancedSettings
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
            this.ckbActiveMode = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.lblInterval = new DevComponents.DotNetBar.LabelX();
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.iAgentInterval = new DevComponents.Editors.IntegerInput();
            this.iConcurrency = new DevComponents.Editors.IntegerInput();
            this.ckbPassiveMode = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.lblSeconds = new DevComponents.DotNetBar.LabelX();
            this.labelX3 = new DevComponents.DotNetBar.LabelX();
            this.gpUpdates = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.panelConsole = new System.Windows.Forms.Panel();
            this.iLinuxInterval = new DevComponents.Editors.IntegerInput();
            this.labelX4 = new DevComponents.DotNetBar.LabelX();
            this.labelX5 = new DevComponents.DotNetBar.LabelX();
            this.mspModePanel = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.cBxNone = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.cBxMsa = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.independentSitesPanel = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.cBxIndependentSitesEnabled = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.cBxIndependentSitesDisabled = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.toolTipImage = new System.Windows.Forms.PictureBox();
            this.processMgmtToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.styleManagerAmbient = new DevComponents.DotNetBar.StyleManagerAmbient(this.components);
            this.groupPanel1 = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.panelSuggest = new System.Windows.Forms.Panel();
            this.intInputPODSuggestLimit = new DevComponents.Editors.IntegerInput();
            this.labelX2 = new DevComponents.DotNetBar.LabelX();
            this.cbxSuggest = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.ConnectionWarningPanel = new System.Windows.Forms.Panel();
            this.ConnectionsWarningCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.DataSourcesNumeric = new DevComponents.Editors.IntegerInput();
            this.DataSourcesLabel = new DevComponents.DotNetBar.LabelX();
            this.ckbProcessOnDemand = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.ZalriVio = new CalnoRix.Core.ADM.ADMControlsComponent(this.components);
            this.independentSitesModeToolTipImage = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.iAgentInterval)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.iConcurrency)).BeginInit();
            this.gpUpdates.SuspendLayout();
            this.panelConsole.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.iLinuxInterval)).BeginInit();
            this.mspModePanel.SuspendLayout();
            this.independentSitesPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.toolTipImage)).BeginInit();
            this.groupPanel1.SuspendLayout();
            this.panelSuggest.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.intInputPODSuggestLimit)).BeginInit();
            this.ConnectionWarningPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DataSourcesNumeric)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ZalriVio)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.independentSitesModeToolTipImage)).BeginInit();
            this.SuspendLayout();
            // 
            // ckbActiveMode
            // 
            this.ZalriVio.SetADMKeyComponent(this.ckbActiveMode, "RegulateInformationUpdatesConsole");
            this.ckbActiveMode.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ckbActiveMode.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
            this.ckbActiveMode.Location = new System.Drawing.Point(13, 50);
            this.ckbActiveMode.Name = "ckbActiveMode";
            this.ckbActiveMode.Size = new System.Drawing.Size(377, 23);
            this.ckbActiveMode.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.ckbActiveMode.TabIndex = 1;
            this.ckbActiveMode.Text = "Regulate information updates (saves resources, slower updates)";
            this.ckbActiveMode.CheckedChanged += new System.EventHandler(this.ckbActiveMode_CheckedChanged);
            // 
            // lblInterval
            // 
            // 
            // 
            // 
            this.lblInterval.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblInterval.Location = new System.Drawing.Point(7, 35);
            this.lblInterval.Name = "lblInterval";
            this.lblInterval.Size = new System.Drawing.Size(253, 23);
            this.lblInterval.TabIndex = 3;
            this.lblInterval.Text = "Initiate agent based data collection cycle every:";
            // 
            // labelX1
            // 
            // 
            // 
            // 
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX1.Location = new System.Drawing.Point(7, 9);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(176, 23);
            this.labelX1.TabIndex = 2;
            this.labelX1.Text = "Maximum concurrent transactions:";
            // 
            // iAgentInterval
            // 
            this.ZalriVio.SetADMKeyComponent(this.iAgentInterval, "DataCollectionIntervalConsole");
            // 
            // 
            // 
            this.iAgentInterval.BackgroundStyle.Class = "DateTimeInputBackground";
            this.iAgentInterval.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.iAgentInterval.ButtonFreeText.Shortcut = DevComponents.DotNetBar.eShortcut.F2;
            this.iAgentInterval.Location = new System.Drawing.Point(275, 38);
            this.iAgentInterval.MaxValue = 600;
            this.iAgentInterval.MinValue = 3;
            this.iAgentInterval.Name = "iAgentInterval";
            this.iAgentInterval.ShowUpDown = true;
            this.iAgentInterval.Size = new System.Drawing.Size(80, 20);
            this.iAgentInterval.TabIndex = 1;
            this.iAgentInterval.Value = 3;
            this.iAgentInterval.ValueChanged += new System.EventHandler(this.control_ValueChanged);
            // 
            // iConcurrency
            // 
            this.ZalriVio.SetADMKeyComponent(this.iConcurrency, "MaximumConcurrentTransactionsConsole");
            // 
            // 
            // 
            this.iConcurrency.BackgroundStyle.Class = "DateTimeInputBackground";
            this.iConcurrency.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.iConcurrency.ButtonFreeText.Shortcut = DevComponents.DotNetBar.eShortcut.F2;
            this.iConcurrency.Location = new System.Drawing.Point(275, 12);
            this.iConcurrency.MinValue = 0;
            this.iConcurrency.Name = "iConcurrency";
            this.iConcurrency.ShowUpDown = true;
            this.iConcurrency.Size = new System.Drawing.Size(80, 20);
            this.iConcurrency.TabIndex = 0;
            this.iConcurrency.Value = 100;
            this.iConcurrency.ValueChanged += new System.EventHandler(this.control_ValueChanged);
            // 
            // ckbPassiveMode
            // 
            // 
            // 
            // 
            this.ckbPassiveMode.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ckbPassiveMode.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
            this.ckbPassiveMode.Location = new System.Drawing.Point(13, 19);
            this.ckbPassiveMode.Name = "ckbPassiveMode";
            this.ckbPassiveMode.Size = new System.Drawing.Size(377, 23);
            this.ckbPassiveMode.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.ckbPassiveMode.TabIndex = 0;
            this.ckbPassiveMode.Text = "Do not regulate information updates (resource-intensive, faster updates)";
            // 
            // lblSeconds
            // 
            // 
            // 
            // 
            this.lblSeconds.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblSeconds.Location = new System.Drawing.Point(361, 35);
            this.lblSeconds.Name = "lblSeconds";
            this.lblSeconds.Size = new System.Drawing.Size(63, 23);
            this.lblSeconds.TabIndex = 5;
            this.lblSeconds.Text = "seconds";
            // 
            // labelX3
            // 
            // 
            // 
            // 
            this.labelX3.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX3.Location = new System.Drawing.Point(361, 9);
            this.labelX3.Name = "labelX3";
            this.labelX3.Size = new System.Drawing.Size(83, 23);
            this.labelX3.TabIndex = 4;
            this.labelX3.Text = "(0=unlimited)";
            // 
            // gpUpdates
            // 
            this.gpUpdates.BackColor = System.Drawing.Color.White;
            this.gpUpdates.CanvasColor = System.Drawing.SystemColors.Control;
            this.gpUpdates.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            // 
            // 
            // 
            this.gpUpdates.Style.BackColor = System.Drawing.Color.White;
            this.gpUpdates.Style.BackColor2 = System.Drawing.Color.White;
            this.gpUpdates.Style.BackColorGradientAngle = 90;
            this.gpUpdates.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.gpUpdates.Style.BorderBottomWidth = 1;
            this.gpUpdates.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.gpUpdates.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.gpUpdates.Style.BorderLeftWidth = 1;
            this.gpUpdates.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.gpUpdates.Style.BorderRightWidth = 1;
            this.gpUpdates.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.gpUpdates.Style.BorderTopWidth = 1;
            this.gpUpdates.Style.CornerDiameter = 4;
            this.gpUpdates.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.gpUpdates.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.gpUpdates.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            // 
            // 
            // 
            this.gpUpdates.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.gpUpdates.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.gpUpdates.TabIndex = 0;
            this.gpUpdates.Text = "Regulate Information Updates To Improve Monitor\'s Performance";
            this.gpUpdates.Controls.Add(this.panelConsole);
            this.gpUpdates.Controls.Add(this.ckbPassiveMode);
            this.gpUpdates.Controls.Add(this.ckbActiveMode);
            this.gpUpdates.DisabledBackColor = System.Drawing.Color.Empty;
            this.styleManagerAmbient.SetEnableAmbientSettings(this.gpUpdates, DevComponents.DotNetBar.eAmbientSettings.None);
            this.gpUpdates.Location = new System.Drawing.Point(3, 336);
            this.gpUpdates.Name = "gpUpdates";
            this.gpUpdates.Size = new System.Drawing.Size(517, 186);
            // 
            // panelConsole
            // 
            this.panelConsole.BackColor = System.Drawing.Color.White;
            this.panelConsole.Controls.Add(this.iLinuxInterval);
            this.panelConsole.Controls.Add(this.labelX4);
            this.panelConsole.Controls.Add(this.labelX5);
            this.panelConsole.Controls.Add(this.iAgentInterval);
            this.panelConsole.Controls.Add(this.labelX3);
            this.panelConsole.Controls.Add(this.lblInterval);
            this.panelConsole.Controls.Add(this.lblSeconds);
            this.panelConsole.Controls.Add(this.labelX1);
            this.panelConsole.Controls.Add(this.iConcurrency);
            this.styleManagerAmbient.SetEnableAmbientSettings(this.panelConsole, DevComponents.DotNetBar.eAmbientSettings.None);
            this.panelConsole.Location = new System.Drawing.Point(39, 69);
            this.panelConsole.Name = "panelConsole";
            this.panelConsole.Size = new System.Drawing.Size(463, 95);
            this.panelConsole.TabIndex = 2;
            // 
            // iLinuxInterval
            // 
            this.ZalriVio.SetADMKeyComponent(this.iLinuxInterval, "DataCollectionIntervalConsole");
            // 
            // 
            // 
            this.iLinuxInterval.BackgroundStyle.Class = "DateTimeInputBackground";
            this.iLinuxInterval.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.iLinuxInterval.ButtonFreeText.Shortcut = DevComponents.DotNetBar.eShortcut.F2;
            this.iLinuxInterval.Location = new System.Drawing.Point(275, 65);
            this.iLinuxInterval.MaxValue = 600;
            this.iLinuxInterval.MinValue = 1;
            this.iLinuxInterval.Name = "iLinuxInterval";
            this.iLinuxInterval.ShowUpDown = true;
            this.iLinuxInterval.Size = new System.Drawing.Size(80, 20);
            this.iLinuxInterval.TabIndex = 6;
            this.iLinuxInterval.Value = 5;
            this.iLinuxInterval.ValueChanged += new System.EventHandler(this.control_ValueChanged);
            // 
            // labelX4
            // 
            // 
            // 
            // 
            this.labelX4.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX4.Location = new System.Drawing.Point(7, 62);
            this.labelX4.Name = "labelX4";
            this.labelX4.Size = new System.Drawing.Size(267, 23);
            this.labelX4.TabIndex = 7;
            this.labelX4.Text = "Initiate agentless data collection cycle via SSH every:";
            // 
            // labelX5
            // 
            // 
            // 
            // 
            this.labelX5.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX5.Location = new System.Drawing.Point(361, 62);
            this.labelX5.Name = "labelX5";
            this.labelX5.Size = new System.Drawing.Size(63, 23);
            this.labelX5.TabIndex = 8;
            this.labelX5.Text = "seconds";
            // 
            // mspModePanel
            // 
            this.mspModePanel.BackColor = System.Drawing.Color.White;
            this.mspModePanel.CanvasColor = System.Drawing.SystemColors.Control;
            this.mspModePanel.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            // 
            // 
            // 
            this.mspModePanel.Style.BackColor = System.Drawing.Color.White;
            this.mspModePanel.Style.BackColor2 = System.Drawing.Color.White;
            this.mspModePanel.Style.BackColorGradientAngle = 90;
            this.mspModePanel.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.mspModePanel.Style.BorderBottomWidth = 1;
            this.mspModePanel.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.mspModePanel.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.mspModePanel.Style.BorderLeftWidth = 1;
            this.mspModePanel.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.mspModePanel.Style.BorderRightWidth = 1;
            this.mspModePanel.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.mspModePanel.Style.BorderTopWidth = 1;
            this.mspModePanel.Style.CornerDiameter = 4;
            this.mspModePanel.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.mspModePanel.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.mspModePanel.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            // 
            // 
            // 
            this.mspModePanel.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.mspModePanel.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.mspModePanel.TabIndex = 1;
            this.mspModePanel.Text = "Organization Mode";
            this.mspModePanel.Controls.Add(this.cBxNone);
            this.mspModePanel.Controls.Add(this.cBxMsa);
            this.mspModePanel.DisabledBackColor = System.Drawing.Color.Empty;
            this.styleManagerAmbient.SetEnableAmbientSettings(this.mspModePanel, DevComponents.DotNetBar.eAmbientSettings.None);
            this.mspModePanel.Location = new System.Drawing.Point(3, 3);
            this.mspModePanel.Name = "mspModePanel";
            this.mspModePanel.Size = new System.Drawing.Size(517, 96);
            // 
            // cBxNone
            // 
            this.cBxNone.AutoSize = true;
            this.cBxNone.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.cBxNone.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
            this.cBxNone.Checked = true;
            this.cBxNone.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cBxNone.CheckValue = "Y";
            this.cBxNone.Location = new System.Drawing.Point(14, 46);
            this.cBxNone.Name = "cBxNone";
            this.cBxNone.Size = new System.Drawing.Size(49, 15);
            this.cBxNone.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cBxNone.TabIndex = 3;
            this.cBxNone.Text = "None";
            // 
            // cBxMsa
            // 
            this.cBxMsa.AutoSize = true;
            this.cBxMsa.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.cBxMsa.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
            this.cBxMsa.Location = new System.Drawing.Point(14, 15);
            this.cBxMsa.Name = "cBxMsa";
            this.cBxMsa.Size = new System.Drawing.Size(196, 15);
            this.cBxMsa.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cBxMsa.TabIndex = 2;
            this.cBxMsa.Text = "Enable Multi-Site Association mode";
            this.cBxMsa.CheckedChanged += new System.EventHandler(this.cBxMsa_CheckedChanged);
            // 
            // independentSitesPanel
            // 
            this.independentSitesPanel.BackColor = System.Drawing.Color.White;
            this.independentSitesPanel.CanvasColor = System.Drawing.SystemColors.Control;
            this.independentSitesPanel.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            // 
            // 
            // 
            this.independentSitesPanel.Style.BackColor = System.Drawing.Color.White;
            this.independentSitesPanel.Style.BackColor2 = System.Drawing.Color.White;
            this.independentSitesPanel.Style.BackColorGradientAngle = 90;
            this.independentSitesPanel.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.independentSitesPanel.Style.BorderBottomWidth = 1;
            this.independentSitesPanel.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.independentSitesPanel.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.independentSitesPanel.Style.BorderLeftWidth = 1;
            this.independentSitesPanel.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.independentSitesPanel.Style.BorderRightWidth = 1;
            this.independentSitesPanel.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.independentSitesPanel.Style.BorderTopWidth = 1;
            this.independentSitesPanel.Style.CornerDiameter = 4;
            this.independentSitesPanel.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.independentSitesPanel.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.independentSitesPanel.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            // 
            // 
            // 
            this.independentSitesPanel.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.independentSitesPanel.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.independentSitesPanel.TabIndex = 1;
            this.independentSitesPanel.Text = "Independent Sites";
            this.independentSitesPanel.Controls.Add(this.independentSitesModeToolTipImage);
            this.independentSitesPanel.Controls.Add(this.cBxIndependentSitesEnabled);
            this.independentSitesPanel.Controls.Add(this.cBxIndependentSitesDisabled);
            this.independentSitesPanel.DisabledBackColor = System.Drawing.Color.Empty;
            this.styleManagerAmbient.SetEnableAmbientSettings(this.independentSitesPanel, DevComponents.DotNetBar.eAmbientSettings.None);
            this.independentSitesPanel.Location = new System.Drawing.Point(3, 105);
            this.independentSitesPanel.Name = "independentSitesPanel";
            this.independentSitesPanel.Size = new System.Drawing.Size(517, 96);
            // 
            // cBxIndependentSitesEnabled
            // 
            this.cBxIndependentSitesEnabled.AutoSize = true;
            this.cBxIndependentSitesEnabled.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.cBxIndependentSitesEnabled.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
            this.cBxIndependentSitesEnabled.Location = new System.Drawing.Point(14, 15);
            this.cBxIndependentSitesEnabled.Name = "cBxIndependentSitesEnabled";
            this.cBxIndependentSitesEnabled.Size = new System.Drawing.Size(227, 15);
            this.cBxIndependentSitesEnabled.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cBxIndependentSitesEnabled.TabIndex = 2;
            this.cBxIndependentSitesEnabled.Text = "Independent Site Configuration is enabled";
            this.cBxIndependentSitesEnabled.CheckedChanged += new System.EventHandler(this.cBxIndependentSitesEnabled_CheckedChanged);
            // 
            // cBxIndependentSitesDisabled
            // 
            this.cBxIndependentSitesDisabled.AutoSize = true;
            this.cBxIndependentSitesDisabled.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.cBxIndependentSitesDisabled.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
            this.cBxIndependentSitesDisabled.Checked = true;
            this.cBxIndependentSitesDisabled.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cBxIndependentSitesDisabled.CheckValue = "Y";
            this.cBxIndependentSitesDisabled.Location = new System.Drawing.Point(14, 46);
            this.cBxIndependentSitesDisabled.Name = "cBxIndependentSitesDisabled";
            this.cBxIndependentSitesDisabled.Size = new System.Drawing.Size(229, 15);
            this.cBxIndependentSitesDisabled.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cBxIndependentSitesDisabled.TabIndex = 3;
            this.cBxIndependentSitesDisabled.Text = "Independent Site Configuration is disabled";
            // 
            // toolTip
            // 
            this.toolTip.AutoPopDelay = 5000;
            this.toolTip.InitialDelay = 0;
            this.toolTip.ReshowDelay = 100;
            this.toolTip.ShowAlways = true;
            // 
            // toolTipImage
            // 
            this.toolTipImage.Image = global::paConsole.UI.Properties.Resources.info;
            this.toolTipImage.Location = new System.Drawing.Point(393, 5);
            this.toolTipImage.Name = "toolTipImage";
            this.toolTipImage.Size = new System.Drawing.Size(29, 21);
            this.toolTipImage.TabIndex = 33;
            this.toolTipImage.TabStop = false;
            this.toolTip.SetToolTip(this.toolTipImage, "Connecting to too many data sources may cause severe \r\nperformance degradation an" +
        "d malfunction of the console. \r\nThe maximum supported value is 5000 data sources" +
        ".");
            // 
            // processMgmtToolTip
            // 
            this.processMgmtToolTip.AutoPopDelay = 5000;
            this.processMgmtToolTip.InitialDelay = 0;
            this.processMgmtToolTip.ReshowDelay = 100;
            this.processMgmtToolTip.ShowAlways = true;
            // 
            // groupPanel1
            // 
            this.groupPanel1.BackColor = System.Drawing.Color.White;
            this.groupPanel1.CanvasColor = System.Drawing.SystemColors.Control;
            this.groupPanel1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            // 
            // 
            // 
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
            // 
            // 
            // 
            this.groupPanel1.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.groupPanel1.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupPanel1.TabIndex = 1;
            this.groupPanel1.Text = "OLD ! ! ! Save console resources by disabling processes views:";
            this.groupPanel1.Controls.Add(this.panelSuggest);
            this.groupPanel1.Controls.Add(this.ConnectionWarningPanel);
            this.groupPanel1.Controls.Add(this.ckbProcessOnDemand);
            this.groupPanel1.DisabledBackColor = System.Drawing.Color.Empty;
            this.styleManagerAmbient.SetEnableAmbientSettings(this.groupPanel1, DevComponents.DotNetBar.eAmbientSettings.None);
            this.groupPanel1.Location = new System.Drawing.Point(3, 207);
            this.groupPanel1.Name = "groupPanel1";
            this.groupPanel1.Size = new System.Drawing.Size(517, 123);
            // 
            // panelSuggest
            // 
            this.panelSuggest.Controls.Add(this.intInputPODSuggestLimit);
            this.panelSuggest.Controls.Add(this.labelX2);
            this.panelSuggest.Controls.Add(this.cbxSuggest);
            this.panelSuggest.Location = new System.Drawing.Point(4, 32);
            this.panelSuggest.Name = "panelSuggest";
            this.panelSuggest.Size = new System.Drawing.Size(499, 32);
            this.panelSuggest.TabIndex = 35;
            // 
            // intInputPODSuggestLimit
            // 
            // 
            // 
            // 
            this.intInputPODSuggestLimit.BackgroundStyle.Class = "DateTimeInputBackground";
            this.intInputPODSuggestLimit.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.intInputPODSuggestLimit.ButtonFreeText.Shortcut = DevComponents.DotNetBar.eShortcut.F2;
            this.intInputPODSuggestLimit.Increment = 10000;
            this.intInputPODSuggestLimit.Location = new System.Drawing.Point(282, 8);
            this.intInputPODSuggestLimit.MaxValue = 9999999;
            this.intInputPODSuggestLimit.MinValue = 1;
            this.intInputPODSuggestLimit.Name = "intInputPODSuggestLimit";
            this.intInputPODSuggestLimit.ShowUpDown = true;
            this.intInputPODSuggestLimit.Size = new System.Drawing.Size(79, 20);
            this.intInputPODSuggestLimit.TabIndex = 4;
            this.intInputPODSuggestLimit.Value = 100000;
            this.intInputPODSuggestLimit.ValueChanged += new System.EventHandler(this.podSuggestLimit_ValueChanged);
            // 
            // labelX2
            // 
            // 
            // 
            // 
            this.labelX2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX2.Location = new System.Drawing.Point(368, 2);
            this.labelX2.Name = "labelX2";
            this.labelX2.Size = new System.Drawing.Size(130, 28);
            this.labelX2.TabIndex = 6;
            this.labelX2.Text = "processes are monitored";
            // 
            // cbxSuggest
            // 
            // 
            // 
            // 
            this.cbxSuggest.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.cbxSuggest.Checked = true;
            this.cbxSuggest.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbxSuggest.CheckValue = "Y";
            this.cbxSuggest.Location = new System.Drawing.Point(10, 5);
            this.cbxSuggest.Name = "cbxSuggest";
            this.cbxSuggest.Size = new System.Drawing.Size(270, 23);
            this.cbxSuggest.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cbxSuggest.TabIndex = 5;
            this.cbxSuggest.Text = "Suggest to disable processes view when more than ";
            this.cbxSuggest.CheckedChanged += new System.EventHandler(this.cbxSuggest_CheckedChanged);
            // 
            // ConnectionWarningPanel
            // 
            this.ConnectionWarningPanel.Controls.Add(this.toolTipImage);
            this.ConnectionWarningPanel.Controls.Add(this.ConnectionsWarningCheckBox);
            this.ConnectionWarningPanel.Controls.Add(this.DataSourcesNumeric);
            this.ConnectionWarningPanel.Controls.Add(this.DataSourcesLabel);
            this.ConnectionWarningPanel.Location = new System.Drawing.Point(4, 64);
            this.ConnectionWarningPanel.Name = "ConnectionWarningPanel";
            this.ConnectionWarningPanel.Size = new System.Drawing.Size(499, 32);
            this.ConnectionWarningPanel.TabIndex = 34;
            this.ConnectionWarningPanel.Visible = false;
            // 
            // ConnectionsWarningCheckBox
            // 
            // 
            // 
            // 
            this.ConnectionsWarningCheckBox.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ConnectionsWarningCheckBox.Checked = true;
            this.ConnectionsWarningCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ConnectionsWarningCheckBox.CheckValue = "Y";
            this.ConnectionsWarningCheckBox.Location = new System.Drawing.Point(10, 3);
            this.ConnectionsWarningCheckBox.Name = "ConnectionsWarningCheckBox";
            this.ConnectionsWarningCheckBox.Size = new System.Drawing.Size(223, 23);
            this.ConnectionsWarningCheckBox.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.ConnectionsWarningCheckBox.TabIndex = 4;
            this.ConnectionsWarningCheckBox.Text = "Warn when trying to connect to more than";
            this.ConnectionsWarningCheckBox.CheckedChanged += new System.EventHandler(this.ConnectionsWarning_CheckedChanged);
            // 
            // DataSourcesNumeric
            // 
            // 
            // 
            // 
            this.DataSourcesNumeric.BackgroundStyle.Class = "DateTimeInputBackground";
            this.DataSourcesNumeric.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.DataSourcesNumeric.ButtonFreeText.Shortcut = DevComponents.DotNetBar.eShortcut.F2;
            this.DataSourcesNumeric.Location = new System.Drawing.Point(237, 6);
            this.DataSourcesNumeric.MaxValue = 9999999;
            this.DataSourcesNumeric.MinValue = 1;
            this.DataSourcesNumeric.Name = "DataSourcesNumeric";
            this.DataSourcesNumeric.ShowUpDown = true;
            this.DataSourcesNumeric.Size = new System.Drawing.Size(79, 20);
            this.DataSourcesNumeric.TabIndex = 5;
            this.DataSourcesNumeric.Value = 5000;
            this.DataSourcesNumeric.ValueChanged += new System.EventHandler(this.DataSourcesNumeric_ValueChanged);
            // 
            // DataSourcesLabel
            // 
            // 
            // 
            // 
            this.DataSourcesLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.DataSourcesLabel.Location = new System.Drawing.Point(322, 3);
            this.DataSourcesLabel.Name = "DataSourcesLabel";
            this.DataSourcesLabel.Size = new System.Drawing.Size(73, 23);
            this.DataSourcesLabel.TabIndex = 6;
            this.DataSourcesLabel.Text = "Data Sources";
            // 
            // ckbProcessOnDemand
            // 
            this.ZalriVio.SetADMKeyComponent(this.ckbProcessOnDemand, "DisableProcessesView");
            this.ckbProcessOnDemand.AutoSize = true;
            this.ckbProcessOnDemand.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ckbProcessOnDemand.Location = new System.Drawing.Point(13, 14);
            this.ckbProcessOnDemand.Name = "ckbProcessOnDemand";
            this.ckbProcessOnDemand.Size = new System.Drawing.Size(294, 15);
            this.ckbProcessOnDemand.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.ckbProcessOnDemand.TabIndex = 1;
            this.ckbProcessOnDemand.Text = "Disable views that depend on process-level information.";
            this.ckbProcessOnDemand.CheckedChanged += new System.EventHandler(this.ckbProcessOnDemand_CheckedChanged);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.mspModePanel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.independentSitesPanel, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.groupPanel1, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.gpUpdates, 0, 3);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(11, 6);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(561, 521);
            this.tableLayoutPanel1.TabIndex = 2;
            // 
            // independentSitesModeToolTipImage
            // 
            this.independentSitesModeToolTipImage.Image = global::paConsole.UI.Properties.Resources.info;
            this.independentSitesModeToolTipImage.Location = new System.Drawing.Point(239, 15);
            this.independentSitesModeToolTipImage.Name = "independentSitesModeToolTipImage";
            this.independentSitesModeToolTipImage.Size = new System.Drawing.Size(29, 21);
            this.independentSitesModeToolTipImage.TabIndex = 34;
            this.independentSitesModeToolTipImage.TabStop = false;
            this.independentSitesModeToolTipImage.Visible = false;
            this.toolTip.SetToolTip(this.independentSitesModeToolTipImage, "Independent Sites mode cannot be enabled. Credentials are still configured under" +
        " the \'ALL\' site. Please assign all credentials to a specific site.");
            // 
            // ucAgentAdvancedSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.tableLayoutPanel1);
            this.styleManagerAmbient.SetEnableAmbientSettings(this, DevComponents.DotNetBar.eAmbientSettings.None);
            this.Name = "ucAgentAdvancedSettings";
            this.Size = new System.Drawing.Size(587, 550);
            ((System.ComponentModel.ISupportInitialize)(this.iAgentInterval)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.iConcurrency)).EndInit();
            this.gpUpdates.ResumeLayout(false);
            this.panelConsole.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.iLinuxInterval)).EndInit();
            this.mspModePanel.ResumeLayout(false);
            this.mspModePanel.PerformLayout();
            this.independentSitesPanel.ResumeLayout(false);
            this.independentSitesPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.toolTipImage)).EndInit();
            this.groupPanel1.ResumeLayout(false);
            this.groupPanel1.PerformLayout();
            this.panelSuggest.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.intInputPODSuggestLimit)).EndInit();
            this.ConnectionWarningPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.DataSourcesNumeric)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ZalriVio)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.independentSitesModeToolTipImage)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
        private DevComponents.DotNetBar.Controls.CheckBoxX ckbActiveMode;
        private DevComponents.DotNetBar.LabelX lblInterval;
        private DevComponents.DotNetBar.LabelX labelX1;
        private DevComponents.Editors.IntegerInput iAgentInterval;
        private DevComponents.Editors.IntegerInput iConcurrency;
        private DevComponents.DotNetBar.Controls.CheckBoxX ckbPassiveMode;
        private DevComponents.DotNetBar.LabelX lblSeconds;
        private DevComponents.DotNetBar.LabelX labelX3;
        private DevComponents.DotNetBar.Controls.GroupPanel gpUpdates;
        private System.Windows.Forms.Panel panelConsole;
        private DevComponents.DotNetBar.Controls.GroupPanel mspModePanel;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.ToolTip processMgmtToolTip;
        private DevComponents.DotNetBar.StyleManagerAmbient styleManagerAmbient;
        private DevComponents.DotNetBar.Controls.CheckBoxX cBxMsa;
        private DevComponents.DotNetBar.Controls.CheckBoxX cBxNone;
        private DevComponents.DotNetBar.Controls.GroupPanel independentSitesPanel;
        private DevComponents.DotNetBar.Controls.CheckBoxX cBxIndependentSitesEnabled;
        private DevComponents.DotNetBar.Controls.CheckBoxX cBxIndependentSitesDisabled;
        private CalnoRix.Core.ADM.ADMControlsComponent ZalriVio;
        private DevComponents.Editors.IntegerInput iLinuxInterval;
        private DevComponents.DotNetBar.LabelX labelX4;
        private DevComponents.DotNetBar.LabelX labelX5;
        private DevComponents.DotNetBar.Controls.GroupPanel groupPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.PictureBox toolTipImage;
        private System.Windows.Forms.Panel ConnectionWarningPanel;
        private DevComponents.DotNetBar.Controls.CheckBoxX ConnectionsWarningCheckBox;
        private DevComponents.Editors.IntegerInput DataSourcesNumeric;
        private DevComponents.DotNetBar.LabelX DataSourcesLabel;
        private DevComponents.DotNetBar.Controls.CheckBoxX ckbProcessOnDemand;
        private System.Windows.Forms.Panel panelSuggest;
        private DevComponents.Editors.IntegerInput intInputPODSuggestLimit;
        private DevComponents.DotNetBar.LabelX labelX2;
        private DevComponents.DotNetBar.Controls.CheckBoxX cbxSuggest;
        private System.Windows.Forms.PictureBox independentSitesModeToolTipImage;
    }
}
