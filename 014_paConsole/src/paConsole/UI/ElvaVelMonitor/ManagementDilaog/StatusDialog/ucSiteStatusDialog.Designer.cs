namespace paConsole.UI.ElvaVelMonitor.ManagementDilaog.StatusDialog
{
    partial class ucSiteStatusDialog
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.superTabControl1 = new DevComponents.DotNetBar.SuperTabControl();
            this.superTabControlPanelMonitors = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.resultsCountLabel = new System.Windows.Forms.Label();
            this.buttonUp = new System.Windows.Forms.Button();
            this.btnSearchClear = new System.Windows.Forms.Button();
            this.buttonDown = new System.Windows.Forms.Button();
            this.tabMonitors = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanelSDataources = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.tabDataSources = new DevComponents.DotNetBar.SuperTabItem();
            this.searchTextBox = new CommonControls.TextBoxWatermarkEx();
            this.ucSiteMonitorsGrid1 = new paConsole.UI.ElvaVelMonitor.StatusDialog.ucSiteMonitorsGrid();
            this.ucSiteDataSourcesGrid1 = new paConsole.UI.ElvaVelMonitor.StatusDialog.ucSiteDataSourcesGrid();
            ((System.ComponentModel.ISupportInitialize)(this.superTabControl1)).BeginInit();
            this.superTabControl1.SuspendLayout();
            this.superTabControlPanelMonitors.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.superTabControlPanelSDataources.SuspendLayout();
            this.SuspendLayout();
            // 
            // superTabControl1
            // 
            this.superTabControl1.BackColor = System.Drawing.Color.White;
            this.superTabControl1.ControlBox.CloseBox.Name = "";
            this.superTabControl1.ControlBox.MenuBox.Name = "";
            this.superTabControl1.ControlBox.Name = "";
            this.superTabControl1.ControlBox.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.superTabControl1.ControlBox.MenuBox,
            this.superTabControl1.ControlBox.CloseBox});
            this.superTabControl1.Controls.Add(this.superTabControlPanelMonitors);
            this.superTabControl1.Controls.Add(this.superTabControlPanelSDataources);
            this.superTabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControl1.ForeColor = System.Drawing.Color.Black;
            this.superTabControl1.Location = new System.Drawing.Point(0, 0);
            this.superTabControl1.Name = "superTabControl1";
            this.superTabControl1.ReorderTabsEnabled = true;
            this.superTabControl1.SelectedTabFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.superTabControl1.SelectedTabIndex = 0;
            this.superTabControl1.Size = new System.Drawing.Size(505, 298);
            this.superTabControl1.TabFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.superTabControl1.TabIndex = 2;
            this.superTabControl1.Tabs.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.tabMonitors,
            this.tabDataSources});
            this.superTabControl1.Text = "superTabControl1";
            // 
            // superTabControlPanelMonitors
            // 
            this.superTabControlPanelMonitors.Controls.Add(this.tableLayoutPanel1);
            this.superTabControlPanelMonitors.Controls.Add(this.ucSiteMonitorsGrid1);
            this.superTabControlPanelMonitors.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanelMonitors.Location = new System.Drawing.Point(0, 25);
            this.superTabControlPanelMonitors.Name = "superTabControlPanelMonitors";
            this.superTabControlPanelMonitors.Size = new System.Drawing.Size(505, 273);
            this.superTabControlPanelMonitors.TabIndex = 0;
            this.superTabControlPanelMonitors.TabItem = this.tabMonitors;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel1.ColumnCount = 5;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 70.83F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 29.17F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 47F));
            this.tableLayoutPanel1.Controls.Add(this.searchTextBox, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.resultsCountLabel, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.buttonUp, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnSearchClear, 4, 0);
            this.tableLayoutPanel1.Controls.Add(this.buttonDown, 3, 0);
            this.tableLayoutPanel1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 2);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 34F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(359, 34);
            this.tableLayoutPanel1.TabIndex = 10;
            // 
            // resultsCountLabel
            // 
            this.resultsCountLabel.AutoSize = true;
            this.resultsCountLabel.Dock = System.Windows.Forms.DockStyle.Right;
            this.resultsCountLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.resultsCountLabel.Location = new System.Drawing.Point(264, 10);
            this.resultsCountLabel.Margin = new System.Windows.Forms.Padding(3, 10, 3, 0);
            this.resultsCountLabel.Name = "resultsCountLabel";
            this.resultsCountLabel.Size = new System.Drawing.Size(0, 24);
            this.resultsCountLabel.TabIndex = 9;
            // 
            // buttonUp
            // 
            this.buttonUp.AccessibleRole = System.Windows.Forms.AccessibleRole.ButtonMenu;
            this.buttonUp.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonUp.BackColor = System.Drawing.Color.Transparent;
            this.buttonUp.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.buttonUp.FlatAppearance.BorderSize = 0;
            this.buttonUp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonUp.ForeColor = System.Drawing.SystemColors.ControlText;
            this.buttonUp.Image = global::paConsole.UI.Properties.Resources.btnUpDisabled;
            this.buttonUp.Location = new System.Drawing.Point(267, 7);
            this.buttonUp.Margin = new System.Windows.Forms.Padding(0, 7, 2, 0);
            this.buttonUp.Name = "buttonUp";
            this.buttonUp.Size = new System.Drawing.Size(20, 27);
            this.buttonUp.TabIndex = 7;
            this.buttonUp.TabStop = false;
            this.buttonUp.UseVisualStyleBackColor = false;
            this.buttonUp.Click += new System.EventHandler(this.ButtonUp_Click);
            // 
            // btnSearchClear
            // 
            this.btnSearchClear.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnSearchClear.BackColor = System.Drawing.Color.Transparent;
            this.btnSearchClear.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnSearchClear.FlatAppearance.BorderSize = 0;
            this.btnSearchClear.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSearchClear.Image = global::paConsole.UI.Properties.Resources.searchIcon;
            this.btnSearchClear.Location = new System.Drawing.Point(311, 0);
            this.btnSearchClear.Margin = new System.Windows.Forms.Padding(0);
            this.btnSearchClear.Name = "btnSearchClear";
            this.btnSearchClear.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.btnSearchClear.Size = new System.Drawing.Size(42, 34);
            this.btnSearchClear.TabIndex = 6;
            this.btnSearchClear.UseVisualStyleBackColor = false;
            this.btnSearchClear.Click += new System.EventHandler(this.searchImageButton_Click);
            // 
            // buttonDown
            // 
            this.buttonDown.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.buttonDown.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonDown.BackColor = System.Drawing.Color.Transparent;
            this.buttonDown.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.buttonDown.FlatAppearance.BorderSize = 0;
            this.buttonDown.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonDown.ForeColor = System.Drawing.SystemColors.ControlText;
            this.buttonDown.Image = global::paConsole.UI.Properties.Resources.btnDownDisabled;
            this.buttonDown.Location = new System.Drawing.Point(289, 7);
            this.buttonDown.Margin = new System.Windows.Forms.Padding(0, 7, 2, 0);
            this.buttonDown.Name = "buttonDown";
            this.buttonDown.Size = new System.Drawing.Size(20, 27);
            this.buttonDown.TabIndex = 8;
            this.buttonDown.TabStop = false;
            this.buttonDown.UseVisualStyleBackColor = false;
            this.buttonDown.Click += new System.EventHandler(this.ButtonDown_Click);
            // 
            // tabMonitors
            // 
            this.tabMonitors.AttachedControl = this.superTabControlPanelMonitors;
            this.tabMonitors.GlobalItem = false;
            this.tabMonitors.Name = "tabMonitors";
            this.tabMonitors.Text = "Monitors";
            // 
            // superTabControlPanelSDataources
            // 
            this.superTabControlPanelSDataources.Controls.Add(this.ucSiteDataSourcesGrid1);
            this.superTabControlPanelSDataources.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanelSDataources.Location = new System.Drawing.Point(0, 25);
            this.superTabControlPanelSDataources.Name = "superTabControlPanelSDataources";
            this.superTabControlPanelSDataources.Size = new System.Drawing.Size(505, 273);
            this.superTabControlPanelSDataources.TabIndex = 1;
            this.superTabControlPanelSDataources.TabItem = this.tabDataSources;
            // 
            // tabDataSources
            // 
            this.tabDataSources.AttachedControl = this.superTabControlPanelSDataources;
            this.tabDataSources.GlobalItem = false;
            this.tabDataSources.Name = "tabDataSources";
            this.tabDataSources.Text = "Data Sources";
            // 
            // searchTextBox
            // 
            this.searchTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.searchTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.searchTextBox.ForeColor = System.Drawing.SystemColors.ScrollBar;
            this.searchTextBox.Location = new System.Drawing.Point(10, 10);
            this.searchTextBox.Margin = new System.Windows.Forms.Padding(10, 10, 3, 3);
            this.searchTextBox.Name = "textBoxWatermark";
            this.searchTextBox.Size = new System.Drawing.Size(171, 15);
            this.searchTextBox.TabIndex = 3;
            this.searchTextBox.WaterMarkMode = true;
            this.searchTextBox.WaterMarkText = "Search";
            this.searchTextBox.TextChanged += new System.EventHandler(this.searchTextBox_TextChanged);
            this.searchTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.searchTextBox_KeyDown);
            // 
            // ucSiteMonitorsGrid1
            // 
            this.ucSiteMonitorsGrid1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ucSiteMonitorsGrid1.BackColor = System.Drawing.Color.White;
            this.ucSiteMonitorsGrid1.Location = new System.Drawing.Point(0, 35);
            this.ucSiteMonitorsGrid1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.ucSiteMonitorsGrid1.Name = "ucSiteMonitorsGrid1";
            this.ucSiteMonitorsGrid1.Padding = new System.Windows.Forms.Padding(3);
            this.ucSiteMonitorsGrid1.SelectedNodes = null;
            this.ucSiteMonitorsGrid1.Size = new System.Drawing.Size(505, 237);
            this.ucSiteMonitorsGrid1.TabIndex = 0;
            // 
            // ucSiteDataSourcesGrid1
            // 
            this.ucSiteDataSourcesGrid1.BackColor = System.Drawing.Color.White;
            this.ucSiteDataSourcesGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucSiteDataSourcesGrid1.DoNotCheckStatusForImage = false;
            this.ucSiteDataSourcesGrid1.Location = new System.Drawing.Point(0, 0);
            this.ucSiteDataSourcesGrid1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.ucSiteDataSourcesGrid1.Name = "ucSiteDataSourcesGrid1";
            this.ucSiteDataSourcesGrid1.Padding = new System.Windows.Forms.Padding(3);
            this.ucSiteDataSourcesGrid1.Size = new System.Drawing.Size(505, 273);
            this.ucSiteDataSourcesGrid1.TabIndex = 0;
            // 
            // ucSiteStatusDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.superTabControl1);
            this.Name = "ucSiteStatusDialog";
            this.Size = new System.Drawing.Size(505, 298);
            ((System.ComponentModel.ISupportInitialize)(this.superTabControl1)).EndInit();
            this.superTabControl1.ResumeLayout(false);
            this.superTabControlPanelMonitors.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.superTabControlPanelSDataources.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private DevComponents.DotNetBar.SuperTabControl superTabControl1;
        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanelSDataources;
        private paConsole.UI.ElvaVelMonitor.StatusDialog.ucSiteDataSourcesGrid ucSiteDataSourcesGrid1;
        private DevComponents.DotNetBar.SuperTabItem tabDataSources;
        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanelMonitors;
        private paConsole.UI.ElvaVelMonitor.StatusDialog.ucSiteMonitorsGrid ucSiteMonitorsGrid1;
        private DevComponents.DotNetBar.SuperTabItem tabMonitors;
        private System.Windows.Forms.Button btnSearchClear;
        private CommonControls.TextBoxWatermarkEx searchTextBox;
        private System.Windows.Forms.Button buttonDown;
        private System.Windows.Forms.Button buttonUp;
        private System.Windows.Forms.Label resultsCountLabel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    }
}
