/*
 * Builds the repository panel's controls and wires their events. There is a context menu of
 * machine, folder, connection, diagnostics and agent actions, a search bar above the tree, and a
 * bottom panel with auto-connect and synchronization check boxes. The fields hold each control as
 * null until InitializeComponent runs. That method creates the controls, sets their properties,
 * nests them into containers and hooks each one to a handler method of the class. Most menu
 * entries are also tagged with a string key through admControlsComponent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO.Pipes;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Windows.Forms;
using System.Xml.Serialization;
using DevComponents.AdvTree;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using HorizonCommon.Models;
using IntegrationEvents.XenDesktop;
using Interop.MSTSCLib;
using paConsole.UI.Common;
using paConsole.UI.Dialogs;
using paConsole.UI.HPropForm;
using paConsole.UI.Properties;
using paConsole.UIControls.Common;
using paConsole.UIControls.Dialogs;
using paCommon.Core.Models.RepositoryEntities.Environment;
using paCommon.Enums;
using paCommon.Extensions;
using paCommon.Models;
using paCommon.TelemetryTracking;
using paConsole.UI.Common.EventArgsModels;
using paConsole.UIControls.Common.MessageBox;
using paClient.Core.AgentProxy.ICAServiceProxy.Commands;
using paClient.Core.Models;
using paCore.CommandOutput;
using paCore.Extensions;
using paCore.Instructions;
using paCore.PATrace;
using CommonControls;
using ZalriVio.Common.Interfaces;
using ZalriVio.Common.Models.ADM;
using ZalriVio.Common.Services.ADM;
using ZalriVio.Common.TelemetryTracking.Enums;
using ZalriVio.GuiForms;
using LibUserManagement;
using paClient.Core.AgentProxy.ICAServiceProxy.Commands.CloudProviders;
using paClient.Core.AgentProxy.ICAServiceProxy.Commands.CloudProviders.Licensing;
using paClient.Core.Licensing;
using paCommon.Core.Auth;
using paCommon.Core.Extensions;
using paCommon.Core.LicensingModels;
using paCommon.Core.Models;
using paCommon.Core.Models.RepositoryEntities.Assign;
using paCommon.Core.Models.RepositoryEntities.CloudProvider;
using paCommon.Core.RepositoryTree;
using paCommon.Core.StatusManagement;
using paCommon.Core.TelemetryTracking;
using paCommon.Enums.Security;
using paConsole.UI.HPropForm.EventArgsModels;
using paConsole.UI.HPropForm.HealthCheckRules;
using paConsole.UI.HPropForm.HealthCheckRules.CheckStorageIOLatencyForm;
using paConsole.UI.PermissionsDisplay;
using paConsole.UI.Properties.ConnectionSettings;
using paConsole.UI.TreeViews.RepositoryTreeNodes;
using paConsole.UI.TreeViews.RepositoryTreeNodes.ExtentionMethods;
using paConsole.UIControls.ContextMenus;
using paConsole.UIControls.Ribbon;
using paCore;
using paCore.Interop;
using paCore.Jobs;
using paCore.Net.AsyncSleep;
using paCore.Net.Extentions;
using paCore.Net.RSAHybrid;
using paCore.Net.XD;
using paCore.panguardSync;
using paCore.Security;
using paCore.serialization;
using paCore.SQLite;
using paCore.SQLite.Base;
using paCore.SQLite.Plugin;
using paCore.Strings;
using paCore.Threading;
using paCore.Utilities;
using paCore.Utilities.ConfidentialInfoHandler;
using paCore.Utilities.Licensing;
using paCore.WMI.Win32;
using paImportComputers;
using paImportComputers.ADSelecter.FORMS;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.IPC.RemoteCommands;
using CalnoRix.ZalriVio.Statistics;
using CalnoRix.ZalriVio.Utils;
using CalnoRix.Controls;
using CalnoRix.Core.AdtExtentionMethods.ColumnHeaderCollection;
using CalnoRix.Core.AdtExtentionMethods.Element;
using CalnoRix.Core.AdtExtentionMethods.ElementStyle;
using CalnoRix.Core.WinForms.DotNetBar;
using CalnoRix.Core.WinForms.AutoPopup;
using CalnoRix.Core.WinForms;
using CalnoRix.License;
using CalnoRix.License.Shared;
using CalnoRix.CalnoRix.Common.Enums;
using CalnoRix.Common.Exceptions;
using CalnoRix.Common.Tracing;
using ZalriVio.Common.Client.CloudProvider;
using CalnoRix.Configuration;
using CalnoRix.Core.ADM;
using CalnoRix.Core.Telemetry;
using CalnoRix.Core.TelemetryTracking;

namespace paConsole.UI.TreeViews
{
	public partial class ucComputersRepository : UserControl
	{
		/// <summary>
		/// Container passed to the non-visual components: the context menu, timer, tool tip,
		/// admControlsComponent and repositoryTreeImages.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private ContextMenuStrip computersMenu;

		private ToolStripMenuItem cmiMockedSetup;

		private ToolStripMenuItem cmiFocus;

		private ToolStripSeparator focusSeperator;

		private ToolStripMenuItem cmiConnect;

		private ToolStripMenuItem cmiDisconnect;

		/// <summary>
		/// Created hidden with CheckOnClick set, so once shown each click flips its Checked state.
		/// </summary>
		private ToolStripMenuItem cmiKeepConnected;

		private ToolStripMenuItem cmiRDP;

		private ToolStripSeparator AddSeperator;

		private ToolStripMenuItem cmiAdd;

		private ToolStripMenuItem cmiAddComputers;

		private ToolStripMenuItem cmiAddMockedComputers;

		private ToolStripMenuItem cmiAddFolder;

		private ToolStripMenuItem cmiAddMockedFolders;

		private ToolStripMenuItem cmiAddHypervisorConnection;

		private ToolStripMenuItem cmiAddXDConnection;

		private ToolStripMenuItem cmiAddCloudConnection;

		private ToolStripMenuItem cmiAddNetScalerConnection;

		private ToolStripMenuItem cmiMoveTo;

		private ToolStripMenuItem renameToolStripMenuItem;

		private ToolStripMenuItem cmiDelete;

		private ToolStripSeparator AgentSeperator;

		private ToolStripMenuItem diagnosticsToolStripMenuItem;

		private ToolStripMenuItem EventvwrToolStripMenuItem;

		private ToolStripMenuItem adminToolStripMenuItem;

		private ToolStripMenuItem nSLookupToolStripMenuItem;

		private ToolStripMenuItem pingToolStripMenuItem1;

		private ToolStripMenuItem testWMIToolStripMenuItem;

		private ToolStripMenuItem traceToolStripMenuItem;

		private ToolStripMenuItem _agentControlToolStripMenuItem;

		private ToolStripMenuItem cmiAgentProperties;

		private ToolStripMenuItem cmiConnectionSettings;

		private ToolStripMenuItem cmiOrganizationProperties;

		private ToolStripMenuItem wakeOnLanToolStripMenuItem;

		private DevComponents.DotNetBar.DockContainerItem dockContainerItem1;

		private ToolStripMenuItem uninstallRemoteAgentToolStripMenuItem;

		private ToolStripMenuItem upgradeRemoteAgentToolStripMenuItem;

		private ToolStripMenuItem stopRemoteAgentToolStripMenuItem;

		private ToolStripMenuItem startRemoteAgentToolStripMenuItem;

		private ToolStripMenuItem restartRemoteAgentToolStripMenuItem;

		private ToolStripMenuItem setListeningPortToolStripMenuItem;

		private ToolStripMenuItem setOutboundCommunicationToolStripMenuItem;
		
		private ToolStripMenuItem disableOutboundCommunicationToolStripMenuItem;

		/// <summary>
		/// Holds buttonItem2 to buttonItem4 as its sub items.
		/// </summary>
		private DevComponents.DotNetBar.ButtonItem buttonItem1;

		private DevComponents.DotNetBar.ButtonItem buttonItem2;

		private DevComponents.DotNetBar.ButtonItem buttonItem3;

		private DevComponents.DotNetBar.ButtonItem buttonItem4;

		/// <summary>
		/// Its runtime Name is "showAutoConnectStatePanel", not the field name, so any lookup by
		/// Name must use that string.
		/// </summary>
		private Panel panel2;

		/// <summary>
		/// Click and DoubleClick both go to cbShowAutoConnect_Click, so a double click also reaches
		/// the handler.
		/// </summary>
		private DevComponents.DotNetBar.Controls.CheckBoxX cbShowAutoConnect;

		/// <summary>
		/// Ticks every 500 ms once enabled; Enabled is not set here, so it starts stopped.
		/// </summary>
		private Timer timer1;

		private Button buttonUp;

		private Button buttonDown;

		/// <summary>
		/// Its runtime Name is "btnSearchOrClear"; it sits in the fifth, 75-pixel column of the
		/// search row.
		/// </summary>
		private Button btnSearch;

		private ToolTip toolTip1;

		/// <summary>
		/// Horizontal split fixed at 25 px with a 1-px splitter. The search row sits in the top
		/// panel and the tree fills the bottom one.
		/// </summary>
		private SplitContainer splitContainer1;

		/// <summary>
		/// The fixed columns take 22 + 22 + 75 = 119 px. At the 302-px width the remaining 183 px
		/// split 70.83% / 29.17%, about 130 px for the search box and 53 px for the results count.
		/// The second row is 1 px high.
		/// </summary>
		private TableLayoutPanel tableLayoutPanel1;

		/// <summary>
		/// Gray 1-px line spanning all five columns under the search row.
		/// </summary>
		private Panel panel1;

		private Label resultsCountLabel;

		private TextBoxWatermarkEx searchTextBox;

		/// <summary>
		/// Label editing and node tool tips are on; its remove, add, move and check events are each
		/// wired to a handler of this control.
		/// </summary>
		private ucFoldersBase _oTree;

		/// <summary>
		/// Its left position comes from syncInfoIconLeft rather than a literal value.
		/// </summary>
		private PictureBox pictureBoxEnableSynchronizationInfo;

		private Panel enableSynchronizationPanel;

		/// <summary>
		/// Click and DoubleClick both go to cbEnableSynchronization_Click, so a double click also
		/// reaches the handler.
		/// </summary>
		private DevComponents.DotNetBar.Controls.CheckBoxX cbEnableSynchronization;

		private ToolStripMenuItem installAgentAsMasterImageToolStripMenuItem;

		/// <summary>
		/// Docked to the bottom and auto-sized to grow and shrink. It stacks panel2 at y 0 and
		/// enableSynchronizationPanel at y 34, each 34 px high.
		/// </summary>
		private DevComponents.DotNetBar.PanelEx panelEx1;

		private ToolStripMenuItem cmiSyncFolder;

		/// <summary>
		/// Tags the menu and most of its entries with keys through SetADMKeyComponent.
		/// cmiKeepConnected, cmiConnectionSettings, cmiSyncFolder and the Diagnostics parent get no
		/// key.
		/// </summary>
		private ADMControlsComponent admControlsComponent;

		private RepositoryTreeImages repositoryTreeImages;

		/// <summary>
		/// Constructs every control first, then suspends layout and calls BeginInit on the
		/// ISupportInitialize controls, so property changes trigger no layout passes during setup.
		/// After all properties and parent links are set, it resumes and ends init in turn,
		/// resuming the user control itself last. Children of the table are placed by explicit
		/// (column, row) cells, so the table layout overrides their Location values.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucComputersRepository));
			computersMenu = new ContextMenuStrip(components);
			cmiMockedSetup = new ToolStripMenuItem();
			cmiFocus = new ToolStripMenuItem();
			focusSeperator = new ToolStripSeparator();
			cmiConnect = new ToolStripMenuItem();
			cmiDisconnect = new ToolStripMenuItem();
			cmiKeepConnected = new ToolStripMenuItem();
			cmiRDP = new ToolStripMenuItem();
			AddSeperator = new ToolStripSeparator();
			cmiAdd = new ToolStripMenuItem();
			cmiAddComputers = new ToolStripMenuItem();
			cmiAddMockedComputers = new ToolStripMenuItem();
			cmiAddFolder = new ToolStripMenuItem();
			cmiAddMockedFolders = new ToolStripMenuItem();
			cmiAddHypervisorConnection = new ToolStripMenuItem();
			cmiAddXDConnection = new ToolStripMenuItem();
			cmiAddNetScalerConnection = new ToolStripMenuItem();
			cmiAddCloudConnection = new ToolStripMenuItem();
			cmiMoveTo = new ToolStripMenuItem();
			renameToolStripMenuItem = new ToolStripMenuItem();
			cmiDelete = new ToolStripMenuItem();
			AgentSeperator = new ToolStripSeparator();
			diagnosticsToolStripMenuItem = new ToolStripMenuItem();
			EventvwrToolStripMenuItem = new ToolStripMenuItem();
			adminToolStripMenuItem = new ToolStripMenuItem();
			nSLookupToolStripMenuItem = new ToolStripMenuItem();
			pingToolStripMenuItem1 = new ToolStripMenuItem();
			testWMIToolStripMenuItem = new ToolStripMenuItem();
			traceToolStripMenuItem = new ToolStripMenuItem();
			_agentControlToolStripMenuItem = new ToolStripMenuItem();
			uninstallRemoteAgentToolStripMenuItem = new ToolStripMenuItem();
			upgradeRemoteAgentToolStripMenuItem = new ToolStripMenuItem();
			startRemoteAgentToolStripMenuItem = new ToolStripMenuItem();
			stopRemoteAgentToolStripMenuItem = new ToolStripMenuItem();
			restartRemoteAgentToolStripMenuItem = new ToolStripMenuItem();
			setListeningPortToolStripMenuItem = new ToolStripMenuItem();
			installAgentAsMasterImageToolStripMenuItem = new ToolStripMenuItem();
			setOutboundCommunicationToolStripMenuItem = new ToolStripMenuItem();
			disableOutboundCommunicationToolStripMenuItem = new ToolStripMenuItem();
			cmiAgentProperties = new ToolStripMenuItem();
			cmiConnectionSettings = new ToolStripMenuItem();
			cmiOrganizationProperties = new ToolStripMenuItem();
			wakeOnLanToolStripMenuItem = new ToolStripMenuItem();
			cmiSyncFolder = new ToolStripMenuItem();
			dockContainerItem1 = new DevComponents.DotNetBar.DockContainerItem();
			buttonItem1 = new DevComponents.DotNetBar.ButtonItem();
			buttonItem2 = new DevComponents.DotNetBar.ButtonItem();
			buttonItem3 = new DevComponents.DotNetBar.ButtonItem();
			buttonItem4 = new DevComponents.DotNetBar.ButtonItem();
			panel2 = new Panel();
			cbShowAutoConnect = new DevComponents.DotNetBar.Controls.CheckBoxX();
			timer1 = new Timer(components);
			buttonUp = new Button();
			buttonDown = new Button();
			btnSearch = new Button();
			splitContainer1 = new SplitContainer();
			tableLayoutPanel1 = new TableLayoutPanel();
			resultsCountLabel = new Label();
			panel1 = new Panel();
			toolTip1 = new ToolTip(components);
			pictureBoxEnableSynchronizationInfo = new PictureBox();
			enableSynchronizationPanel = new Panel();
			cbEnableSynchronization = new DevComponents.DotNetBar.Controls.CheckBoxX();
			panelEx1 = new DevComponents.DotNetBar.PanelEx();
			searchTextBox = new TextBoxWatermarkEx();
			_oTree = new ucFoldersBase();
			admControlsComponent = new ADMControlsComponent(components);
			repositoryTreeImages = new RepositoryTreeImages(components);
			computersMenu.SuspendLayout();
			panel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)splitContainer1).BeginInit();
			splitContainer1.Panel1.SuspendLayout();
			splitContainer1.Panel2.SuspendLayout();
			splitContainer1.SuspendLayout();
			tableLayoutPanel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)pictureBoxEnableSynchronizationInfo).BeginInit();
			enableSynchronizationPanel.SuspendLayout();
			panelEx1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)admControlsComponent).BeginInit();
			this.SuspendLayout();
			// computersMenu
			admControlsComponent.SetADMKeyComponent(computersMenu, "TreeViewContextMenu");
			computersMenu.Items.AddRange(new ToolStripItem[]
			{
				cmiMockedSetup, cmiFocus, focusSeperator, cmiConnect, cmiDisconnect, cmiKeepConnected, cmiRDP, AddSeperator, cmiAdd, cmiMoveTo,
				renameToolStripMenuItem, cmiDelete, AgentSeperator, diagnosticsToolStripMenuItem, _agentControlToolStripMenuItem, cmiAgentProperties,
				cmiConnectionSettings, cmiOrganizationProperties, wakeOnLanToolStripMenuItem, cmiSyncFolder
			});
			computersMenu.Name = "computersMenu";
			computersMenu.Size = new Size(210, 396);
			computersMenu.Opening += new System.ComponentModel.CancelEventHandler(computersMenu_Opening);
			// cmiMockedSetup
			admControlsComponent.SetADMKeyComponent(cmiMockedSetup, "TreeViewMockedSetup");
			cmiMockedSetup.Image = (Image)resources.GetObject("cmiMockedSetup.Image");
			cmiMockedSetup.Name = "cmiMockedSetup";
			cmiMockedSetup.Size = new Size(209, 22);
			cmiMockedSetup.Text = "Mocked Setup";
			cmiMockedSetup.Click += new EventHandler(cmiMockedSetup_Click);
			// cmiFocus
			admControlsComponent.SetADMKeyComponent(cmiFocus, "TreeViewFocus");
			cmiFocus.Image = Resources.focus_menu_icon;
			cmiFocus.Name = "cmiFocus";
			cmiFocus.Size = new Size(209, 22);
			cmiFocus.Text = "Focus";
			cmiFocus.Click += new EventHandler(cmiFocus_Click);
			// focusSeperator
			focusSeperator.Name = "focusSeperator";
			focusSeperator.Size = new Size(206, 6);
			// cmiConnect
			admControlsComponent.SetADMKeyComponent(cmiConnect, "TreeViewConnect");
			cmiConnect.Image = Resources.connect;
			cmiConnect.Name = "cmiConnect";
			cmiConnect.Size = new Size(209, 22);
			cmiConnect.Text = "Connect";
			cmiConnect.Click += new EventHandler(cmiConnect_Click);
			// cmiDisconnect
			admControlsComponent.SetADMKeyComponent(cmiDisconnect, "TreeViewDisconnect");
			cmiDisconnect.Image = Resources.Disconnect;
			cmiDisconnect.Name = "cmiDisconnect";
			cmiDisconnect.Size = new Size(209, 22);
			cmiDisconnect.Text = "Disconnect";
			cmiDisconnect.Click += new EventHandler(cmiDisconnect_Click);
			// cmiKeepConnected
			cmiKeepConnected.CheckOnClick = true;
			cmiKeepConnected.Image = Resources.Keep_connected;
			cmiKeepConnected.Name = "cmiKeepConnected";
			cmiKeepConnected.Size = new Size(209, 22);
			cmiKeepConnected.Text = "Auto Connect";
			cmiKeepConnected.Visible = false;
			cmiKeepConnected.Click += new EventHandler(cmiKeepConnected_Click);
			// cmiRDP
			admControlsComponent.SetADMKeyComponent(cmiRDP, "TreeViewRDP");
			cmiRDP.Image = Resources.mstsc_16;
			cmiRDP.Name = "cmiRDP";
			cmiRDP.Size = new Size(209, 22);
			cmiRDP.Text = "RDP to Machine";
			cmiRDP.Click += new EventHandler(cmiRDP_Click);
			// AddSeperator
			AddSeperator.Name = "AddSeperator";
			AddSeperator.Size = new Size(206, 6);
			// cmiAdd
			admControlsComponent.SetADMKeyComponent(cmiAdd, "TreeViewAddComputerOrFolder");
			cmiAdd.DropDownItems.AddRange(new ToolStripItem[]
			{
				cmiAddComputers, cmiAddMockedComputers, cmiAddFolder, cmiAddMockedFolders, cmiAddHypervisorConnection, cmiAddXDConnection,
				cmiAddNetScalerConnection, cmiAddCloudConnection
			});
			cmiAdd.Image = Resources.Symbol_Add_2;
			cmiAdd.Name = "cmiAdd";
			cmiAdd.Size = new Size(209, 22);
			cmiAdd.Text = "Add";
			// cmiAddComputers
			admControlsComponent.SetADMKeyComponent(cmiAddComputers, "TreeViewAddComputer");
			cmiAddComputers.Image = Resources.Add_computer_16;
			cmiAddComputers.Name = "cmiAddComputers";
			cmiAddComputers.Size = new Size(236, 22);
			cmiAddComputers.Text = "Machines";
			cmiAddComputers.Click += new EventHandler(cmiAddComputers_Click);
			// cmiAddMockedComputers
			admControlsComponent.SetADMKeyComponent(cmiAddMockedComputers, "TreeViewAddMockedComputer");
			cmiAddMockedComputers.Image = Resources.Add_computer_16;
			cmiAddMockedComputers.Name = "cmiAddMockedComputers";
			cmiAddMockedComputers.Size = new Size(236, 22);
			cmiAddMockedComputers.Text = "MockedComputers";
			cmiAddMockedComputers.Click += new EventHandler(cmiAddMockedComputers_Click);
			// cmiAddFolder
			admControlsComponent.SetADMKeyComponent(cmiAddFolder, "TreeViewAddFolder");
			cmiAddFolder.Image = Resources.Add_folder_16;
			cmiAddFolder.Name = "cmiAddFolder";
			cmiAddFolder.Size = new Size(236, 22);
			cmiAddFolder.Text = "Folder";
			cmiAddFolder.Click += new EventHandler(cmiAddFolder_Click);
			// cmiAddMockedFolders
			admControlsComponent.SetADMKeyComponent(cmiAddMockedFolders, "TreeViewAddMockedFolders");
			cmiAddMockedFolders.Image = Resources.Add_folder_16;
			cmiAddMockedFolders.Name = "cmiAddMockedFolders";
			cmiAddMockedFolders.Size = new Size(236, 22);
			cmiAddMockedFolders.Text = "MockedFolders";
			cmiAddMockedFolders.Click += new EventHandler(cmiAddMockedFolders_Click);
			// cmiAddHypervisorConnection
			admControlsComponent.SetADMKeyComponent(cmiAddHypervisorConnection, "AddHypervisor");
			cmiAddHypervisorConnection.Image = Resources.Add_hypervisor16;
			cmiAddHypervisorConnection.Name = "cmiAddHypervisorConnection";
			cmiAddHypervisorConnection.Size = new Size(236, 22);
			cmiAddHypervisorConnection.Text = "Hypervisor";
			cmiAddHypervisorConnection.Click += new EventHandler(cmiAddHypervisorConnection_Click);
			// cmiAddXDConnection
			admControlsComponent.SetADMKeyComponent(cmiAddXDConnection, "TreeViewAddXDSite");
			cmiAddXDConnection.Image = Resources.Add_Icon_EUC_Environment;
			cmiAddXDConnection.Name = "cmiAddXDConnection";
			cmiAddXDConnection.Size = new Size(236, 22);
			cmiAddXDConnection.Text = "EUC Environment";
			cmiAddXDConnection.Click += new EventHandler(cmiAddXDConnection_Click);
			// cmiAddNetScalerConnection
			admControlsComponent.SetADMKeyComponent(cmiAddNetScalerConnection, "TreeViewAddNetScaler");
			cmiAddNetScalerConnection.Image = Resources.Add_NetScaler___menu;
			cmiAddNetScalerConnection.Name = "cmiAddNetScalerConnection";
			cmiAddNetScalerConnection.Size = new Size(236, 22);
			cmiAddNetScalerConnection.Text = "Application Delivery Controller";
			cmiAddNetScalerConnection.Click += new EventHandler(cmiAddNetScalerConnection_Click);
			// cmiAddCloudConnection
			admControlsComponent.SetADMKeyComponent(cmiAddCloudConnection, "TreeViewAddCloud");
			cmiAddCloudConnection.Image = Resources.Add_Cloud;
			cmiAddCloudConnection.Name = "cmiAddCloudConnection";
			cmiAddCloudConnection.Size = new Size(236, 22);
			cmiAddCloudConnection.Text = "Cloud Connection";
			cmiAddCloudConnection.Click += new EventHandler(cmiAddCloudConnection_Click);
			// cmiMoveTo
			admControlsComponent.SetADMKeyComponent(cmiMoveTo, "TreeViewMove");
			cmiMoveTo.Image = Resources.move_agent;
			cmiMoveTo.Name = "cmiMoveTo";
			cmiMoveTo.Size = new Size(209, 22);
			cmiMoveTo.Text = "Move to...";
			cmiMoveTo.Click += new EventHandler(cmiMoveTo_Click);
			// renameToolStripMenuItem
			admControlsComponent.SetADMKeyComponent(renameToolStripMenuItem, "TreeViewRename");
			renameToolStripMenuItem.Image = Resources.Rename_32;
			renameToolStripMenuItem.Name = "renameToolStripMenuItem";
			renameToolStripMenuItem.Size = new Size(209, 22);
			renameToolStripMenuItem.Text = "Rename";
			renameToolStripMenuItem.Click += new EventHandler(renameToolStripMenuItem_Click);
			// cmiDelete
			admControlsComponent.SetADMKeyComponent(cmiDelete, "TreeViewRemove");
			cmiDelete.Image = Resources.remove_agent;
			cmiDelete.Name = "cmiDelete";
			cmiDelete.Size = new Size(209, 22);
			cmiDelete.Text = "Remove";
			cmiDelete.Click += new EventHandler(cmiDelete_Click);
			// AgentSeperator
			AgentSeperator.Name = "AgentSeperator";
			AgentSeperator.Size = new Size(206, 6);
			// diagnosticsToolStripMenuItem
			diagnosticsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[]
			{
				EventvwrToolStripMenuItem, adminToolStripMenuItem, nSLookupToolStripMenuItem, pingToolStripMenuItem1, testWMIToolStripMenuItem, traceToolStripMenuItem
			});
			diagnosticsToolStripMenuItem.Image = Resources.command_line;
			diagnosticsToolStripMenuItem.Name = "diagnosticsToolStripMenuItem";
			diagnosticsToolStripMenuItem.Size = new Size(209, 22);
			diagnosticsToolStripMenuItem.Text = "Diagnostics";
			// EventvwrToolStripMenuItem
			admControlsComponent.SetADMKeyComponent(EventvwrToolStripMenuItem, "TreeViewEventViewerOnRemoteComputer");
			EventvwrToolStripMenuItem.Image = Resources.Events_16;
			EventvwrToolStripMenuItem.Name = "EventvwrToolStripMenuItem";
			EventvwrToolStripMenuItem.Size = new Size(129, 22);
			EventvwrToolStripMenuItem.Text = "Event Log";
			EventvwrToolStripMenuItem.Click += new EventHandler(EventvwrToolStripMenuItem_Click);
			// adminToolStripMenuItem
			admControlsComponent.SetADMKeyComponent(adminToolStripMenuItem, "TreeViewAdminDiagnosticsInstruction");
			adminToolStripMenuItem.Image = (Image)resources.GetObject("adminToolStripMenuItem.Image");
			adminToolStripMenuItem.Name = "adminToolStripMenuItem";
			adminToolStripMenuItem.Size = new Size(129, 22);
			adminToolStripMenuItem.Text = "Admin$";
			adminToolStripMenuItem.Click += new EventHandler(adminToolStripMenuItem_Click);
			// nSLookupToolStripMenuItem
			admControlsComponent.SetADMKeyComponent(nSLookupToolStripMenuItem, "TreeViewNSLookupDiagnosticsInstruction");
			nSLookupToolStripMenuItem.Image = (Image)resources.GetObject("nSLookupToolStripMenuItem.Image");
			nSLookupToolStripMenuItem.Name = "nSLookupToolStripMenuItem";
			nSLookupToolStripMenuItem.Size = new Size(129, 22);
			nSLookupToolStripMenuItem.Text = "NSLookup";
			nSLookupToolStripMenuItem.Click += new EventHandler(nSLookupToolStripMenuItem_Click);
			// pingToolStripMenuItem1
			admControlsComponent.SetADMKeyComponent(pingToolStripMenuItem1, "TreeViewPingDiagnosticsInstruction");
			pingToolStripMenuItem1.Image = (Image)resources.GetObject("pingToolStripMenuItem1.Image");
			pingToolStripMenuItem1.Name = "pingToolStripMenuItem1";
			pingToolStripMenuItem1.Size = new Size(129, 22);
			pingToolStripMenuItem1.Text = "Ping";
			pingToolStripMenuItem1.Click += new EventHandler(pingToolStripMenuItem1_Click);
			// testWMIToolStripMenuItem
			admControlsComponent.SetADMKeyComponent(testWMIToolStripMenuItem, "TreeViewTestWMIDiagnosticsInstruction");
			testWMIToolStripMenuItem.Image = (Image)resources.GetObject("testWMIToolStripMenuItem.Image");
			testWMIToolStripMenuItem.Name = "testWMIToolStripMenuItem";
			testWMIToolStripMenuItem.Size = new Size(129, 22);
			testWMIToolStripMenuItem.Text = "Test WMI";
			testWMIToolStripMenuItem.Click += new EventHandler(testWMIToolStripMenuItem_Click);
			// traceToolStripMenuItem
			admControlsComponent.SetADMKeyComponent(traceToolStripMenuItem, "TreeViewTraceDiagnosticsInstruction");
			traceToolStripMenuItem.Image = (Image)resources.GetObject("traceToolStripMenuItem.Image");
			traceToolStripMenuItem.Name = "traceToolStripMenuItem";
			traceToolStripMenuItem.Size = new Size(129, 22);
			traceToolStripMenuItem.Text = "Trace";
			traceToolStripMenuItem.Click += new EventHandler(traceToolStripMenuItem_Click);
			// _agentControlToolStripMenuItem
			admControlsComponent.SetADMKeyComponent(_agentControlToolStripMenuItem, "TreeViewAgentControl");
			_agentControlToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[]
			{
				uninstallRemoteAgentToolStripMenuItem, upgradeRemoteAgentToolStripMenuItem, startRemoteAgentToolStripMenuItem, stopRemoteAgentToolStripMenuItem,
				restartRemoteAgentToolStripMenuItem, setListeningPortToolStripMenuItem, installAgentAsMasterImageToolStripMenuItem,
				setOutboundCommunicationToolStripMenuItem, disableOutboundCommunicationToolStripMenuItem
			});
			_agentControlToolStripMenuItem.Image = Resources.spyware_16;
			_agentControlToolStripMenuItem.Name = "_agentControlToolStripMenuItem";
			_agentControlToolStripMenuItem.Size = new Size(209, 22);
			_agentControlToolStripMenuItem.Text = "Agent Control";
			// uninstallRemoteAgentToolStripMenuItem
			admControlsComponent.SetADMKeyComponent(uninstallRemoteAgentToolStripMenuItem, "TreeViewUninstallAgent");
			uninstallRemoteAgentToolStripMenuItem.Image = Resources.agent_uninstall;
			uninstallRemoteAgentToolStripMenuItem.Name = "uninstallRemoteAgentToolStripMenuItem";
			uninstallRemoteAgentToolStripMenuItem.Size = new Size(260, 22);
			uninstallRemoteAgentToolStripMenuItem.Text = "Uninstall Remote Agent";
			uninstallRemoteAgentToolStripMenuItem.Click += new EventHandler(uninstallRemoteAgentToolStripMenuItem_Click);
			// upgradeRemoteAgentToolStripMenuItem
			admControlsComponent.SetADMKeyComponent(upgradeRemoteAgentToolStripMenuItem, "TreeViewUpgradeAgent");
			upgradeRemoteAgentToolStripMenuItem.Image = Resources.Upgrade_Agent16;
			upgradeRemoteAgentToolStripMenuItem.Name = "upgradeRemoteAgentToolStripMenuItem";
			upgradeRemoteAgentToolStripMenuItem.Size = new Size(260, 22);
			upgradeRemoteAgentToolStripMenuItem.Text = "Upgrade/Install Remote Agent";
			upgradeRemoteAgentToolStripMenuItem.Click += new EventHandler(upgradeRemoteAgentToolStripMenuItem_Click);
			// startRemoteAgentToolStripMenuItem
			admControlsComponent.SetADMKeyComponent(startRemoteAgentToolStripMenuItem, "TreeViewStartAgent");
			startRemoteAgentToolStripMenuItem.Image = Resources.agent_start;
			startRemoteAgentToolStripMenuItem.Name = "startRemoteAgentToolStripMenuItem";
			startRemoteAgentToolStripMenuItem.Size = new Size(260, 22);
			startRemoteAgentToolStripMenuItem.Text = "Start Remote Agent";
			startRemoteAgentToolStripMenuItem.Click += new EventHandler(startRemoteAgentToolStripMenuItem_Click);
			// stopRemoteAgentToolStripMenuItem
			admControlsComponent.SetADMKeyComponent(stopRemoteAgentToolStripMenuItem, "TreeViewStopAgent");
			stopRemoteAgentToolStripMenuItem.Image = Resources.agent_stop;
			stopRemoteAgentToolStripMenuItem.Name = "stopRemoteAgentToolStripMenuItem";
			stopRemoteAgentToolStripMenuItem.Size = new Size(260, 22);
			stopRemoteAgentToolStripMenuItem.Text = "Stop Remote Agent";
			stopRemoteAgentToolStripMenuItem.Click += new EventHandler(stopRemoteAgentToolStripMenuItem_Click);
			// restartRemoteAgentToolStripMenuItem
			admControlsComponent.SetADMKeyComponent(restartRemoteAgentToolStripMenuItem, "TreeViewRestartAgent");
			restartRemoteAgentToolStripMenuItem.Image = Resources.agent_restart;
			restartRemoteAgentToolStripMenuItem.Name = "restartRemoteAgentToolStripMenuItem";
			restartRemoteAgentToolStripMenuItem.Size = new Size(260, 22);
			restartRemoteAgentToolStripMenuItem.Text = "Restart Remote Agent";
			restartRemoteAgentToolStripMenuItem.Click += new EventHandler(restartRemoteAgentToolStripMenuItem_Click);
			// setListeningPortToolStripMenuItem
			admControlsComponent.SetADMKeyComponent(setListeningPortToolStripMenuItem, "TreeViewSetListeningPortAgent");
			setListeningPortToolStripMenuItem.Image = Resources.agent_listening_port;
			setListeningPortToolStripMenuItem.Name = "setListeningPortToolStripMenuItem";
			setListeningPortToolStripMenuItem.Size = new Size(260, 22);
			setListeningPortToolStripMenuItem.Text = "Set Listening Port";
			setListeningPortToolStripMenuItem.Click += new EventHandler(setListeningPortToolStripMenuItem_Click);
			// installAgentAsMasterImageToolStripMenuItem
			admControlsComponent.SetADMKeyComponent(installAgentAsMasterImageToolStripMenuItem, "TreeViewInstallAgentAsMasterImage");
			installAgentAsMasterImageToolStripMenuItem.Image = (Image)resources.GetObject("installAgentAsMasterImageToolStripMenuItem.Image");
			installAgentAsMasterImageToolStripMenuItem.Name = "installAgentAsMasterImageToolStripMenuItem";
			installAgentAsMasterImageToolStripMenuItem.Size = new Size(260, 22);
			installAgentAsMasterImageToolStripMenuItem.Text = "Install as Master Image";
			installAgentAsMasterImageToolStripMenuItem.Click += new EventHandler(installAgentAsMasterImageToolStripMenuItem_Click);
			// setOutboundCommunicationToolStripMenuItem
			admControlsComponent.SetADMKeyComponent(setOutboundCommunicationToolStripMenuItem, "TreeViewSetOutboundCommunication");
			setOutboundCommunicationToolStripMenuItem.Image = Resources.Set_Outbound_Connection16;
			setOutboundCommunicationToolStripMenuItem.Name = "setOutboundCommunicationToolStripMenuItem";
			setOutboundCommunicationToolStripMenuItem.Size = new Size(260, 22);
			setOutboundCommunicationToolStripMenuItem.Text = "Enable Outbound Communication";
			setOutboundCommunicationToolStripMenuItem.Click += new EventHandler(setOutboundCommunicationToolStripMenuItem_Click);
			// disableOutboundCommunicationToolStripMenuItem
			admControlsComponent.SetADMKeyComponent(disableOutboundCommunicationToolStripMenuItem, "TreeViewDisableOutboundCommunication");
			disableOutboundCommunicationToolStripMenuItem.Image = Resources.Disable_Outbound_Connection16;
			disableOutboundCommunicationToolStripMenuItem.Name = "disableOutboundCommunicationToolStripMenuItem";
			disableOutboundCommunicationToolStripMenuItem.Size = new Size(260, 22);
			disableOutboundCommunicationToolStripMenuItem.Text = "Disable Outbound Communication";
			disableOutboundCommunicationToolStripMenuItem.Click += new EventHandler(disableOutboundCommunicationToolStripMenuItem_Click);
			// cmiAgentProperties
			admControlsComponent.SetADMKeyComponent(cmiAgentProperties, "btnAgentProperties");
			cmiAgentProperties.Image = Resources.Agent_properties;
			cmiAgentProperties.Name = "cmiAgentProperties";
			cmiAgentProperties.Size = new Size(209, 22);
			cmiAgentProperties.Text = "Properties";
			cmiAgentProperties.Click += new EventHandler(cmiAgentProperties_Click);
			// cmiConnectionSettings
			cmiConnectionSettings.Image = Resources.server_setting_gear16p;
			cmiConnectionSettings.Name = "cmiConnectionSettings";
			cmiConnectionSettings.Size = new Size(209, 22);
			cmiConnectionSettings.Text = "Connection Settings";
			cmiConnectionSettings.Click += new EventHandler(cmiConnectionSettings_Click);
			// cmiOrganizationProperties
			admControlsComponent.SetADMKeyComponent(cmiOrganizationProperties, "TreeViewOrganizationProperties");
			cmiOrganizationProperties.Image = Resources.Organization_Properties;
			cmiOrganizationProperties.Name = "cmiOrganizationProperties";
			cmiOrganizationProperties.Size = new Size(209, 22);
			cmiOrganizationProperties.Text = "Advanced Authentication";
			cmiOrganizationProperties.Click += new EventHandler(cmiOrganizationProperties_Click);
			// wakeOnLanToolStripMenuItem
			admControlsComponent.SetADMKeyComponent(wakeOnLanToolStripMenuItem, "TreeViewWakeOnLAN");
			wakeOnLanToolStripMenuItem.Image = Resources.Wake_on_lan_C_16;
			wakeOnLanToolStripMenuItem.Name = "wakeOnLanToolStripMenuItem";
			wakeOnLanToolStripMenuItem.Size = new Size(209, 22);
			wakeOnLanToolStripMenuItem.Text = "Wake On LAN";
			wakeOnLanToolStripMenuItem.Click += new EventHandler(wakeOnLanToolStripMenuItem_Click);
			// cmiSyncFolder
			cmiSyncFolder.Name = "cmiSyncFolder";
			cmiSyncFolder.Size = new Size(209, 22);
			cmiSyncFolder.Text = "Sync Folder";
			cmiSyncFolder.Click += new EventHandler(cmiSyncFolder_Click);
			// dockContainerItem1
			dockContainerItem1.Name = "dockContainerItem1";
			dockContainerItem1.Text = "dockContainerItem1";
			// buttonItem1
			buttonItem1.Image = Resources.Symbol_Add_2;
			buttonItem1.Name = "buttonItem1";
			buttonItem1.SubItems.AddRange(new BaseItem[] { buttonItem2, buttonItem3, buttonItem4 });
			buttonItem1.Text = "Add";
			// buttonItem2
			buttonItem2.Image = Resources.Add_computer_16;
			buttonItem2.Name = "buttonItem2";
			buttonItem2.Text = "Add Machines";
			// buttonItem3
			buttonItem3.Image = Resources.Add_folder_16;
			buttonItem3.Name = "buttonItem3";
			buttonItem3.Text = "Add Folder";
			// buttonItem4
			buttonItem4.Name = "buttonItem4";
			buttonItem4.Text = "Virtual Machines";
			// panel2
			panel2.Controls.Add(cbShowAutoConnect);
			panel2.Location = new Point(0, 0);
			panel2.Name = "showAutoConnectStatePanel";
			panel2.Size = new Size(302, 34);
			panel2.TabIndex = 3;
			// cbShowAutoConnect
			cbShowAutoConnect.AutoSize = true;
			cbShowAutoConnect.BackgroundStyle.CornerType = eCornerType.Square;
			cbShowAutoConnect.FocusCuesEnabled = false;
			cbShowAutoConnect.Location = new Point(9, 9);
			cbShowAutoConnect.Name = "cbShowAutoConnect";
			cbShowAutoConnect.Size = new Size(143, 15);
			cbShowAutoConnect.Style = eDotNetBarStyle.StyleManagerControlled;
			cbShowAutoConnect.TabIndex = 0;
			cbShowAutoConnect.Text = "Show auto-connect state";
			cbShowAutoConnect.Click += new EventHandler(cbShowAutoConnect_Click);
			cbShowAutoConnect.DoubleClick += new EventHandler(cbShowAutoConnect_Click);
			// timer1
			timer1.Interval = 500;
			timer1.Tick += new EventHandler(timer1_Tick);
			// buttonUp
			buttonUp.AccessibleRole = AccessibleRole.ButtonMenu;
			buttonUp.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			buttonUp.BackColor = Color.Transparent;
			buttonUp.BackgroundImageLayout = ImageLayout.Center;
			buttonUp.FlatAppearance.BorderSize = 0;
			buttonUp.FlatStyle = FlatStyle.Flat;
			buttonUp.Image = Resources.btnUpDisabled;
			buttonUp.Location = new Point(182, 7);
			buttonUp.Margin = new Padding(0, 7, 2, 0);
			buttonUp.Name = "buttonUp";
			buttonUp.Size = new Size(20, 16);
			buttonUp.TabIndex = 2;
			buttonUp.TabStop = false;
			buttonUp.UseVisualStyleBackColor = false;
			buttonUp.Click += new EventHandler(buttonUp_Click);
			// buttonDown
			buttonDown.AccessibleRole = AccessibleRole.PushButton;
			buttonDown.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			buttonDown.BackColor = Color.Transparent;
			buttonDown.BackgroundImageLayout = ImageLayout.Center;
			buttonDown.FlatAppearance.BorderSize = 0;
			buttonDown.FlatStyle = FlatStyle.Flat;
			buttonDown.Image = Resources.btnDownDisabled;
			buttonDown.Location = new Point(204, 7);
			buttonDown.Margin = new Padding(0, 7, 2, 0);
			buttonDown.Name = "buttonDown";
			buttonDown.Size = new Size(20, 16);
			buttonDown.TabIndex = 3;
			buttonDown.TabStop = false;
			buttonDown.UseVisualStyleBackColor = false;
			buttonDown.Click += new EventHandler(buttonDown_Click);
			// btnSearch
			btnSearch.AccessibleRole = AccessibleRole.PushButton;
			btnSearch.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			btnSearch.BackColor = Color.Transparent;
			btnSearch.BackgroundImageLayout = ImageLayout.Center;
			btnSearch.FlatAppearance.BorderSize = 0;
			btnSearch.FlatStyle = FlatStyle.Flat;
			btnSearch.Image = Resources.searchIcon;
			btnSearch.Location = new Point(229, 5);
			btnSearch.Margin = new Padding(3, 5, 0, 3);
			btnSearch.Name = "btnSearchOrClear";
			btnSearch.RightToLeft = RightToLeft.No;
			btnSearch.Size = new Size(73, 25);
			btnSearch.TabIndex = 4;
			btnSearch.UseVisualStyleBackColor = false;
			btnSearch.Click += new EventHandler(btnSearch_Click);
			// splitContainer1
			splitContainer1.BackColor = Color.White;
			splitContainer1.Dock = DockStyle.Fill;
			splitContainer1.IsSplitterFixed = true;
			splitContainer1.Location = new Point(0, 0);
			splitContainer1.Margin = new Padding(0);
			splitContainer1.Name = "splitContainer1";
			splitContainer1.Orientation = Orientation.Horizontal;
			splitContainer1.Panel1.BackColor = Color.White;
			splitContainer1.Panel1.Controls.Add(tableLayoutPanel1);
			splitContainer1.Panel2.BackColor = Color.White;
			splitContainer1.Panel2.Controls.Add(_oTree);
			splitContainer1.Size = new Size(302, 491);
			splitContainer1.SplitterDistance = 25;
			splitContainer1.SplitterWidth = 1;
			splitContainer1.TabIndex = 1;
			// tableLayoutPanel1
			tableLayoutPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			tableLayoutPanel1.AutoSize = true;
			tableLayoutPanel1.ColumnCount = 5;
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 70.83334f));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 29.16667f));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 22f));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 22f));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 75f));
			tableLayoutPanel1.Controls.Add(buttonDown, 3, 0);
			tableLayoutPanel1.Controls.Add(buttonUp, 2, 0);
			tableLayoutPanel1.Controls.Add(resultsCountLabel, 1, 0);
			tableLayoutPanel1.Controls.Add(searchTextBox, 0, 0);
			tableLayoutPanel1.Controls.Add(panel1, 0, 1);
			tableLayoutPanel1.Controls.Add(btnSearch, 4, 0);
			tableLayoutPanel1.Location = new Point(0, 0);
			tableLayoutPanel1.Margin = new Padding(0);
			tableLayoutPanel1.Name = "tableLayoutPanel1";
			tableLayoutPanel1.RowCount = 2;
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 33f));
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 1f));
			tableLayoutPanel1.Size = new Size(302, 34);
			tableLayoutPanel1.TabIndex = 7;
			// resultsCountLabel
			resultsCountLabel.AutoSize = true;
			resultsCountLabel.Dock = DockStyle.Right;
			resultsCountLabel.Font = new Font("Microsoft Sans Serif", 9.75f);
			resultsCountLabel.Location = new Point(179, 10);
			resultsCountLabel.Margin = new Padding(3, 10, 3, 0);
			resultsCountLabel.Name = "resultsCountLabel";
			resultsCountLabel.Size = new Size(0, 23);
			resultsCountLabel.TabIndex = 6;
			// panel1
			panel1.AutoSize = true;
			panel1.BackColor = Color.Gray;
			tableLayoutPanel1.SetColumnSpan(panel1, 5);
			panel1.Dock = DockStyle.Fill;
			panel1.Location = new Point(0, 33);
			panel1.Margin = new Padding(0);
			panel1.Name = "panel1";
			panel1.Size = new Size(302, 1);
			panel1.TabIndex = 5;
			// pictureBoxEnableSynchronizationInfo
			pictureBoxEnableSynchronizationInfo.Image = Resources.info;
			pictureBoxEnableSynchronizationInfo.Location = new Point(syncInfoIconLeft, 9);
			pictureBoxEnableSynchronizationInfo.Name = "pictureBoxEnableSynchronizationInfo";
			pictureBoxEnableSynchronizationInfo.Size = new Size(20, 20);
			pictureBoxEnableSynchronizationInfo.TabIndex = 1;
			pictureBoxEnableSynchronizationInfo.TabStop = false;
			toolTip1.SetToolTip(pictureBoxEnableSynchronizationInfo, Resources.EnableSynchronizationTooltip);
			// enableSynchronizationPanel
			enableSynchronizationPanel.Controls.Add(cbEnableSynchronization);
			enableSynchronizationPanel.Controls.Add(pictureBoxEnableSynchronizationInfo);
			enableSynchronizationPanel.Location = new Point(0, 34);
			enableSynchronizationPanel.Name = "enableSynchronizationPanel";
			enableSynchronizationPanel.Size = new Size(302, 34);
			enableSynchronizationPanel.TabIndex = 2;
			// cbEnableSynchronization
			cbEnableSynchronization.AutoSize = true;
			cbEnableSynchronization.BackgroundStyle.CornerType = eCornerType.Square;
			cbEnableSynchronization.FocusCuesEnabled = false;
			cbEnableSynchronization.Location = new Point(9, 9);
			cbEnableSynchronization.Name = "cbEnableSynchronization";
			cbEnableSynchronization.Size = new Size(138, 15);
			cbEnableSynchronization.Style = eDotNetBarStyle.StyleManagerControlled;
			cbEnableSynchronization.TabIndex = 1;
			cbEnableSynchronization.Text = "Enable Synchronization";
			cbEnableSynchronization.Click += new EventHandler(cbEnableSynchronization_Click);
			cbEnableSynchronization.DoubleClick += new EventHandler(cbEnableSynchronization_Click);
			// panelEx1
			panelEx1.AutoSize = true;
			panelEx1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			panelEx1.CanvasColor = SystemColors.Control;
			panelEx1.ColorSchemeStyle = eDotNetBarStyle.StyleManagerControlled;
			panelEx1.Controls.Add(panel2);
			panelEx1.Controls.Add(enableSynchronizationPanel);
			panelEx1.DisabledBackColor = Color.Empty;
			panelEx1.Dock = DockStyle.Bottom;
			panelEx1.Location = new Point(0, 491);
			panelEx1.Name = "panelEx1";
			panelEx1.Size = new Size(302, 71);
			panelEx1.Style.Alignment = StringAlignment.Center;
			panelEx1.Style.BackColor1.Color = Color.White;
			panelEx1.Style.BackColor2.Color = Color.White;
			panelEx1.Style.Border = eBorderType.SingleLine;
			panelEx1.Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
			panelEx1.Style.ForeColor.ColorSchemePart = eColorSchemePart.PanelText;
			panelEx1.Style.GradientAngle = 90;
			panelEx1.TabIndex = 11;
			// searchTextBox
			searchTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			searchTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			searchTextBox.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			searchTextBox.ForeColor = SystemColors.ScrollBar;
			searchTextBox.Location = new Point(10, 10);
			searchTextBox.Margin = new Padding(10, 10, 3, 3);
			searchTextBox.Name = "searchTextBox";
			searchTextBox.Size = new Size(116, 15);
			searchTextBox.TabIndex = 0;
			searchTextBox.WaterMarkMode = true;
			searchTextBox.WaterMarkText = "Search";
			searchTextBox.TextChanged += new EventHandler(searchTextBox_TextChanged);
			searchTextBox.KeyDown += new KeyEventHandler(searchTextBox_KeyDown);
			// _oTree
			_oTree.BorderStyle = System.Windows.Forms.BorderStyle.None;
			_oTree.Dock = DockStyle.Fill;
			_oTree.DoNotCheckStatusForImage = false;
			_oTree.ExcludeFolderIds = (IEnumerable<Guid>)resources.GetObject("_oTree.ExcludeFolderIds");
			_oTree.Indent = 19;
			_oTree.IsInInit = false;
			_oTree.IsInUpdate = false;
			_oTree.ItemHeight = 20;
			_oTree.LabelEdit = true;
			_oTree.Location = new Point(0, 0);
			_oTree.Name = "_oTree";
			_oTree.ShowNodeToolTips = true;
			_oTree.Size = new Size(302, 465);
			_oTree.TabIndex = 0;
			_oTree.RepositoryRecordRemoved += new EventHandler<RemoveRepositoryRecordEventArgs>(_oTree_RepositoryRecordRemoved);
			_oTree.RepositoryNodeAdded += new EventHandler<RepositoryTreeChangedEventArgs>(_oTree_RepositoryNodeAdded);
			_oTree.AfterNodeMoved += new EventHandler<CalnoRix.Controls.NodesMovedEventArgs>(_oTree_AfterNodeMoved);
			_oTree.AfterCheck += new TreeViewEventHandler(_oTree_AfterCheck);
			// ucComputersRepository
			this.AutoScaleDimensions = new SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.Controls.Add(splitContainer1);
			this.Controls.Add(panelEx1);
			this.Name = "ucComputersRepository";
			this.Size = new Size(302, 562);
			this.Load += new EventHandler(ucComputersRepository_Load);
			computersMenu.ResumeLayout(false);
			panel2.ResumeLayout(false);
			panel2.PerformLayout();
			splitContainer1.Panel1.ResumeLayout(false);
			splitContainer1.Panel1.PerformLayout();
			splitContainer1.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)splitContainer1).EndInit();
			splitContainer1.ResumeLayout(false);
			tableLayoutPanel1.ResumeLayout(false);
			tableLayoutPanel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)pictureBoxEnableSynchronizationInfo).EndInit();
			enableSynchronizationPanel.ResumeLayout(false);
			enableSynchronizationPanel.PerformLayout();
			panelEx1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)admControlsComponent).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
