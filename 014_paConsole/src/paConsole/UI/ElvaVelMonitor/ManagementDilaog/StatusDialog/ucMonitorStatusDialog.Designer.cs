namespace paConsole.UI.ElvaVelMonitor.ManagementDilaog.StatusDialog
{
    partial class ucMonitorStatusDialog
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
            DevComponents.DotNetBar.Rendering.SuperTabColorTable superTabColorTable1 = new DevComponents.DotNetBar.Rendering.SuperTabColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable superTabLinearGradientColorTable1 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabControlBoxStateColorTable superTabControlBoxStateColorTable1 = new DevComponents.DotNetBar.Rendering.SuperTabControlBoxStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemColorTable superTabItemColorTable1 = new DevComponents.DotNetBar.Rendering.SuperTabItemColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabColorStates superTabColorStates1 = new DevComponents.DotNetBar.Rendering.SuperTabColorStates();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable superTabItemStateColorTable1 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable superTabLinearGradientColorTable2 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabItemColorTable superTabItemColorTable2 = new DevComponents.DotNetBar.Rendering.SuperTabItemColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabColorStates superTabColorStates2 = new DevComponents.DotNetBar.Rendering.SuperTabColorStates();
            DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable superTabItemStateColorTable2 = new DevComponents.DotNetBar.Rendering.SuperTabItemStateColorTable();
            DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable superTabLinearGradientColorTable3 = new DevComponents.DotNetBar.Rendering.SuperTabLinearGradientColorTable();
            this.tabControl = new DevComponents.DotNetBar.SuperTabControl();
            this.superTabControlPanel3 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.ucMonitorAgentsStatus1 = new paConsole.UI.ElvaVelMonitor.StatusDialog.ucMonitorAgentsStatus();
            this.tabAgents = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel2 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.ctlMonitorStatus = new paConsole.UI.ElvaVelMonitor.StatusDialog.ucMonitorStatusControl();
            this.tabStatus = new DevComponents.DotNetBar.SuperTabItem();
            this.styleManagerAmbient1 = new DevComponents.DotNetBar.StyleManagerAmbient(this.components);
            this.m_timer = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.tabControl)).BeginInit();
            this.tabControl.SuspendLayout();
            this.superTabControlPanel3.SuspendLayout();
            this.superTabControlPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            // 
            // 
            // 
            this.tabControl.ControlBox.CloseBox.Name = "";
            // 
            // 
            // 
            this.tabControl.ControlBox.MenuBox.Name = "";
            this.tabControl.ControlBox.Name = "";
            this.tabControl.ControlBox.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.tabControl.ControlBox.MenuBox,
            this.tabControl.ControlBox.CloseBox});
            this.tabControl.Controls.Add(this.superTabControlPanel2);
            this.tabControl.Controls.Add(this.superTabControlPanel3);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.tabControl, DevComponents.DotNetBar.eAmbientSettings.None);
            this.tabControl.ForeColor = System.Drawing.Color.Black;
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Name = "superTabControl1";
            this.tabControl.ReorderTabsEnabled = true;
            this.tabControl.SelectedTabFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.tabControl.SelectedTabIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(505, 298);
            this.tabControl.TabFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tabControl.TabIndex = 2;
            this.tabControl.Tabs.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.tabStatus,
            this.tabAgents});
            superTabLinearGradientColorTable1.Colors = new System.Drawing.Color[] {
        System.Drawing.Color.White};
            superTabColorTable1.Background = superTabLinearGradientColorTable1;
            superTabControlBoxStateColorTable1.Background = System.Drawing.Color.White;
            superTabColorTable1.ControlBoxDefault = superTabControlBoxStateColorTable1;
            this.tabControl.TabStripColor = superTabColorTable1;
            this.tabControl.Text = "superTabControl1";
            // 
            // superTabControlPanel3
            // 
            this.superTabControlPanel3.Controls.Add(this.ucMonitorAgentsStatus1);
            this.superTabControlPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel3.Location = new System.Drawing.Point(0, 25);
            this.superTabControlPanel3.Name = "superTabControlPanel3";
            this.superTabControlPanel3.Size = new System.Drawing.Size(505, 273);
            this.superTabControlPanel3.TabIndex = 0;
            this.superTabControlPanel3.TabItem = this.tabAgents;
            // 
            // ucMonitorAgentsStatus1
            // 
            this.ucMonitorAgentsStatus1.BackColor = System.Drawing.Color.White;
            this.ucMonitorAgentsStatus1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.ucMonitorAgentsStatus1, DevComponents.DotNetBar.eAmbientSettings.None);
            this.ucMonitorAgentsStatus1.Location = new System.Drawing.Point(0, 0);
            this.ucMonitorAgentsStatus1.Name = "ucMonitorAgentsStatus1";
            this.ucMonitorAgentsStatus1.Padding = new System.Windows.Forms.Padding(3);
            this.ucMonitorAgentsStatus1.Size = new System.Drawing.Size(505, 273);
            this.ucMonitorAgentsStatus1.TabIndex = 0;
            // 
            // tabAgents
            // 
            this.tabAgents.AttachedControl = this.superTabControlPanel3;
            this.tabAgents.GlobalItem = false;
            this.tabAgents.Name = "tabAgents";
            superTabLinearGradientColorTable2.Colors = new System.Drawing.Color[] {
        System.Drawing.Color.Empty};
            superTabItemStateColorTable1.Background = superTabLinearGradientColorTable2;
            superTabColorStates1.Normal = superTabItemStateColorTable1;
            superTabItemColorTable1.Default = superTabColorStates1;
            this.tabAgents.TabColor = superTabItemColorTable1;
            this.tabAgents.Text = "Monitored Resources";
            // 
            // superTabControlPanel2
            // 
            this.superTabControlPanel2.Controls.Add(this.ctlMonitorStatus);
            this.superTabControlPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel2.Location = new System.Drawing.Point(0, 25);
            this.superTabControlPanel2.Name = "superTabControlPanel2";
            this.superTabControlPanel2.Size = new System.Drawing.Size(505, 273);
            this.superTabControlPanel2.TabIndex = 0;
            this.superTabControlPanel2.TabItem = this.tabStatus;
            // 
            // ctlMonitorStatus
            // 
            this.ctlMonitorStatus.BackColor = System.Drawing.Color.White;
            this.ctlMonitorStatus.Dock = System.Windows.Forms.DockStyle.Fill;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.ctlMonitorStatus, DevComponents.DotNetBar.eAmbientSettings.None);
            this.ctlMonitorStatus.Location = new System.Drawing.Point(0, 0);
            this.ctlMonitorStatus.Name = "ucMonitorStatusControl1";
            this.ctlMonitorStatus.Padding = new System.Windows.Forms.Padding(3);
            this.ctlMonitorStatus.Size = new System.Drawing.Size(505, 273);
            this.ctlMonitorStatus.TabIndex = 0;
            // 
            // tabStatus
            // 
            this.tabStatus.AttachedControl = this.superTabControlPanel2;
            this.tabStatus.GlobalItem = false;
            this.tabStatus.Name = "tabStatus";
            superTabLinearGradientColorTable3.Colors = new System.Drawing.Color[] {
        System.Drawing.Color.White};
            superTabItemStateColorTable2.Background = superTabLinearGradientColorTable3;
            superTabColorStates2.Normal = superTabItemStateColorTable2;
            superTabItemColorTable2.Default = superTabColorStates2;
            this.tabStatus.TabColor = superTabItemColorTable2;
            this.tabStatus.Text = "Status";
            // 
            // m_timer
            // 
            this.m_timer.Interval = 5000;
            this.m_timer.Tick += new System.EventHandler(this.m_timer_Tick);
            // 
            // ucMonitorStatusDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControl);
            this.Name = "ucMonitorStatusDialog";
            this.Size = new System.Drawing.Size(505, 298);
            ((System.ComponentModel.ISupportInitialize)(this.tabControl)).EndInit();
            this.tabControl.ResumeLayout(false);
            this.superTabControlPanel3.ResumeLayout(false);
            this.superTabControlPanel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private DevComponents.DotNetBar.SuperTabControl tabControl;
        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel3;
        private paConsole.UI.ElvaVelMonitor.StatusDialog.ucMonitorAgentsStatus ucMonitorAgentsStatus1;
        private DevComponents.DotNetBar.SuperTabItem tabAgents;
        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel2;
        private paConsole.UI.ElvaVelMonitor.StatusDialog.ucMonitorStatusControl ctlMonitorStatus;
        private DevComponents.DotNetBar.SuperTabItem tabStatus;
        private DevComponents.DotNetBar.StyleManagerAmbient styleManagerAmbient1;
        private System.Windows.Forms.Timer m_timer;
    }
}
