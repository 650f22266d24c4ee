namespace paConsole.UI.EventLog
{
    partial class ucFrequestEventsFilter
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucFrequestEventsFilter));
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.transparentTableLayoutPanel1 = new CalnoRix.Controls.Transparent.TransparentTableLayoutPanel(this.components);
            this.ckbUseSmartFiltering = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.labelX3 = new DevComponents.DotNetBar.LabelX();
            this.ckbNotificationFiltering = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.labelX2 = new DevComponents.DotNetBar.LabelX();
            this.numSmartFilterQuata = new DevComponents.Editors.IntegerInput();
            this.pnlFilter = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.frequentGrid = new DevComponents.DotNetBar.Controls.DataGridViewX();
            this.colLog = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colSource = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colEventId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colLevel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colFilter = new DevComponents.DotNetBar.Controls.DataGridViewButtonXColumn();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewButtonXColumn1 = new DevComponents.DotNetBar.Controls.DataGridViewButtonXColumn();
            this.dataGridViewButtonXColumn2 = new DevComponents.DotNetBar.Controls.DataGridViewButtonXColumn();
            this.modalWindowEnabler1 = new paConsole.UI.Dialogs.ModalWindowEnabler(this.components);
            this.styleManagerAmbient1 = new DevComponents.DotNetBar.StyleManagerAmbient(this.components);
            this.panelEx1.SuspendLayout();
            this.transparentTableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numSmartFilterQuata)).BeginInit();
            this.pnlFilter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.frequentGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelEx1.Controls.Add(this.transparentTableLayoutPanel1);
            this.panelEx1.Controls.Add(this.pnlFilter);
            this.panelEx1.DisabledBackColor = System.Drawing.Color.Empty;
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEx1.Location = new System.Drawing.Point(0, 0);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(681, 312);
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.Color = System.Drawing.Color.White;
            this.panelEx1.Style.BackColor2.Color = System.Drawing.Color.White;
            this.panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 0;
            // 
            // transparentTableLayoutPanel1
            // 
            this.transparentTableLayoutPanel1.ColumnCount = 4;
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 34F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 137F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 76F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.transparentTableLayoutPanel1.Controls.Add(this.ckbUseSmartFiltering, 1, 1);
            this.transparentTableLayoutPanel1.Controls.Add(this.labelX3, 3, 3);
            this.transparentTableLayoutPanel1.Controls.Add(this.ckbNotificationFiltering, 1, 2);
            this.transparentTableLayoutPanel1.Controls.Add(this.labelX2, 1, 3);
            this.transparentTableLayoutPanel1.Controls.Add(this.numSmartFilterQuata, 2, 3);
            this.transparentTableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.transparentTableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.transparentTableLayoutPanel1.Name = "transparentTableLayoutPanel1";
            this.transparentTableLayoutPanel1.RowCount = 4;
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 18F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.transparentTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.transparentTableLayoutPanel1.Size = new System.Drawing.Size(681, 119);
            this.transparentTableLayoutPanel1.TabIndex = 8;
            // 
            // ckbUseSmartFiltering
            // 
            this.ckbUseSmartFiltering.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.transparentTableLayoutPanel1.SetColumnSpan(this.ckbUseSmartFiltering, 3);
            this.ckbUseSmartFiltering.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ckbUseSmartFiltering.Location = new System.Drawing.Point(37, 21);
            this.ckbUseSmartFiltering.Name = "ckbUseSmartFiltering";
            this.ckbUseSmartFiltering.Size = new System.Drawing.Size(641, 24);
            this.ckbUseSmartFiltering.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.ckbUseSmartFiltering.TabIndex = 7;
            this.ckbUseSmartFiltering.Text = "Use Frequent Events Automatic Filtering";
            this.ckbUseSmartFiltering.CheckedChanged += new System.EventHandler(this.ckbUseSmartFiltering_CheckedChanged);
            // 
            // labelX3
            // 
            this.labelX3.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX3.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelX3.Location = new System.Drawing.Point(250, 81);
            this.labelX3.Name = "labelX3";
            this.labelX3.Size = new System.Drawing.Size(428, 15);
            this.labelX3.TabIndex = 5;
            this.labelX3.Text = "repetitions during the event retention period as configured using the Events pane.";
            // 
            // ckbNotificationFiltering
            // 
            this.ckbNotificationFiltering.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.transparentTableLayoutPanel1.SetColumnSpan(this.ckbNotificationFiltering, 3);
            this.ckbNotificationFiltering.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ckbNotificationFiltering.Location = new System.Drawing.Point(37, 51);
            this.ckbNotificationFiltering.Name = "ckbNotificationFiltering";
            this.ckbNotificationFiltering.Size = new System.Drawing.Size(641, 24);
            this.ckbNotificationFiltering.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.ckbNotificationFiltering.TabIndex = 7;
            this.ckbNotificationFiltering.Text = "Disable Frequent Event Filter Notifications";
            this.ckbNotificationFiltering.CheckedChanged += new System.EventHandler(this.ckbShowFilterNotification_CheckedChanged);
            // 
            // labelX2
            // 
            this.labelX2.AutoSize = true;
            this.labelX2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelX2.Location = new System.Drawing.Point(37, 81);
            this.labelX2.Name = "labelX2";
            this.labelX2.Size = new System.Drawing.Size(128, 15);
            this.labelX2.TabIndex = 3;
            this.labelX2.Text = "Start ignoring events after";
            // 
            // numSmartFilterQuata
            // 
            this.numSmartFilterQuata.BackgroundStyle.Class = "DateTimeInputBackground";
            this.numSmartFilterQuata.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.numSmartFilterQuata.ButtonFreeText.Shortcut = DevComponents.DotNetBar.eShortcut.F2;
            this.numSmartFilterQuata.Dock = System.Windows.Forms.DockStyle.Fill;
            this.numSmartFilterQuata.Location = new System.Drawing.Point(174, 81);
            this.numSmartFilterQuata.MinValue = 0;
            this.numSmartFilterQuata.Name = "numSmartFilterQuata";
            this.numSmartFilterQuata.ShowUpDown = true;
            this.numSmartFilterQuata.Size = new System.Drawing.Size(70, 20);
            this.numSmartFilterQuata.TabIndex = 2;
            this.numSmartFilterQuata.ValueChanged += new System.EventHandler(this.numSmartFilterQuata_ValueChanged);
            // 
            // pnlFilter
            // 
            this.pnlFilter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlFilter.BackColor = System.Drawing.Color.White;
            this.pnlFilter.CanvasColor = System.Drawing.SystemColors.Control;
            this.pnlFilter.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.pnlFilter.Controls.Add(this.frequentGrid);
            this.pnlFilter.DisabledBackColor = System.Drawing.Color.Empty;
            this.pnlFilter.DrawTitleBox = false;
            this.pnlFilter.Location = new System.Drawing.Point(29, 125);
            this.pnlFilter.Name = "pnlFilter";
            this.pnlFilter.Size = new System.Drawing.Size(631, 171);
            this.pnlFilter.Style.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.pnlFilter.Style.BackColorGradientAngle = 90;
            this.pnlFilter.Style.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.pnlFilter.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.pnlFilter.Style.BorderBottomWidth = 1;
            this.pnlFilter.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.pnlFilter.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.pnlFilter.Style.BorderLeftWidth = 1;
            this.pnlFilter.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.pnlFilter.Style.BorderRightWidth = 1;
            this.pnlFilter.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.pnlFilter.Style.BorderTopWidth = 1;
            this.pnlFilter.Style.CornerDiameter = 4;
            this.pnlFilter.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.pnlFilter.Style.TextAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Center;
            this.pnlFilter.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlFilter.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            this.pnlFilter.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.pnlFilter.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.pnlFilter.TabIndex = 4;
            this.pnlFilter.Text = "Frequent Events";
            // 
            // frequentGrid
            // 
            this.frequentGrid.AllowUserToAddRows = false;
            this.frequentGrid.AllowUserToDeleteRows = false;
            this.frequentGrid.AllowUserToOrderColumns = true;
            this.frequentGrid.AllowUserToResizeRows = false;
            this.frequentGrid.BackgroundColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.frequentGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.frequentGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.frequentGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colLog,
            this.colSource,
            this.colEventId,
            this.colLevel,
            this.colFilter});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(239)))), ((int)(((byte)(243)))));
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.frequentGrid.DefaultCellStyle = dataGridViewCellStyle2;
            this.frequentGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.frequentGrid, DevComponents.DotNetBar.eAmbientSettings.None);
            this.frequentGrid.EnableHeadersVisualStyles = false;
            this.frequentGrid.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(152)))), ((int)(((byte)(156)))), ((int)(((byte)(158)))));
            this.frequentGrid.Location = new System.Drawing.Point(0, 0);
            this.frequentGrid.Name = "frequentGrid";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.frequentGrid.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.frequentGrid.RowHeadersVisible = false;
            this.frequentGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.frequentGrid.Size = new System.Drawing.Size(625, 150);
            this.frequentGrid.TabIndex = 0;
            this.frequentGrid.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.frequentGrid_CellContentClick);
            this.frequentGrid.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.frequentGrid_CellFormatting);
            // 
            // colLog
            // 
            this.colLog.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.colLog.DataPropertyName = "Log";
            this.colLog.HeaderText = "Log Name";
            this.colLog.Name = "colLog";
            this.colLog.ReadOnly = true;
            // 
            // colSource
            // 
            this.colSource.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colSource.DataPropertyName = "Source";
            this.colSource.HeaderText = "Source";
            this.colSource.Name = "colSource";
            this.colSource.ReadOnly = true;
            // 
            // colEventId
            // 
            this.colEventId.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.colEventId.DataPropertyName = "EventId";
            this.colEventId.HeaderText = "Event Id";
            this.colEventId.Name = "colEventId";
            this.colEventId.ReadOnly = true;
            // 
            // colLevel
            // 
            this.colLevel.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.colLevel.DataPropertyName = "ErrorLevel";
            this.colLevel.HeaderText = "Event Type";
            this.colLevel.Name = "colLevel";
            this.colLevel.ReadOnly = true;
            // 
            // colFilter
            // 
            this.colFilter.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.colFilter.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.colFilter.HeaderText = "";
            this.colFilter.Image = ((System.Drawing.Image)(resources.GetObject("colFilter.Image")));
            this.colFilter.ImageFixedSize = new System.Drawing.Size(16, 16);
            this.colFilter.Name = "colFilter";
            this.colFilter.ReadOnly = true;
            this.colFilter.Text = null;
            this.colFilter.ToolTipText = "Add to filter";
            this.colFilter.Width = 20;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.dataGridViewTextBoxColumn1.DataPropertyName = "Log";
            this.dataGridViewTextBoxColumn1.HeaderText = "Log Name";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn2.DataPropertyName = "Source";
            this.dataGridViewTextBoxColumn2.HeaderText = "Source";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.dataGridViewTextBoxColumn3.DataPropertyName = "EventId";
            this.dataGridViewTextBoxColumn3.HeaderText = "Event Id";
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn4
            // 
            this.dataGridViewTextBoxColumn4.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.dataGridViewTextBoxColumn4.DataPropertyName = "ErrorLevel";
            this.dataGridViewTextBoxColumn4.HeaderText = "Event Type";
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.ReadOnly = true;
            // 
            // dataGridViewButtonXColumn1
            // 
            this.dataGridViewButtonXColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.dataGridViewButtonXColumn1.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.dataGridViewButtonXColumn1.HeaderText = "Add To Filter";
            this.dataGridViewButtonXColumn1.Image = ((System.Drawing.Image)(resources.GetObject("dataGridViewButtonXColumn1.Image")));
            this.dataGridViewButtonXColumn1.ImageFixedSize = new System.Drawing.Size(16, 16);
            this.dataGridViewButtonXColumn1.Name = "dataGridViewButtonXColumn1";
            this.dataGridViewButtonXColumn1.ReadOnly = true;
            this.dataGridViewButtonXColumn1.Text = null;
            this.dataGridViewButtonXColumn1.ToolTipText = "Add to filter";
            this.dataGridViewButtonXColumn1.Width = 90;
            // 
            // dataGridViewButtonXColumn2
            // 
            this.dataGridViewButtonXColumn2.HeaderText = "Delete";
            this.dataGridViewButtonXColumn2.Image = ((System.Drawing.Image)(resources.GetObject("dataGridViewButtonXColumn2.Image")));
            this.dataGridViewButtonXColumn2.Name = "dataGridViewButtonXColumn2";
            this.dataGridViewButtonXColumn2.ReadOnly = true;
            this.dataGridViewButtonXColumn2.Text = null;
            this.dataGridViewButtonXColumn2.Width = 90;
            // 
            // modalWindowEnabler1
            // 
            this.modalWindowEnabler1.ContainerControl = this;
            // 
            // ucFrequestEventsFilter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelEx1);
            this.Name = "ucFrequestEventsFilter";
            this.Size = new System.Drawing.Size(681, 312);
            this.panelEx1.ResumeLayout(false);
            this.transparentTableLayoutPanel1.ResumeLayout(false);
            this.transparentTableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numSmartFilterQuata)).EndInit();
            this.pnlFilter.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.frequentGrid)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.PanelEx panelEx1;
        private DevComponents.DotNetBar.LabelX labelX2;
        private DevComponents.Editors.IntegerInput numSmartFilterQuata;
        private DevComponents.DotNetBar.Controls.GroupPanel pnlFilter;
        private DevComponents.DotNetBar.Controls.DataGridViewX frequentGrid;
        private DevComponents.DotNetBar.Controls.DataGridViewButtonXColumn dataGridViewButtonXColumn1;
        private DevComponents.DotNetBar.Controls.DataGridViewButtonXColumn dataGridViewButtonXColumn2;
        private paConsole.UI.Dialogs.ModalWindowEnabler modalWindowEnabler1;
        private DevComponents.DotNetBar.LabelX labelX3;
        private DevComponents.DotNetBar.Controls.CheckBoxX ckbNotificationFiltering;
        private DevComponents.DotNetBar.Controls.CheckBoxX ckbUseSmartFiltering;
        private System.Windows.Forms.DataGridViewTextBoxColumn colLog;
        private System.Windows.Forms.DataGridViewTextBoxColumn colSource;
        private System.Windows.Forms.DataGridViewTextBoxColumn colEventId;
        private System.Windows.Forms.DataGridViewTextBoxColumn colLevel;
        private DevComponents.DotNetBar.Controls.DataGridViewButtonXColumn colFilter;
        private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private DevComponents.DotNetBar.StyleManagerAmbient styleManagerAmbient1;
    }
}
