namespace paConsole.UI
{
	partial class ucControllersView
	{
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.dockSite9 = new DevComponents.DotNetBar.DockSite();
            this.btnExportNow = new DevComponents.DotNetBar.ButtonItem();
            this.btnScheduleExport = new DevComponents.DotNetBar.ButtonItem();
            this.controlContainerItem3 = new DevComponents.DotNetBar.ControlContainerItem();
            this.dockContainerItem1 = new DevComponents.DotNetBar.DockContainerItem();
            this.controlContainerItem4 = new DevComponents.DotNetBar.ControlContainerItem();
            this.lblHeader = new DevComponents.DotNetBar.LabelX();
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.buttonItem5 = new DevComponents.DotNetBar.ButtonItem();
            this.dockOperations = new DevComponents.DotNetBar.DockContainerItem();
            this.buttonItem3 = new DevComponents.DotNetBar.ButtonItem();
            this.dockSite2 = new DevComponents.DotNetBar.DockSite();
            this.dockSite1 = new DevComponents.DotNetBar.DockSite();
            this.siteEvents = new DevComponents.DotNetBar.DockSite();
            this.dockContainerItem2 = new DevComponents.DotNetBar.DockContainerItem();
            this.superTabControlPanel3 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.instanceViewPanelRegistryComputer = new CalnoRix.RegMasterUI.Controls.InstanceViewPanel();
            this.registryComputerTab = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel9 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.legendItem1 = new CalnoRix.RegMasterUI.Controls.LegendItem();
            this.legendItem2 = new CalnoRix.RegMasterUI.Controls.LegendItem();
            this.legendItem3 = new CalnoRix.RegMasterUI.Controls.LegendItem();
            this.legendItem4 = new CalnoRix.RegMasterUI.Controls.LegendItem();
            this.legendItem5 = new CalnoRix.RegMasterUI.Controls.LegendItem();
            this.legendItem6 = new CalnoRix.RegMasterUI.Controls.LegendItem();
            this.legendItem7 = new CalnoRix.RegMasterUI.Controls.LegendItem();
            this.legendItem9 = new CalnoRix.RegMasterUI.Controls.LegendItem();
            this.registryLegendTab = new DevComponents.DotNetBar.SuperTabItem();
            this.panelHost = new Dashboards.GUI.PanelHost();
            this.superTabControl = new DevComponents.DotNetBar.SuperTabControl();
            this.superTabControlPanel1 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.instanceViewPanelServices = new CalnoRix.ServicesDashboardUI.Controls.InstanceViewPanel();
            this.servicesTab = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel5 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.instanceViewPanelFileSystemComputers = new CalnoRix.FileMasterUI.Controls.InstanceViewPanel();
            this.fileSystemComputerTab = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel7 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.instanceViewPanelAddRemoveProgramComputers = new CalnoRix.InstalledSoftwareControllerUI.Controls.InstanceViewPanel();
            this.AddRemoveProgramsTab = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel6 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.instanceViewPanelShares = new CalnoRix.FileMasterUI.Controls.InstanceViewPanel();
            this.fileSystemSharesTab = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel4 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.instanceViewPanelRegistryUsers = new CalnoRix.RegMasterUI.Controls.InstanceViewPanel();
            this.registryUsersTab = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel8 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.instanceViewPanelAddRemoveProgramUsers = new CalnoRix.InstalledSoftwareControllerUI.Controls.InstanceViewPanel();
            this.AddRemoveProgramsUsersTab = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlLegends = new DevComponents.DotNetBar.SuperTabControl();
            this.superTabControlPanel2 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.legendItem12 = new CalnoRix.ServicesDashboardUI.Controls.LegendItem();
            this.legendItem13 = new CalnoRix.ServicesDashboardUI.Controls.LegendItem();
            this.legendItem14 = new CalnoRix.ServicesDashboardUI.Controls.LegendItem();
            this.legendItem15 = new CalnoRix.ServicesDashboardUI.Controls.LegendItem();
            this.servicesLegendTab = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel11 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.legendItem20 = new CalnoRix.InstalledSoftwareControllerUI.Controls.LegendItem();
            this.legendItem21 = new CalnoRix.InstalledSoftwareControllerUI.Controls.LegendItem();
            this.legendItem22 = new CalnoRix.InstalledSoftwareControllerUI.Controls.LegendItem();
            this.legendItem23 = new CalnoRix.InstalledSoftwareControllerUI.Controls.LegendItem();
            this.legendItem24 = new CalnoRix.InstalledSoftwareControllerUI.Controls.LegendItem();
            this.AddRemoveProgramsLegendTab = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel10 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.legendItem8 = new CalnoRix.FileMasterUI.Controls.LegendItem();
            this.legendItem10 = new CalnoRix.FileMasterUI.Controls.LegendItem();
            this.legendItem11 = new CalnoRix.FileMasterUI.Controls.LegendItem();
            this.legendItem16 = new CalnoRix.FileMasterUI.Controls.LegendItem();
            this.legendItem17 = new CalnoRix.FileMasterUI.Controls.LegendItem();
            this.legendItem18 = new CalnoRix.FileMasterUI.Controls.LegendItem();
            this.legendItem19 = new CalnoRix.FileMasterUI.Controls.LegendItem();
            this.fileSystemLegendTab = new DevComponents.DotNetBar.SuperTabItem();
            this.ckbIphoneStyleEventsAllowGrouping = new ucCheckBoxIphoneStyle();
            this.panelEx1.SuspendLayout();
            this.superTabControlPanel3.SuspendLayout();
            this.superTabControlPanel9.SuspendLayout();
            this.panelHost.Content.SuspendLayout();
            this.panelHost.Legend.SuspendLayout();
            this.panelHost.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.superTabControl)).BeginInit();
            this.superTabControl.SuspendLayout();
            this.superTabControlPanel1.SuspendLayout();
            this.superTabControlPanel5.SuspendLayout();
            this.superTabControlPanel7.SuspendLayout();
            this.superTabControlPanel6.SuspendLayout();
            this.superTabControlPanel4.SuspendLayout();
            this.superTabControlPanel8.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.superTabControlLegends)).BeginInit();
            this.superTabControlLegends.SuspendLayout();
            this.superTabControlPanel2.SuspendLayout();
            this.superTabControlPanel11.SuspendLayout();
            this.superTabControlPanel10.SuspendLayout();
            this.SuspendLayout();
            // 
            // dockSite9
            // 
            this.dockSite9.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.dockSite9.DocumentDockContainer = new DevComponents.DotNetBar.DocumentDockContainer();
            this.dockSite9.Location = new System.Drawing.Point(0, 285);
            this.dockSite9.MaximumSize = new System.Drawing.Size(0, 90);
            this.dockSite9.MinimumSize = new System.Drawing.Size(0, 90);
            this.dockSite9.Name = "dockSite9";
            this.dockSite9.Size = new System.Drawing.Size(0, 90);
            this.dockSite9.TabIndex = 1;
            this.dockSite9.TabStop = false;
            // 
            // btnExportNow
            // 
            this.btnExportNow.Image = global::paConsole.UI.Properties.Resources.Export_to_excel_32;
            this.btnExportNow.ImageFixedSize = new System.Drawing.Size(16, 16);
            this.btnExportNow.Name = "btnExportNow";
            this.btnExportNow.Text = "Export Now";
            // 
            // btnScheduleExport
            // 
            this.btnScheduleExport.Image = global::paConsole.UI.Properties.Resources.Schedule_Export;
            this.btnScheduleExport.Name = "btnScheduleExport";
            this.btnScheduleExport.Text = "Schedule Export";
            // 
            // controlContainerItem3
            // 
            this.controlContainerItem3.AllowItemResize = true;
            this.controlContainerItem3.MenuVisibility = DevComponents.DotNetBar.eMenuVisibility.VisibleAlways;
            this.controlContainerItem3.Name = "controlContainerItem3";
            this.controlContainerItem3.Text = "controlContainerItem3";
            // 
            // dockContainerItem1
            // 
            this.dockContainerItem1.Name = "dockContainerItem1";
            this.dockContainerItem1.Text = "dockContainerItem1";
            // 
            // controlContainerItem4
            // 
            this.controlContainerItem4.AllowItemResize = true;
            this.controlContainerItem4.MenuVisibility = DevComponents.DotNetBar.eMenuVisibility.VisibleAlways;
            this.controlContainerItem4.Name = "controlContainerItem4";
            // 
            // lblHeader
            // 
            this.lblHeader.BackColor = System.Drawing.Color.Transparent;
            this.lblHeader.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblHeader.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblHeader.Location = new System.Drawing.Point(0, 0);
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.PaddingLeft = 10;
            this.lblHeader.SingleLineColor = System.Drawing.SystemColors.Control;
            this.lblHeader.Size = new System.Drawing.Size(1068, 25);
            this.lblHeader.TabIndex = 0;
            this.lblHeader.Text = "Controllers";
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelEx1.Controls.Add(this.lblHeader);
            this.panelEx1.DisabledBackColor = System.Drawing.Color.Empty;
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelEx1.Location = new System.Drawing.Point(0, 0);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(1068, 25);
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.Color = System.Drawing.Color.White;
            this.panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx1.Style.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 21;
            this.panelEx1.Text = "panelEx1";
            // 
            // buttonItem5
            // 
            this.buttonItem5.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem5.Image = global::paConsole.UI.Properties.Resources.Executables_32;
            this.buttonItem5.ImageIndex = 7;
            this.buttonItem5.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.buttonItem5.Name = "buttonItem5";
            this.buttonItem5.SubItemsExpandWidth = 14;
            this.buttonItem5.Text = "Applications";
            // 
            // dockOperations
            // 
            this.dockOperations.Image = global::paConsole.UI.Properties.Resources.Actions_Pane;
            this.dockOperations.Name = "dockOperations";
            this.dockOperations.Text = "Actions Pane";
            // 
            // buttonItem3
            // 
            this.buttonItem3.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem3.Image = global::paConsole.UI.Properties.Resources.Sessions_32;
            this.buttonItem3.ImageIndex = 5;
            this.buttonItem3.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.buttonItem3.Name = "buttonItem3";
            this.buttonItem3.SubItemsExpandWidth = 14;
            this.buttonItem3.Text = "Sessions";
            // 
            // dockSite2
            // 
            this.dockSite2.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.dockSite2.Dock = System.Windows.Forms.DockStyle.Right;
            this.dockSite2.DocumentDockContainer = new DevComponents.DotNetBar.DocumentDockContainer();
            this.dockSite2.Location = new System.Drawing.Point(1068, 0);
            this.dockSite2.Name = "dockSite2";
            this.dockSite2.Size = new System.Drawing.Size(0, 659);
            this.dockSite2.TabIndex = 13;
            this.dockSite2.TabStop = false;
            // 
            // dockSite1
            // 
            this.dockSite1.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.dockSite1.Dock = System.Windows.Forms.DockStyle.Left;
            this.dockSite1.DocumentDockContainer = new DevComponents.DotNetBar.DocumentDockContainer();
            this.dockSite1.Location = new System.Drawing.Point(0, 0);
            this.dockSite1.Name = "dockSite1";
            this.dockSite1.Size = new System.Drawing.Size(0, 659);
            this.dockSite1.TabIndex = 12;
            this.dockSite1.TabStop = false;
            // 
            // siteEvents
            // 
            this.siteEvents.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.siteEvents.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.siteEvents.DocumentDockContainer = new DevComponents.DotNetBar.DocumentDockContainer();
            this.siteEvents.Location = new System.Drawing.Point(0, 659);
            this.siteEvents.Name = "siteEvents";
            this.siteEvents.Size = new System.Drawing.Size(1068, 0);
            this.siteEvents.TabIndex = 15;
            this.siteEvents.TabStop = false;
            // 
            // dockContainerItem2
            // 
            this.dockContainerItem2.Name = "dockContainerItem2";
            this.dockContainerItem2.Text = "dockContainerItem1";
            // 
            // superTabControlPanel3
            // 
            this.superTabControlPanel3.Controls.Add(this.instanceViewPanelRegistryComputer);
            this.superTabControlPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel3.Location = new System.Drawing.Point(0, 0);
            this.superTabControlPanel3.Name = "superTabControlPanel3";
            this.superTabControlPanel3.Size = new System.Drawing.Size(1068, 443);
            this.superTabControlPanel3.TabIndex = 0;
            this.superTabControlPanel3.TabItem = this.registryComputerTab;
            // 
            // instanceViewPanelRegistryComputer
            // 
            this.instanceViewPanelRegistryComputer.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(125)))), ((int)(((byte)(125)))), ((int)(((byte)(125)))));
            this.instanceViewPanelRegistryComputer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.instanceViewPanelRegistryComputer.HivesTypesToShow = Dashboards.Shared.ProviderType.Computer;
            this.instanceViewPanelRegistryComputer.IsShowBinaryValueAsString = false;
            this.instanceViewPanelRegistryComputer.IsShowDwordValueAsHex = false;
            this.instanceViewPanelRegistryComputer.Location = new System.Drawing.Point(0, 0);
            this.instanceViewPanelRegistryComputer.Margin = new System.Windows.Forms.Padding(4);
            this.instanceViewPanelRegistryComputer.Name = "instanceViewPanelRegistryComputer";
            this.instanceViewPanelRegistryComputer.Size = new System.Drawing.Size(1068, 443);
            this.instanceViewPanelRegistryComputer.TabIndex = 0;
            // 
            // registryComputerTab
            // 
            this.registryComputerTab.AttachedControl = this.superTabControlPanel3;
            this.registryComputerTab.GlobalItem = false;
            this.registryComputerTab.Name = "registryComputerTab";
            this.registryComputerTab.Text = "registryComputerTab";
            // 
            // superTabControlPanel9
            // 
            this.superTabControlPanel9.Controls.Add(this.legendItem1);
            this.superTabControlPanel9.Controls.Add(this.legendItem2);
            this.superTabControlPanel9.Controls.Add(this.legendItem3);
            this.superTabControlPanel9.Controls.Add(this.legendItem4);
            this.superTabControlPanel9.Controls.Add(this.legendItem5);
            this.superTabControlPanel9.Controls.Add(this.legendItem6);
            this.superTabControlPanel9.Controls.Add(this.legendItem7);
            this.superTabControlPanel9.Controls.Add(this.legendItem9);
            this.superTabControlPanel9.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel9.Location = new System.Drawing.Point(0, 25);
            this.superTabControlPanel9.Name = "superTabControlPanel9";
            this.superTabControlPanel9.Size = new System.Drawing.Size(1056, 131);
            this.superTabControlPanel9.TabIndex = 2;
            this.superTabControlPanel9.TabItem = this.registryLegendTab;
            // 
            // legendItem1
            // 
            this.legendItem1.BackColor = System.Drawing.Color.Transparent;
            this.legendItem1.Description = "Key exists in all root keys";
            this.legendItem1.Image = global::paConsole.UI.Properties.Resources.folder16;
            this.legendItem1.Location = new System.Drawing.Point(14, 13);
            this.legendItem1.Margin = new System.Windows.Forms.Padding(4);
            this.legendItem1.Name = "legendItem1";
            this.legendItem1.Size = new System.Drawing.Size(252, 16);
            this.legendItem1.TabIndex = 17;
            // 
            // legendItem2
            // 
            this.legendItem2.BackColor = System.Drawing.Color.Transparent;
            this.legendItem2.Description = "Key exists in some root keys";
            this.legendItem2.Image = global::paConsole.UI.Properties.Resources.folder_blue_16;
            this.legendItem2.Location = new System.Drawing.Point(359, 13);
            this.legendItem2.Margin = new System.Windows.Forms.Padding(4);
            this.legendItem2.Name = "legendItem2";
            this.legendItem2.Size = new System.Drawing.Size(291, 16);
            this.legendItem2.TabIndex = 18;
            // 
            // legendItem3
            // 
            this.legendItem3.BackColor = System.Drawing.Color.Transparent;
            this.legendItem3.Description = "Key exists in one root key";
            this.legendItem3.Image = global::paConsole.UI.Properties.Resources.folder_red_16;
            this.legendItem3.Location = new System.Drawing.Point(682, 13);
            this.legendItem3.Margin = new System.Windows.Forms.Padding(4);
            this.legendItem3.Name = "legendItem3";
            this.legendItem3.Size = new System.Drawing.Size(224, 16);
            this.legendItem3.TabIndex = 19;
            // 
            // legendItem4
            // 
            this.legendItem4.BackColor = System.Drawing.Color.Transparent;
            this.legendItem4.Description = "Value exists in all root keys";
            this.legendItem4.Image = global::paConsole.UI.Properties.Resources.same_value_16;
            this.legendItem4.Location = new System.Drawing.Point(14, 51);
            this.legendItem4.Margin = new System.Windows.Forms.Padding(4);
            this.legendItem4.Name = "legendItem4";
            this.legendItem4.Size = new System.Drawing.Size(289, 16);
            this.legendItem4.TabIndex = 20;
            // 
            // legendItem5
            // 
            this.legendItem5.BackColor = System.Drawing.Color.Transparent;
            this.legendItem5.Description = "Value exists in some root keys";
            this.legendItem5.Image = global::paConsole.UI.Properties.Resources.value_blue_16;
            this.legendItem5.Location = new System.Drawing.Point(359, 51);
            this.legendItem5.Margin = new System.Windows.Forms.Padding(4);
            this.legendItem5.Name = "legendItem5";
            this.legendItem5.Size = new System.Drawing.Size(291, 16);
            this.legendItem5.TabIndex = 21;
            // 
            // legendItem6
            // 
            this.legendItem6.BackColor = System.Drawing.Color.Transparent;
            this.legendItem6.Description = "Value exists in one root key";
            this.legendItem6.Image = global::paConsole.UI.Properties.Resources.value_red_16;
            this.legendItem6.Location = new System.Drawing.Point(682, 51);
            this.legendItem6.Margin = new System.Windows.Forms.Padding(4);
            this.legendItem6.Name = "legendItem6";
            this.legendItem6.Size = new System.Drawing.Size(224, 16);
            this.legendItem6.TabIndex = 22;
            // 
            // legendItem7
            // 
            this.legendItem7.BackColor = System.Drawing.Color.Transparent;
            this.legendItem7.Description = "Value data differs between root keys";
            this.legendItem7.Image = global::paConsole.UI.Properties.Resources.different_value_16;
            this.legendItem7.Location = new System.Drawing.Point(14, 90);
            this.legendItem7.Margin = new System.Windows.Forms.Padding(4);
            this.legendItem7.Name = "legendItem7";
            this.legendItem7.Size = new System.Drawing.Size(289, 16);
            this.legendItem7.TabIndex = 23;
            // 
            // legendItem9
            // 
            this.legendItem9.BackColor = System.Drawing.Color.Transparent;
            this.legendItem9.Description = "Value type differs between root keys";
            this.legendItem9.Image = global::paConsole.UI.Properties.Resources.notype_yellow_identical_16;
            this.legendItem9.Location = new System.Drawing.Point(359, 90);
            this.legendItem9.Margin = new System.Windows.Forms.Padding(4);
            this.legendItem9.Name = "legendItem9";
            this.legendItem9.Size = new System.Drawing.Size(291, 16);
            this.legendItem9.TabIndex = 24;
            // 
            // registryLegendTab
            // 
            this.registryLegendTab.AttachedControl = this.superTabControlPanel9;
            this.registryLegendTab.GlobalItem = false;
            this.registryLegendTab.Name = "registryLegendTab";
            this.registryLegendTab.Text = "registryLegendTab";
            // 
            // panelHost
            // 
            this.panelHost.AutoHideLegend = false;
            this.panelHost.CaptionText = null;
            // 
            // panelHost.Content
            // 
            this.panelHost.Content.Controls.Add(this.superTabControl);
            this.panelHost.Content.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelHost.Content.Location = new System.Drawing.Point(0, 0);
            this.panelHost.Content.Margin = new System.Windows.Forms.Padding(4);
            this.panelHost.Content.Name = "Content";
            this.panelHost.Content.Size = new System.Drawing.Size(1068, 443);
            this.panelHost.Content.TabIndex = 8;
            this.panelHost.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // panelHost.Legend
            // 
            this.panelHost.Legend.BackColor = System.Drawing.Color.Transparent;
            this.panelHost.Legend.Controls.Add(this.superTabControlLegends);
            this.panelHost.Legend.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelHost.Legend.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.panelHost.Legend.Location = new System.Drawing.Point(0, 0);
            this.panelHost.Legend.Margin = new System.Windows.Forms.Padding(4);
            this.panelHost.Legend.Name = "Legend";
            this.panelHost.Legend.Size = new System.Drawing.Size(1056, 156);
            this.panelHost.Legend.TabIndex = 9;
            this.panelHost.Location = new System.Drawing.Point(0, 25);
            this.panelHost.Margin = new System.Windows.Forms.Padding(4);
            this.panelHost.Name = "panelHost1";
            this.panelHost.Size = new System.Drawing.Size(1068, 634);
            this.panelHost.TabIndex = 22;
            this.panelHost.BeforeAutoHideHidden += new System.EventHandler(this.panelHost_BeforeAutoHideHidden);
            // 
            // superTabControl
            // 
            this.superTabControl.BackColor = System.Drawing.Color.White;
            this.superTabControl.ControlBox.CloseBox.Name = "";
            this.superTabControl.ControlBox.MenuBox.Name = "";
            this.superTabControl.ControlBox.Name = "";
            this.superTabControl.ControlBox.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.superTabControl.ControlBox.MenuBox,
            this.superTabControl.ControlBox.CloseBox});
            this.superTabControl.Controls.Add(this.superTabControlPanel1);
            this.superTabControl.Controls.Add(this.superTabControlPanel3);
            this.superTabControl.Controls.Add(this.superTabControlPanel5);
            this.superTabControl.Controls.Add(this.superTabControlPanel7);
            this.superTabControl.Controls.Add(this.superTabControlPanel6);
            this.superTabControl.Controls.Add(this.superTabControlPanel4);
            this.superTabControl.Controls.Add(this.superTabControlPanel8);
            this.superTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControl.ForeColor = System.Drawing.Color.Black;
            this.superTabControl.Location = new System.Drawing.Point(0, 0);
            this.superTabControl.Name = "superTabControl1";
            this.superTabControl.ReorderTabsEnabled = true;
            this.superTabControl.SelectedTabFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.superTabControl.SelectedTabIndex = 0;
            this.superTabControl.Size = new System.Drawing.Size(1068, 443);
            this.superTabControl.TabFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.superTabControl.TabIndex = 23;
            this.superTabControl.Tabs.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.servicesTab,
            this.registryComputerTab,
            this.registryUsersTab,
            this.fileSystemComputerTab,
            this.fileSystemSharesTab,
            this.AddRemoveProgramsTab,
            this.AddRemoveProgramsUsersTab});
            this.superTabControl.TabsVisible = false;
            this.superTabControl.Text = "superTabControl1";
            this.superTabControl.SelectedTabChanged += new System.EventHandler<DevComponents.DotNetBar.SuperTabStripSelectedTabChangedEventArgs>(this.superTabControl_SelectedTabChanged);
            // 
            // superTabControlPanel1
            // 
            this.superTabControlPanel1.Controls.Add(this.instanceViewPanelServices);
            this.superTabControlPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel1.Location = new System.Drawing.Point(0, 25);
            this.superTabControlPanel1.Name = "superTabControlPanel1";
            this.superTabControlPanel1.Size = new System.Drawing.Size(1068, 418);
            this.superTabControlPanel1.TabIndex = 2;
            this.superTabControlPanel1.TabItem = this.servicesTab;
            // 
            // instanceViewPanelServices
            // 
            this.instanceViewPanelServices.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(125)))), ((int)(((byte)(125)))), ((int)(((byte)(125)))));
            this.instanceViewPanelServices.Dock = System.Windows.Forms.DockStyle.Fill;
            this.instanceViewPanelServices.Location = new System.Drawing.Point(0, 0);
            this.instanceViewPanelServices.Margin = new System.Windows.Forms.Padding(4);
            this.instanceViewPanelServices.Name = "instanceViewPanelServices";
            this.instanceViewPanelServices.Size = new System.Drawing.Size(1068, 418);
            this.instanceViewPanelServices.TabIndex = 0;
            // 
            // servicesTab
            // 
            this.servicesTab.AttachedControl = this.superTabControlPanel1;
            this.servicesTab.GlobalItem = false;
            this.servicesTab.Name = "servicesTab";
            this.servicesTab.Text = "Services";
            // 
            // superTabControlPanel5
            // 
            this.superTabControlPanel5.Controls.Add(this.instanceViewPanelFileSystemComputers);
            this.superTabControlPanel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel5.Location = new System.Drawing.Point(0, 0);
            this.superTabControlPanel5.Name = "superTabControlPanel5";
            this.superTabControlPanel5.Size = new System.Drawing.Size(1068, 443);
            this.superTabControlPanel5.TabIndex = 0;
            this.superTabControlPanel5.TabItem = this.fileSystemComputerTab;
            // 
            // instanceViewPanelFileSystemComputers
            // 
            this.instanceViewPanelFileSystemComputers.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(125)))), ((int)(((byte)(125)))), ((int)(((byte)(125)))));
            this.instanceViewPanelFileSystemComputers.DescriptorsTypeToShow = Dashboards.Shared.ProviderType.Computer;
            this.instanceViewPanelFileSystemComputers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.instanceViewPanelFileSystemComputers.Location = new System.Drawing.Point(0, 0);
            this.instanceViewPanelFileSystemComputers.Margin = new System.Windows.Forms.Padding(4);
            this.instanceViewPanelFileSystemComputers.Name = "instanceViewPanelFileSystemComputers";
            this.instanceViewPanelFileSystemComputers.Size = new System.Drawing.Size(1068, 443);
            this.instanceViewPanelFileSystemComputers.TabIndex = 0;
            // 
            // fileSystemComputerTab
            // 
            this.fileSystemComputerTab.AttachedControl = this.superTabControlPanel5;
            this.fileSystemComputerTab.GlobalItem = false;
            this.fileSystemComputerTab.Name = "fileSystemComputerTab";
            this.fileSystemComputerTab.Text = "fileSystemComputerTab";
            // 
            // superTabControlPanel7
            // 
            this.superTabControlPanel7.Controls.Add(this.instanceViewPanelAddRemoveProgramComputers);
            this.superTabControlPanel7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel7.Location = new System.Drawing.Point(0, 0);
            this.superTabControlPanel7.Name = "superTabControlPanel7";
            this.superTabControlPanel7.Size = new System.Drawing.Size(1068, 443);
            this.superTabControlPanel7.TabIndex = 0;
            this.superTabControlPanel7.TabItem = this.AddRemoveProgramsTab;
            // 
            // instanceViewPanelAddRemoveProgramComputers
            // 
            this.instanceViewPanelAddRemoveProgramComputers.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(125)))), ((int)(((byte)(125)))), ((int)(((byte)(125)))));
            this.instanceViewPanelAddRemoveProgramComputers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.instanceViewPanelAddRemoveProgramComputers.Location = new System.Drawing.Point(0, 0);
            this.instanceViewPanelAddRemoveProgramComputers.Margin = new System.Windows.Forms.Padding(4);
            this.instanceViewPanelAddRemoveProgramComputers.Name = "instanceViewPanelAddRemoveProgramComputers";
            this.instanceViewPanelAddRemoveProgramComputers.Size = new System.Drawing.Size(1068, 443);
            this.instanceViewPanelAddRemoveProgramComputers.TabIndex = 0;
            this.instanceViewPanelAddRemoveProgramComputers.TypeProvider = Dashboards.Shared.ProviderType.Computer;
            // 
            // AddRemoveProgramsTab
            // 
            this.AddRemoveProgramsTab.AttachedControl = this.superTabControlPanel7;
            this.AddRemoveProgramsTab.GlobalItem = false;
            this.AddRemoveProgramsTab.Name = "AddRemoveProgramsTab";
            this.AddRemoveProgramsTab.Text = "AddRemoveProgramsTab";
            // 
            // superTabControlPanel6
            // 
            this.superTabControlPanel6.Controls.Add(this.instanceViewPanelShares);
            this.superTabControlPanel6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel6.Location = new System.Drawing.Point(0, 0);
            this.superTabControlPanel6.Name = "superTabControlPanel6";
            this.superTabControlPanel6.Size = new System.Drawing.Size(1068, 443);
            this.superTabControlPanel6.TabIndex = 0;
            this.superTabControlPanel6.TabItem = this.fileSystemSharesTab;
            // 
            // instanceViewPanelShares
            // 
            this.instanceViewPanelShares.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(125)))), ((int)(((byte)(125)))), ((int)(((byte)(125)))));
            this.instanceViewPanelShares.DescriptorsTypeToShow = Dashboards.Shared.ProviderType.Computer;
            this.instanceViewPanelShares.Dock = System.Windows.Forms.DockStyle.Fill;
            this.instanceViewPanelShares.Location = new System.Drawing.Point(0, 0);
            this.instanceViewPanelShares.Margin = new System.Windows.Forms.Padding(4);
            this.instanceViewPanelShares.Name = "instanceViewPanelShares";
            this.instanceViewPanelShares.Size = new System.Drawing.Size(1068, 443);
            this.instanceViewPanelShares.TabIndex = 0;
            // 
            // fileSystemSharesTab
            // 
            this.fileSystemSharesTab.AttachedControl = this.superTabControlPanel6;
            this.fileSystemSharesTab.GlobalItem = false;
            this.fileSystemSharesTab.Name = "fileSystemSharesTab";
            this.fileSystemSharesTab.Text = "fileSystemSharesTab";
            // 
            // superTabControlPanel4
            // 
            this.superTabControlPanel4.Controls.Add(this.instanceViewPanelRegistryUsers);
            this.superTabControlPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel4.Location = new System.Drawing.Point(0, 0);
            this.superTabControlPanel4.Name = "superTabControlPanel4";
            this.superTabControlPanel4.Size = new System.Drawing.Size(1068, 443);
            this.superTabControlPanel4.TabIndex = 0;
            this.superTabControlPanel4.TabItem = this.registryUsersTab;
            // 
            // instanceViewPanelRegistryUsers
            // 
            this.instanceViewPanelRegistryUsers.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(125)))), ((int)(((byte)(125)))), ((int)(((byte)(125)))));
            this.instanceViewPanelRegistryUsers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.instanceViewPanelRegistryUsers.HivesTypesToShow = Dashboards.Shared.ProviderType.Computer;
            this.instanceViewPanelRegistryUsers.IsShowBinaryValueAsString = false;
            this.instanceViewPanelRegistryUsers.IsShowDwordValueAsHex = false;
            this.instanceViewPanelRegistryUsers.Location = new System.Drawing.Point(0, 0);
            this.instanceViewPanelRegistryUsers.Margin = new System.Windows.Forms.Padding(4);
            this.instanceViewPanelRegistryUsers.Name = "instanceViewPanelRegistryUsers";
            this.instanceViewPanelRegistryUsers.Size = new System.Drawing.Size(1068, 443);
            this.instanceViewPanelRegistryUsers.TabIndex = 0;
            // 
            // registryUsersTab
            // 
            this.registryUsersTab.AttachedControl = this.superTabControlPanel4;
            this.registryUsersTab.GlobalItem = false;
            this.registryUsersTab.Name = "registryUsersTab";
            this.registryUsersTab.Text = "registryUsersTab";
            // 
            // superTabControlPanel8
            // 
            this.superTabControlPanel8.Controls.Add(this.instanceViewPanelAddRemoveProgramUsers);
            this.superTabControlPanel8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel8.Location = new System.Drawing.Point(0, 0);
            this.superTabControlPanel8.Name = "superTabControlPanel8";
            this.superTabControlPanel8.Size = new System.Drawing.Size(1068, 443);
            this.superTabControlPanel8.TabIndex = 0;
            this.superTabControlPanel8.TabItem = this.AddRemoveProgramsUsersTab;
            // 
            // instanceViewPanelAddRemoveProgramUsers
            // 
            this.instanceViewPanelAddRemoveProgramUsers.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(125)))), ((int)(((byte)(125)))), ((int)(((byte)(125)))));
            this.instanceViewPanelAddRemoveProgramUsers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.instanceViewPanelAddRemoveProgramUsers.Location = new System.Drawing.Point(0, 0);
            this.instanceViewPanelAddRemoveProgramUsers.Margin = new System.Windows.Forms.Padding(4);
            this.instanceViewPanelAddRemoveProgramUsers.Name = "instanceViewPanelAddRemoveProgramUsers";
            this.instanceViewPanelAddRemoveProgramUsers.Size = new System.Drawing.Size(1068, 443);
            this.instanceViewPanelAddRemoveProgramUsers.TabIndex = 0;
            this.instanceViewPanelAddRemoveProgramUsers.TypeProvider = Dashboards.Shared.ProviderType.Computer;
            // 
            // AddRemoveProgramsUsersTab
            // 
            this.AddRemoveProgramsUsersTab.AttachedControl = this.superTabControlPanel8;
            this.AddRemoveProgramsUsersTab.GlobalItem = false;
            this.AddRemoveProgramsUsersTab.Name = "AddRemoveProgramsUsersTab";
            this.AddRemoveProgramsUsersTab.Text = "AddRemoveProgramsUsersTab";
            // 
            // superTabControlLegends
            // 
            this.superTabControlLegends.BackColor = System.Drawing.Color.White;
            this.superTabControlLegends.ControlBox.CloseBox.Name = "";
            this.superTabControlLegends.ControlBox.MenuBox.Name = "";
            this.superTabControlLegends.ControlBox.Name = "";
            this.superTabControlLegends.ControlBox.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.superTabControlLegends.ControlBox.MenuBox,
            this.superTabControlLegends.ControlBox.CloseBox});
            this.superTabControlLegends.Controls.Add(this.superTabControlPanel2);
            this.superTabControlLegends.Controls.Add(this.superTabControlPanel9);
            this.superTabControlLegends.Controls.Add(this.superTabControlPanel10);
            this.superTabControlLegends.Controls.Add(this.superTabControlPanel11);
            this.superTabControlLegends.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlLegends.ForeColor = System.Drawing.Color.Black;
            this.superTabControlLegends.Location = new System.Drawing.Point(0, 0);
            this.superTabControlLegends.Name = "superTabControl2";
            this.superTabControlLegends.ReorderTabsEnabled = true;
            this.superTabControlLegends.SelectedTabFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.superTabControlLegends.SelectedTabIndex = 0;
            this.superTabControlLegends.Size = new System.Drawing.Size(1056, 156);
            this.superTabControlLegends.TabFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.superTabControlLegends.TabIndex = 0;
            this.superTabControlLegends.Tabs.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.servicesLegendTab,
            this.registryLegendTab,
            this.fileSystemLegendTab,
            this.AddRemoveProgramsLegendTab});
            this.superTabControlLegends.TabsVisible = false;
            this.superTabControlLegends.Text = "superTabControl2";
            // 
            // superTabControlPanel2
            // 
            this.superTabControlPanel2.Controls.Add(this.legendItem12);
            this.superTabControlPanel2.Controls.Add(this.legendItem13);
            this.superTabControlPanel2.Controls.Add(this.legendItem14);
            this.superTabControlPanel2.Controls.Add(this.legendItem15);
            this.superTabControlPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel2.Location = new System.Drawing.Point(0, 25);
            this.superTabControlPanel2.Name = "superTabControlPanel2";
            this.superTabControlPanel2.Size = new System.Drawing.Size(1056, 131);
            this.superTabControlPanel2.TabIndex = 1;
            this.superTabControlPanel2.TabItem = this.servicesLegendTab;
            // 
            // legendItem12
            // 
            this.legendItem12.BackColor = System.Drawing.Color.Transparent;
            this.legendItem12.Description = "Service exists on all machines";
            this.legendItem12.Image = global::paConsole.UI.Properties.Resources.service_on_all_machine_24_24;
            this.legendItem12.Location = new System.Drawing.Point(15, 13);
            this.legendItem12.Margin = new System.Windows.Forms.Padding(4);
            this.legendItem12.Name = "legendItem12";
            this.legendItem12.Size = new System.Drawing.Size(383, 32);
            this.legendItem12.TabIndex = 8;
            // 
            // legendItem13
            // 
            this.legendItem13.BackColor = System.Drawing.Color.Transparent;
            this.legendItem13.Description = "Service exists on some machines";
            this.legendItem13.Image = global::paConsole.UI.Properties.Resources.service_on_some_machine_24;
            this.legendItem13.Location = new System.Drawing.Point(435, 13);
            this.legendItem13.Margin = new System.Windows.Forms.Padding(4);
            this.legendItem13.Name = "legendItem13";
            this.legendItem13.Size = new System.Drawing.Size(383, 32);
            this.legendItem13.TabIndex = 9;
            // 
            // legendItem14
            // 
            this.legendItem14.BackColor = System.Drawing.Color.Transparent;
            this.legendItem14.Description = "Service exists on one machine";
            this.legendItem14.Image = global::paConsole.UI.Properties.Resources.service_one_machine_24;
            this.legendItem14.Location = new System.Drawing.Point(435, 51);
            this.legendItem14.Margin = new System.Windows.Forms.Padding(4);
            this.legendItem14.Name = "legendItem14";
            this.legendItem14.Size = new System.Drawing.Size(383, 32);
            this.legendItem14.TabIndex = 10;
            // 
            // legendItem15
            // 
            this.legendItem15.BackColor = System.Drawing.Color.Transparent;
            this.legendItem15.Description = "Service properties differ between machines";
            this.legendItem15.Image = global::paConsole.UI.Properties.Resources.services_differ_24;
            this.legendItem15.Location = new System.Drawing.Point(15, 51);
            this.legendItem15.Margin = new System.Windows.Forms.Padding(4);
            this.legendItem15.Name = "legendItem15";
            this.legendItem15.Size = new System.Drawing.Size(383, 32);
            this.legendItem15.TabIndex = 11;
            // 
            // servicesLegendTab
            // 
            this.servicesLegendTab.AttachedControl = this.superTabControlPanel2;
            this.servicesLegendTab.GlobalItem = false;
            this.servicesLegendTab.Name = "servicesLegendTab";
            this.servicesLegendTab.Text = "servicesLegendTab";
            // 
            // superTabControlPanel11
            // 
            this.superTabControlPanel11.Controls.Add(this.legendItem20);
            this.superTabControlPanel11.Controls.Add(this.legendItem21);
            this.superTabControlPanel11.Controls.Add(this.legendItem22);
            this.superTabControlPanel11.Controls.Add(this.legendItem23);
            this.superTabControlPanel11.Controls.Add(this.legendItem24);
            this.superTabControlPanel11.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel11.Location = new System.Drawing.Point(0, 25);
            this.superTabControlPanel11.Name = "superTabControlPanel11";
            this.superTabControlPanel11.Size = new System.Drawing.Size(1056, 131);
            this.superTabControlPanel11.TabIndex = 4;
            this.superTabControlPanel11.TabItem = this.AddRemoveProgramsLegendTab;
            // 
            // legendItem20
            // 
            this.legendItem20.BackColor = System.Drawing.Color.Transparent;
            this.legendItem20.Description = "Software exists on one machine";
            this.legendItem20.LeftImage = global::paConsole.UI.Properties.Resources.legend_purple;
            this.legendItem20.Location = new System.Drawing.Point(668, 18);
            this.legendItem20.Margin = new System.Windows.Forms.Padding(4);
            this.legendItem20.Name = "legendItem20";
            this.legendItem20.Size = new System.Drawing.Size(320, 44);
            this.legendItem20.TabIndex = 13;
            // 
            // legendItem21
            // 
            this.legendItem21.BackColor = System.Drawing.Color.Transparent;
            this.legendItem21.Description = "Software exists and equal properties on all machines";
            this.legendItem21.LeftImage = global::paConsole.UI.Properties.Resources.legend_grey;
            this.legendItem21.Location = new System.Drawing.Point(12, 18);
            this.legendItem21.Margin = new System.Windows.Forms.Padding(4);
            this.legendItem21.Name = "legendItem21";
            this.legendItem21.Size = new System.Drawing.Size(320, 44);
            this.legendItem21.TabIndex = 9;
            // 
            // legendItem22
            // 
            this.legendItem22.BackColor = System.Drawing.Color.Transparent;
            this.legendItem22.Description = "Software exists on some machines and the properties are equal";
            this.legendItem22.LeftImage = global::paConsole.UI.Properties.Resources.legend_blue;
            this.legendItem22.Location = new System.Drawing.Point(340, 18);
            this.legendItem22.Margin = new System.Windows.Forms.Padding(4);
            this.legendItem22.Name = "legendItem22";
            this.legendItem22.Size = new System.Drawing.Size(320, 44);
            this.legendItem22.TabIndex = 10;
            // 
            // legendItem23
            // 
            this.legendItem23.BackColor = System.Drawing.Color.Transparent;
            this.legendItem23.Description = "Software exists on some machines and the properties are not equal";
            this.legendItem23.LeftImage = global::paConsole.UI.Properties.Resources.legend_green;
            this.legendItem23.Location = new System.Drawing.Point(340, 65);
            this.legendItem23.Margin = new System.Windows.Forms.Padding(4);
            this.legendItem23.Name = "legendItem23";
            this.legendItem23.Size = new System.Drawing.Size(320, 44);
            this.legendItem23.TabIndex = 11;
            // 
            // legendItem24
            // 
            this.legendItem24.BackColor = System.Drawing.Color.Transparent;
            this.legendItem24.Description = "Software exists and properties not equal on all machines";
            this.legendItem24.LeftImage = global::paConsole.UI.Properties.Resources.legend_yellow;
            this.legendItem24.Location = new System.Drawing.Point(12, 65);
            this.legendItem24.Margin = new System.Windows.Forms.Padding(4);
            this.legendItem24.Name = "legendItem24";
            this.legendItem24.Size = new System.Drawing.Size(320, 44);
            this.legendItem24.TabIndex = 12;
            // 
            // AddRemoveProgramsLegendTab
            // 
            this.AddRemoveProgramsLegendTab.AttachedControl = this.superTabControlPanel11;
            this.AddRemoveProgramsLegendTab.GlobalItem = false;
            this.AddRemoveProgramsLegendTab.Name = "AddRemoveProgramsLegendTab";
            this.AddRemoveProgramsLegendTab.Text = "AddRemoveProgramsLegendTab";
            // 
            // superTabControlPanel10
            // 
            this.superTabControlPanel10.Controls.Add(this.legendItem8);
            this.superTabControlPanel10.Controls.Add(this.legendItem10);
            this.superTabControlPanel10.Controls.Add(this.legendItem11);
            this.superTabControlPanel10.Controls.Add(this.legendItem16);
            this.superTabControlPanel10.Controls.Add(this.legendItem17);
            this.superTabControlPanel10.Controls.Add(this.legendItem18);
            this.superTabControlPanel10.Controls.Add(this.legendItem19);
            this.superTabControlPanel10.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel10.Location = new System.Drawing.Point(0, 25);
            this.superTabControlPanel10.Name = "superTabControlPanel10";
            this.superTabControlPanel10.Size = new System.Drawing.Size(1056, 131);
            this.superTabControlPanel10.TabIndex = 3;
            this.superTabControlPanel10.TabItem = this.fileSystemLegendTab;
            // 
            // legendItem8
            // 
            this.legendItem8.BackColor = System.Drawing.Color.Transparent;
            this.legendItem8.Description = "Folder exists on all file systems";
            this.legendItem8.Image = global::paConsole.UI.Properties.Resources.folder16;
            this.legendItem8.Location = new System.Drawing.Point(4, 4);
            this.legendItem8.Margin = new System.Windows.Forms.Padding(4);
            this.legendItem8.Name = "legendItem8";
            this.legendItem8.Size = new System.Drawing.Size(267, 21);
            this.legendItem8.TabIndex = 14;
            // 
            // legendItem10
            // 
            this.legendItem10.BackColor = System.Drawing.Color.Transparent;
            this.legendItem10.Description = "Folder exists on some file systems";
            this.legendItem10.Image = global::paConsole.UI.Properties.Resources.folder_blue_16;
            this.legendItem10.Location = new System.Drawing.Point(352, 4);
            this.legendItem10.Margin = new System.Windows.Forms.Padding(4);
            this.legendItem10.Name = "legendItem10";
            this.legendItem10.Size = new System.Drawing.Size(291, 25);
            this.legendItem10.TabIndex = 15;
            // 
            // legendItem11
            // 
            this.legendItem11.BackColor = System.Drawing.Color.Transparent;
            this.legendItem11.Description = "Folder exists on one file system";
            this.legendItem11.Image = global::paConsole.UI.Properties.Resources.folder_red_16;
            this.legendItem11.Location = new System.Drawing.Point(660, 4);
            this.legendItem11.Margin = new System.Windows.Forms.Padding(4);
            this.legendItem11.Name = "legendItem11";
            this.legendItem11.Size = new System.Drawing.Size(305, 27);
            this.legendItem11.TabIndex = 16;
            // 
            // legendItem16
            // 
            this.legendItem16.BackColor = System.Drawing.Color.Transparent;
            this.legendItem16.Description = "File exists on all file systems and is identical";
            this.legendItem16.Image = global::paConsole.UI.Properties.Resources.file;
            this.legendItem16.Location = new System.Drawing.Point(4, 38);
            this.legendItem16.Margin = new System.Windows.Forms.Padding(4);
            this.legendItem16.Name = "legendItem16";
            this.legendItem16.Size = new System.Drawing.Size(340, 32);
            this.legendItem16.TabIndex = 17;
            // 
            // legendItem17
            // 
            this.legendItem17.BackColor = System.Drawing.Color.Transparent;
            this.legendItem17.Description = "File exists on some file systems";
            this.legendItem17.Image = global::paConsole.UI.Properties.Resources.file_blue_ex;
            this.legendItem17.Location = new System.Drawing.Point(352, 37);
            this.legendItem17.Margin = new System.Windows.Forms.Padding(4);
            this.legendItem17.Name = "legendItem17";
            this.legendItem17.Size = new System.Drawing.Size(291, 38);
            this.legendItem17.TabIndex = 18;
            // 
            // legendItem18
            // 
            this.legendItem18.BackColor = System.Drawing.Color.Transparent;
            this.legendItem18.Description = "File exists on one file system";
            this.legendItem18.Image = global::paConsole.UI.Properties.Resources.file_red_ex;
            this.legendItem18.Location = new System.Drawing.Point(660, 32);
            this.legendItem18.Margin = new System.Windows.Forms.Padding(4);
            this.legendItem18.Name = "legendItem18";
            this.legendItem18.Size = new System.Drawing.Size(332, 43);
            this.legendItem18.TabIndex = 19;
            // 
            // legendItem19
            // 
            this.legendItem19.BackColor = System.Drawing.Color.Transparent;
            this.legendItem19.Description = "File is not identical between the file systems";
            this.legendItem19.Image = global::paConsole.UI.Properties.Resources.file_warn;
            this.legendItem19.Location = new System.Drawing.Point(4, 77);
            this.legendItem19.Margin = new System.Windows.Forms.Padding(4);
            this.legendItem19.Name = "legendItem19";
            this.legendItem19.Size = new System.Drawing.Size(340, 51);
            this.legendItem19.TabIndex = 20;
            // 
            // fileSystemLegendTab
            // 
            this.fileSystemLegendTab.AttachedControl = this.superTabControlPanel10;
            this.fileSystemLegendTab.GlobalItem = false;
            this.fileSystemLegendTab.Name = "fileSystemLegendTab";
            this.fileSystemLegendTab.Text = "fileSystemLegendTab";
            // 
            // ckbIphoneStyleEventsAllowGrouping
            // 
            this.ckbIphoneStyleEventsAllowGrouping.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ckbIphoneStyleEventsAllowGrouping.BackColor = System.Drawing.Color.Transparent;
            this.ckbIphoneStyleEventsAllowGrouping.IsCheck = false;
            this.ckbIphoneStyleEventsAllowGrouping.Location = new System.Drawing.Point(209, 3);
            this.ckbIphoneStyleEventsAllowGrouping.Margin = new System.Windows.Forms.Padding(4);
            this.ckbIphoneStyleEventsAllowGrouping.Name = "ckbIphoneStyleEventsAllowGrouping";
            this.ckbIphoneStyleEventsAllowGrouping.Padding = new System.Windows.Forms.Padding(0, 7, 0, 0);
            this.ckbIphoneStyleEventsAllowGrouping.Size = new System.Drawing.Size(205, 27);
            this.ckbIphoneStyleEventsAllowGrouping.sText = "Allow Grouping";
            this.ckbIphoneStyleEventsAllowGrouping.TabIndex = 2;
            // 
            // ucControllersView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelHost);
            this.Controls.Add(this.panelEx1);
            this.Controls.Add(this.dockSite9);
            this.Controls.Add(this.dockSite2);
            this.Controls.Add(this.dockSite1);
            this.Controls.Add(this.siteEvents);
            this.DoubleBuffered = true;
            this.Name = "ucControllersView";
            this.Size = new System.Drawing.Size(1068, 659);
            this.panelEx1.ResumeLayout(false);
            this.superTabControlPanel3.ResumeLayout(false);
            this.superTabControlPanel9.ResumeLayout(false);
            this.panelHost.Content.ResumeLayout(false);
            this.panelHost.Legend.ResumeLayout(false);
            this.panelHost.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.superTabControl)).EndInit();
            this.superTabControl.ResumeLayout(false);
            this.superTabControlPanel1.ResumeLayout(false);
            this.superTabControlPanel5.ResumeLayout(false);
            this.superTabControlPanel7.ResumeLayout(false);
            this.superTabControlPanel6.ResumeLayout(false);
            this.superTabControlPanel4.ResumeLayout(false);
            this.superTabControlPanel8.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.superTabControlLegends)).EndInit();
            this.superTabControlLegends.ResumeLayout(false);
            this.superTabControlPanel2.ResumeLayout(false);
            this.superTabControlPanel11.ResumeLayout(false);
            this.superTabControlPanel10.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.DockSite dockSite9;
		private DevComponents.DotNetBar.ControlContainerItem controlContainerItem3;
		private DevComponents.DotNetBar.ButtonItem buttonItem5;
		private DevComponents.DotNetBar.ButtonItem btnExportNow;
		private DevComponents.DotNetBar.ButtonItem buttonItem3;
		private DevComponents.DotNetBar.ButtonItem btnScheduleExport;
		private DevComponents.DotNetBar.DockContainerItem dockContainerItem1;
		private DevComponents.DotNetBar.ControlContainerItem controlContainerItem4;
		private DevComponents.DotNetBar.LabelX lblHeader;
		private DevComponents.DotNetBar.PanelEx panelEx1;
		private DevComponents.DotNetBar.DockContainerItem dockOperations;
		private DevComponents.DotNetBar.DockSite dockSite2;
		private DevComponents.DotNetBar.DockSite dockSite1;
		private DevComponents.DotNetBar.DockSite siteEvents;
		private DevComponents.DotNetBar.DockContainerItem dockContainerItem2;
		private Dashboards.GUI.PanelHost panelHost;
		private DevComponents.DotNetBar.SuperTabControl superTabControl;
		private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel1;
		private CalnoRix.ServicesDashboardUI.Controls.InstanceViewPanel instanceViewPanelServices;
		private DevComponents.DotNetBar.SuperTabItem servicesTab;
		private DevComponents.DotNetBar.SuperTabControl superTabControlLegends;
		private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel2;
		private CalnoRix.ServicesDashboardUI.Controls.LegendItem legendItem12;
		private CalnoRix.ServicesDashboardUI.Controls.LegendItem legendItem13;
		private CalnoRix.ServicesDashboardUI.Controls.LegendItem legendItem14;
		private CalnoRix.ServicesDashboardUI.Controls.LegendItem legendItem15;
		private DevComponents.DotNetBar.SuperTabItem servicesLegendTab;

        private CalnoRix.FileMasterUI.Controls.InstanceViewPanel instanceViewPanelFileSystemComputers;
        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel5;
		private DevComponents.DotNetBar.SuperTabItem fileSystemComputerTab;
		private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel6;
		private CalnoRix.FileMasterUI.Controls.InstanceViewPanel instanceViewPanelShares;
		private DevComponents.DotNetBar.SuperTabItem fileSystemSharesTab;
		private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel10;
		private CalnoRix.FileMasterUI.Controls.LegendItem legendItem8;
		private CalnoRix.FileMasterUI.Controls.LegendItem legendItem10;
		private CalnoRix.FileMasterUI.Controls.LegendItem legendItem11;
		private CalnoRix.FileMasterUI.Controls.LegendItem legendItem16;
		private CalnoRix.FileMasterUI.Controls.LegendItem legendItem17;
		private CalnoRix.FileMasterUI.Controls.LegendItem legendItem18;
		private CalnoRix.FileMasterUI.Controls.LegendItem legendItem19;
		private DevComponents.DotNetBar.SuperTabItem fileSystemLegendTab;
		private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel4;
		private CalnoRix.RegMasterUI.Controls.InstanceViewPanel instanceViewPanelRegistryUsers;
		private DevComponents.DotNetBar.SuperTabItem registryUsersTab;
		private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel9;
		private DevComponents.DotNetBar.SuperTabItem registryLegendTab;
		private CalnoRix.RegMasterUI.Controls.LegendItem legendItem1;
		private CalnoRix.RegMasterUI.Controls.LegendItem legendItem2;
		private CalnoRix.RegMasterUI.Controls.LegendItem legendItem3;
		private CalnoRix.RegMasterUI.Controls.LegendItem legendItem4;
		private CalnoRix.RegMasterUI.Controls.LegendItem legendItem5;
		private CalnoRix.RegMasterUI.Controls.LegendItem legendItem6;
		private CalnoRix.RegMasterUI.Controls.LegendItem legendItem7;
		private CalnoRix.RegMasterUI.Controls.LegendItem legendItem9;

        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel3;
        private DevComponents.DotNetBar.SuperTabItem registryComputerTab;
        private CalnoRix.RegMasterUI.Controls.InstanceViewPanel instanceViewPanelRegistryComputer;
        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel7;
		private DevComponents.DotNetBar.SuperTabItem AddRemoveProgramsTab;
		private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel8;
		private DevComponents.DotNetBar.SuperTabItem AddRemoveProgramsUsersTab;
		private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel11;
		private DevComponents.DotNetBar.SuperTabItem AddRemoveProgramsLegendTab;
		private CalnoRix.InstalledSoftwareControllerUI.Controls.LegendItem legendItem20;
		private CalnoRix.InstalledSoftwareControllerUI.Controls.LegendItem legendItem21;
		private CalnoRix.InstalledSoftwareControllerUI.Controls.LegendItem legendItem22;
		private CalnoRix.InstalledSoftwareControllerUI.Controls.LegendItem legendItem23;
		private CalnoRix.InstalledSoftwareControllerUI.Controls.LegendItem legendItem24;
		private CalnoRix.InstalledSoftwareControllerUI.Controls.InstanceViewPanel instanceViewPanelAddRemoveProgramComputers;
		private CalnoRix.InstalledSoftwareControllerUI.Controls.InstanceViewPanel instanceViewPanelAddRemoveProgramUsers;
		private ucCheckBoxIphoneStyle ckbIphoneStyleEventsAllowGrouping;
	}
}
