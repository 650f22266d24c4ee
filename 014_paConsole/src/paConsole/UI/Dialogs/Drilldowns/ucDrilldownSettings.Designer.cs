namespace paConsole.UI.Dialogs.Drilldowns
{
    partial class ucDrilldownSettings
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucDrilldownSettings));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.btnImport = new System.Windows.Forms.Button();
            this.drpFilterView = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.radioButtonUseDefault = new System.Windows.Forms.RadioButton();
            this.radioButtonApply = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.chkUseCommon = new System.Windows.Forms.CheckBox();
            this.checkBoxEnableSuggestedDrilldown = new System.Windows.Forms.CheckBox();
            this.btnMoveDown = new DevComponents.DotNetBar.ButtonX();
            this.btnMoveUp = new DevComponents.DotNetBar.ButtonX();
            this.pnlTop = new System.Windows.Forms.Panel();
            this.transparentTableLayoutPanel1 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
            this.btbDisable = new DevComponents.DotNetBar.ButtonX();
            this.btnAddRule = new DevComponents.DotNetBar.ButtonX();
            this.btnChange = new DevComponents.DotNetBar.ButtonX();
            this.btnRemove = new DevComponents.DotNetBar.ButtonX();
            this.btnReset = new DevComponents.DotNetBar.ButtonX();
            this.gridRules = new System.Windows.Forms.DataGridView();
            this.styleManagerAmbient1 = new DevComponents.DotNetBar.StyleManagerAmbient(this.components);
            this.virtualExpertInfo = new System.Windows.Forms.PictureBox();
            this.dataGridViewImageColumn1 = new System.Windows.Forms.DataGridViewImageColumn();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewImageColumn2 = new System.Windows.Forms.DataGridViewImageColumn();
            this.ucLabelHeader1 = new paConsole.UI.Dialogs.GalriRa.ucLabelHeader();
            this.Source = new System.Windows.Forms.DataGridViewImageColumn();
            this.SourceView = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.sourceColumnName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TargetView = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TargetPresetName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PresetName = new System.Windows.Forms.DataGridViewImageColumn();
            this.panelEx1.SuspendLayout();
            this.pnlTop.SuspendLayout();
            this.transparentTableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridRules)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.virtualExpertInfo)).BeginInit();
            this.SuspendLayout();
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelEx1.Controls.Add(this.virtualExpertInfo);
            this.panelEx1.Controls.Add(this.btnImport);
            this.panelEx1.Controls.Add(this.drpFilterView);
            this.panelEx1.Controls.Add(this.label2);
            this.panelEx1.Controls.Add(this.radioButtonUseDefault);
            this.panelEx1.Controls.Add(this.radioButtonApply);
            this.panelEx1.Controls.Add(this.label1);
            this.panelEx1.Controls.Add(this.chkUseCommon);
            this.panelEx1.Controls.Add(this.checkBoxEnableSuggestedDrilldown);
            this.panelEx1.Controls.Add(this.btnMoveDown);
            this.panelEx1.Controls.Add(this.btnMoveUp);
            this.panelEx1.Controls.Add(this.pnlTop);
            this.panelEx1.Controls.Add(this.transparentTableLayoutPanel1);
            this.panelEx1.Controls.Add(this.gridRules);
            this.panelEx1.DisabledBackColor = System.Drawing.Color.Empty;
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEx1.Location = new System.Drawing.Point(0, 0);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(818, 607);
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.Color = System.Drawing.Color.White;
            this.panelEx1.Style.BackColor2.Color = System.Drawing.Color.White;
            this.panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 1;
            // 
            // btnImport
            // 
            this.btnImport.Location = new System.Drawing.Point(644, 122);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(109, 25);
            this.btnImport.TabIndex = 26;
            this.btnImport.Text = "Import";
            this.btnImport.UseVisualStyleBackColor = true;
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // drpFilterView
            // 
            this.drpFilterView.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.drpFilterView.FormattingEnabled = true;
            this.drpFilterView.Location = new System.Drawing.Point(137, 190);
            this.drpFilterView.Name = "cmbFilterView";
            this.drpFilterView.Size = new System.Drawing.Size(139, 21);
            this.drpFilterView.TabIndex = 25;
            this.drpFilterView.SelectionChangeCommitted += new System.EventHandler(this.drpFilterView_SelectionChangeCommitted);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(32, 195);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(103, 13);
            this.label2.TabIndex = 24;
            this.label2.Text = "Select Source View:";
            // 
            // radioButtonUseDefault
            // 
            this.radioButtonUseDefault.AutoSize = true;
            this.radioButtonUseDefault.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.radioButtonUseDefault.Location = new System.Drawing.Point(0, 580);
            this.radioButtonUseDefault.Name = "radioButtonIgnore";
            this.radioButtonUseDefault.Padding = new System.Windows.Forms.Padding(15, 0, 0, 10);
            this.radioButtonUseDefault.Size = new System.Drawing.Size(818, 27);
            this.radioButtonUseDefault.TabIndex = 23;
            this.radioButtonUseDefault.TabStop = true;
            this.radioButtonUseDefault.Text = "Ignore the clicked column and select the target view and preset according to the default preset settings";
            this.radioButtonUseDefault.UseVisualStyleBackColor = true;
            // 
            // radioButtonApply
            // 
            this.radioButtonApply.AutoSize = true;
            this.radioButtonApply.Location = new System.Drawing.Point(16, 122);
            this.radioButtonApply.Name = "radioButtonExamine";
            this.radioButtonApply.Size = new System.Drawing.Size(471, 17);
            this.radioButtonApply.TabIndex = 22;
            this.radioButtonApply.TabStop = true;
            this.radioButtonApply.Text = "Examine the clicked column and select the target view and preset according to the rules below";
            this.radioButtonApply.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 103);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(491, 13);
            this.label1.TabIndex = 21;
            this.label1.Text = "When you double-click a grid row or click in a cell's details panel to investigate an issue, ZalriVio will:";
            // 
            // chkUseCommon
            // 
            this.chkUseCommon.AutoSize = true;
            this.chkUseCommon.Location = new System.Drawing.Point(35, 166);
            this.chkUseCommon.Margin = new System.Windows.Forms.Padding(300, 3, 3, 3);
            this.chkUseCommon.Name = "cbxUseCommon";
            this.chkUseCommon.Size = new System.Drawing.Size(309, 17);
            this.chkUseCommon.TabIndex = 20;
            this.chkUseCommon.Text = "Automatically update community Contextual Navigation rules";
            this.chkUseCommon.UseVisualStyleBackColor = true;
            this.chkUseCommon.CheckedChanged += new System.EventHandler(this.chkUseCommon_CheckedChanged);
            // 
            // checkBoxEnableSuggestedDrilldown
            // 
            this.checkBoxEnableSuggestedDrilldown.AutoSize = true;
            this.checkBoxEnableSuggestedDrilldown.Location = new System.Drawing.Point(35, 143);
            this.checkBoxEnableSuggestedDrilldown.Name = "EnableSuggestedDrilldown";
            this.checkBoxEnableSuggestedDrilldown.Size = new System.Drawing.Size(124, 17);
            this.checkBoxEnableSuggestedDrilldown.TabIndex = 19;
            this.checkBoxEnableSuggestedDrilldown.Text = "Enable Virtual Expert";
            this.checkBoxEnableSuggestedDrilldown.UseVisualStyleBackColor = true;
            // 
            // btnMoveDown
            // 
            this.btnMoveDown.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnMoveDown.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnMoveDown.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.btnMoveDown.Image = global::paConsole.UI.Properties.Resources.btnDownGray;
            this.btnMoveDown.Location = new System.Drawing.Point(785, 379);
            this.btnMoveDown.Name = "btnMoveDown";
            this.btnMoveDown.Size = new System.Drawing.Size(25, 23);
            this.btnMoveDown.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnMoveDown.TabIndex = 18;
            this.btnMoveDown.Click += new System.EventHandler(this.btnMoveDown_Click);
            // 
            // btnMoveUp
            // 
            this.btnMoveUp.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnMoveUp.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnMoveUp.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.btnMoveUp.Image = global::paConsole.UI.Properties.Resources.btnUpGray;
            this.btnMoveUp.Location = new System.Drawing.Point(785, 348);
            this.btnMoveUp.Name = "btnMoveUp";
            this.btnMoveUp.Size = new System.Drawing.Size(25, 23);
            this.btnMoveUp.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnMoveUp.TabIndex = 17;
            this.btnMoveUp.Click += new System.EventHandler(this.btnMoveUp_Click);
            // 
            // pnlTop
            // 
            this.pnlTop.BackColor = System.Drawing.Color.FromArgb(51, 71, 91);
            this.pnlTop.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlTop.Controls.Add(this.ucLabelHeader1);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.pnlTop, DevComponents.DotNetBar.eAmbientSettings.None);
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(818, 86);
            this.pnlTop.TabIndex = 15;
            // 
            // transparentTableLayoutPanel1
            // 
            this.transparentTableLayoutPanel1.ColumnCount = 5;
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 93F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 93F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 93F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 93F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 108F));
            this.transparentTableLayoutPanel1.Controls.Add(this.btbDisable, 0, 0);
            this.transparentTableLayoutPanel1.Controls.Add(this.btnAddRule, 0, 0);
            this.transparentTableLayoutPanel1.Controls.Add(this.btnChange, 1, 0);
            this.transparentTableLayoutPanel1.Controls.Add(this.btnRemove, 3, 0);
            this.transparentTableLayoutPanel1.Controls.Add(this.btnReset, 4, 0);
            this.transparentTableLayoutPanel1.Location = new System.Drawing.Point(293, 185);
            this.transparentTableLayoutPanel1.Name = "transparentTableLayoutPanel1";
            this.transparentTableLayoutPanel1.Padding = new System.Windows.Forms.Padding(3);
            this.transparentTableLayoutPanel1.RowCount = 1;
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.transparentTableLayoutPanel1.Size = new System.Drawing.Size(486, 28);
            this.transparentTableLayoutPanel1.TabIndex = 0;
            // 
            // btbDisable
            // 
            this.btbDisable.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btbDisable.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btbDisable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btbDisable.FocusCuesEnabled = false;
            this.btbDisable.Image = global::paConsole.UI.Properties.Resources.Deny3_16;
            this.btbDisable.Location = new System.Drawing.Point(99, 6);
            this.btbDisable.Name = "BtnDisable";
            this.btbDisable.Size = new System.Drawing.Size(87, 16);
            this.btbDisable.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btbDisable.TabIndex = 3;
            this.btbDisable.Text = "Disable";
            this.btbDisable.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            this.btbDisable.TextColor = System.Drawing.Color.Black;
            this.btbDisable.Click += new System.EventHandler(this.btbDisable_Click);
            // 
            // btnAddRule
            // 
            this.btnAddRule.AccessibleRole = System.Windows.Forms.AccessibleRole.CheckButton;
            this.btnAddRule.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnAddRule.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnAddRule.FocusCuesEnabled = false;
            this.btnAddRule.Image = global::paConsole.UI.Properties.Resources.New_Report;
            this.btnAddRule.Location = new System.Drawing.Point(6, 6);
            this.btnAddRule.Name = "btnAddRule";
            this.btnAddRule.Size = new System.Drawing.Size(87, 16);
            this.btnAddRule.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnAddRule.TabIndex = 0;
            this.btnAddRule.Text = "&Add...";
            this.btnAddRule.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            this.btnAddRule.TextColor = System.Drawing.Color.Black;
            this.btnAddRule.Click += new System.EventHandler(this.btnAddRule_Click);
            // 
            // btnChange
            // 
            this.btnChange.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnChange.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnChange.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnChange.FocusCuesEnabled = false;
            this.btnChange.Image = global::paConsole.UI.Properties.Resources.Rename_16;
            this.btnChange.Location = new System.Drawing.Point(192, 6);
            this.btnChange.Name = "btnChange";
            this.btnChange.Size = new System.Drawing.Size(87, 16);
            this.btnChange.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnChange.TabIndex = 1;
            this.btnChange.Text = "&Edit...";
            this.btnChange.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            this.btnChange.TextColor = System.Drawing.Color.Black;
            this.btnChange.Click += new System.EventHandler(this.btnChange_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnRemove.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnRemove.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnRemove.FocusCuesEnabled = false;
            this.btnRemove.Image = global::paConsole.UI.Properties.Resources.Delete;
            this.btnRemove.Location = new System.Drawing.Point(285, 6);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(87, 16);
            this.btnRemove.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnRemove.TabIndex = 2;
            this.btnRemove.Text = "&Delete";
            this.btnRemove.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            this.btnRemove.TextColor = System.Drawing.Color.Black;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnReset
            // 
            this.btnReset.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnReset.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnReset.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnReset.Image = ((System.Drawing.Image)(resources.GetObject("btnReset.Image")));
            this.btnReset.Location = new System.Drawing.Point(378, 6);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(102, 16);
            this.btnReset.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnReset.TabIndex = 6;
            this.btnReset.Text = "Reset Defaults";
            this.btnReset.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // gridRules
            // 
            this.gridRules.AllowUserToAddRows = false;
            this.gridRules.AllowUserToDeleteRows = false;
            this.gridRules.AllowUserToResizeColumns = false;
            this.gridRules.AllowUserToResizeRows = false;
            this.gridRules.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridRules.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.gridRules.BackgroundColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.ControlDark;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.gridRules.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.gridRules.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridRules.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Source,
            this.SourceView,
            this.sourceColumnName,
            this.TargetView,
            this.TargetPresetName,
            this.PresetName});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.gridRules.DefaultCellStyle = dataGridViewCellStyle2;
            this.gridRules.GridColor = System.Drawing.Color.White;
            this.gridRules.Location = new System.Drawing.Point(35, 219);
            this.gridRules.MultiSelect = false;
            this.gridRules.Name = "gridRules";
            this.gridRules.ReadOnly = true;
            this.gridRules.RowHeadersVisible = false;
            this.gridRules.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.gridRules.Size = new System.Drawing.Size(744, 348);
            this.gridRules.TabIndex = 1;
            this.gridRules.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridRules_CellDoubleClick);
            this.gridRules.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.gridRules_CellFormatting);
            this.gridRules.SelectionChanged += new System.EventHandler(this.gridRules_SelectionChanged);
            // 
            // virtualExpertInfo
            // 
            this.virtualExpertInfo.Image = global::paConsole.UI.Properties.Resources.info;
            this.virtualExpertInfo.Location = new System.Drawing.Point(156, 143);
            this.virtualExpertInfo.Name = "virtualExpertInfo";
            this.virtualExpertInfo.Size = new System.Drawing.Size(29, 24);
            this.virtualExpertInfo.TabIndex = 30;
            this.virtualExpertInfo.TabStop = false;
            System.Windows.Forms.ToolTip virtualExpertToolTip = new System.Windows.Forms.ToolTip() { InitialDelay = 0, ShowAlways = true };
            virtualExpertToolTip.SetToolTip(this.virtualExpertInfo, resources.GetString("virtualExpertToolTipText"));
            // 
            // dataGridViewImageColumn1
            // 
            this.dataGridViewImageColumn1.DataPropertyName = "FilterImg";
            this.dataGridViewImageColumn1.FillWeight = 30.45685F;
            this.dataGridViewImageColumn1.HeaderText = "";
            this.dataGridViewImageColumn1.Name = "dataGridViewImageColumn1";
            this.dataGridViewImageColumn1.ReadOnly = true;
            this.dataGridViewImageColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewImageColumn1.Width = 79;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.DataPropertyName = "From";
            this.dataGridViewTextBoxColumn1.FillWeight = 134.7716F;
            this.dataGridViewTextBoxColumn1.HeaderText = "Column Name";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.Width = 391;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.DataPropertyName = "To";
            this.dataGridViewTextBoxColumn2.FillWeight = 134.7716F;
            this.dataGridViewTextBoxColumn2.HeaderText = "Preset Name";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            this.dataGridViewTextBoxColumn2.Width = 391;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.DataPropertyName = "To";
            this.dataGridViewTextBoxColumn3.FillWeight = 100.9844F;
            this.dataGridViewTextBoxColumn3.HeaderText = "Target View";
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            this.dataGridViewTextBoxColumn3.Width = 179;
            // 
            // dataGridViewTextBoxColumn4
            // 
            this.dataGridViewTextBoxColumn4.DataPropertyName = "TargetPreset";
            this.dataGridViewTextBoxColumn4.FillWeight = 88.11661F;
            this.dataGridViewTextBoxColumn4.HeaderText = "Target Preset Name";
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.ReadOnly = true;
            this.dataGridViewTextBoxColumn4.Width = 157;
            // 
            // dataGridViewImageColumn2
            // 
            this.dataGridViewImageColumn2.DataPropertyName = "FilterImg";
            this.dataGridViewImageColumn2.FillWeight = 22.38726F;
            this.dataGridViewImageColumn2.HeaderText = "";
            this.dataGridViewImageColumn2.Name = "dataGridViewImageColumn2";
            this.dataGridViewImageColumn2.ReadOnly = true;
            this.dataGridViewImageColumn2.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewImageColumn2.Width = 69;
            // 
            // ucLabelHeader1
            // 
            this.ucLabelHeader1.Description = "ZalriVio will use the rules below to make sure the most relevant views and columns are displayed when you are investigating issues";
            this.ucLabelHeader1.DividerColor = System.Drawing.Color.FromArgb(15, 179, 193);
            this.ucLabelHeader1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucLabelHeader1.Header = "Contextual Navigation Settings";
            this.ucLabelHeader1.Location = new System.Drawing.Point(0, 0);
            this.ucLabelHeader1.Name = "ucLabelHeader1";
            this.ucLabelHeader1.Size = new System.Drawing.Size(816, 84);
            this.ucLabelHeader1.TabIndex = 0;
            // 
            // Source
            // 
            this.Source.DataPropertyName = "CommunityImg";
            this.Source.FillWeight = 22.24656F;
            this.Source.HeaderText = "";
            this.Source.Name = "Source";
            this.Source.ReadOnly = true;
            this.Source.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // SourceView
            // 
            this.SourceView.DataPropertyName = "SourceView";
            this.SourceView.FillWeight = 63.4085F;
            this.SourceView.HeaderText = "Source View";
            this.SourceView.Name = "SourceView";
            this.SourceView.ReadOnly = true;
            // 
            // sourceColumnName
            // 
            this.sourceColumnName.DataPropertyName = "SourceColumnName";
            this.sourceColumnName.FillWeight = 131.9412F;
            this.sourceColumnName.HeaderText = "Source Column Name";
            this.sourceColumnName.Name = "sourceColumnName";
            this.sourceColumnName.ReadOnly = true;
            // 
            // TargetView
            // 
            this.TargetView.DataPropertyName = "TargetView";
            this.TargetView.FillWeight = 75.41019F;
            this.TargetView.HeaderText = "Target View";
            this.TargetView.Name = "TargetView";
            this.TargetView.ReadOnly = true;
            // 
            // TargetPresetName
            // 
            this.TargetPresetName.DataPropertyName = "TargetPreset";
            this.TargetPresetName.FillWeight = 101.0919F;
            this.TargetPresetName.HeaderText = "Target Preset Name";
            this.TargetPresetName.Name = "TargetPresetName";
            this.TargetPresetName.ReadOnly = true;
            // 
            // PresetName
            // 
            this.PresetName.DataPropertyName = "FilterImg";
            this.PresetName.FillWeight = 30.35325F;
            this.PresetName.HeaderText = "Filter";
            this.PresetName.Name = "Filter";
            this.PresetName.ReadOnly = true;
            this.PresetName.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // ucDrilldownSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelEx1);
            this.MinimumSize = new System.Drawing.Size(818, 349);
            this.Name = "ucDrilldownSettings";
            this.Size = new System.Drawing.Size(818, 607);
            this.panelEx1.ResumeLayout(false);
            this.panelEx1.PerformLayout();
            this.pnlTop.ResumeLayout(false);
            this.transparentTableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridRules)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.virtualExpertInfo)).EndInit();
            this.ResumeLayout(false);

        }

        private DevComponents.DotNetBar.PanelEx panelEx1;
        private System.Windows.Forms.Panel pnlTop;
        private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel1;
        private DevComponents.DotNetBar.ButtonX btnAddRule;
        private DevComponents.DotNetBar.ButtonX btnChange;
        private DevComponents.DotNetBar.ButtonX btnRemove;
        private System.Windows.Forms.DataGridView gridRules;
        private DevComponents.DotNetBar.StyleManagerAmbient styleManagerAmbient1;
        private paConsole.UI.Dialogs.GalriRa.ucLabelHeader ucLabelHeader1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewImageColumn dataGridViewImageColumn1;
        private DevComponents.DotNetBar.ButtonX btnMoveDown;
        private DevComponents.DotNetBar.ButtonX btnMoveUp;
        private System.Windows.Forms.CheckBox chkUseCommon;
        private System.Windows.Forms.CheckBox checkBoxEnableSuggestedDrilldown;
        private DevComponents.DotNetBar.ButtonX btbDisable;
        private System.Windows.Forms.DataGridViewImageColumn dataGridViewImageColumn2;
        private System.Windows.Forms.RadioButton radioButtonUseDefault;
        private System.Windows.Forms.RadioButton radioButtonApply;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox drpFilterView;
        private DevComponents.DotNetBar.ButtonX btnReset;
        private System.Windows.Forms.Button btnImport;
        private System.Windows.Forms.DataGridViewImageColumn Source;
        private System.Windows.Forms.DataGridViewTextBoxColumn SourceView;
        private System.Windows.Forms.DataGridViewTextBoxColumn sourceColumnName;
        private System.Windows.Forms.DataGridViewTextBoxColumn TargetView;
        private System.Windows.Forms.DataGridViewTextBoxColumn TargetPresetName;
        private System.Windows.Forms.DataGridViewImageColumn PresetName;
        private System.Windows.Forms.PictureBox virtualExpertInfo;
    }
}
