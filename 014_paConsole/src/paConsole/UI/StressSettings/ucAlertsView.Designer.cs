namespace paConsole.UI.StressSettings
{
    partial class ucAlertsView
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucAlertsView));
            this.dockContainerItem1 = new DevComponents.DotNetBar.DockContainerItem();
            this.dotNetBarManager1 = new DevComponents.DotNetBar.DotNetBarManager(this.components);
            this.dockSite4 = new DevComponents.DotNetBar.DockSite();
            this.dockSite1 = new DevComponents.DotNetBar.DockSite();
            this.dockSite2 = new DevComponents.DotNetBar.DockSite();
            this.dockSite8 = new DevComponents.DotNetBar.DockSite();
            this.dockSite5 = new DevComponents.DotNetBar.DockSite();
            this.dockSite6 = new DevComponents.DotNetBar.DockSite();
            this.dockSite7 = new DevComponents.DotNetBar.DockSite();
            this.dockSite3 = new DevComponents.DotNetBar.DockSite();
            this.dockContainerItem2 = new DevComponents.DotNetBar.DockContainerItem();
            this.dockContainerItem3 = new DevComponents.DotNetBar.DockContainerItem();
            this.superTabControlPanel2 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.panelSessions = new DevComponents.DotNetBar.PanelEx();
            this.tabSessions = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel3 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.panelProcesses = new DevComponents.DotNetBar.PanelEx();
            this.tabProcesses = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel4 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.panelAccounts = new DevComponents.DotNetBar.PanelEx();
            this.tabAccounts = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel5 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.panelExecutables = new DevComponents.DotNetBar.PanelEx();
            this.tabExecutables = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel1 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.panelComputers = new DevComponents.DotNetBar.PanelEx();
            this.tabComputers = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControl1 = new DevComponents.DotNetBar.SuperTabControl();
            this.superTabControlPanel6 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.panelFolders = new DevComponents.DotNetBar.PanelEx();
            this.tabFolders = new DevComponents.DotNetBar.SuperTabItem();
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.lblHeader = new DevComponents.DotNetBar.LabelX();
            this.panelCountersHeader = new DevComponents.DotNetBar.PanelEx();
            this.lblCountersHeader = new DevComponents.DotNetBar.LabelX();
            this.bar2 = new DevComponents.DotNetBar.Bar();
            this.imagesList = new System.Windows.Forms.ImageList(this.components);
            this.btnFolders = new DevComponents.DotNetBar.ButtonItem();
            this.btnComputers = new DevComponents.DotNetBar.ButtonItem();
            this.btnSessions = new DevComponents.DotNetBar.ButtonItem();
            this.btnProcesses = new DevComponents.DotNetBar.ButtonItem();
            this.btnAccounts = new DevComponents.DotNetBar.ButtonItem();
            this.btnExecutables = new DevComponents.DotNetBar.ButtonItem();
            this.superTooltip1 = new DevComponents.DotNetBar.SuperTooltip();
            this.panelTooltipDisplayDelay = new System.Windows.Forms.Timer(this.components);
            this.pnlTop = new DevComponents.DotNetBar.PanelEx();
            this.pnlNavigation = new System.Windows.Forms.Panel();
            this.pnlFilter = new System.Windows.Forms.Panel();
            this.pnlBtns = new System.Windows.Forms.Panel();
            this.imagesChanges = new System.Windows.Forms.ImageList(this.components);
            this.superTabControlPanel2.SuspendLayout();
            this.superTabControlPanel3.SuspendLayout();
            this.superTabControlPanel4.SuspendLayout();
            this.superTabControlPanel5.SuspendLayout();
            this.superTabControlPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.superTabControl1)).BeginInit();
            this.superTabControl1.SuspendLayout();
            this.superTabControlPanel6.SuspendLayout();
            this.panelEx1.SuspendLayout();
            this.panelCountersHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bar2)).BeginInit();
            this.pnlTop.SuspendLayout();
            this.pnlNavigation.SuspendLayout();
            this.SuspendLayout();
            // 
            // dockContainerItem1
            // 
            this.dockContainerItem1.Name = "dockContainerItem1";
            this.dockContainerItem1.Text = "dockContainerItem1";
            // 
            // dotNetBarManager1
            // 
            this.dotNetBarManager1.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.F1);
            this.dotNetBarManager1.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlC);
            this.dotNetBarManager1.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlA);
            this.dotNetBarManager1.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlV);
            this.dotNetBarManager1.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlX);
            this.dotNetBarManager1.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlZ);
            this.dotNetBarManager1.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlY);
            this.dotNetBarManager1.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.Del);
            this.dotNetBarManager1.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.Ins);
            this.dotNetBarManager1.BottomDockSite = this.dockSite4;
            this.dotNetBarManager1.EnableFullSizeDock = false;
            this.dotNetBarManager1.LeftDockSite = this.dockSite1;
            this.dotNetBarManager1.LicenseKey = "DOTNETBAR-LICENSE-KEY";
            this.dotNetBarManager1.ParentForm = null;
            this.dotNetBarManager1.ParentUserControl = this;
            this.dotNetBarManager1.RightDockSite = this.dockSite2;
            this.dotNetBarManager1.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.dotNetBarManager1.ToolbarBottomDockSite = this.dockSite8;
            this.dotNetBarManager1.ToolbarLeftDockSite = this.dockSite5;
            this.dotNetBarManager1.ToolbarRightDockSite = this.dockSite6;
            this.dotNetBarManager1.ToolbarTopDockSite = this.dockSite7;
            this.dotNetBarManager1.TopDockSite = this.dockSite3;
            // 
            // dockSite4
            // 
            this.dockSite4.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.dockSite4.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.dockSite4.DocumentDockContainer = new DevComponents.DotNetBar.DocumentDockContainer();
            this.dockSite4.Location = new System.Drawing.Point(0, 494);
            this.dockSite4.Name = "dockSite4";
            this.dockSite4.Size = new System.Drawing.Size(945, 0);
            this.dockSite4.TabIndex = 12;
            this.dockSite4.TabStop = false;
            // 
            // dockSite1
            // 
            this.dockSite1.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.dockSite1.Dock = System.Windows.Forms.DockStyle.Left;
            this.dockSite1.DocumentDockContainer = new DevComponents.DotNetBar.DocumentDockContainer();
            this.dockSite1.Location = new System.Drawing.Point(0, 100);
            this.dockSite1.Name = "dockSite1";
            this.dockSite1.Size = new System.Drawing.Size(0, 394);
            this.dockSite1.TabIndex = 9;
            this.dockSite1.TabStop = false;
            // 
            // dockSite2
            // 
            this.dockSite2.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.dockSite2.Dock = System.Windows.Forms.DockStyle.Right;
            this.dockSite2.DocumentDockContainer = new DevComponents.DotNetBar.DocumentDockContainer();
            this.dockSite2.Location = new System.Drawing.Point(945, 100);
            this.dockSite2.Name = "dockSite2";
            this.dockSite2.Size = new System.Drawing.Size(0, 394);
            this.dockSite2.TabIndex = 10;
            this.dockSite2.TabStop = false;
            // 
            // dockSite8
            // 
            this.dockSite8.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.dockSite8.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.dockSite8.Location = new System.Drawing.Point(0, 494);
            this.dockSite8.Name = "dockSite8";
            this.dockSite8.Size = new System.Drawing.Size(945, 0);
            this.dockSite8.TabIndex = 16;
            this.dockSite8.TabStop = false;
            // 
            // dockSite5
            // 
            this.dockSite5.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.dockSite5.Dock = System.Windows.Forms.DockStyle.Left;
            this.dockSite5.Location = new System.Drawing.Point(0, 100);
            this.dockSite5.Name = "dockSite5";
            this.dockSite5.Size = new System.Drawing.Size(0, 394);
            this.dockSite5.TabIndex = 13;
            this.dockSite5.TabStop = false;
            // 
            // dockSite6
            // 
            this.dockSite6.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.dockSite6.Dock = System.Windows.Forms.DockStyle.Right;
            this.dockSite6.Location = new System.Drawing.Point(945, 100);
            this.dockSite6.Name = "dockSite6";
            this.dockSite6.Size = new System.Drawing.Size(0, 394);
            this.dockSite6.TabIndex = 14;
            this.dockSite6.TabStop = false;
            // 
            // dockSite7
            // 
            this.dockSite7.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.dockSite7.Dock = System.Windows.Forms.DockStyle.Top;
            this.dockSite7.Location = new System.Drawing.Point(0, 100);
            this.dockSite7.Name = "dockSite7";
            this.dockSite7.Size = new System.Drawing.Size(945, 0);
            this.dockSite7.TabIndex = 15;
            this.dockSite7.TabStop = false;
            // 
            // dockSite3
            // 
            this.dockSite3.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.dockSite3.Dock = System.Windows.Forms.DockStyle.Top;
            this.dockSite3.DocumentDockContainer = new DevComponents.DotNetBar.DocumentDockContainer();
            this.dockSite3.Location = new System.Drawing.Point(0, 100);
            this.dockSite3.Name = "dockSite3";
            this.dockSite3.Size = new System.Drawing.Size(945, 0);
            this.dockSite3.TabIndex = 11;
            this.dockSite3.TabStop = false;
            // 
            // dockContainerItem2
            // 
            this.dockContainerItem2.Name = "dockContainerItem2";
            this.dockContainerItem2.Text = "dockContainerItem2";
            // 
            // dockContainerItem3
            // 
            this.dockContainerItem3.Name = "dockContainerItem3";
            this.dockContainerItem3.Text = "dockContainerItem3";
            // 
            // superTabControlPanel2
            // 
            this.superTabControlPanel2.Controls.Add(this.panelSessions);
            this.superTabControlPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel2.Location = new System.Drawing.Point(0, 0);
            this.superTabControlPanel2.Name = "superTabControlPanel2";
            this.superTabControlPanel2.Size = new System.Drawing.Size(945, 394);
            this.superTabControlPanel2.TabIndex = 0;
            this.superTabControlPanel2.TabItem = this.tabSessions;
            // 
            // panelSessions
            // 
            this.panelSessions.AutoScroll = true;
            this.panelSessions.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelSessions.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelSessions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelSessions.Location = new System.Drawing.Point(0, 0);
            this.panelSessions.Name = "panelSessions";
            this.panelSessions.Size = new System.Drawing.Size(945, 394);
            this.panelSessions.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelSessions.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelSessions.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelSessions.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelSessions.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelSessions.Style.GradientAngle = 90;
            this.panelSessions.TabIndex = 0;
            // 
            // tabSessions
            // 
            this.tabSessions.AttachedControl = this.superTabControlPanel2;
            this.tabSessions.GlobalItem = false;
            this.tabSessions.Name = "tabSessions";
            this.tabSessions.Text = "tabSessions";
            // 
            // superTabControlPanel3
            // 
            this.superTabControlPanel3.Controls.Add(this.panelProcesses);
            this.superTabControlPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel3.Location = new System.Drawing.Point(0, 0);
            this.superTabControlPanel3.Name = "superTabControlPanel3";
            this.superTabControlPanel3.Size = new System.Drawing.Size(945, 394);
            this.superTabControlPanel3.TabIndex = 0;
            this.superTabControlPanel3.TabItem = this.tabProcesses;
            // 
            // panelProcesses
            // 
            this.panelProcesses.AutoScroll = true;
            this.panelProcesses.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelProcesses.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelProcesses.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelProcesses.Location = new System.Drawing.Point(0, 0);
            this.panelProcesses.Name = "panelProcesses";
            this.panelProcesses.Size = new System.Drawing.Size(945, 394);
            this.panelProcesses.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelProcesses.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelProcesses.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelProcesses.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelProcesses.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelProcesses.Style.GradientAngle = 90;
            this.panelProcesses.TabIndex = 0;
            // 
            // tabProcesses
            // 
            this.tabProcesses.AttachedControl = this.superTabControlPanel3;
            this.tabProcesses.GlobalItem = false;
            this.tabProcesses.Name = "tabProcesses";
            this.tabProcesses.Text = "tabProcesses";
            // 
            // superTabControlPanel4
            // 
            this.superTabControlPanel4.Controls.Add(this.panelAccounts);
            this.superTabControlPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel4.Location = new System.Drawing.Point(0, 0);
            this.superTabControlPanel4.Name = "superTabControlPanel4";
            this.superTabControlPanel4.Size = new System.Drawing.Size(945, 394);
            this.superTabControlPanel4.TabIndex = 0;
            this.superTabControlPanel4.TabItem = this.tabAccounts;
            // 
            // panelAccounts
            // 
            this.panelAccounts.AutoScroll = true;
            this.panelAccounts.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelAccounts.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelAccounts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelAccounts.Location = new System.Drawing.Point(0, 0);
            this.panelAccounts.Name = "panelAccounts";
            this.panelAccounts.Size = new System.Drawing.Size(945, 394);
            this.panelAccounts.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelAccounts.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelAccounts.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelAccounts.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelAccounts.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelAccounts.Style.GradientAngle = 90;
            this.panelAccounts.TabIndex = 0;
            // 
            // tabAccounts
            // 
            this.tabAccounts.AttachedControl = this.superTabControlPanel4;
            this.tabAccounts.GlobalItem = false;
            this.tabAccounts.Name = "tabAccounts";
            this.tabAccounts.Text = "tabAccounts";
            // 
            // superTabControlPanel5
            // 
            this.superTabControlPanel5.Controls.Add(this.panelExecutables);
            this.superTabControlPanel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel5.Location = new System.Drawing.Point(0, 0);
            this.superTabControlPanel5.Name = "superTabControlPanel5";
            this.superTabControlPanel5.Size = new System.Drawing.Size(945, 394);
            this.superTabControlPanel5.TabIndex = 0;
            this.superTabControlPanel5.TabItem = this.tabExecutables;
            // 
            // panelExecutables
            // 
            this.panelExecutables.AutoScroll = true;
            this.panelExecutables.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelExecutables.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelExecutables.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelExecutables.Location = new System.Drawing.Point(0, 0);
            this.panelExecutables.Name = "panelExecutables";
            this.panelExecutables.Size = new System.Drawing.Size(945, 394);
            this.panelExecutables.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelExecutables.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelExecutables.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelExecutables.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelExecutables.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelExecutables.Style.GradientAngle = 90;
            this.panelExecutables.TabIndex = 0;
            // 
            // tabExecutables
            // 
            this.tabExecutables.AttachedControl = this.superTabControlPanel5;
            this.tabExecutables.GlobalItem = false;
            this.tabExecutables.Name = "tabExecutables";
            this.tabExecutables.Text = "tabExecutables";
            // 
            // superTabControlPanel1
            // 
            this.superTabControlPanel1.Controls.Add(this.panelComputers);
            this.superTabControlPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel1.Location = new System.Drawing.Point(0, 25);
            this.superTabControlPanel1.Name = "superTabControlPanel1";
            this.superTabControlPanel1.Size = new System.Drawing.Size(945, 369);
            this.superTabControlPanel1.TabIndex = 1;
            this.superTabControlPanel1.TabItem = this.tabComputers;
            // 
            // panelComputers
            // 
            this.panelComputers.AutoScroll = true;
            this.panelComputers.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelComputers.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelComputers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelComputers.Location = new System.Drawing.Point(0, 0);
            this.panelComputers.Name = "panelComputers";
            this.panelComputers.Size = new System.Drawing.Size(945, 369);
            this.panelComputers.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelComputers.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelComputers.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelComputers.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelComputers.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelComputers.Style.GradientAngle = 90;
            this.panelComputers.TabIndex = 0;
            // 
            // tabComputers
            // 
            this.tabComputers.AttachedControl = this.superTabControlPanel1;
            this.tabComputers.GlobalItem = false;
            this.tabComputers.Name = "tabComputers";
            this.tabComputers.Text = "tabComputers";
            // 
            // superTabControl1
            // 
            this.superTabControl1.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            // 
            // 
            // 
            this.superTabControl1.ControlBox.CloseBox.Name = "";
            // 
            // 
            // 
            this.superTabControl1.ControlBox.MenuBox.Name = "";
            this.superTabControl1.ControlBox.Name = "";
            this.superTabControl1.ControlBox.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.superTabControl1.ControlBox.MenuBox,
            this.superTabControl1.ControlBox.CloseBox});
            this.superTabControl1.Controls.Add(this.superTabControlPanel1);
            this.superTabControl1.Controls.Add(this.superTabControlPanel2);
            this.superTabControl1.Controls.Add(this.superTabControlPanel6);
            this.superTabControl1.Controls.Add(this.superTabControlPanel5);
            this.superTabControl1.Controls.Add(this.superTabControlPanel4);
            this.superTabControl1.Controls.Add(this.superTabControlPanel3);
            this.superTabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControl1.ForeColor = System.Drawing.Color.Black;
            this.superTabControl1.Location = new System.Drawing.Point(0, 100);
            this.superTabControl1.Name = "superTabControl1";
            this.superTabControl1.ReorderTabsEnabled = true;
            this.superTabControl1.SelectedTabFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.superTabControl1.SelectedTabIndex = 4;
            this.superTabControl1.Size = new System.Drawing.Size(945, 394);
            this.superTabControl1.TabFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.superTabControl1.TabIndex = 8;
            this.superTabControl1.Tabs.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.tabComputers,
            this.tabSessions,
            this.tabProcesses,
            this.tabAccounts,
            this.tabExecutables,
            this.tabFolders});
            this.superTabControl1.TabsVisible = false;
            this.superTabControl1.Text = "superTabControl1";
            // 
            // superTabControlPanel6
            // 
            this.superTabControlPanel6.Controls.Add(this.panelFolders);
            this.superTabControlPanel6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel6.Location = new System.Drawing.Point(0, 0);
            this.superTabControlPanel6.Name = "superTabControlPanel6";
            this.superTabControlPanel6.Size = new System.Drawing.Size(945, 394);
            this.superTabControlPanel6.TabIndex = 0;
            this.superTabControlPanel6.TabItem = this.tabFolders;
            // 
            // panelFolders
            // 
            this.panelFolders.AutoScroll = true;
            this.panelFolders.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelFolders.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelFolders.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelFolders.Location = new System.Drawing.Point(0, 0);
            this.panelFolders.Name = "panelFolders";
            this.panelFolders.Size = new System.Drawing.Size(945, 394);
            this.panelFolders.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelFolders.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelFolders.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelFolders.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelFolders.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelFolders.Style.GradientAngle = 90;
            this.panelFolders.TabIndex = 1;
            // 
            // tabFolders
            // 
            this.tabFolders.AttachedControl = this.superTabControlPanel6;
            this.tabFolders.GlobalItem = false;
            this.tabFolders.Name = "tabFolders";
            this.tabFolders.Text = "tabFolders";
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelEx1.Controls.Add(this.lblHeader);
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelEx1.Location = new System.Drawing.Point(0, 0);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(945, 24);
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx1.Style.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 17;
            this.panelEx1.Text = "panelEx1";
            // 
            // lblHeader
            // 
            this.lblHeader.BackColor = System.Drawing.Color.Transparent;
            // 
            // 
            // 
            this.lblHeader.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblHeader.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblHeader.Location = new System.Drawing.Point(0, 0);
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.PaddingLeft = 10;
            this.lblHeader.SingleLineColor = System.Drawing.SystemColors.Control;
            this.lblHeader.Size = new System.Drawing.Size(945, 24);
            this.lblHeader.TabIndex = 9;
            // 
            // panelCountersHeader
            // 
            this.panelCountersHeader.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelCountersHeader.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelCountersHeader.Controls.Add(this.lblCountersHeader);
            this.panelCountersHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelCountersHeader.Location = new System.Drawing.Point(0, 65);
            this.panelCountersHeader.Name = "panelCountersHeader";
            this.panelCountersHeader.Size = new System.Drawing.Size(945, 35);
            this.panelCountersHeader.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelCountersHeader.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelCountersHeader.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelCountersHeader.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelCountersHeader.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelCountersHeader.Style.GradientAngle = 90;
            this.panelCountersHeader.TabIndex = 18;
            // 
            // lblCountersHeader
            // 
            // 
            // 
            // 
            this.lblCountersHeader.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblCountersHeader.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblCountersHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCountersHeader.Location = new System.Drawing.Point(0, 0);
            this.lblCountersHeader.Name = "lblCountersHeader";
            this.lblCountersHeader.PaddingLeft = 6;
            this.lblCountersHeader.Size = new System.Drawing.Size(945, 35);
            this.lblCountersHeader.TabIndex = 0;
            this.lblCountersHeader.Text = "CountersHeader";
            // 
            // bar2
            // 
            this.bar2.BackColor = System.Drawing.Color.Transparent;
            this.bar2.CanAutoHide = false;
            this.bar2.CanCustomize = false;
            this.bar2.CanReorderTabs = false;
            this.bar2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bar2.DockSide = DevComponents.DotNetBar.eDockSide.Document;
            this.bar2.DockTabAlignment = DevComponents.DotNetBar.eTabStripAlignment.Top;
            this.bar2.EqualButtonSize = true;
            this.bar2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bar2.Images = this.imagesList;
            this.bar2.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnFolders,
            this.btnComputers,
            this.btnSessions,
            this.btnProcesses,
            this.btnAccounts,
            this.btnExecutables});
            this.bar2.Location = new System.Drawing.Point(0, 0);
            this.bar2.Name = "bar2";
            this.bar2.PaddingTop = 7;
            this.bar2.Size = new System.Drawing.Size(575, 34);
            this.bar2.Stretch = true;
            this.bar2.Style = DevComponents.DotNetBar.eDotNetBarStyle.OfficeXP;
            this.bar2.TabIndex = 17;
            this.bar2.TabStop = false;
            this.bar2.Text = "bar2";
            this.bar2.ThemeAware = true;
            // 
            // imagesList
            // 
            this.imagesList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imagesList.ImageStream")));
            this.imagesList.TransparentColor = System.Drawing.Color.Transparent;
            this.imagesList.Images.SetKeyName(0, "folder_yellow_16.png");
            this.imagesList.Images.SetKeyName(1, "Computer.png");
            this.imagesList.Images.SetKeyName(2, "sessions_16.png");
            this.imagesList.Images.SetKeyName(3, "processes 16 B.png");
            this.imagesList.Images.SetKeyName(4, "user.png");
            this.imagesList.Images.SetKeyName(5, "Executables_16.png");
            this.imagesList.Images.SetKeyName(6, "Folder with mark.png");
            this.imagesList.Images.SetKeyName(7, "Computer with mark.png");
            this.imagesList.Images.SetKeyName(8, "Sessions with mark.png");
            this.imagesList.Images.SetKeyName(9, "Processes with mark 16.png");
            this.imagesList.Images.SetKeyName(10, "User with mark.png");
            this.imagesList.Images.SetKeyName(11, "executables with mark.png");
            // 
            // btnFolders
            // 
            this.btnFolders.AutoCheckOnClick = true;
            this.btnFolders.BeginGroup = true;
            this.btnFolders.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnFolders.ImageIndex = 0;
            this.btnFolders.Name = "btnFolders";
            this.btnFolders.Text = "Folders";
            this.btnFolders.ThemeAware = true;
            this.btnFolders.Click += new System.EventHandler(this.btnFolders_Click);
            // 
            // btnComputers
            // 
            this.btnComputers.AutoCheckOnClick = true;
            this.btnComputers.BeginGroup = true;
            this.btnComputers.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnComputers.ImageIndex = 1;
            this.btnComputers.Name = "btnComputers";
            this.btnComputers.Text = "Computers";
            this.btnComputers.ThemeAware = true;
            this.btnComputers.Click += new System.EventHandler(this.btnComputers_Click);
            // 
            // btnSessions
            // 
            this.btnSessions.AutoCheckOnClick = true;
            this.btnSessions.BeginGroup = true;
            this.btnSessions.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnSessions.ImageIndex = 2;
            this.btnSessions.Name = "btnSessions";
            this.btnSessions.Text = "Sessions";
            this.btnSessions.ThemeAware = true;
            this.btnSessions.Click += new System.EventHandler(this.btnSessions_Click);
            // 
            // btnProcesses
            // 
            this.btnProcesses.AutoCheckOnClick = true;
            this.btnProcesses.BeginGroup = true;
            this.btnProcesses.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnProcesses.ImageIndex = 3;
            this.btnProcesses.Name = "btnProcesses";
            this.btnProcesses.Text = "Processes";
            this.btnProcesses.ThemeAware = true;
            this.btnProcesses.Click += new System.EventHandler(this.btnProcesses_Click);
            // 
            // btnAccounts
            // 
            this.btnAccounts.AutoCheckOnClick = true;
            this.btnAccounts.BeginGroup = true;
            this.btnAccounts.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnAccounts.ImageIndex = 4;
            this.btnAccounts.Name = "btnAccounts";
            this.btnAccounts.Text = "Accounts";
            this.btnAccounts.ThemeAware = true;
            this.btnAccounts.Click += new System.EventHandler(this.btnAccounts_Click);
            // 
            // btnExecutables
            // 
            this.btnExecutables.AutoCheckOnClick = true;
            this.btnExecutables.BeginGroup = true;
            this.btnExecutables.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnExecutables.ImageIndex = 5;
            this.btnExecutables.Name = "btnExecutables";
            this.btnExecutables.Text = "Executables";
            this.btnExecutables.ThemeAware = true;
            this.btnExecutables.Click += new System.EventHandler(this.btnExecutables_Click);
            // 
            // superTooltip1
            // 
            this.superTooltip1.LicenseKey = "DOTNETBAR-LICENSE-KEY";
            // 
            // panelTooltipDisplayDelay
            // 
            this.panelTooltipDisplayDelay.Tick += new System.EventHandler(this.panelTooltipDisplayDelay_Tick);
            // 
            // pnlTop
            // 
            this.pnlTop.CanvasColor = System.Drawing.SystemColors.Control;
            this.pnlTop.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.pnlTop.Controls.Add(this.pnlNavigation);
            this.pnlTop.Controls.Add(this.pnlFilter);
            this.pnlTop.Controls.Add(this.pnlBtns);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.Location = new System.Drawing.Point(0, 24);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(945, 41);
            this.pnlTop.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlTop.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.pnlTop.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.pnlTop.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.pnlTop.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlTop.Style.GradientAngle = 90;
            this.pnlTop.TabIndex = 19;
            this.pnlTop.SizeChanged += new System.EventHandler(this.pnlTop_SizeChanged);
            // 
            // pnlNavigation
            // 
            this.pnlNavigation.Controls.Add(this.bar2);
            this.pnlNavigation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlNavigation.Location = new System.Drawing.Point(109, 0);
            this.pnlNavigation.Name = "pnlNavigation";
            this.pnlNavigation.Size = new System.Drawing.Size(575, 41);
            this.pnlNavigation.TabIndex = 18;
            // 
            // pnlFilter
            // 
            this.pnlFilter.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlFilter.Location = new System.Drawing.Point(684, 0);
            this.pnlFilter.Name = "pnlFilter";
            this.pnlFilter.Size = new System.Drawing.Size(261, 41);
            this.pnlFilter.TabIndex = 7;
            // 
            // pnlBtns
            // 
            this.pnlBtns.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlBtns.Location = new System.Drawing.Point(0, 0);
            this.pnlBtns.Name = "pnlBtns";
            this.pnlBtns.Size = new System.Drawing.Size(109, 41);
            this.pnlBtns.TabIndex = 6;
            // 
            // imagesChanges
            // 
            this.imagesChanges.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imagesChanges.ImageStream")));
            this.imagesChanges.TransparentColor = System.Drawing.Color.Transparent;
            this.imagesChanges.Images.SetKeyName(0, "Folder with mark.png");
            this.imagesChanges.Images.SetKeyName(1, "Computer with mark.png");
            this.imagesChanges.Images.SetKeyName(2, "Sessions with mark.png");
            this.imagesChanges.Images.SetKeyName(3, "Processes with mark 16.png");
            this.imagesChanges.Images.SetKeyName(4, "User with mark.png");
            this.imagesChanges.Images.SetKeyName(5, "executables with mark.png");
            // 
            // ucAlertsView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dockSite3);
            this.Controls.Add(this.dockSite2);
            this.Controls.Add(this.dockSite1);
            this.Controls.Add(this.dockSite4);
            this.Controls.Add(this.dockSite5);
            this.Controls.Add(this.dockSite6);
            this.Controls.Add(this.dockSite7);
            this.Controls.Add(this.dockSite8);
            this.Controls.Add(this.superTabControl1);
            this.Controls.Add(this.panelCountersHeader);
            this.Controls.Add(this.pnlTop);
            this.Controls.Add(this.panelEx1);
            this.DoubleBuffered = true;
            this.Name = "ucAlertsView";
            this.Size = new System.Drawing.Size(945, 494);
            this.Load += new System.EventHandler(this.ucAlertsView_Load);
            this.superTabControlPanel2.ResumeLayout(false);
            this.superTabControlPanel3.ResumeLayout(false);
            this.superTabControlPanel4.ResumeLayout(false);
            this.superTabControlPanel5.ResumeLayout(false);
            this.superTabControlPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.superTabControl1)).EndInit();
            this.superTabControl1.ResumeLayout(false);
            this.superTabControlPanel6.ResumeLayout(false);
            this.panelEx1.ResumeLayout(false);
            this.panelCountersHeader.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bar2)).EndInit();
            this.pnlTop.ResumeLayout(false);
            this.pnlNavigation.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.DockContainerItem dockContainerItem1;
        private DevComponents.DotNetBar.DotNetBarManager dotNetBarManager1;
        private DevComponents.DotNetBar.DockSite dockSite4;
        private DevComponents.DotNetBar.DockContainerItem dockContainerItem2;
        private DevComponents.DotNetBar.DockSite dockSite1;
        private DevComponents.DotNetBar.DockSite dockSite2;
        private DevComponents.DotNetBar.SuperTabControl superTabControl1;
        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel1;
        private DevComponents.DotNetBar.SuperTabItem tabComputers;
        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel2;
        private DevComponents.DotNetBar.PanelEx panelSessions;
        private DevComponents.DotNetBar.SuperTabItem tabSessions;
        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel5;
        private DevComponents.DotNetBar.PanelEx panelExecutables;
        private DevComponents.DotNetBar.SuperTabItem tabExecutables;
        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel4;
        private DevComponents.DotNetBar.PanelEx panelAccounts;
        private DevComponents.DotNetBar.SuperTabItem tabAccounts;
        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel3;
        private DevComponents.DotNetBar.PanelEx panelProcesses;
        private DevComponents.DotNetBar.SuperTabItem tabProcesses;
        private DevComponents.DotNetBar.DockSite dockSite3;
        private DevComponents.DotNetBar.DockContainerItem dockContainerItem3;
        private DevComponents.DotNetBar.DockSite dockSite5;
        private DevComponents.DotNetBar.DockSite dockSite6;
        private DevComponents.DotNetBar.DockSite dockSite7;
        private DevComponents.DotNetBar.DockSite dockSite8;
        private DevComponents.DotNetBar.PanelEx panelEx1;
        private DevComponents.DotNetBar.LabelX lblHeader;
        private DevComponents.DotNetBar.PanelEx panelCountersHeader;
        private DevComponents.DotNetBar.LabelX lblCountersHeader;
        private DevComponents.DotNetBar.Bar bar2;
        private DevComponents.DotNetBar.ButtonItem btnFolders;
        private DevComponents.DotNetBar.ButtonItem btnComputers;
        private DevComponents.DotNetBar.ButtonItem btnSessions;
        private DevComponents.DotNetBar.ButtonItem btnProcesses;
        private DevComponents.DotNetBar.ButtonItem btnAccounts;
        private DevComponents.DotNetBar.ButtonItem btnExecutables;
        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel6;
        private DevComponents.DotNetBar.SuperTabItem tabFolders;
        private DevComponents.DotNetBar.PanelEx panelFolders;
        private DevComponents.DotNetBar.SuperTooltip superTooltip1;
        private System.Windows.Forms.Timer panelTooltipDisplayDelay;
        private DevComponents.DotNetBar.PanelEx panelComputers;
        private DevComponents.DotNetBar.PanelEx pnlTop;
        private System.Windows.Forms.Panel pnlNavigation;
        private System.Windows.Forms.Panel pnlFilter;
        private System.Windows.Forms.Panel pnlBtns;
        private System.Windows.Forms.ImageList imagesList;
        private System.Windows.Forms.ImageList imagesChanges;
    }
}
