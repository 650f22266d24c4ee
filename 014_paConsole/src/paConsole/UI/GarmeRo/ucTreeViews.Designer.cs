namespace paConsole.UI.GarmeRo
{
    partial class ucTreeViews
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
            this.expandablePanel1 = new DevComponents.DotNetBar.ExpandablePanel();
            this.tabControl1 = new DevComponents.DotNetBar.TabControl();
            this.tabControlPanel1 = new DevComponents.DotNetBar.TabControlPanel();
            this.tabMyOrganization = new DevComponents.DotNetBar.TabItem(this.components);
            this.tabControlPanel8 = new DevComponents.DotNetBar.TabControlPanel();
            this.tabControlPanel7 = new DevComponents.DotNetBar.TabControlPanel();
            this.tabIncidents = new DevComponents.DotNetBar.TabItem(this.components);
            this.tabControlPanel5 = new DevComponents.DotNetBar.TabControlPanel();
            this.tabSecurityPolicy = new DevComponents.DotNetBar.TabItem(this.components);
            this.tabControlPanel2 = new DevComponents.DotNetBar.TabControlPanel();
            this.tabRDP = new DevComponents.DotNetBar.TabItem(this.components);
            this.tabControlPanel6 = new DevComponents.DotNetBar.TabControlPanel();
            this.tabActions = new DevComponents.DotNetBar.TabItem(this.components);
            this.tabControlPanel4 = new DevComponents.DotNetBar.TabControlPanel();
            this.tabEvents = new DevComponents.DotNetBar.TabItem(this.components);
            this.tabControlPanel3 = new DevComponents.DotNetBar.TabControlPanel();
            this.tabControllers = new DevComponents.DotNetBar.TabItem(this.components);
            this.m_switchViewPanel = new System.Windows.Forms.Panel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.m_siteManagerUserControl = new paConsole.UI.TreeViews.SiteManagerUserControl();
            this.m_monitorsStatusView = new paConsole.UI.ElvaVelMonitor.MonitorStatusView.ucMonitorsStatusView();
            this.m_ucComputersRepository = new paConsole.UI.TreeViews.ucComputersRepository();
            this.admControlsComponent1 = new CalnoRix.Core.ADM.ADMControlsComponent(this.components);
            this.expandablePanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tabControl1)).BeginInit();
            this.tabControl1.SuspendLayout();
            this.tabControlPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.admControlsComponent1)).BeginInit();
            this.SuspendLayout();
            // 
            // expandablePanel1
            // 
            this.expandablePanel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.expandablePanel1.CanvasColor = System.Drawing.Color.FromArgb(230, 236, 240);
            this.expandablePanel1.CollapseDirection = DevComponents.DotNetBar.eCollapseDirection.LeftToRight;
            this.expandablePanel1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.OfficeMobile2014;
            this.expandablePanel1.Controls.Add(this.m_monitorsStatusView);
            this.expandablePanel1.Controls.Add(this.tabControl1);
            this.expandablePanel1.Controls.Add(this.m_siteManagerUserControl);
            this.expandablePanel1.DisabledBackColor = System.Drawing.Color.Empty;
            this.expandablePanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.expandablePanel1.HideControlsWhenCollapsed = true;
            this.expandablePanel1.Location = new System.Drawing.Point(0, 0);
            this.expandablePanel1.Name = "expandablePanel1";
            this.expandablePanel1.Size = new System.Drawing.Size(252, 428);
            this.expandablePanel1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.expandablePanel1.Style.BackColor1.Color = System.Drawing.Color.White;
            this.expandablePanel1.Style.BackColor2.Color = System.Drawing.Color.White;
            this.expandablePanel1.Style.BorderColor.Color = System.Drawing.Color.Black;
            this.expandablePanel1.Style.BorderWidth = 2;
            this.expandablePanel1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
            this.expandablePanel1.Style.GradientAngle = 90;
            this.expandablePanel1.StyleMouseDown.BorderWidth = 0;
            this.expandablePanel1.StyleMouseOver.BackColor1.Color = System.Drawing.Color.FromArgb(242, 249, 255);
            this.expandablePanel1.StyleMouseOver.BackColor2.Color = System.Drawing.Color.FromArgb(242, 249, 255);
            this.expandablePanel1.TabIndex = 0;
            this.expandablePanel1.TitleStyle.BackColor1.Color = System.Drawing.Color.FromArgb(230, 236, 240);
            this.expandablePanel1.TitleStyle.BackColor2.Color = System.Drawing.Color.FromArgb(230, 236, 240);
            this.expandablePanel1.TitleStyle.Border = DevComponents.DotNetBar.eBorderType.RaisedInner;
            this.expandablePanel1.TitleStyle.BorderColor.Color = System.Drawing.Color.Black;
            this.expandablePanel1.TitleStyle.BorderWidth = 2;
            this.expandablePanel1.TitleStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.expandablePanel1.TitleStyle.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.expandablePanel1.TitleStyle.GradientAngle = 90;
            this.expandablePanel1.TitleStyle.MarginLeft = 10;
            this.expandablePanel1.TitleStyleMouseOver.BackColor1.Color = System.Drawing.Color.FromArgb(242, 249, 255);
            this.expandablePanel1.TitleStyleMouseOver.BackColor2.Color = System.Drawing.Color.FromArgb(242, 249, 255);
            this.expandablePanel1.TitleText = "Title Bar";
            this.expandablePanel1.ExpandedChanged += new DevComponents.DotNetBar.ExpandChangeEventHandler(this.expandablePanel1_ExpandedChanged);
            // 
            // tabControl1
            // 
            this.tabControl1.BackColor = System.Drawing.Color.White;
            this.tabControl1.CanReorderTabs = true;
            this.tabControl1.ColorScheme.TabItemBorder = System.Drawing.Color.Transparent;
            this.tabControl1.ColorScheme.TabItemBorderDark = System.Drawing.Color.Transparent;
            this.tabControl1.ColorScheme.TabItemBorderLight = System.Drawing.Color.Transparent;
            this.tabControl1.ColorScheme.TabItemHotBorder = System.Drawing.Color.Transparent;
            this.tabControl1.ColorScheme.TabItemHotBorderDark = System.Drawing.Color.Transparent;
            this.tabControl1.ColorScheme.TabItemHotBorderLight = System.Drawing.Color.Transparent;
            this.tabControl1.ColorScheme.TabItemSelectedBorder = System.Drawing.Color.Transparent;
            this.tabControl1.ColorScheme.TabItemSelectedBorderDark = System.Drawing.Color.Transparent;
            this.tabControl1.ColorScheme.TabItemSelectedBorderLight = System.Drawing.Color.Transparent;
            this.tabControl1.ColorScheme.TabPanelBorder = System.Drawing.Color.Transparent;
            this.tabControl1.Controls.Add(this.tabControlPanel1);
            this.tabControl1.Controls.Add(this.tabControlPanel8);
            this.tabControl1.Controls.Add(this.tabControlPanel7);
            this.tabControl1.Controls.Add(this.tabControlPanel5);
            this.tabControl1.Controls.Add(this.tabControlPanel2);
            this.tabControl1.Controls.Add(this.tabControlPanel6);
            this.tabControl1.Controls.Add(this.tabControlPanel4);
            this.tabControl1.Controls.Add(this.tabControlPanel3);
            this.tabControl1.ControlTabNavigationEnabled = false;
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.ForeColor = System.Drawing.Color.Black;
            this.tabControl1.KeyboardNavigationEnabled = false;
            this.tabControl1.Location = new System.Drawing.Point(0, 84);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedTabFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.tabControl1.SelectedTabIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(252, 344);
            this.tabControl1.TabIndex = 5;
            this.tabControl1.TabLayoutType = DevComponents.DotNetBar.eTabLayoutType.FixedWithNavigationBox;
            this.tabControl1.Tabs.Add(this.tabMyOrganization);
            this.tabControl1.Tabs.Add(this.tabRDP);
            this.tabControl1.Tabs.Add(this.tabControllers);
            this.tabControl1.Tabs.Add(this.tabEvents);
            this.tabControl1.Tabs.Add(this.tabSecurityPolicy);
            this.tabControl1.Tabs.Add(this.tabActions);
            this.tabControl1.Tabs.Add(this.tabIncidents);
            this.tabControl1.TabsVisible = false;
            this.tabControl1.Text = "tabControl1";
            this.tabControl1.Click += new System.EventHandler(this.tabPanelCollections_Click);
            // 
            // tabControlPanel1
            // 
            this.tabControlPanel1.Controls.Add(this.m_ucComputersRepository);
            this.tabControlPanel1.DisabledBackColor = System.Drawing.Color.Empty;
            this.tabControlPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlPanel1.Location = new System.Drawing.Point(0, 26);
            this.tabControlPanel1.Name = "tabControlPanel1";
            this.tabControlPanel1.Padding = new System.Windows.Forms.Padding(1);
            this.tabControlPanel1.Size = new System.Drawing.Size(252, 318);
            this.tabControlPanel1.Style.BackColor1.Color = System.Drawing.Color.FromArgb(142, 179, 231);
            this.tabControlPanel1.Style.BackColor2.Color = System.Drawing.Color.FromArgb(223, 237, 254);
            this.tabControlPanel1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tabControlPanel1.Style.BorderColor.Color = System.Drawing.Color.Transparent;
            this.tabControlPanel1.Style.BorderSide = DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right | DevComponents.DotNetBar.eBorderSide.Bottom;
            this.tabControlPanel1.Style.GradientAngle = 90;
            this.tabControlPanel1.TabIndex = 1;
            this.tabControlPanel1.TabItem = this.tabMyOrganization;
            // 
            // tabMyOrganization
            // 
            this.tabMyOrganization.AttachedControl = this.tabControlPanel1;
            this.tabMyOrganization.Name = "tabMyOrganization";
            this.tabMyOrganization.Text = "My Organization";
            // 
            // tabControlPanel8
            // 
            this.tabControlPanel8.DisabledBackColor = System.Drawing.Color.Empty;
            this.tabControlPanel8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlPanel8.Location = new System.Drawing.Point(0, 26);
            this.tabControlPanel8.Name = "tabControlPanel8";
            this.tabControlPanel8.Padding = new System.Windows.Forms.Padding(1);
            this.tabControlPanel8.Size = new System.Drawing.Size(252, 318);
            this.tabControlPanel8.Style.BackColor1.Color = System.Drawing.Color.FromArgb(142, 179, 231);
            this.tabControlPanel8.Style.BackColor2.Color = System.Drawing.Color.FromArgb(223, 237, 254);
            this.tabControlPanel8.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tabControlPanel8.Style.BorderColor.Color = System.Drawing.Color.Transparent;
            this.tabControlPanel8.Style.BorderSide = DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right | DevComponents.DotNetBar.eBorderSide.Bottom;
            this.tabControlPanel8.Style.GradientAngle = 90;
            this.tabControlPanel8.TabIndex = 8;
            // 
            // tabControlPanel7
            // 
            this.tabControlPanel7.DisabledBackColor = System.Drawing.Color.Empty;
            this.tabControlPanel7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlPanel7.Location = new System.Drawing.Point(0, 26);
            this.tabControlPanel7.Name = "tabControlPanel7";
            this.tabControlPanel7.Padding = new System.Windows.Forms.Padding(1);
            this.tabControlPanel7.Size = new System.Drawing.Size(252, 318);
            this.tabControlPanel7.Style.BackColor1.Color = System.Drawing.Color.FromArgb(142, 179, 231);
            this.tabControlPanel7.Style.BackColor2.Color = System.Drawing.Color.FromArgb(223, 237, 254);
            this.tabControlPanel7.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tabControlPanel7.Style.BorderColor.Color = System.Drawing.Color.Transparent;
            this.tabControlPanel7.Style.BorderSide = DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right | DevComponents.DotNetBar.eBorderSide.Bottom;
            this.tabControlPanel7.Style.GradientAngle = 90;
            this.tabControlPanel7.TabIndex = 7;
            this.tabControlPanel7.TabItem = this.tabIncidents;
            // 
            // tabIncidents
            // 
            this.tabIncidents.AttachedControl = this.tabControlPanel7;
            this.tabIncidents.Name = "tabIncidents";
            this.tabIncidents.Text = "Incidents";
            // 
            // tabControlPanel5
            // 
            this.tabControlPanel5.DisabledBackColor = System.Drawing.Color.Empty;
            this.tabControlPanel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlPanel5.Location = new System.Drawing.Point(0, 26);
            this.tabControlPanel5.Name = "tabControlPanel5";
            this.tabControlPanel5.Padding = new System.Windows.Forms.Padding(1);
            this.tabControlPanel5.Size = new System.Drawing.Size(252, 318);
            this.tabControlPanel5.Style.BackColor1.Color = System.Drawing.Color.FromArgb(142, 179, 231);
            this.tabControlPanel5.Style.BackColor2.Color = System.Drawing.Color.FromArgb(223, 237, 254);
            this.tabControlPanel5.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tabControlPanel5.Style.BorderColor.Color = System.Drawing.Color.Transparent;
            this.tabControlPanel5.Style.BorderSide = DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right | DevComponents.DotNetBar.eBorderSide.Bottom;
            this.tabControlPanel5.Style.GradientAngle = 90;
            this.tabControlPanel5.TabIndex = 5;
            this.tabControlPanel5.TabItem = this.tabSecurityPolicy;
            // 
            // tabSecurityPolicy
            // 
            this.tabSecurityPolicy.AttachedControl = this.tabControlPanel5;
            this.tabSecurityPolicy.Name = "tabSecurityPolicy";
            this.tabSecurityPolicy.Text = "Security Policy";
            // 
            // tabControlPanel2
            // 
            this.tabControlPanel2.DisabledBackColor = System.Drawing.Color.Empty;
            this.tabControlPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlPanel2.Location = new System.Drawing.Point(0, 26);
            this.tabControlPanel2.Name = "tabControlPanel2";
            this.tabControlPanel2.Padding = new System.Windows.Forms.Padding(1);
            this.tabControlPanel2.Size = new System.Drawing.Size(252, 318);
            this.tabControlPanel2.Style.BackColor1.Color = System.Drawing.Color.FromArgb(142, 179, 231);
            this.tabControlPanel2.Style.BackColor2.Color = System.Drawing.Color.FromArgb(223, 237, 254);
            this.tabControlPanel2.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tabControlPanel2.Style.BorderColor.Color = System.Drawing.Color.Transparent;
            this.tabControlPanel2.Style.BorderSide = DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right | DevComponents.DotNetBar.eBorderSide.Bottom;
            this.tabControlPanel2.Style.GradientAngle = 90;
            this.tabControlPanel2.TabIndex = 2;
            this.tabControlPanel2.TabItem = this.tabRDP;
            // 
            // tabRDP
            // 
            this.tabRDP.AttachedControl = this.tabControlPanel2;
            this.tabRDP.Name = "tabRDP";
            this.tabRDP.Text = "Remote Desktop";
            // 
            // tabControlPanel6
            // 
            this.tabControlPanel6.DisabledBackColor = System.Drawing.Color.Empty;
            this.tabControlPanel6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlPanel6.Location = new System.Drawing.Point(0, 26);
            this.tabControlPanel6.Name = "tabControlPanel6";
            this.tabControlPanel6.Padding = new System.Windows.Forms.Padding(1);
            this.tabControlPanel6.Size = new System.Drawing.Size(252, 318);
            this.tabControlPanel6.Style.BackColor1.Color = System.Drawing.Color.FromArgb(142, 179, 231);
            this.tabControlPanel6.Style.BackColor2.Color = System.Drawing.Color.FromArgb(223, 237, 254);
            this.tabControlPanel6.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tabControlPanel6.Style.BorderColor.Color = System.Drawing.Color.Transparent;
            this.tabControlPanel6.Style.BorderSide = DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right | DevComponents.DotNetBar.eBorderSide.Bottom;
            this.tabControlPanel6.Style.GradientAngle = 90;
            this.tabControlPanel6.TabIndex = 6;
            this.tabControlPanel6.TabItem = this.tabActions;
            // 
            // tabActions
            // 
            this.tabActions.AttachedControl = this.tabControlPanel6;
            this.tabActions.Name = "tabActions";
            this.tabActions.Text = "Actions History";
            // 
            // tabControlPanel4
            // 
            this.tabControlPanel4.DisabledBackColor = System.Drawing.Color.Empty;
            this.tabControlPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlPanel4.Location = new System.Drawing.Point(0, 26);
            this.tabControlPanel4.Name = "tabControlPanel4";
            this.tabControlPanel4.Padding = new System.Windows.Forms.Padding(1);
            this.tabControlPanel4.Size = new System.Drawing.Size(252, 318);
            this.tabControlPanel4.Style.BackColor1.Color = System.Drawing.Color.FromArgb(142, 179, 231);
            this.tabControlPanel4.Style.BackColor2.Color = System.Drawing.Color.FromArgb(223, 237, 254);
            this.tabControlPanel4.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tabControlPanel4.Style.BorderColor.Color = System.Drawing.Color.Transparent;
            this.tabControlPanel4.Style.BorderSide = DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right | DevComponents.DotNetBar.eBorderSide.Bottom;
            this.tabControlPanel4.Style.GradientAngle = 90;
            this.tabControlPanel4.TabIndex = 4;
            this.tabControlPanel4.TabItem = this.tabEvents;
            // 
            // tabEvents
            // 
            this.tabEvents.AttachedControl = this.tabControlPanel4;
            this.tabEvents.Name = "tabEvents";
            this.tabEvents.Text = "Events";
            // 
            // tabControlPanel3
            // 
            this.tabControlPanel3.DisabledBackColor = System.Drawing.Color.Empty;
            this.tabControlPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlPanel3.Location = new System.Drawing.Point(0, 26);
            this.tabControlPanel3.Name = "tabControlPanel3";
            this.tabControlPanel3.Padding = new System.Windows.Forms.Padding(1);
            this.tabControlPanel3.Size = new System.Drawing.Size(252, 318);
            this.tabControlPanel3.Style.BackColor1.Color = System.Drawing.Color.FromArgb(142, 179, 231);
            this.tabControlPanel3.Style.BackColor2.Color = System.Drawing.Color.FromArgb(223, 237, 254);
            this.tabControlPanel3.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tabControlPanel3.Style.BorderColor.Color = System.Drawing.Color.Transparent;
            this.tabControlPanel3.Style.BorderSide = DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right | DevComponents.DotNetBar.eBorderSide.Bottom;
            this.tabControlPanel3.Style.GradientAngle = 90;
            this.tabControlPanel3.TabIndex = 3;
            this.tabControlPanel3.TabItem = this.tabControllers;
            // 
            // tabControllers
            // 
            this.tabControllers.AttachedControl = this.tabControlPanel3;
            this.tabControllers.Name = "tabControllers";
            this.tabControllers.Text = "Controllers";
            // 
            // m_switchViewPanel
            // 
            this.m_switchViewPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_switchViewPanel.Location = new System.Drawing.Point(0, 0);
            this.m_switchViewPanel.Name = "panelSwitchView";
            this.m_switchViewPanel.Size = new System.Drawing.Size(252, 52);
            this.m_switchViewPanel.TabIndex = 2;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.BackColor = System.Drawing.Color.FromArgb(230, 236, 240);
            this.splitContainer1.Panel1.Controls.Add(this.expandablePanel1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.m_switchViewPanel);
            this.splitContainer1.Size = new System.Drawing.Size(252, 484);
            this.splitContainer1.SplitterDistance = 428;
            this.splitContainer1.TabIndex = 3;
            this.splitContainer1.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitContainer1_SplitterMoved);
            // 
            // m_siteManagerUserControl
            // 
            this.m_siteManagerUserControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_siteManagerUserControl.Location = new System.Drawing.Point(0, 0);
            this.m_siteManagerUserControl.Name = "siteManagerUserControl";
            this.m_siteManagerUserControl.Size = new System.Drawing.Size(252, 58);
            this.m_siteManagerUserControl.TabIndex = 1;
            // 
            // m_monitorsStatusView
            // 
            this.admControlsComponent1.SetADMKeyComponent(this.m_monitorsStatusView, "MonitorsStatusView");
            this.m_monitorsStatusView.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.m_monitorsStatusView.BackColor = System.Drawing.Color.White;
            this.m_monitorsStatusView.Location = new System.Drawing.Point(2, 1);
            this.m_monitorsStatusView.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.m_monitorsStatusView.Name = "ucMonitorsStatusView1";
            this.m_monitorsStatusView.Size = new System.Drawing.Size(218, 23);
            this.m_monitorsStatusView.TabIndex = 4;
            // 
            // m_ucComputersRepository
            // 
            this.m_ucComputersRepository.AllowVirtualComputers = false;
            this.m_ucComputersRepository.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_ucComputersRepository.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_ucComputersRepository.Location = new System.Drawing.Point(1, 1);
            this.m_ucComputersRepository.Margin = new System.Windows.Forms.Padding(3, 3, 3, 2);
            this.m_ucComputersRepository.Name = "ucComputersRepository1";
            this.m_ucComputersRepository.Size = new System.Drawing.Size(250, 316);
            this.m_ucComputersRepository.TabIndex = 21;
            this.m_ucComputersRepository.AddComputerWizardClosed += new System.EventHandler(this.m_ucComputersRepository_AddComputerWizardClosed);
            // 
            // ucTreeViews
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.splitContainer1);
            this.Name = "ucTreeViews";
            this.Size = new System.Drawing.Size(252, 484);
            this.expandablePanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tabControl1)).EndInit();
            this.tabControl1.ResumeLayout(false);
            this.tabControlPanel1.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.admControlsComponent1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.ExpandablePanel expandablePanel1;
        private DevComponents.DotNetBar.TabControl tabControl1;
        private DevComponents.DotNetBar.TabControlPanel tabControlPanel1;
        private DevComponents.DotNetBar.TabItem tabMyOrganization;
        private DevComponents.DotNetBar.TabControlPanel tabControlPanel2;
        private DevComponents.DotNetBar.TabItem tabRDP;
        private DevComponents.DotNetBar.TabControlPanel tabControlPanel3;
        private DevComponents.DotNetBar.TabItem tabControllers;
        private DevComponents.DotNetBar.TabControlPanel tabControlPanel4;
        private DevComponents.DotNetBar.TabItem tabEvents;
        private DevComponents.DotNetBar.TabControlPanel tabControlPanel5;
        private DevComponents.DotNetBar.TabItem tabSecurityPolicy;
        private DevComponents.DotNetBar.TabControlPanel tabControlPanel6;
        private DevComponents.DotNetBar.TabItem tabActions;
        private DevComponents.DotNetBar.TabControlPanel tabControlPanel7;
        private DevComponents.DotNetBar.TabItem tabIncidents;
        private System.Windows.Forms.Panel m_switchViewPanel;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private DevComponents.DotNetBar.TabControlPanel tabControlPanel8;
        private paConsole.UI.ElvaVelMonitor.MonitorStatusView.ucMonitorsStatusView m_monitorsStatusView;
        private CalnoRix.Core.ADM.ADMControlsComponent admControlsComponent1;
        private paConsole.UI.TreeViews.SiteManagerUserControl m_siteManagerUserControl;
    }
}
