/*
 * Shows the organization's cluster sites and their monitors as a three-level AdvTree grid: an
 * organization root, one node per site, and one node per monitor, with columns for status,
 * details, version, data-source counts, user, last upload, action buttons, template, capacity and
 * roles. Init must be called once after construction. It builds the tree from BelmeZoManager and
 * subscribes to the manager's site and monitor events, which add, remove or refresh nodes later.
 * Each monitor node carries a MonitorBindedObject whose PropertyChanged events rewrite that node's
 * cells, and m_monitorBoundObjects keeps every such object so Dispose can unsubscribe them. Start,
 * stop, remove, upgrade, settings and certificate requests come from the right-click menu or the
 * Actions cell buttons and go to the manager. Public search methods highlight matching monitor
 * nodes and step through them.
 */
using System;
using UIResources = paConsole.UI.Properties.Resources;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ZalriVio.ConfigurationModels.Models.ClusterSites;
using ZalriVio.ConfigurationModels.Models.MonitorClients;
using DevComponents.AdvTree;
using DevComponents.DotNetBar;
using log4net;
using Microsoft.Win32;
using Newtonsoft.Json;
using paConsole.UI.Common;
using paConsole.UI.ElvaVelMonitor.ConfigurationWizard;
using paConsole.UI.ElvaVelMonitor.ManagementDilaog;
using paConsole.UI.Dialogs;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.CertificatesModel;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.MonitorService;
using CalnoRix.ZalriVio.Client.WcfMonitor;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.General;
using CalnoRix.Services;

namespace paConsole.UI.ElvaVelMonitor.StatusDialog
{
    public class ucSiteMonitorsGrid : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// InitializeComponent must run first, because the lines below use DataGridView,
        /// actionsImagesList and the designer-created columns.
        /// </summary>
        public ucSiteMonitorsGrid()
        {
            InitializeComponent();

            _independentSitesHelper = ServiceDirector.GetService<IIndependentSitesHelper>() as IConsoleIndependentSitesHelper;
            _independentSitesHelper.IsIndependentSiteModeChanged += (sender, e) =>
            {
                // The mode-change handler is queued onto the main thread because
                // UpdateManagingSitesStatus edits tree nodes. It reads m_Manager, so it depends on
                // Init having run.
                ApplicationRunner.RunOnMainThread(new Action(UpdateManagingSitesStatus));
            };

            AdvTreeSettings.SelectedScrollIntoViewHorizontal = false;

            // The order of these five images fixes the node image indices: 0 organization folder,
            // 1 site, 2 pending, 3 not connected, 4 connected. This matches eSharedImageList and
            // the values that MonitorImageStateEnum is cast to.
            _imageList.Images.Add(UIResources.folder16);
            _imageList.Images.Add(UIResources.New_Site_Added);
            _imageList.Images.Add(UIResources.Pending);
            _imageList.Images.Add(UIResources.not_connected);
            _imageList.Images.Add(UIResources.connected);
            DataGridView.ImageList = _imageList;
            DataGridView.NodeMouseLeave += DataGridView_NodeMouseLeave;
            DataGridView.NodeMouseDown += DataGridView_NodeMouseDown;
            DataGridView.NodeMouseUp += DataGridView_NodeMouseUp;
            DataGridView.ColumnHeaderMouseDown += new MouseEventHandler(ColumnHeader_MouseClick);
            // Six shared styles, each showing one picture from actionsImagesList. Assigning one of
            // them to an Actions cell's StyleNormal is how the button drawing changes. All action
            // cells share the same six instances.
            cellImageUnderMouse = new ImageElementStyle();
            cellImageClicked = new ImageElementStyle();
            cellImageUpperNA = new ImageElementStyle();
            cellImageLowerNA = new ImageElementStyle();
            cellImageNA = new ImageElementStyle();
            defaultPendingAction = new ImageElementStyle();

            cellImageUnderMouse.customImageList = actionsImagesList;
            cellImageClicked.customImageList = actionsImagesList;
            cellImageUpperNA.customImageList = actionsImagesList;
            cellImageLowerNA.customImageList = actionsImagesList;
            cellImageNA.customImageList = actionsImagesList;
            defaultPendingAction.customImageList = actionsImagesList;
            // Each ImageIndex equals the numeric value of an eActionsColumnStates member, 0
            // through 5, and that value is also the image's position in actionsImagesList. So
            // cellImageUpperNA draws state 2 (START_REMOVE_U_U) and defaultPendingAction draws
            // state 5 (STOP_REMOVE_U_U).
            cellImageUnderMouse.ImageIndex = (int)eActionsColumnStates.ACTIONS_START_REMOVE_D_U;
            cellImageClicked.ImageIndex = (int)eActionsColumnStates.ACTIONS_START_REMOVE_U_D;
            cellImageUpperNA.ImageIndex = (int)eActionsColumnStates.ACTIONS_START_REMOVE_U_U;
            cellImageLowerNA.ImageIndex = (int)eActionsColumnStates.ACTIONS_STOP_REMOVE_D_U;
            cellImageNA.ImageIndex = (int)eActionsColumnStates.ACTIONS_STOP_REMOVE_U_D;
            defaultPendingAction.ImageIndex = (int)eActionsColumnStates.ACTIONS_STOP_REMOVE_U_U;

            _toolTip = new ToolTip();
            // A one-second initial delay. OnMonitorCellHover calls Show on this tooltip with its
            // own 1500 ms duration for the action-button hints.
            _toolTip.InitialDelay = (1000);
        }

        /// <summary>
        /// One logger for the class, used for refresh failures, upload-time tracing and registry
        /// errors.
        /// </summary>
        private static readonly ILog m_Log = LogManager.GetLogger("paConsole.UI.ElvaVelMonitor.StatusDialog.ucSiteMonitorsGrid");

        /// <summary>
        /// Reads and writes the SelectedMonitors field. Nothing else in this class assigns that
        /// field.
        /// </summary>
        public NodeCollection SelectedNodes
        {
            get { return SelectedMonitors; }
            set { SelectedMonitors = value; }
        }

        /// <summary>
        /// Builds the grid once and wires it to the manager and console engine. Later calls are
        /// ignored, so the tree is never rebuilt by Init and the handlers are never subscribed
        /// twice.
        /// </summary>
        public void Init(BelmeZoManager manager, paConsoleEngine consoleEngine)
        {
            if (_init == false)
            {
                m_Manager = manager;
                m_ConsoleEngine = consoleEngine;

                // Dispose removes each of these handlers, so the manager drops its references to
                // this control when the control is disposed.
                m_Manager.MonitorConnected += Manager_MonitorConnected;
                m_Manager.MonitorClientRemoved += Manager_MonitorClientRemoved;
                m_Manager.MonitorClientAdded += Manager_MonitorClientAdded;
                m_Manager.MonitorSiteRemoved += Manager_MonitorSiteRemoved;
                m_Manager.MonitorSiteAdded += Manager_MonitorSiteAdded;
                m_Manager.MonitorClientUpdated += Manager_MonitorClientUpdated;
                m_Manager.MonitorRefreshTimer += RefreshAllMonitorsOnLoad;

                // OBSERVER
                m_ConsoleEngine.ComputersComponent.ComputersUpdated += consoleEngine_ComputersUpdated;

                DataGridView.AllowDrop = false;
                DataGridView.AllowExternalDrop = false;
                DataGridView.BackgroundStyle.BackColor = Color.White;
                DataGridView.BackgroundStyle.BackColor2 = Color.White;

                // Hot tracking is turned off and a light-blue mouse-over style is supplied
                // instead. Selection is made transparent and hidden, so selected rows get no
                // colour. The search methods then show their matches through node Style back
                // colours.
                DataGridView.HotTracking = false;
                ElementStyle nodeMouseOverStyle = new DevComponents.DotNetBar.ElementStyle();
                nodeMouseOverStyle.BackColor = Color.LightBlue;
                nodeMouseOverStyle.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.None;
                nodeMouseOverStyle.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.None;
                nodeMouseOverStyle.BorderRight = DevComponents.DotNetBar.eStyleBorderType.None;
                nodeMouseOverStyle.BorderTop = DevComponents.DotNetBar.eStyleBorderType.None;
                nodeMouseOverStyle.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemBorder;
                nodeMouseOverStyle.TextColor = Color.Black;
                nodeMouseOverStyle.Border = DevComponents.DotNetBar.eStyleBorderType.None;
                DataGridView.NodeStyleMouseOver = nodeMouseOverStyle;
                DataGridView.SelectionBox = false;
                DataGridView.HideSelection = true;

                ElementStyle nodeSelectionStyle = new DevComponents.DotNetBar.ElementStyle();
                nodeSelectionStyle.BackColor = Color.Transparent;
                nodeSelectionStyle.Border = DevComponents.DotNetBar.eStyleBorderType.None;
                nodeSelectionStyle.TextColor = Color.Black;
                DataGridView.NodeStyleSelected = nodeSelectionStyle;

                // Right clicks open the context menu. The Actions buttons are handled separately
                // through NodeMouseDown and NodeMouseUp.
                DataGridView.MouseClick += DataGridView_MouseClicked;
                // BeginUpdate and EndUpdate wrap the whole initial build, so the tree redraws once
                // rather than after each added node.
                DataGridView.BeginUpdate();

                // The monitor list is fetched once, and getRelevantMonitors filters it per site. A
                // monitor whose ClusterSite matches none of the sites from GetSites gets no node
                // here.
                WcfDorveTiaClientManager[] allMonitors = m_Manager.GetMonitors();

                // The root's tag has an empty id, so findNode finds it by type alone. isLastNode
                // true gives it the Last Upload cell that the LastOrgUploadTime setter writes.
                Node orgNode = addNode(
                                        new eObjectExternalTag(eTreeNodeType.TREE_NODE_TYPE_ORG_ROOT),
                                        m_Manager.ZalriVioAccount.CurrentOrganization.OrganizationName,
                                        (int)eSharedImageList.SHARED_IMAGE_MY_ORG,
                                        DataGridView.Nodes,
                                        eNodeExpandVisibility.Visible,
                                        true, // Create cells for this node
                                        true,
                                        allMonitors);

                foreach (ClusterSiteManager site in m_Manager.GetSites())
                {
                    // In independent-site mode only the console's own site is enabled. Each
                    // client's IsManagedByTheConsole is set before AddMonitorToGrid because the
                    // "State" handling that AddMonitorToGrid calls reads that flag to choose
                    // between "No Access" and the state text.
                    Node siteNode = AddSiteToGrid(site, orgNode.Nodes);
                    var siteIsManagedByTheConsole = IsManagedByTheConsole(site.Id);
                    siteNode.Enabled = siteIsManagedByTheConsole;

                    List<WcfDorveTiaClientManager> relevantMonitors = getRelevantMonitors(site.Id, allMonitors);

                    foreach (WcfDorveTiaClientManager client in relevantMonitors)
                    {
                        client.IsManagedByTheConsole = siteIsManagedByTheConsole;
                        AddMonitorToGrid(client, siteNode.Nodes, siteIsManagedByTheConsole);
                    }
                }

                // Must run after the loop. It walks m_monitorBoundObjects, which AddMonitorToGrid
                // fills, and re-applies managed state and action pictures to every monitor node.
                UpdateActionsColumnVisibility();

                DataGridView.EndUpdate();

                // Despite its name, this call shows or hides the Template, Capacity and Roles
                // columns and the Settings menu item, all by one registry flag.
                SetMarginsBetweenColumns();

                // Replaces the widths set in InitializeComponent. The tree column, for example,
                // goes from 122 to 200 pixels with a 122-pixel minimum.
                InitColumnsWidth();

                DataGridView.ExpandAll();

                // May be null. The context menu checks for null before it asks for advanced mode.
                m_AdvancedAuthenticationController = GetAdvancedAuthenticationService();

                // The warnings flag is read from the registry only here. A change in the registry
                // takes effect only in a newly initialized grid.
                _monitorsWarningsRegEbled = GetRegValueForMonitorsWarnings();

                _init = true;

            }
        }

        /// <summary>
        /// Re-evaluates the action cells when the engine reports a change to the cluster site whose
        /// name equals the local FQDN, and only in independent-site mode.
        /// </summary>
        private void consoleEngine_ComputersUpdated(object sender, EventArgs e)
        {
            if (!_independentSitesHelper.IsIndependentSiteMode)
            {
                return;
            }
            // The event args are cast to FolderTreeUpdatedEventArgs with no type check. Any other
            // args type throws InvalidCastException here.
            if (((FolderTreeUpdatedEventArgs)e).MonitorClusterSiteChanged.Count > 0)
            {
                foreach (var clusterUpdated in ((FolderTreeUpdatedEventArgs)e).MonitorClusterSiteChanged)
                {
                    // The refresh is queued once per matching entry, so two matching entries run
                    // UpdateActionsColumnVisibility twice.
                    if (clusterUpdated.sName == _independentSitesHelper.LocalFQDN)
                    {
                        ApplicationRunner.RunOnMainThread(new Action(UpdateActionsColumnVisibility));
                    }
                }
            }
        }

        /// <summary>
        /// Returns the advanced-authentication service, or null if ServiceDirector throws. The
        /// failure is logged at debug level only.
        /// </summary>
        private IAdvancedAuthenticationController GetAdvancedAuthenticationService()
        {
            try
            {
                return ServiceDirector.GetService<IAdvancedAuthenticationController>();
            }
            catch (Exception ex)
            {
                m_Log.Debug($"ServiceDirector.GetService<IAdvancedAuthenticationController>  failed! : {ex}");
            }
            return null;
        }

        /// <summary>
        /// gets or sets the last updated time for the org in which the ucSiteMonitorsGrid is positioned
        /// </summary>
        private DateTime LastOrgUploadTime 
        {
            get { return _lastOrgUploadTime; }

            // Stores a value only when it is later than the current one, but always rewrites the
            // organization root's Last Upload cell. For example, if 10:00 is stored and 09:00
            // arrives, 10:00 stays and the cell reads "Organization: 10:00". A value of
            // DateTime.MinValue always shows the no-activity text, whatever is stored.
            set
            {
                m_Log.Info($"LastOrgUploadTime updating value={value}");
                if (value > _lastOrgUploadTime)
                {
                    m_Log.Info($"LastOrgUploadTime {value}==>{LastOrgUploadTime}");
                    _lastOrgUploadTime = value;
                }

                // The root is looked up by type each time, so the setter does nothing to the grid
                // before Init has added the root.
                Node orgRootNode = findNode(eTreeNodeType.TREE_NODE_TYPE_ORG_ROOT, "", DataGridView.Nodes);
                if (orgRootNode != null)
                {
                    if (value == DateTime.MinValue)
                    {
                        orgRootNode.Cells[colLastUpload].Text = NO_UPLOAD_ACTIVITY_ORG;                        
                    }
                    else
                    {
                        // The year test uses the stored value, not the incoming one. If MinValue
                        // is stored and a value dated 1601 arrives, that value is stored, because
                        // it is later than MinValue, but the cell still shows the no-activity text
                        // because 1601 is before 1970.
                        if (_lastOrgUploadTime.Year < MIN_VALID_YEAR)
                        {
                            orgRootNode.Cells[colLastUpload].Text = NO_UPLOAD_ACTIVITY_ORG;
                        }
                        else
                        {
                            orgRootNode.Cells[colLastUpload].Text = $"Organization: {_lastOrgUploadTime}";
                        }
                        
                    }
                    m_Log.Info("lst="+orgRootNode.Cells[colLastUpload].Text);
                }
            }
        }

        /// <summary>
        /// Sets each column's starting width in pixels and, for all columns except Roles, the
        /// smallest width the user can drag it to.
        /// </summary>
        private void InitColumnsWidth()
        {
            columnHeaderTree.Width.Absolute = 200;
            columnHeaderTree.MinimumWidth = 122;

            columnHeaderStatus.Width.Absolute = 170;
            columnHeaderStatus.MinimumWidth = 50;

            columnHeaderDetails.Width.Absolute = 245;
            columnHeaderDetails.MinimumWidth = 140;

            columnHeaderVersion.Width.Absolute = 60;
            columnHeaderVersion.MinimumWidth = 60;

            columnHeaderInboundDataSources.Width.Absolute = 145;
            columnHeaderInboundDataSources.MinimumWidth = 145;

            columnHeaderOutboundDataSources.Width.Absolute = 120;
            columnHeaderOutboundDataSources.MinimumWidth = 120;

            columnHeaderLastUpload.Width.Absolute = 120;
            columnHeaderLastUpload.MinimumWidth = 120;

            columnHeaderUserName.Width.Absolute = 60;
            columnHeaderUserName.MinimumWidth = 60;

            columnHeaderActions.Width.Absolute = 45;
            columnHeaderActions.MinimumWidth = 45;

            colHeaderTemplate.Width.Absolute = 60;
            colHeaderTemplate.MinimumWidth = 60;

            columnHeaderCapacity.Width.Absolute = 60;
            columnHeaderCapacity.MinimumWidth = 60;

            columnHeaderRoles.Width.Absolute = 400;
        }

        /// <summary>
        /// The add and remove accessors update the handler field without a lock. Each reads the
        /// current delegate, builds a combined or reduced delegate, and publishes it with
        /// CompareExchange only if the field has not changed in the meantime. Otherwise the loop
        /// retries with the value it saw.
        /// </summary>
        public event EventHandler<EventArgs> ShouldRefreshSites
        {
            add
            {
                var previousHandler = _shouldRefreshSites;
                EventHandler<EventArgs> comparand;
                do
                {
                    comparand = previousHandler;
                    var newHandler = (EventHandler<EventArgs>)Delegate.Combine(comparand, value);
                    // CompareExchange returns what was in the field. If another thread added a
                    // handler between the read and the exchange, the returned value differs from
                    // comparand, and the loop repeats with that newer delegate so neither addition
                    // is lost.
                    previousHandler = Interlocked.CompareExchange(ref _shouldRefreshSites, newHandler, comparand);
                } while (previousHandler != comparand);
            }
            remove
            {
                var previousHandler = _shouldRefreshSites;
                EventHandler<EventArgs> comparand;
                do
                {
                    comparand = previousHandler;
                    var newHandler = (EventHandler<EventArgs>)Delegate.Remove(comparand, value);
                    previousHandler = Interlocked.CompareExchange(ref _shouldRefreshSites, newHandler, comparand);
                } while (previousHandler != comparand);
            }
        }

        /// <summary>
        /// Raises the 'ShouldRefreshSites' event.
        /// Since multiple changes might trigger it, we constrain its invocation to once per some time interval.
        /// </summary>
        private void OnShouldRefreshSites()
        {
            // Raises the event at most once per 20 seconds. timeOfLastRefreshEventInvocation
            // starts at MinValue, so the first call always fires. With calls at t=0 s, 5 s and 25
            // s, the first fires, the second is dropped (5 is not over 20), and the third fires
            // (25 is over 20). Dropped calls are not replayed later.
            if (_shouldRefreshSites != null)
            {
                DateTime now = DateTime.Now;

                if ((now - timeOfLastRefreshEventInvocation).TotalSeconds > 20)
                {
                    timeOfLastRefreshEventInvocation = now;

                    // The event is raised with null EventArgs, so handlers must not dereference e.
                    _shouldRefreshSites(this, null);
                }
            }
        }

        /// <summary>
        /// The Settings menu item and the three advanced columns all follow the registry flag from
        /// RegistryHelper. All other columns are left as they are.
        /// </summary>
        private void SetMarginsBetweenColumns()
        {
            bool advanceEnabled = RegistryHelper.IsMonitorClusterAdvancedManagementEnabled();
            settingsMonitorToolStripMenuItem.Visible = advanceEnabled;
            for (int i = 0; i < DataGridView.Columns.Count; i++)
            {
                var col = DataGridView.Columns[i];

                // Columns are matched by header text, upper-cased. Renaming the Template, Capacity
                // or Roles header text in the designer would stop this switch from toggling that
                // column.
                switch (col.Text.ToUpper())
                {
                    case "TEMPLATE":
                        col.Visible = advanceEnabled;
                        break;
                    case "CAPACITY":
                        col.Visible = advanceEnabled;
                        break;
                    case "ROLES":
                        col.Visible = advanceEnabled;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Handles mouse clicks on grid control.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGridView_MouseClicked(object sender, MouseEventArgs e)
        {
            // Only the right button opens the menu. The node under the pointer is used, not the
            // tree's current selection.
            if (e.Button == MouseButtons.Right)
            {
                Node node = DataGridView.GetNodeAt(e.Location);

                if (node != null)
                {
                    eObjectExternalTag externalTag = node.Tag as eObjectExternalTag;
                    if (null != externalTag)
                    {
                        // In independent-site mode, ShouldDisplayContextMenu suppresses the menu
                        // for disabled nodes and for the organization root.
                        if (!ShouldDisplayContextMenu(node, externalTag.nodeType)) return;
                        List<WcfDorveTiaClientManager> selectedClients = new List<WcfDorveTiaClientManager>();
                        List<WcfDorveTiaClientManager> selectedClientsWithFailedToLogin = new List<WcfDorveTiaClientManager>();
                        Dictionary<eMonitorStatus, int> stateDistribution = new Dictionary<eMonitorStatus, int>();
                        // Walks the clicked node and all its descendants, so a site or root click
                        // gathers every monitor beneath it and a monitor click gathers just that
                        // one.
                        GetSelectedMonitorsData(node, ref selectedClients, ref stateDistribution, ref selectedClientsWithFailedToLogin);

                        // setup context menu
                        bool actionsEnabled;
                        bool startActionEnabled;
                        bool stopActionEnabled;
                        bool upgradeActionEnabled;
                        bool adjustCertificateActionEnabled;

                        // Collapses the statuses of the selected monitors into the flags that
                        // enable or disable the menu items.
                        CheckMonitorStatus(selectedClients, out actionsEnabled, out startActionEnabled, out stopActionEnabled, out upgradeActionEnabled, out adjustCertificateActionEnabled);

                        var selectedClientsCount = selectedClients.Count;
                        
                        // Remove is disabled only when every selected monitor is Uninstalling. For
                        // example, with 3 selected, 2 Uninstalling gives false and 3 Uninstalling
                        // gives true.
                        var isUnInstall =
                            stateDistribution.ContainsKey(eMonitorStatus.Uninstalling) 
                            && stateDistribution[eMonitorStatus.Uninstalling] == selectedClientsCount;

                        int monitorsWithFaildedLogin;
                        // Set when at least one selected monitor is in AdvancedLoginFailed. Those
                        // are the monitors the certificate action will target.
                        bool contextMenuEncriptionEnabled = stateDistribution.TryGetValue(eMonitorStatus.AdvancedLoginFailed, out monitorsWithFaildedLogin) && monitorsWithFaildedLogin > 0;

                        // actionsEnabled is true only when every selected monitor is running, so
                        // Start is offered when at least one selected monitor is not running. Stop
                        // is offered when at least one is running.
                        startMonitorToolStripMenuItem.Enabled = (selectedClientsCount > 0) && !actionsEnabled;
                        stopMonitorToolStripMenuItem.Enabled = (selectedClientsCount > 0) && (stopActionEnabled);
                        removeMonitorToolStripMenuItem.Enabled = (selectedClientsCount > 0) && (!isUnInstall);
                        upgradeMonitorToolStripMenuItem.Enabled = (selectedClientsCount > 0) && (upgradeActionEnabled || adjustCertificateActionEnabled);
                        settingsMonitorToolStripMenuItem.Enabled = (selectedClientsCount > 0) && (externalTag.nodeType == eTreeNodeType.TREE_NODE_TYPE_MONITOR);
                        // The certificate item needs the advanced-authentication service, advanced
                        // mode switched on, and at least one monitor whose login failed.
                        distributeCertificateToolStripMenuItem.Enabled = (m_AdvancedAuthenticationController != null && m_AdvancedAuthenticationController.GetAdvancedMode()) && contextMenuEncriptionEnabled;

                        switch (externalTag.nodeType)
                        {
                            case eTreeNodeType.TREE_NODE_TYPE_SITE:
                            case eTreeNodeType.TREE_NODE_TYPE_ORG_ROOT:
                                startMonitorToolStripMenuItem.Text = "Start all Monitors";
                                stopMonitorToolStripMenuItem.Text = "Stop all Monitors";
                                removeMonitorToolStripMenuItem.Text = "Remove all Monitors";
                                upgradeMonitorToolStripMenuItem.Text = "Upgrade all Monitors";
                                upgradeMonitorToolStripMenuItem.Enabled = (selectedClientsCount > 0) && (!adjustCertificateActionEnabled) && upgradeActionEnabled;
                                distributeCertificateToolStripMenuItem.Text = "Update certificate on all Monitors";
                                break;
                            case eTreeNodeType.TREE_NODE_TYPE_MONITOR:
                                startMonitorToolStripMenuItem.Text = "Start";
                                stopMonitorToolStripMenuItem.Text = "Stop";
                                removeMonitorToolStripMenuItem.Text = "Remove";
                                upgradeMonitorToolStripMenuItem.Text = "Upgrade";
                                distributeCertificateToolStripMenuItem.Text = "Update certificate";
                                break;
                            default:
                                break;
                        }

                        // The selections are kept in fields because contextMenuStrip_Click runs
                        // later and receives only the clicked menu item.
                        m_selectedClients.Clear();
                        if (null != selectedClients)
                        {
                            m_selectedClients = selectedClients;    // keep a copy for actions handlers access
                        }

                        m_selectedClientsWithFailedToLogin.Clear();
                        if (selectedClientsWithFailedToLogin.Count > 0)
                        {
                            m_selectedClientsWithFailedToLogin = selectedClientsWithFailedToLogin;    // keep a copy for actions handlers access
                        }

                        // The menu is shown at the click point, in the tree's coordinates.
                        contextMenuStrip.Show(DataGridView, e.Location);
                    } // if (null != externalTag)

                } // if (node != null)
            } // if (e.Button == MouseButtons.Right)
        }

        /// <summary>
        /// Outside independent-site mode every node with a tag gets a menu. Inside it, disabled
        /// nodes (sites not managed by this console and their monitors) and the organization root
        /// get none.
        /// </summary>
        private bool ShouldDisplayContextMenu(Node node, eTreeNodeType eObjNodeType)
        {
            if (!_independentSitesHelper.IsIndependentSiteMode)
            {
                return true;
            }
            if (!node.Enabled || eObjNodeType == eTreeNodeType.TREE_NODE_TYPE_ORG_ROOT)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Handle menu item clicks.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void contextMenuStrip_Click(Object sender, System.EventArgs e)
        {
            // Acts on the monitors stored by the last right click. With none stored, a menu click
            // does nothing.
            if (m_selectedClients != null && m_selectedClients.Count > 0)
            {
                ToolStripMenuItem selectedMenuItem = sender as ToolStripMenuItem;
                if (null != selectedMenuItem)
                {
                    // The branch is chosen by the item's designer Name, not its Text. The Text is
                    // reused below to tell a single-monitor menu from a group menu.
                    if (selectedMenuItem.Name == "startMonitorToolStripMenuItem")
                    {
                        m_Manager.StartMonitors(m_selectedClients.ToArray(),false);
                    }
                    else if (selectedMenuItem.Name == "stopMonitorToolStripMenuItem")
                    {
                        // The confirmation box is shown only for group menus ("Stop all Monitors")
                        // and only when the registry flag has not turned warnings off. A
                        // single-monitor "Stop" goes straight to the manager.
                        if (_monitorsWarningsRegEbled == false && selectedMenuItem.Text != "Stop")
                        {
                            WarningBeforeMonitorsStopMessageBox wBeforeStopMonitorsMB = new WarningBeforeMonitorsStopMessageBox();
                            wBeforeStopMonitorsMB.StopAllMonitors += WarningBeforeStopMonitors_StopAllMonitors;
                            wBeforeStopMonitorsMB.ShowDialog();
                        }
                        else
                        {
                            m_Manager.StopMonitors(m_selectedClients.ToArray());
                        }
                    }
                    else if (selectedMenuItem.Name == "removeMonitorToolStripMenuItem")
                    {
                        if (_monitorsWarningsRegEbled == false && selectedMenuItem.Text != "Remove")
                        {
                            WarningBeforeMonitorsRemoveMessageBox wBeforeRemoveMonitorsMB = new WarningBeforeMonitorsRemoveMessageBox();
                            wBeforeRemoveMonitorsMB.RemoveAllMonitors += WarningBeforeRemoveMonitors_RemoveAllMonitors;
                            wBeforeRemoveMonitorsMB.ShowDialog();
                        }
                        else
                        {
                            // A direct removal still passes through
                            // IsMonitorRemovalRiskyWarningRequired, which returns false only when
                            // the user declines the last-monitor-in-global-site warning.
                            if (IsMonitorRemovalRiskyWarningRequired(m_selectedClients))
                            {
                                m_Manager.RemoveMonitors(m_selectedClients.ToArray());
                            }
                        }
                    }
                    else if (selectedMenuItem.Name == "upgradeMonitorToolStripMenuItem")
                    {
                        m_Manager.UpgradeMonitors(m_selectedClients.ToArray(), this);
                    }
                    else if (selectedMenuItem.Name == "settingsMonitorToolStripMenuItem")
                    {
                        // Settings is enabled only for a monitor node, so the first stored client
                        // is the clicked monitor. On OK with changes, only the Template and
                        // Capacity cells are rewritten from the dialog.
                        using (var monitorSettingsDialog = new MonitorSettingsDialog())
                        {
                            monitorSettingsDialog.Init(m_selectedClients[0], m_Manager);
                            if (monitorSettingsDialog.ShowDialog() == DialogResult.OK)
                            {
                                if (monitorSettingsDialog.HasChanges)
                                {
                                    Node monitorNode = findNode(eTreeNodeType.TREE_NODE_TYPE_MONITOR, m_selectedClients[0].ClientId, DataGridView.Nodes);

                                    if (monitorNode != null)
                                    {
                                        monitorNode.Cells[colTemplate].Text = monitorSettingsDialog.Template;
                                        monitorNode.Cells[colCapacity].Text = monitorSettingsDialog.Capcaity.ToString();
                                    }
                                }
                            }
                        }
                    }
                    else if (selectedMenuItem.Name == "distributeCertificateToolStripMenuItem")
                    {
                        // Sends only the monitors that were in AdvancedLoginFailed at right-click
                        // time, not the whole selection.
                        DistributeCertificateResult result = m_Manager.UpdateCertificateToMonitors(m_selectedClientsWithFailedToLogin);

                        if (!result.Success)
                        {
                            MessageBox.Show(result.ErrorMessage, @"ZalriVio Monitor Service Management", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }

                    // Clears the stored selection after every handled item, so a second click
                    // without a new right click does nothing.
                    m_selectedClients.Clear(); // clean up reference to monitor clients
                }
            }
        }

        /// <summary>
        /// Returns true, letting the caller remove, in every case except one. That case is
        /// independent-site mode with exactly one monitor selected, where that monitor is the only
        /// configured monitor of the global site. Only then is a Yes/No warning shown, and the
        /// result is true only for Yes.
        /// </summary>
        private static bool IsMonitorRemovalRiskyWarningRequired(IReadOnlyCollection<WcfDorveTiaClientManager> monitorClients)
        {
            if (!ServiceDirector.GetService<IAdvancedSettingsComponent>().Object.IsIndependentSiteMode)
            {
                return true;
            }

            if (monitorClients.Count != 1)
            {
                return true;
            }

            // Single cannot throw here because the count was checked to be exactly 1 just above.
            var lastMonitorClient = monitorClients.Single().ClientConfig;
            var clusterSitesComponent = ServiceDirector.GetService<IClusterSitesComponent>();
            // The first cluster site flagged IsGlobal is taken. With no global site, removal goes
            // ahead without a warning.
            ClusterSiteModel clusterSite = clusterSitesComponent.ClusterSites
                .FirstOrDefault(s => s.IsGlobal);

            if (clusterSite == null || !string.Equals(clusterSite.SiteId, lastMonitorClient.ClusterSite, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            // The count comes from the stored monitor configurations, not from the grid. The site
            // id comparison ignores case.
            List<MonitorClientModel> remainingMonitors = ServiceDirector.GetService<IMonitorClientsComponent>().Model
                .Where(m => string.Equals(m.ClusterSite, clusterSite.SiteId, StringComparison.OrdinalIgnoreCase))
                .ToList();

            // For example, if the global site has two configured monitors, removing one of them
            // shows no warning.
            if (remainingMonitors.Count != 1 ||
                !string.Equals(remainingMonitors.Single().ClientId, lastMonitorClient.ClientId, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            // The monitor being removed is a last one in the global site - show a warning.
            var dialogResult = MessageBoxWithState.Show(new MessageBoxProperties
            {
                Caption = "Warning",
                Message = "You are going to remove the last ZalriVio Monitor from the global site. Are you sure?",
                MessageBoxButtons = MessageBoxButtons.YesNo,
                MessageBoxIcons = MessageBoxIcon.Warning,
                MessageBoxDefaultButton = MessageBoxDefaultButton.Button1,
                ShowCheckBox = false,
                ShowLinkLabel = false,
                PrefferedDialogHeight = 100,
            });

            return (dialogResult == DialogResult.Yes);
        }

        /// <summary>
        /// Runs when the user confirms in WarningBeforeMonitorsRemoveMessageBox. These removals
        /// skip IsMonitorRemovalRiskyWarningRequired.
        /// </summary>
        private void WarningBeforeRemoveMonitors_RemoveAllMonitors(object sender, EventArgs e)
        {
            m_Manager.RemoveMonitors(m_selectedClients.ToArray());
        }

        /// <summary>
        /// Runs when the user confirms in WarningBeforeMonitorsStopMessageBox, and stops every
        /// stored monitor.
        /// </summary>
        private void WarningBeforeStopMonitors_StopAllMonitors(object sender, EventArgs e)
        {
            m_Manager.StopMonitors(m_selectedClients.ToArray());
        }

        /// <summary>
        /// Check common status of the selected monitor(s)
        /// </summary>
        /// <param name="selectedClients"></param>
        /// <param name="actionsEnabled"></param>
        /// <param name="startActionEnabled"></param>
        /// <param name="stopActionEnabled"></param>
        /// <param name="upgradeActionEnabled"></param>
        /// <param name="adjustCertificateActionEnabled"></param>
        private void CheckMonitorStatus(List<WcfDorveTiaClientManager> selectedClients, out bool actionsEnabled, out bool startActionEnabled, out bool stopActionEnabled, out bool upgradeActionEnabled, out bool adjustCertificateActionEnabled)
        {
            // With an empty or null list, stop and certificate are false, upgrade stays true, and
            // start becomes true. The menu then disables everything anyway through its count > 0
            // checks.
            adjustCertificateActionEnabled = actionsEnabled = stopActionEnabled = false;

            upgradeActionEnabled = true;

            if (selectedClients != null && selectedClients.Count > 0)
            {
                // check status of all monitors
                actionsEnabled = true;
                foreach (WcfDorveTiaClientManager monitor in selectedClients)
                {
                    // A monitor counts as running if either its IsRunning flag is set or its State
                    // is Running.
                    bool isRunningState = (monitor.IsRunning || 
                                                         monitor.State == eMonitorStatus.Running);
                    stopActionEnabled = stopActionEnabled || isRunningState;
                    adjustCertificateActionEnabled = adjustCertificateActionEnabled || AdjustCertificateActionEnabled(monitor);
                    actionsEnabled = actionsEnabled && isRunningState;
                    // The condition groups as (running and MismatchVersion) or
                    // AdjustCertificateActionEnabled. For example, monitor A running with a
                    // version mismatch and monitor B Stopped give false for B, so upgrade becomes
                    // false for the pair. Stop is true (A), and start is false.
                    if (!(isRunningState && monitor.MismatchVersion || AdjustCertificateActionEnabled(monitor)))
                    {
                        upgradeActionEnabled = false;
                    }
                }
            }
            // Start is simply the opposite of Stop: it is on only when no selected monitor is
            // running.
            startActionEnabled = !stopActionEnabled;
        }

        /// <summary>
        /// True when the monitor is not Stopped and its running version parses with a major number
        /// below 8. "7.4.1" gives true, "8.0" gives false, and an empty or unparsable version gives
        /// false.
        /// </summary>
        private static bool AdjustCertificateActionEnabled(WcfDorveTiaClientManager monitor)
        {
            if(monitor.State != eMonitorStatus.Stopped)
            {
                if (monitor.MismatchVersion || !string.IsNullOrEmpty(monitor.RunnigVersion))
                {
                    Version version;
                    if (Version.TryParse(monitor.RunnigVersion, out version))
                    {
                        return version.Major < 8;
                    }
                }

            }
            return false;
        }

        /// <summary>
        /// Collects info about selected node
        /// </summary>
        /// <param name="selectedNode"></param>
        /// <param name="selectedClients"></param>
        /// <param name="statusDistrubution"></param>
        /// <param name="selectedClientsWithFailedToLogin"></param>
        private void GetSelectedMonitorsData(Node selectedNode, ref List<WcfDorveTiaClientManager> selectedClients, ref Dictionary<eMonitorStatus, int> statusDistrubution, ref List<WcfDorveTiaClientManager> selectedClientsWithFailedToLogin)
        {
            // Recursively collects every monitor in the subtree rooted at selectedNode into the
            // three ref collections. For example, a site with monitors in Running, Running and
            // AdvancedLoginFailed yields 3 clients, counts {Running: 2, AdvancedLoginFailed: 1},
            // and 1 failed-login client.
            if (selectedNode != null)
            {
                eObjectExternalTag extTag = selectedNode.Tag as eObjectExternalTag;
                if (null != extTag)
                {
                    if (extTag.nodeType == eTreeNodeType.TREE_NODE_TYPE_MONITOR)
                    {
                        MonitorBindedObject bindingSampleObject = extTag._externalObjectReference as MonitorBindedObject;
                        if (null != bindingSampleObject && null != bindingSampleObject.MonitorClientManager)
                        {
                            selectedClients.Add(bindingSampleObject.MonitorClientManager);
                            var currentState = bindingSampleObject.MonitorClientManager.State;
                            // A state that has not been counted yet gets an initial count of 1.
                            // Otherwise its count goes up by one.
                            if (statusDistrubution.TryGetValue(currentState, out int monitorsInState))
                            {
                                statusDistrubution[currentState] = monitorsInState + 1;
                            }
                            else
                            {
                                statusDistrubution[currentState] = 1;
                            }
                            if (currentState.Equals(eMonitorStatus.AdvancedLoginFailed))
                            {
                                selectedClientsWithFailedToLogin.Add(bindingSampleObject.MonitorClientManager);
                            }
                        }
                    }
                }
            }

            // Site and root nodes add nothing themselves. Only their monitor descendants, reached
            // through this recursion, are collected.
            foreach (Node childNode in selectedNode.Nodes)
            {
                GetSelectedMonitorsData(childNode, ref selectedClients, ref statusDistrubution, ref selectedClientsWithFailedToLogin);
            }
        }

        /// <summary>
        /// Handles the manager's periodic refresh for one client id. If the client has no node yet,
        /// one is added under its site. Then all of that node's cells are rewritten from the client
        /// manager's current data.
        /// </summary>
        private void RefreshAllMonitorsOnLoad(object sender, MonitorClientUpdatedEventArgs args)
        {
            // The rest of the handler runs only when sxGeneralHelper.QueueSafeInvoke returns
            // false. It is given this control and the handler's own arguments.
            if (sxGeneralHelper.QueueSafeInvoke(this, sender, args))
            {
                return;
            }

            try
            {
                string monitorId = args.ClientId;
                WcfDorveTiaClientManager client;
                if (!(monitorId.IsNullOrEmpty()) &&
                     m_Manager.TryGetClientManager(monitorId, out client))
                {
                    //if we have the upload of DriveRole we need to handle the lastUploadTime in a different thread
                    if (client != null && client.HasUploadDriverRole)
                    {
                        // Only clients with HasUploadDriverRole trigger the organization-level
                        // upload query. It runs on a pool thread and ends by writing through the
                        // LastOrgUploadTime setter.
                        _ = Task.Factory.StartNew(() => UpdateOrgLastUploadTimeDescription(client));
                    }
                    Node monitorNode = findNode(eTreeNodeType.TREE_NODE_TYPE_MONITOR, monitorId, DataGridView.Nodes);

                    // Check if relevant monitor node was found
                    if (null == monitorNode && client.ClientConfig != null && !client.ClientConfig.ClusterSite.IsNullOrEmpty()) // Monitor may not be found is case its site hasn't refreshed it's monitors yet on their circumstances
                    {
                        // find suitable site node and add the monitor under it
                        string monitorSite = client.ClientConfig.ClusterSite;
                        // A monitor whose site node does not exist yet is not added by this
                        // refresh. A later refresh or add event can add it once the site node is
                        // there.
                        Node siteNode = findNode(eTreeNodeType.TREE_NODE_TYPE_SITE, monitorSite, DataGridView.Nodes);
                        if (null != siteNode) // Site node was found
                        {
                            monitorNode = AddMonitorToGrid(client, siteNode.Nodes, true);
                        }
                    }

                    // Check wether we found a node to refresh
                    if (null != monitorNode)
                    {
                        eObjectExternalTag extTag = monitorNode.Tag as eObjectExternalTag;
                        if (null != extTag)
                        {
                            MonitorBindedObject monitor = extTag._externalObjectReference as MonitorBindedObject;

                            if (null != monitor)
                            {
                                // The node text and the version and user cells are refreshed from
                                // the binding object and LoginInfo. Missing LoginInfo values
                                // become empty strings.
                                monitorNode.Text = monitor.ServerFQDN;

                                string version = String.Empty;
                                string userName = String.Empty;

                                if (null != client.LoginInfo)
                                {
                                    if (null != client.LoginInfo.MonitorVersion)
                                    {
                                        version = client.LoginInfo.MonitorVersion;
                                    }

                                    if (null != client.LoginInfo.MonitorAccountName)
                                    {
                                        userName = client.LoginInfo.MonitorAccountName;
                                    }
                                }

                                // call the async task that will handle the last upload time
                                _ = Task.Factory.StartNew(async () =>
                                {
                                    // The cell is captured before the task starts. The text is
                                    // filled once the upload-time query finishes, and is empty if
                                    // that query failed.
                                    Cell lastUploadCell = monitorNode.Cells[colLastUpload];
                                    lastUploadCell.Text = await GetNodeLastUploadTimeDescription(client);
                                });

                                monitorNode.Cells[monitorVersion].Text = version;
                                monitorNode.Cells[colUserName].Text = userName;
                                monitorNode.Cells[colRoles].Text = client?.Roles;

                                // The data-source cells hold hosted LinkLabels. The whole count
                                // text is made the link, so clicking it opens the data-sources
                                // dialog.
                                LinkLabel inbuondDataSourcesLabel = monitorNode.Cells[inboundDataSources].HostedControl as LinkLabel;
                                if (null != inbuondDataSourcesLabel)
                                {
                                    var inboundCountDescention = client.GetInboundDataSourcesState();
                                    LinkLabel_Text(inbuondDataSourcesLabel, inboundCountDescention, inboundCountDescention);
                                }
                                LinkLabel outbuondDataSourcesLabel = monitorNode.Cells[outboundDataSources].HostedControl as LinkLabel;
                                if (null != outbuondDataSourcesLabel)
                                {
                                    var outBoundCountDescription = client.GetOutboundDataSourcesState();
                                    LinkLabel_Text(outbuondDataSourcesLabel, outBoundCountDescription, outBoundCountDescription);
                                }
                                // Template is left empty when ClientConfig has none. Capacity is
                                // shown as text whenever ClientConfig exists.
                                string monitorTemplate = string.Empty;
                                string monitorCapcity = string.Empty;
                                if (null != client.ClientConfig)
                                {
                                    if (!String.IsNullOrEmpty(client.ClientConfig.ClusterTemplate))
                                    {
                                        monitorTemplate = client.ClientConfig.ClusterTemplate;
                                    }
                                    monitorCapcity = client.ClientConfig.ClusterNodeCapacity.ToString();
                                }

                                monitorNode.Cells[colTemplate].Text = monitorTemplate;
                                monitorNode.Cells[colCapacity].Text = monitorCapcity;
                            }
                        } // if (null != extTag)
                    } // if (null != monitorNode)
                } // if (! (monitorId.IsNullOrEmpty() ))
            }
            catch (Exception ex)
            {
                m_Log.Error("failed to refresh monitors by timer", ex);
            }
        }

        /// <summary>
        /// Hanlder for Monitor events
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void Manager_MonitorSiteAdded(object sender, MonitorSiteAddedEventArgs args)
        {
            // Adds a node for a newly reported site under the organization root, unless a node for
            // that site id is already present.
            if (sxGeneralHelper.QueueSafeInvoke(this, sender, args))
            {
                return;
            }

            // Site ids are compared without regard to case inside findNode, so an id that differs
            // only in case counts as already present.
            if (null != this.findNode(eTreeNodeType.TREE_NODE_TYPE_SITE, args.SiteId, DataGridView.Nodes))
            {
                // Site Node already exist, don't continue handling the event
                return;
            }

            ClusterSiteManager site;
            if (m_Manager.TryGetSiteManager(args.SiteId, out site))
            {
                Node orgNode = findNode(eTreeNodeType.TREE_NODE_TYPE_ORG_ROOT, "", DataGridView.Nodes);
                if (null != orgNode)
                {
                    AddSiteToGrid(site, orgNode.Nodes);
                }
            }
        }

        /// <summary>
        /// Removes the site node together with its monitor children, then asks listeners to
        /// refresh, subject to the 20-second throttle.
        /// </summary>
        private void Manager_MonitorSiteRemoved(object sender, MonitorSiteRemovedEventArgs args)
        {
            if (sxGeneralHelper.QueueSafeInvoke(this, sender, args))
            {
                return;
            }
            Node siteNode = findNode(eTreeNodeType.TREE_NODE_TYPE_SITE, args.SiteId, this.DataGridView.Nodes);
            if (siteNode != null)
            {
                siteNode.Remove();
            }
            OnShouldRefreshSites();
        }

        /// <summary>
        /// Has no body. It is subscribed in Init and unsubscribed in Dispose.
        /// </summary>
        private void Manager_MonitorConnected(object sender, MonitorConnectedEventArgs args)
        {
        }


        /// <summary>
        /// Removes the monitor's node and drops every binding object with a matching client id,
        /// comparing ids without regard to case.
        /// </summary>
        private void Manager_MonitorClientRemoved(object sender, MonitorClientRemovedEventArgs args)
        {
            if (sxGeneralHelper.QueueSafeInvoke(this, sender, args))
            {
                return;
            }

            // NB: ClientId is a string of '0000-00000-0000-000'
            Node monitorNode = findNode(eTreeNodeType.TREE_NODE_TYPE_MONITOR, args.ClientId.ToString(), DataGridView.Nodes);
            if (null != monitorNode)
            {
                monitorNode.Remove();
            }

            // After this, UpdateActionsColumnVisibility and Dispose no longer visit the removed
            // monitor's binding object.
            m_monitorBoundObjects.RemoveAll(monitor => string.Compare(monitor.ClientId, args.ClientId.ToString(), true) == 0);

        }

        /// <summary>
        /// Adds a node for a new monitor unless one exists already. MonitorClientUpdated can add
        /// the same monitor first, and the findNode check keeps the node from being added twice.
        /// </summary>
        private void Manager_MonitorClientAdded(object sender, MonitorClientAddedEventArgs args)
        {
            if (sxGeneralHelper.QueueSafeInvoke(this, sender, args))
            {
                return;
            }

            // Check if monitor node has been already added to the grid (by Manager_MonitorClientUpdated handler likely)
            if (null != findNode(eTreeNodeType.TREE_NODE_TYPE_MONITOR, args.ClientId, DataGridView.Nodes))
            {
                return;
            }

            WcfDorveTiaClientManager client;
            if (m_Manager.TryGetClientManager(args.ClientId, out client))
            {
                // find relevant site node
                string monitorClusterSite = client.ClientConfig.ClusterSite;
                if (monitorClusterSite != null)
                {
                    Node siteNode = findNode(eTreeNodeType.TREE_NODE_TYPE_SITE, monitorClusterSite, DataGridView.Nodes);
                    if (null != siteNode)
                    {
                        // The monitor's enabled state follows its site's managed state, the same
                        // rule that Init applies.
                        var isManaged = IsManagedByTheConsole(monitorClusterSite);
                        AddMonitorToGrid(client, siteNode.Nodes, isManaged);
                    }
                }
            }
        }

        /// <summary>
        /// Adds a node for a monitor that the manager knows but the grid lacks. Unlike
        /// MonitorClientAdded, it always passes managed = true.
        /// </summary>
        private void Manager_MonitorClientUpdated(object sender, MonitorClientUpdatedEventArgs args)
        {
            if (sxGeneralHelper.QueueSafeInvoke(this, sender, args))
            {
                return;
            }
            
            WcfDorveTiaClientManager client = null;

            // Check if monitor node has been already added to the grid (by Manager_MonitorClientAdded handler likely)
            if (null == findNode(eTreeNodeType.TREE_NODE_TYPE_MONITOR, args.ClientId, DataGridView.Nodes) && m_Manager.TryGetClientManager(args.ClientId, out client))
            {
                // find relevant site node
                string monitorClusterSite = client.ClientConfig.ClusterSite;
                if (monitorClusterSite != null)
                {
                    Node siteNode = findNode(eTreeNodeType.TREE_NODE_TYPE_SITE, monitorClusterSite, DataGridView.Nodes);
                    if (null != siteNode)
                    {
                        AddMonitorToGrid(client, siteNode.Nodes, true);
                    }
                }
            }
        }

        /// <summary>
        /// Forwards a change from a MonitorBindedObject to the overload that takes the node, after
        /// finding the node by the object's ClientId.
        /// </summary>
        private void MonitorBinding_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sxGeneralHelper.QueueSafeInvoke(this, sender, e))
            {
                return;
            }

            MonitorBindedObject monitor = sender as MonitorBindedObject;

            if (null != monitor)
            {
                Node monitorNode = this.findNode(eTreeNodeType.TREE_NODE_TYPE_MONITOR, monitor.ClientId, this.DataGridView.Nodes);
                if (null != monitorNode)
                {
                    MonitorBinding_PropertyChanged(monitorNode, e.PropertyName, monitor);
                }
            } // if (null != monitor)
        }

        /// <summary>
        /// Handles changes in MonitorBindedObject.
        /// 
        /// Called within the GUI thread so safe to make any changes to GUI objects from here.
        /// </summary>
        /// <param name="monitorNode"></param>
        /// <param name="propertyName"></param>
        /// <param name="monitor"></param>
        private void MonitorBinding_PropertyChanged(Node monitorNode, string propertyName, MonitorBindedObject monitor)
        {
            // Updates the cells of one monitor node for one changed property name.
            // AddMonitorToGrid and UpdateActionsColumnVisibility also call it directly to apply
            // "State".
            if (sxGeneralHelper.QueueSafeInvoke(this, monitorNode, propertyName, monitor))
            {
                return;
            }

            // Creates the per-node entry used to detect data-source count changes, so the
            // "MonitorConnectedDS" case can index it without a key check.
            if (!_lastDataSourcesCountDecriptionPerMonitor.ContainsKey(monitorNode))
            {
                _lastDataSourcesCountDecriptionPerMonitor.Add(monitorNode, string.Empty);
            }

            switch (propertyName)
            {
                case "State":
                    LinkLabel statusLabel = monitorNode.Cells[status].HostedControl as LinkLabel;
                    string statusLabel_Text = String.Empty;
                    string statusLabel_LinkText = string.Empty;

                    if (null != statusLabel)
                    {
                        // A monitor whose site is not managed by this console shows "No Access".
                        // The empty link text then leaves no clickable part.
                        if (!monitor.MonitorClientManager.IsManagedByTheConsole)
                        {
                            statusLabel_Text = "No Access";
                        }
                        else
                        {
                            // For example, State Running gives "Running (more details...)".
                            // LinkLabel_Text then makes only "more details..." the link, at index
                            // 9 with length 15.
                            statusLabel_Text = $"{monitor.State} (more details...)";
                            statusLabel_LinkText = "more details...";
                        }

                        LinkLabel_Text(statusLabel, statusLabel_Text, statusLabel_LinkText);
                    }

                    Cell actionCell = monitorNode.Cells[actions];
                    if (null != actionCell)
                    {
                        eObjectActionCell actionCell_Object = actionCell.Tag as eObjectActionCell;
                        if (null != actionCell_Object)
                        {
                            // Running, Started and PendingSetup show the Stop/Remove picture.
                            // Stopped shows Start/Remove and clears the Roles cell. Any other
                            // state leaves the Actions cell unchanged.
                            switch (monitor.MonitorClientManager.State)
                            {
                                case eMonitorStatus.PendingSetup:
                                case eMonitorStatus.Running:
                                case eMonitorStatus.Started:
                                    SetCellActions(actionCell_Object, eActionsColumnStates.ACTIONS_STOP_REMOVE_U_U);
                                    actionCell.StyleNormal = (ElementStyle)defaultPendingAction;
                                    monitorNode.Invalidate();
                                    break;

                                case eMonitorStatus.Stopped:
                                    SetCellActions(actionCell_Object, eActionsColumnStates.ACTIONS_START_REMOVE_U_U);
                                    actionCell.StyleNormal = (ElementStyle)cellImageUpperNA;
                                    monitorNode.Cells[colRoles].Text = string.Empty;
                                    monitorNode.Invalidate();
                                    break;

                                default:
                                    break;
                            }
                        }
                    }

                    break;

                case "StateDescription":
                    Cell stateDescriptionCell = monitorNode.Cells[detailsLink];
                    if(null != stateDescriptionCell)
                    {
                        LinkLabel stateDescriptionLinkLabel = stateDescriptionCell.HostedControl as LinkLabel;
                        if (null != stateDescriptionLinkLabel)
                        {
                            // Text containing "Configuration Disconnected" is replaced by a fixed
                            // hint, with only "Site's proxy settings" as the link. Clicking it
                            // opens the site configuration dialog through LinkLabel_LinkClicked.
                            if (monitor.StateDescription != null && monitor.StateDescription.Contains("Configuration Disconnected"))
                            {
                                LinkLabel_Text(stateDescriptionLinkLabel, "Configuration disconnected. If this issue persists, please check the Site's proxy settings or any networking issue (port 443).", "Site's proxy settings");
                            }
                            else
                            {
                                stateDescriptionCell.Text = monitor.StateDescription;
                                // Passing an empty link text puts a zero-length LinkArea at index
                                // 0, because IndexOf with an empty string returns 0.
                                LinkLabel_Text(stateDescriptionLinkLabel, monitor.StateDescription, "");
                            }

                        }
                    }
                    break;

                case "MonitorImageState":
                    // The node picture follows the monitor's image state, whose numeric value
                    // indexes the shared image list filled in the constructor.
                    monitorNode.ImageIndex = (int)monitor.MonitorImageStateEnum;
                    break;

                case "MonitorConnectedDS":
                    LinkLabel inbuondDataSourcesLabel = monitorNode.Cells[inboundDataSources].HostedControl as LinkLabel;
                    if (null != inbuondDataSourcesLabel)
                    {
                        var inboundDataCounDescention = monitor.MonitorClientManager.GetInboundDataSourcesState();
                        LinkLabel_Text(inbuondDataSourcesLabel, inboundDataCounDescention, inboundDataCounDescention);
                        // The inbound and outbound texts are both compared with, and written to,
                        // the same per-node entry, so the entry holds whichever text was stored
                        // last. Each detected change calls OnShouldRefreshSites, whose 20-second
                        // throttle limits how often the event is raised.
                        if (!_lastDataSourcesCountDecriptionPerMonitor[monitorNode].Equals(inboundDataCounDescention))
                        {
                            _lastDataSourcesCountDecriptionPerMonitor[monitorNode] = inboundDataCounDescention;
                            OnShouldRefreshSites();
                        }
                    }
                    LinkLabel outbuondDataSourcesLabel = monitorNode.Cells[outboundDataSources].HostedControl as LinkLabel;
                    if (null != outbuondDataSourcesLabel)
                    {
                        var outBoundCountDecriptionCount = monitor.MonitorClientManager.GetOutboundDataSourcesState();
                        LinkLabel_Text(outbuondDataSourcesLabel, outBoundCountDecriptionCount, outBoundCountDecriptionCount);
                        if (!_lastDataSourcesCountDecriptionPerMonitor[monitorNode].Equals(outBoundCountDecriptionCount))
                        {
                            _lastDataSourcesCountDecriptionPerMonitor[monitorNode] = outBoundCountDecriptionCount;
                            OnShouldRefreshSites();
                        }
                    }          
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Finds node of the EXACT type <paramref name="nodeType"/> and ID <paramref name="id"/> (passed as string) 
        /// in node collection <paramref name="nodes"/>. Used for Organisation, Site and Monitor nodes.
        /// </summary>
        /// <param name="nodeType"></param>
        /// <param name="id"></param>
        /// <param name="nodes"></param>
        /// <returns></returns>
        private Node findNode(eTreeNodeType nodeType, string id, NodeCollection nodes)
        {
            // Depth-first search that checks a node's children before the node itself, and returns
            // the first match. The organization root matches by type alone. Other types also need
            // the id to match without regard to case. Returns null when nothing matches.
            foreach (Node node in nodes)
            {
                Node nodeFound = findNode(nodeType, id, node.Nodes);
                if (nodeFound != null)
                {
                    return nodeFound;
                }

                if (node.Tag is eObjectExternalTag)
                {
                    eObjectExternalTag tag = (eObjectExternalTag)node.Tag;

                    if (tag.nodeType == nodeType)
                    {
                        if (nodeType == eTreeNodeType.TREE_NODE_TYPE_ORG_ROOT)
                        {
                            return node;
                        }

                        if (string.Compare(tag.nodeId, id, true) == 0)
                        {
                            return node;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Finds nodes of the type <paramref name="nodeType"/> in node collection <paramref name="nodes"/>
        /// </summary>
        /// <param name="nodeType"></param>
        /// <param name="nodes"></param>
        /// <returns></returns>
        private List<Node> FindNodes(eTreeNodeType nodeType, NodeCollection nodes)
        {
            // Collects every node of the given type in the subtree, listing children before their
            // parent.
            List<Node> foundNodes = new List<Node>();

            foreach (Node node in nodes)
            {
                foundNodes.AddRange(FindNodes(nodeType, node.Nodes));

                if (node.Tag is eObjectExternalTag)
                {
                    if (((eObjectExternalTag)node.Tag).nodeType == nodeType)
                    {
                        foundNodes.Add(node);
                    }
                }
            }
            return foundNodes;
        }

        /// <summary>
        /// Refreshes all relevant data in DataGridView
        /// </summary>
        /// <param name="siteId"></param>
        /// <param name="monitorId"></param>
        /// <param name="msr"></param>
        public void RefreshUI(string siteId, string monitorId, MonitorStatusResponse msr)
        {
            // Public refresh from a MonitorStatusResponse. It does nothing when msr is null and
            // logs any exception instead of throwing. A missing monitor node is created under the
            // site given by siteId.
            try
            {
                if (null != msr)
                {
                    // grid refresh
                    Node monitorNode = findNode(eTreeNodeType.TREE_NODE_TYPE_MONITOR, monitorId, DataGridView.Nodes);
                    // If for some reason yet unknown node is not found - handle the monitor here
                    if (null == monitorNode)
                    {
                        WcfDorveTiaClientManager client;

                        // Unlike the timer refresh, the site is taken from the siteId argument
                        // rather than from the client's configuration.
                        if (m_Manager.TryGetClientManager(monitorId, out client))
                        {
                            Node siteNode = findNode(eTreeNodeType.TREE_NODE_TYPE_SITE, siteId, DataGridView.Nodes);
                            if (null != siteNode) // Site node was found
                            {
                                monitorNode = AddMonitorToGrid(client, siteNode.Nodes, true);
                            }
                        }
                    }

                    if (null != monitorNode)
                    {
                        eObjectExternalTag extTag = monitorNode.Tag as eObjectExternalTag;
                        if (null != extTag)
                        {
                            MonitorBindedObject monitor = extTag._externalObjectReference as MonitorBindedObject;

                            if (null != monitor)
                            {
                                monitorNode.Text = monitor.ServerFQDN;

                                string version = String.Empty;
                                string userName = String.Empty;
                                
                                // The version and user name come from the response's login info.
                                // They fall back to empty strings.
                                if (null != msr.LoginInfo)
                                {
                                    if (null != msr.LoginInfo.LoginInfo.MonitorVersion)
                                    {
                                        version = msr.LoginInfo.MonitorVersion;
                                    }

                                    if (null != msr.LoginInfo.LoginInfo.MonitorAccountName)
                                    {
                                        userName = msr.LoginInfo.LoginInfo.MonitorAccountName;
                                    }
                                }

                                monitorNode.Cells[monitorVersion].Text = version;
                                monitorNode.Cells[colUserName].Text = userName;

                                LinkLabel inbuondDataSourcesLabel = monitorNode.Cells[inboundDataSources].HostedControl as LinkLabel;
                                if (null != inbuondDataSourcesLabel)
                                {
                                    string inboudCountDescription = String.Empty;
                                    WcfDorveTiaClientManager client;
                                    // The data-source counts are read from the manager's current
                                    // client, not from the response. An unknown client gives empty
                                    // link text.
                                    if (m_Manager.TryGetClientManager(monitorId, out client)) 
                                    {
                                        inboudCountDescription = client.GetInboundDataSourcesState();
                                    }

                                    LinkLabel_Text(inbuondDataSourcesLabel, inboudCountDescription, inboudCountDescription);
                                }
                                LinkLabel outbuondDataSourcesLabel = monitorNode.Cells[outboundDataSources].HostedControl as LinkLabel;
                                if (null != outbuondDataSourcesLabel)
                                {
                                    string outboundCountDescription = String.Empty;
                                    WcfDorveTiaClientManager client;
                                    if (m_Manager.TryGetClientManager(monitorId, out client))
                                    {
                                        outboundCountDescription = client.GetOutboundDataSourcesState();
                                    }

                                    LinkLabel_Text(outbuondDataSourcesLabel, outboundCountDescription, outboundCountDescription);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_Log.Error("failed to refresh monitors", ex);
            }
        }

        /// <summary>
        /// Returns the monitors whose configured ClusterSite equals the site id, ignoring case, in
        /// their original order.
        /// </summary>
        private List<WcfDorveTiaClientManager> getRelevantMonitors(string additionalMonitorClusterSite, WcfDorveTiaClientManager[] monitorClients)
        {
            List<WcfDorveTiaClientManager> clientList = new List<WcfDorveTiaClientManager>();

            foreach (WcfDorveTiaClientManager client in monitorClients)
            {
                if (String.Compare(client.ClientConfig.ClusterSite, additionalMonitorClusterSite, true) == 0)
                {
                    clientList.Add(client);
                }
            }

            return clientList;
        }

        /// <summary>
        /// Has no body. Calling it leaves the grid unchanged.
        /// </summary>
        public void Reset()
        {
        }

        /// <summary>
        /// Re-applies managed or unmanaged state to every site node and its direct monitor
        /// children, then refreshes the action cells and "No Access" texts through
        /// UpdateActionsColumnVisibility.
        /// </summary>
        private void UpdateManagingSitesStatus()
        {
            foreach (ClusterSiteManager site in m_Manager.GetSites())
            {
                Node node = findNode(eTreeNodeType.TREE_NODE_TYPE_SITE, site.Id, DataGridView.Nodes);
                if (node != null)
                {
                    bool nodeEnabled = IsManagedByTheConsole(site.Id);
                    SetNodeStatus(node, nodeEnabled);

                    foreach (Node nodeChild in node.Nodes)
                    {
                        SetNodeStatus(nodeChild, nodeEnabled);
                    }
                }
            }
            UpdateActionsColumnVisibility();
        }

        /// <summary>
        /// Outside independent-site mode every site is managed. Inside it, only the site whose id
        /// equals ConsoleSiteId, ignoring case, is managed.
        /// </summary>
        private bool IsManagedByTheConsole(string culsterId)
        {
            if (_independentSitesHelper.IsIndependentSiteMode &&
                !culsterId.Equals(_independentSitesHelper.ConsoleSiteId, StringComparison.InvariantCultureIgnoreCase))
            {
                return false;
            }

            return true;
        }

        private void SetNodeStatus(Node node, bool enabled)
        {
            node.Enabled = enabled;
            if (node != null)
            {
                // Every cell, and every hosted LinkLabel, is enabled or disabled together with the
                // node, so the links of an unmanaged monitor stop responding to clicks.
                foreach (Cell cellColumn in node.Cells)
                {
                    cellColumn.Enabled = enabled;
                    if (cellColumn.HostedControl != null)
                    {
                        cellColumn.HostedControl.Enabled = enabled;
                    }
                }
            }
        }


        /// <summary>
        /// Builds the monitor's Last Upload text and feeds the newest time into the organization
        /// total through LastOrgUploadTime. Any exception is logged as a warning, and the text
        /// returned is then empty.
        /// </summary>
        private async Task<string> GetNodeLastUploadTimeDescription(WcfDorveTiaClientManager monitor) 
        {
            var nodeLastUploadTimeDescription = string.Empty;
            try
            {
                // The blocking GetLastUploadTime call runs on a pool thread, so the await does not
                // hold up the caller.
                GetLastUploadTimeResponse lastUploadTimeResponse = await Task.Factory.StartNew(() =>
                    monitor.GetLastUploadTime(new GetLastUploadTimeRequest()));

                if (m_Log.IsDebugEnabled)
                {
                    m_Log.Debug($"GetNodeLastUploadTimeDescription - res=" + JsonConvert.SerializeObject(lastUploadTimeResponse, Formatting.Indented));
                }

                // A null response or an empty activity list gives "No upload activity".
                if (lastUploadTimeResponse == null || lastUploadTimeResponse.LastUploadTimeByActivityType?.Count == 0) 
                {
                    return NO_UPLOAD_ACTIVITY;
                }

                // One "type: time" entry per activity, joined with ", ". For example, entries A at
                // time T and B at DateTime.MinValue give "A: <T in local time>, B: No upload
                // activity".
                nodeLastUploadTimeDescription = lastUploadTimeResponse.LastUploadTimeByActivityType.Select(x => $"{x.Item1}: {(x.Item2 != DateTime.MinValue ? x.Item2.ToLocalTime().ToString() : NO_UPLOAD_ACTIVITY)}").Aggregate((x, y) => x + ", " + y);
                // Monitor nodes feed the organization cell too. The setter keeps only the latest
                // time it has seen.
                LastOrgUploadTime = GetLastUploadTime(lastUploadTimeResponse);
            }
            catch (Exception ex)
            {
                m_Log.Warn("GetNodeLastUploadTimeDescription: failed to get node's last upload time description, ex.Message = " + ex.Message);
            }

            return nodeLastUploadTimeDescription; 
        }

        /// <summary>
        /// Queries organization-level upload times with isOrg set. It stores the first entry's
        /// time, or MinValue when the response is empty, in LastOrgUploadTime. Failures are only
        /// logged at debug level.
        /// </summary>
        private async Task UpdateOrgLastUploadTimeDescription(WcfDorveTiaClientManager monitor)
        {
            try
            {
                var lastUploadTimeResponse = await Task.Factory.StartNew(() =>
                    monitor.GetLastUploadTime(new GetLastUploadTimeRequest() { isOrg = true }));

                if (m_Log.IsDebugEnabled)
                {
                    m_Log.Debug($"UpdateOrgLastUploadTimeDescription - res=" + JsonConvert.SerializeObject(lastUploadTimeResponse, Formatting.Indented));
                }
                if (lastUploadTimeResponse == null || lastUploadTimeResponse.LastUploadTimeByActivityType?.Count == 0)
                {
                    LastOrgUploadTime = DateTime.MinValue;
                }
                else
                {
                    // Only the first entry of the list is used. Later entries are logged but not
                    // compared.
                    LastOrgUploadTime = lastUploadTimeResponse.LastUploadTimeByActivityType[0].Item2.ToLocalTime();
                    if (m_Log.IsDebugEnabled)
                    {
                        m_Log.Debug($"UpdateOrgLastUploadTimeDescription - res.LastUploadTimeByActivityType[0].Item2.ToLocalTime()={lastUploadTimeResponse.LastUploadTimeByActivityType[0].Item2.ToLocalTime()}");
                    }
                }
            }
            catch (Exception ex)
            {
                m_Log.Debug("UpdateOrgLastUploadTimeDescription - failed to get last upload time, ex.message = " + ex.Message);
            }
        }

        /// <summary>
        /// Returns the latest time across all activity entries, converted to local time. For
        /// example, entries at 08:00 and 09:30 UTC give 09:30 UTC in local time.
        /// </summary>
        private static DateTime GetLastUploadTime(GetLastUploadTimeResponse data)
        {
            DateTime last = DateTime.MinValue;
            foreach (var x in data.LastUploadTimeByActivityType)
            {
                if (x.Item2 > last)
                {
                    last = x.Item2;
                }
            }

            return last.ToLocalTime();
        }

        /// <summary>
        /// Shows tooltip for node's Actions cell
        /// It's mandatory to move over to the cell boundaries to show the Tooltip
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMonitorCellHover(object sender, EventArgs e)
        {
            // Hover handler for every node. Text cells get a tooltip only when their text is
            // truncated. For a monitor's Actions cell, a hint is shown for whichever of the two
            // 18-pixel buttons is under the pointer.
            Node node = sender as Node;

            if (null != node)
            {
                eObjectExternalTag extTag = node.Tag as eObjectExternalTag;

                if (extTag != null)
                {
                    // The screen position is turned into this control's client coordinates. The
                    // tree is docked to fill the control from (0,0), so these are also the tree's
                    // coordinates.
                    Point dataGridMousePosition = this.PointToClient(Control.MousePosition);
                    Cell cellUnderMouse = node.GetCellAt(dataGridMousePosition.X, dataGridMousePosition.Y);

                    if (null != cellUnderMouse)
                    {
                        // An empty name belongs to the tree column's own cell, which addNode gives
                        // no name.
                        if (cellUnderMouse.Name == "" ||
                            cellUnderMouse.Name == monitorVersion || //Version
                            cellUnderMouse.Name == detailsLink || // get addition info about the monitor by clicking on the status 
                            cellUnderMouse.Name == colUserName || //Users
                            cellUnderMouse.Name == colTemplate || //Template
                            cellUnderMouse.Name == colCapacity || //Capacity
                            cellUnderMouse.Name == colRoles) //Roles
                        {

                            SetToolTip(cellUnderMouse);
                            return;
                        }

                        if (extTag.nodeType == eTreeNodeType.TREE_NODE_TYPE_MONITOR)
                        {
                            if (cellUnderMouse.Name == actions) //ACtion column and item is a monitor
                            {
                                eObjectActionCell actionCell_Object = cellUnderMouse.Tag as eObjectActionCell;

                                if (null != actionCell_Object && 
                                    actionCell_Object._nodeCellType == eTreeCellType.TREE_CELL_TYPE_BUTTON)
                                {
                                    // The first button covers 18×18 pixels starting 2 pixels
                                    // inside the cell. For a cell at Left 500 and Top 40 that is x
                                    // 502–519 and y 42–59.
                                    Rectangle ctlR = new Rectangle(cellUnderMouse.Bounds.Left + 2, cellUnderMouse.Bounds.Top + 2, 18, 18);

                                    if (ctlR.Contains(dataGridMousePosition.X, dataGridMousePosition.Y) == true)
                                    {
                                        // Only the idle Start state gives "Starts". Every other
                                        // state, pressed ones included, gives "Stops".
                                        if (GetActionState(actionCell_Object) == eActionsColumnStates.ACTIONS_START_REMOVE_U_U)
                                        {
                                            _toolTip.Show("Starts the Monitor", this, ctlR.Right + 2, ctlR.Bottom + 2, 1500);
                                            return;
                                        }
                                        else
                                        {
                                            _toolTip.Show("Stops the Monitor", this, ctlR.Right + 2, ctlR.Bottom + 2, 1500);
                                            return;
                                        }
                                    }

                                    // The second (Remove) button sits ACTION_CELLS_MARGIN (20)
                                    // pixels to the right of the first. In the example above it
                                    // covers x 522–539.
                                    Rectangle ctlRR = new Rectangle(cellUnderMouse.Bounds.Left + ACTION_CELLS_MARGIN + 2, cellUnderMouse.Bounds.Top + 2, 18, 18);

                                    if (ctlRR.Contains(dataGridMousePosition.X, dataGridMousePosition.Y) == true)
                                    {
                                        _toolTip.Show("Removes the Monitor", this, ctlRR.Right + 2, ctlRR.Bottom + 2, 1500);
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns on the cell tooltip only when the text, measured in the tree's font, is wider than
        /// the text area plus 8 pixels. For example, a width of 130 against a 100-pixel area gives
        /// 130 &gt; 108, so the tooltip is shown.
        /// </summary>
        private void SetToolTip(Cell cell)
        {
            if (cell != null && cell.Text.Length > 0)
            {
                Graphics g = this.CreateGraphics();
                Size sz = g.MeasureString(cell.Text, DataGridView.Font).ToSize();
                g.Dispose();
                int cellMaxSize = cell.TextBounds.Width + 8;
                if (sz.Width > cellMaxSize)
                {
                    cell.Tooltip = cell.Text;
                    cell.ShowToolTips = true;
                }
                else
                {
                    cell.ShowToolTips = false;
                }
            }
        }

        /// <summary>
        /// Method will create a Site node from given ClusterSite entity
        /// And update the relevant fields under that node.
        /// </summary>
        /// <param name="site">ClusterSite entity to reflect and use as a node</param>
        /// <param name="nodeColl">Node collection to add the site node to.</param>
        /// <returns>the newly created node.</returns>
        private Node AddSiteToGrid(ClusterSiteManager site, NodeCollection nodeColl)
        {
            // Site nodes get the placeholder text cells but not the Last Upload cell. Their tag
            // holds the ClusterSiteManager that LinkLabel_LinkClicked later reads as the parent of
            // a monitor.
            return addNode(
                    new eObjectExternalTag(eTreeNodeType.TREE_NODE_TYPE_SITE, site.Id, site),
                    site.Name,
                    (int)eSharedImageList.SHARED_IMAGE_SITE,
                    nodeColl,
                    eNodeExpandVisibility.Visible,
                    true, // Create cells for this node
                    false // Do not save last upload time description.
                    );
        }

        /// <summary>
        /// The cleanup runs only when disposing and the designer container exists. Binding handlers
        /// are removed first, then manager and engine handlers, so none of them calls back into a
        /// disposed control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && m_Components != null)
            {
                foreach (MonitorBindedObject monitor in m_monitorBoundObjects)
                {
                    monitor.PropertyChanged -= MonitorBinding_PropertyChanged;
                }
                m_monitorBoundObjects.Clear();

                m_Components.Dispose();

                if (null != m_Manager)
                {
                    // Sets the manager's refresh interval to 30 000 ms (30 s) when the grid goes
                    // away.
                    m_Manager.RefreshMonitorsInterval = 30 * 1000; //30 seconds in ms

                    m_Manager.MonitorConnected -= Manager_MonitorConnected;
                    m_Manager.MonitorClientRemoved -= Manager_MonitorClientRemoved;
                    m_Manager.MonitorClientAdded -= Manager_MonitorClientAdded;
                    m_Manager.MonitorSiteRemoved -= Manager_MonitorSiteRemoved;
                    m_Manager.MonitorSiteAdded -= Manager_MonitorSiteAdded;
                    m_Manager.MonitorClientUpdated -= Manager_MonitorClientUpdated;
                    m_Manager.MonitorRefreshTimer -= RefreshAllMonitorsOnLoad;
                }

                // OBSERVER  
                if (null != m_ConsoleEngine && null != m_ConsoleEngine.ComputersComponent)
                {
                    m_ConsoleEngine.ComputersComponent.ComputersUpdated -= consoleEngine_ComputersUpdated;
                }
               
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Method will create a Monitor node from given monitor client
        /// And update the relevant fields under that node.
        /// </summary>
        /// <param name="client">Monitor client to reflect and use as a node.</param>
        /// <param name="nodeColl">Node collection to add the monitor node to.</param>
        /// <param name="siteIsManagedByTheconsole">Whether the monitor's site is managed by this console.</param>
        /// <returns>the newly created node.</returns>
        private Node AddMonitorToGrid(WcfDorveTiaClientManager client, NodeCollection nodeColl, bool siteIsManagedByTheconsole = true)
        {
            // Creates the binding object, the node and all the monitor's cells. The binding
            // object's PropertyChanged is wired to MonitorBinding_PropertyChanged so later changes
            // rewrite this node.
            MonitorBindedObject bindingSampleObject = new MonitorBindedObject(client);
            
            // The binding object is stored so that Dispose and MonitorClientRemoved can find it,
            // and so that UpdateActionsColumnVisibility can visit it.
            bindingSampleObject.PropertyChanged += MonitorBinding_PropertyChanged;

            m_monitorBoundObjects.Add(bindingSampleObject);

            // createCells is false because monitor nodes get their own cell kinds below: link
            // cells for status, details and data sources, and a button cell for Actions.
            Node node = addNode(new eObjectExternalTag(eTreeNodeType.TREE_NODE_TYPE_MONITOR, client.ClientId, bindingSampleObject),
                        bindingSampleObject.ServerFQDN,
                        (int)bindingSampleObject.MonitorImageStateEnum,
                        nodeColl,
                        eNodeExpandVisibility.Hidden,
                        false,
                        siteIsManagedByTheconsole: siteIsManagedByTheconsole);

            string version = String.Empty;
            string userName = String.Empty;

            if (null != client.LoginInfo)
            {
                if (null != client.LoginInfo.MonitorVersion)
                {
                    version = client.LoginInfo.MonitorVersion;
                }

                if (null != client.LoginInfo.MonitorAccountName)
                {
                    userName = client.LoginInfo.MonitorAccountName;
                }
            }

            // Cells take their place by position, so this order must follow the column order in
            // InitializeComponent: Status, Details, Version, Inbound, Outbound, Username, Last
            // Upload, Actions, Template, Capacity, Roles.
            addNodeCell(node, status, new eObjectActionCell(status, eTreeCellType.TREE_CELL_TYPE_LINK, string.Empty));
            addNodeCell(node, detailsLink, new eObjectActionCell(detailsLink, eTreeCellType.TREE_CELL_TYPE_LINK, string.Empty));

            addNodeCell(node, monitorVersion, new eObjectActionCell(monitorVersion, eTreeCellType.TREE_CELL_TYPE_TEXT, version));

            Cell inboundDataSourcesCell = addNodeCell(node, inboundDataSources, new eObjectActionCell(inboundDataSources, eTreeCellType.TREE_CELL_TYPE_LINK, string.Empty));
            if (null != inboundDataSourcesCell)
            {
                LinkLabel label = inboundDataSourcesCell.HostedControl as LinkLabel;
                if (null != label)
                {
                    var conDescription = client.GetInboundDataSourcesState();
                    LinkLabel_Text(label, conDescription, conDescription);
                }

            }

            Cell outboundDataSourcesCell = addNodeCell(node, outboundDataSources, new eObjectActionCell(outboundDataSources, eTreeCellType.TREE_CELL_TYPE_LINK, string.Empty));
            if (null != outboundDataSourcesCell)
            {
                LinkLabel label = outboundDataSourcesCell.HostedControl as LinkLabel;
                if (null != label)
                {
                    var conDescription = client.GetOutboundDataSourcesState();
                    LinkLabel_Text(label, conDescription, conDescription);
                }

            }

            addNodeCell(node, colUserName, new eObjectActionCell(colUserName, eTreeCellType.TREE_CELL_TYPE_TEXT, userName));
            addNodeCell(node, colLastUpload, new eObjectActionCell(colLastUpload, eTreeCellType.TREE_CELL_TYPE_TEXT, NO_UPLOAD_ACTIVITY));

            // The button cell starts in idle Start/Remove or idle Stop/Remove, depending on
            // whether the monitor is running now.
            eActionsColumnStates initialActionState = (bindingSampleObject.IsRunning ? eActionsColumnStates.ACTIONS_STOP_REMOVE_U_U : eActionsColumnStates.ACTIONS_START_REMOVE_U_U);
            addNodeCell(node, actions, new eObjectActionCell(actions, eTreeCellType.TREE_CELL_TYPE_BUTTON, new object[] { initialActionState }));

            string monitorTemplate = string.Empty;
            string monitorCapcity = string.Empty;
            if (null != client.ClientConfig)
            {
                if (!String.IsNullOrEmpty(client.ClientConfig.ClusterTemplate))
                {
                    monitorTemplate = client.ClientConfig.ClusterTemplate;
                }
                monitorCapcity = client.ClientConfig.ClusterNodeCapacity.ToString();
            }

            addNodeCell(node, colTemplate , new eObjectActionCell(colTemplate, eTreeCellType.TREE_CELL_TYPE_TEXT, monitorTemplate));
            addNodeCell(node, colCapacity ,  new eObjectActionCell(colCapacity, eTreeCellType.TREE_CELL_TYPE_TEXT, monitorCapcity));
            addNodeCell(node, colRoles, new eObjectActionCell(colRoles, eTreeCellType.TREE_CELL_TYPE_TEXT, client.Roles));

            // Applies the status text, action picture and details text right away instead of
            // waiting for the first PropertyChanged.
            MonitorBinding_PropertyChanged(node, "State", bindingSampleObject);
            MonitorBinding_PropertyChanged(node, "StateDescription", bindingSampleObject);

            return node;
        }

        /// <summary>
        /// For every bound monitor, recomputes whether its site is managed, stores that on the
        /// client manager, enables or disables its node, and re-applies "State" so the status and
        /// action cells match.
        /// </summary>
        private void UpdateActionsColumnVisibility()
        {
            using (List<MonitorBindedObject>.Enumerator monitor = m_monitorBoundObjects.GetEnumerator())
            {
                while (monitor.MoveNext())
                {
                    var currentMonitor = monitor.Current;
                    // The configuration model is found by exact client id equality, unlike the
                    // case-insensitive lookups in findNode.
                    var monitorClientConfigModel = m_ConsoleEngine.MonitorClientsComponent.Model.FirstOrDefault(x => x.ClientId == currentMonitor.ClientId);
                    var monitorSiteIsManaged = IsManagedByTheConsole(monitorClientConfigModel.ClusterSite);

                    Node monitorNode = findNode(eTreeNodeType.TREE_NODE_TYPE_MONITOR, currentMonitor.ClientId, DataGridView.Nodes);

                    WcfDorveTiaClientManager monitorClient;
                    m_Manager.TryGetClientManager(monitorClientConfigModel.ClientId, out monitorClient);
                    // The flag is set on the manager's client object because the "State" handling
                    // reads it through MonitorClientManager.
                    monitorClient.IsManagedByTheConsole = monitorSiteIsManaged;

                    if (monitorNode != null)
                    {
                        SetNodeStatus(monitorNode, monitorSiteIsManaged);
                    }

                    eObjectExternalTag extTag = monitorNode?.Tag as eObjectExternalTag;

                    if (null != extTag)
                    {
                        MonitorBindedObject monitor2 = extTag._externalObjectReference as MonitorBindedObject;
                        // Re-running "State" switches the status text to or from "No Access" after
                        // the managed state changes.
                        MonitorBinding_PropertyChanged(monitorNode, "State", monitor2);
                    }
                }
            }
        }

        /// <summary>
        /// Tree node expanding handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeGlobal_BeforeExpand(object sender, AdvTreeNodeCancelEventArgs e)
        {
        }

        /// <summary>
        /// Called for every mouse down and mouse up on a node. It finds the cell under the pointer
        /// and, if that is an Actions button area, passes whether this was a press and which button
        /// to UpdateActionsCell.
        /// </summary>
        void LastNode_Unclicked(Node node, Cell cellMouseOver, bool leftButtonClicked, int x = 0, int y = 0)
        {
            if (null == cellMouseOver)
            {
                cellMouseOver = node.GetCellAt(x, y);
            }

            if (cellMouseOver != null)
            {
                if (cellMouseOver.Name == actions) //Actions
                {
                    eObjectActionCell actionCell_Object = cellMouseOver.Tag as eObjectActionCell;

                    if (null != actionCell_Object && 
                        actionCell_Object._nodeCellType == eTreeCellType.TREE_CELL_TYPE_BUTTON)
                    {
                        // Clicks are tested against the same two 18×18 rectangles that
                        // OnMonitorCellHover uses. The second rectangle, 20 pixels to the right,
                        // is reported as the upper action, and that means Remove.
                        Rectangle ctlR = new Rectangle(cellMouseOver.Bounds.Left + 2, cellMouseOver.Bounds.Top + 2, 18, 18);

                        if (ctlR.Contains(x, y))
                        {
                            UpdateActionsCell(node, cellMouseOver, actionCell_Object, leftButtonClicked, false);
                        }
                        else
                        {
                            Rectangle ctlRR = new Rectangle(cellMouseOver.Bounds.Left + ACTION_CELLS_MARGIN + 2, cellMouseOver.Bounds.Top + 2, 18, 18);
                            if (ctlRR.Contains(x, y))
                            {
                                UpdateActionsCell(node, cellMouseOver, actionCell_Object, leftButtonClicked, true);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Decides whether a requested action may run. Any action is refused while the manager
        /// reports an ongoing operation for the monitor. Start and stop are refused only for a
        /// monitor that is not running and is Unreachable. Remove is refused only while it is
        /// Uninstalling. Redeploy is always allowed.
        /// </summary>
        bool MonitorUserActionsConfirmation(MonitorBindedObject monitorBinded, eDoMonitorActionOptions actionRequest)
        {
            if (monitorBinded != null)
            {
                WcfDorveTiaClientManager monitor = monitorBinded.MonitorClientManager;
                if (monitor != null)
                {
                    eMonitorStatus monitorStatus = monitor.State;

                    if (m_Manager.HasOnGoingOperation(monitorBinded.ClientId))
                    {
                        return false;
                    }

                    // This reduces to "running, or not Unreachable". For example, IsRunning false
                    // with state Stopped still allows start and stop.
                    bool isRunningState = (monitor.IsRunning ||
                                                         (!monitor.IsRunning && monitorStatus != eMonitorStatus.Unreachable));
                    bool isUninstalling = monitor.State != eMonitorStatus.Uninstalling;

                    switch (actionRequest)
                    {
                        case eDoMonitorActionOptions.RedeployMonitor:
                            {
                                return true;
                            }

                        case eDoMonitorActionOptions.StartMonitor:
                        case eDoMonitorActionOptions.StopMonitor:
                            {
                                return isRunningState;
                            }

                        case eDoMonitorActionOptions.RemoveMonitor:
                            {
                                return isUninstalling;
                            }

                        default:
                            break;
                    }
                }
            }

            return false;
        }

        eActionsColumnStates GetActionState(eObjectActionCell actionCell)
        {
            // Keeps only the low six bits of the stored state, the part that selects the picture.
            // Missing content gives ACTIONS_UNDEFINED. Unboxing with the cast works whether [0]
            // holds the enum or the int that SetCellActions stores.
            return (actionCell != null && null != actionCell._cellContent) ?
                ((eActionsColumnStates)actionCell._cellContent[0] & eActionsColumnStates.ACTIONS_MASK_ACTIONS) :
                eActionsColumnStates.ACTIONS_UNDEFINED;
        }

        void SetCellActions(eObjectActionCell actionCell, eActionsColumnStates actionState)
        {
            if (actionCell != null && actionCell._cellContent != null)
            {
                // Replaces the low six bits and keeps any higher flag bits. For example, a stored
                // 66 (START_REMOVE_U_U 2 plus LEFT_DIS 64) set to STOP_REMOVE_U_U gives (66 & ~63)
                // | 5 = 69, and GetActionState then reads 69 & 63 = 5.
                int v = ((int)actionCell._cellContent[0] & ~(int)eActionsColumnStates.ACTIONS_MASK_ACTIONS) | (int)actionState;
                actionCell._cellContent[0] = v;
            }
        }

        /// <summary>
        /// A press on an idle state switches to the matching pressed picture and runs the action. A
        /// release on a pressed state returns to the idle picture for the same Start or Stop
        /// family. Presses on pressed states, and releases on idle states, change nothing.
        /// </summary>
        private void UpdateActionsCell(Node node, Cell cell, eObjectActionCell actionCell, bool leftButtonClicked, bool upperActionClicked)
        {
            if (null != cell && actionCell != null && null != node)
            {
                eActionsColumnStates currState = GetActionState(actionCell);
                if (currState == eActionsColumnStates.ACTIONS_UNDEFINED)
                {
                    return;
                }

                if ((currState & eActionsColumnStates.ACTIONS_DIS) != 0 ||
                     (currState & eActionsColumnStates.ACTIONS_LEFT_DIS) != 0 ||
                     (currState & eActionsColumnStates.ACTIONS_RIGHT_DIS) != 0)
                {
                    return;
                }
                
                ImageElementStyle cellStyle = null;

                switch (currState)
                {
                    case eActionsColumnStates.ACTIONS_START_REMOVE_U_U:
                        if (upperActionClicked)
                        {
                            SetCellActions(actionCell, eActionsColumnStates.ACTIONS_START_REMOVE_U_D);
                            cellStyle = cellImageClicked;
                            cellImageLastClicked = node;
                            doMonitorAction(node, eDoMonitorActionOptions.RemoveMonitor, cell, actionCell);
                        }
                        else
                        {
                            SetCellActions(actionCell, eActionsColumnStates.ACTIONS_START_REMOVE_D_U);
                            cellStyle = cellImageUnderMouse;
                            cellImageLastClicked = node;
                            doMonitorAction(node, eDoMonitorActionOptions.StartMonitor, cell, actionCell);
                        }

                        break;

                    // On release, both pressed Start variants return to the idle Start picture and
                    // forget the pressed node.
                    case eActionsColumnStates.ACTIONS_START_REMOVE_U_D:
                        if (leftButtonClicked == false)
                        {
                            SetCellActions(actionCell, eActionsColumnStates.ACTIONS_START_REMOVE_U_U);
                            cellStyle = cellImageUpperNA;
                            cellImageLastClicked = null;
                        }

                        break;

                    case eActionsColumnStates.ACTIONS_START_REMOVE_D_U:
                        if (leftButtonClicked == false)
                        {
                            SetCellActions(actionCell, eActionsColumnStates.ACTIONS_START_REMOVE_U_U);
                            cellStyle = cellImageUpperNA;
                            cellImageLastClicked = null;
                        }

                        break;

                    case eActionsColumnStates.ACTIONS_STOP_REMOVE_U_U:
                        if (upperActionClicked)
                        {
                            SetCellActions(actionCell, eActionsColumnStates.ACTIONS_STOP_REMOVE_U_D);
                            cellStyle = cellImageNA;
                            cellImageLastClicked = node;
                            doMonitorAction(node, eDoMonitorActionOptions.RemoveMonitor, cell, actionCell);
                        }
                        else
                        {
                            SetCellActions(actionCell, eActionsColumnStates.ACTIONS_STOP_REMOVE_D_U);
                            cellStyle = cellImageLowerNA;
                            cellImageLastClicked = node;
                            doMonitorAction(node, eDoMonitorActionOptions.StopMonitor, cell, actionCell);
                        }

                        break;

                    case eActionsColumnStates.ACTIONS_STOP_REMOVE_U_D:
                        if (leftButtonClicked == false)
                        {
                            SetCellActions(actionCell, eActionsColumnStates.ACTIONS_STOP_REMOVE_U_U);
                            cellStyle = defaultPendingAction;
                            cellImageLastClicked = null;
                        }

                        break;

                    case eActionsColumnStates.ACTIONS_STOP_REMOVE_D_U:
                        if (leftButtonClicked == false)
                        {
                            SetCellActions(actionCell, eActionsColumnStates.ACTIONS_STOP_REMOVE_U_U);
                            cellStyle = defaultPendingAction;
                            cellImageLastClicked = null;
                        }

                        break;

                }

                // Only a change of state repaints. Invalidate is needed because assigning
                // StyleNormal alone does not redraw the node.
                if(null != cellStyle)
                {
                    cell.StyleNormal = (ElementStyle)cellStyle;
                    node.Invalidate();

                    // This happens after a press only when cellImageLastClicked was cleared while
                    // doMonitorAction ran, for example by DataGridView_NodeMouseLeave while a
                    // removal dialog was open. The delayed call then applies a release, so the
                    // button does not stay pressed.
                    if (leftButtonClicked && cellImageLastClicked == null)
                    {
                        WaitAndCheckActionsCellStatus(node, cell, actionCell, leftButtonClicked, upperActionClicked);
                    }
                }
            }
        }

        /// <summary>
        /// Waits 300 ms and then applies a release to the same cell. The call is not awaited by its
        /// caller. From a mouse handler the continuation resumes on the captured UI context.
        /// </summary>
        private async Task WaitAndCheckActionsCellStatus(Node node, Cell cell, eObjectActionCell actionCell, bool leftButtonClicked, bool upperActionClicked)
        {
            await Task.Delay(300);
            UpdateActionsCell(node, cell, actionCell, false, upperActionClicked);
        }

        /// <summary>
        /// Sends one monitor's start, stop or remove request to the manager, after the cell state
        /// and MonitorUserActionsConfirmation allow it.
        /// </summary>
        void doMonitorAction(Node monitorNode, eDoMonitorActionOptions action, Cell actionsCell, eObjectActionCell actionsCellObject)
        {

            if (null != actionsCell && actionsCellObject != null && monitorNode != null)
            {
                eActionsColumnStates currentState = GetActionState(actionsCellObject);

                if (eActionsColumnStates.ACTIONS_UNDEFINED == currentState)
                {
                    // operation not supported - do nothing
                    return;
                }

                if ((currentState & eActionsColumnStates.ACTIONS_DIS) != 0 ||
                     (currentState & eActionsColumnStates.ACTIONS_LEFT_DIS) != 0 ||
                     (currentState & eActionsColumnStates.ACTIONS_RIGHT_DIS) != 0)
                {
                    // action disabled - exiting
                    return;
                }

                eObjectExternalTag extTag = monitorNode.Tag as eObjectExternalTag;

                if (null != extTag)
                {
                    MonitorBindedObject monitorBinded = extTag._externalObjectReference as MonitorBindedObject;

                    if (null != monitorBinded &&
                        null != monitorBinded.MonitorClientManager &&
                        MonitorUserActionsConfirmation(monitorBinded, action))
                    {
                        switch (action)
                        {
                            // Redeploy passes the confirmation check but sends nothing to the
                            // manager.
                            case eDoMonitorActionOptions.RedeployMonitor:
                                break;

                            case eDoMonitorActionOptions.StartMonitor:
                                m_Manager.StartMonitors(new WcfDorveTiaClientManager[] { monitorBinded.MonitorClientManager },false);
                                break;

                            case eDoMonitorActionOptions.StopMonitor:
                                m_Manager.StopMonitors(new WcfDorveTiaClientManager[] { monitorBinded.MonitorClientManager });
                                break;

                            case eDoMonitorActionOptions.RemoveMonitor:
                                doMonitorActionRemoveMonitor(monitorBinded.MonitorClientManager);
                                break;

                            default:
                                break;
                        }
                    }
                } // if (null != extTag)
            } // if (null != actionsCell)
            
        }

        /// <summary>
        /// Removes one monitor from the organization after the user confirms. An Unreachable
        /// monitor first needs a Yes to the extra prompt, and then RemoveTriggerPromptDialog must
        /// also return Yes. Any exception is reported in an error box.
        /// </summary>
        private void doMonitorActionRemoveMonitor(WcfDorveTiaClientManager computerPart)
        {
            if (computerPart != null)
            {
                try
                {
                    if (computerPart.State == eMonitorStatus.Unreachable && MessageBox.Show($"This monitor instance is currently unreachable. Would you like to remove this service from your organization's configuration?\r\n" +
                        $"If you click Yes, this monitor service will be automatically stopped when this computer is back online.\r\nIf you click No, this monitor instance will remain unchanged.",
                        "Ureachable Monitor", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) != DialogResult.Yes)
                    {
                        return;
                    }

                    bool deleteProfileFolder = false; 
                    using (var removeTriggerPromptDialog = new RemoveTriggerPromptDialog())
                    {
                        if (removeTriggerPromptDialog.ShowDialog() != DialogResult.Yes)
                        {
                            return;
                        }
                        deleteProfileFolder = removeTriggerPromptDialog.DeleteProfileFolder;
                    }
                    deleteProfileFolder = true;
                    // The client id is parsed as a Guid. A non-Guid id throws FormatException,
                    // which the catch below reports.
                    m_Manager.RemoveMonitorClients(new List<Guid>() {new Guid(computerPart.ClientId) }, deleteProfileFolder);
                }
                catch (Exception e)
                {
                    MessageBox.Show($"An error occurred while deleting monitors.\r\n{sxDebug.GetRecursiveException(e)}", @"ZalriVio Monitor Service Managemant", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
        }

        /// <summary>
        /// A mouse release passes false, which returns a pressed Actions button to its idle
        /// picture.
        /// </summary>
        private void DataGridView_NodeMouseUp(object sender, TreeNodeMouseEventArgs e)
        {
            if (e.Node != null)
            {
                LastNode_Unclicked(e.Node, null, false, e.X, e.Y);
            }
        }

        /// <summary>
        /// A mouse press passes true whichever button was pressed, since the event's button is not
        /// checked.
        /// </summary>
        private void DataGridView_NodeMouseDown(object sender, TreeNodeMouseEventArgs e)
        {
            if (e.Node != null)
            {
                LastNode_Unclicked(e.Node, null, true, e.X, e.Y);
            }
        }

        /// <summary>
        /// When the pointer leaves a node while an Actions button is pressed, the remembered node
        /// is forgotten, but its picture is left as it was. Any exception here is swallowed.
        /// </summary>
        private void DataGridView_NodeMouseLeave(object sender, TreeNodeMouseEventArgs e)
        {
            if (e.Node != null && cellImageLastClicked != null)
            {
                try
                {
                    Cell actionCell = cellImageLastClicked.Cells[actions];
                    if (actionCell != null)
                    {
                        eObjectActionCell actionCell_Object = actionCell.Tag as eObjectActionCell;
                        if (actionCell_Object != null && actionCell_Object._nodeCellType == eTreeCellType.TREE_CELL_TYPE_BUTTON)
                        {
                            cellImageLastClicked = null;
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Opens the dialog that belongs to the clicked link's column. The monitor comes from the
        /// tree's selected node, not from the label, and its parent must be a site node holding a
        /// ClusterSiteManager, otherwise nothing opens.
        /// </summary>
        private void LinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            m_Log.Debug("in 'LinkLabel_LinkClicked' click handler");
            LinkLabel linkLabel = sender as LinkLabel;
            if (null == linkLabel)
            {
                return;
            }
            try
            {
                eObjectActionCell linkLabelExternalTag = linkLabel.Tag as eObjectActionCell;
                if (null == linkLabelExternalTag)
                {
                    return;
                }

                // The label's own tag only tells which column was clicked. Which monitor is meant
                // depends on DataGridView.SelectedNode.
                var selectedNode = DataGridView.SelectedNode?.Tag as eObjectExternalTag;
                if (null == selectedNode)
                {
                    return;
                }

                var monitor = selectedNode._externalObjectReference as MonitorBindedObject;
                if (null == monitor)
                {
                    return;
                }

                var monitorServer = monitor.ServerFQDN;

                var selectedNodeParent = DataGridView.SelectedNode.Parent?.Tag as eObjectExternalTag;
                if (null == selectedNodeParent)
                {
                    return;
                }

                var siteManger = selectedNodeParent._externalObjectReference as ClusterSiteManager;
                if (null != siteManger)
                {
                    var siteName = siteManger.Name;
                    // The column is identified by the _cellName stored in the label's tag. Status
                    // opens the status history, Details opens the site configuration, and the two
                    // data-source columns open inbound or outbound lists.
                    switch (linkLabelExternalTag._cellName)
                    {
                        case inboundDataSources:
                            var inboundDS = new MonitoredDataSourcesDialog();
                            inboundDS.Text = "Inbound Data Sources monitored by Monitor: " + monitorServer + " (Site: " + siteName + ")";
                            inboundDS.Init(m_Manager, monitor, CalnoRix.ZalriVio.ConnectionType.Inbound);
                            inboundDS.ShowDialog(this);
                            break;
                        case outboundDataSources:
                            var outboundDS = new MonitoredDataSourcesDialog();
                            outboundDS.Text = "Outbound Data Sources monitored by Monitor: " + monitorServer + " (Site: " + siteName + ")";
                            outboundDS.Init(m_Manager, monitor, CalnoRix.ZalriVio.ConnectionType.Outbound);
                            outboundDS.ShowDialog(this);
                            break;
                        case status:
                            MonitorStatusHistoryDialog statusHistory = new MonitorStatusHistoryDialog();
                            statusHistory.Text = $"Status History of Monitor: {monitorServer} (Site: {siteName})";
                            m_Log.Debug("about to call 'MonitorStatusHistoryDialog.Init'");
                            statusHistory.Init(m_Manager, monitor);
                            statusHistory.ShowDialog(this);
                            break;
                        case detailsLink:
                            HandleManageSite(siteName, siteManger.Id);
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                m_Log.Error("Failed on link label clicked.", ex);
            }

        }

        /// <summary>
        /// Opens the site configuration dialog for the given site, marked as coming from a
        /// connection error. Errors are shown in a message box rather than thrown.
        /// </summary>
        private void HandleManageSite(string siteName,string ClusterId)
        {
            try
            {
                using (BelmeZoConfigurationDialog dlg = new BelmeZoConfigurationDialog())
                {
                    dlg.Init(m_Manager.ZalriVioAccount, new MonitorDestinationResolver(m_Manager.ZalriVioAccount, m_Manager),
                    BelmeZoConfigurationDialog.eConfigComingFrom.eConfigComingFromConnectionError,ClusterId,siteName);
                    dlg.StartPosition = FormStartPosition.CenterParent;
                    dlg.ShowDialog(this);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"An error occurred while applying site settings.\r\n{sxDebug.GetRecursiveException(ex)}", @"ZalriVio Monitor Service Managemant", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Method adds a node to the tree, configures its propeties.
        /// </summary>
        /// <param name="nodeExternalObject">Node object for ext.Tag</param>
        /// <param name="nodeContent">Node text</param>
        /// <param name="nodeImageIndex">reference to the image list to use for this node</param>
        /// <param name="nodes">Node collection to add this new node to.</param>
        /// <param name="expandVisibility">Expand visibility attribute for the node.</param>
        /// <param name="createCells">if true, node's cells will be created based on the node type, otherwise - not</param>
        /// <param name="isLastNode">If true, the node gets a last upload time cell, otherwise - not</param>
        /// <returns>the newly created and added node.</returns>
        private Node addNode(eObjectExternalTag nodeExternalObject, string nodeContent, int nodeImageIndex, NodeCollection nodes, eNodeExpandVisibility expandVisibility, bool createCells, bool isLastNode = false,
            WcfDorveTiaClientManager[] monitors = null, bool siteIsManagedByTheconsole = true)
        {
            // Creates a node, adds it to the given collection and hooks hover handling. With
            // createCells it adds empty text cells for group rows. The monitors argument is not
            // read.
            Node node = new Node();
            node.DragDropEnabled = false;
            node.Tag = nodeExternalObject;
            node.Text = nodeContent;
            node.ImageIndex = nodeImageIndex;
            node.ExpandVisibility = expandVisibility;
            node.Enabled = siteIsManagedByTheconsole;
            // The node is added to its collection before any cells are added to it.
            nodes.Add(node);
            node.NodeMouseHover += new EventHandler(OnMonitorCellHover);

            if (false != createCells)
            {
                addNodeCell(node, status, new eObjectActionCell(status, eTreeCellType.TREE_CELL_TYPE_TEXT, String.Empty));
                addNodeCell(node, detailsLink, new eObjectActionCell(detailsLink, eTreeCellType.TREE_CELL_TYPE_TEXT, String.Empty));
                addNodeCell(node, monitorVersion, new eObjectActionCell(monitorVersion, eTreeCellType.TREE_CELL_TYPE_TEXT, String.Empty));
                addNodeCell(node, inboundDataSources, new eObjectActionCell(inboundDataSources, eTreeCellType.TREE_CELL_TYPE_TEXT, String.Empty));
                addNodeCell(node, outboundDataSources, new eObjectActionCell(outboundDataSources, eTreeCellType.TREE_CELL_TYPE_TEXT, String.Empty));
                addNodeCell(node, colUserName, new eObjectActionCell(colUserName, eTreeCellType.TREE_CELL_TYPE_TEXT, String.Empty));

                // Only the organization root asks for the Last Upload cell. Site rows skip it, so
                // their later cells sit one column earlier than a monitor's.
                if (true == isLastNode)
                {
                    addNodeCell(node, colLastUpload, new eObjectActionCell(colLastUpload, eTreeCellType.TREE_CELL_TYPE_TEXT, NO_UPLOAD_ACTIVITY_ORG));
                }

                addNodeCell(node, actions, new eObjectActionCell(actions, eTreeCellType.TREE_CELL_TYPE_TEXT, String.Empty));

                addNodeCell(node, colTemplate , new eObjectActionCell(colTemplate, eTreeCellType.TREE_CELL_TYPE_TEXT, String.Empty));
                addNodeCell(node, colCapacity , new eObjectActionCell(colCapacity, eTreeCellType.TREE_CELL_TYPE_TEXT, String.Empty));
                addNodeCell(node, colRoles, new eObjectActionCell(colRoles, eTreeCellType.TREE_CELL_TYPE_TEXT, String.Empty));
            }

            return node;
        }

        /// <summary>
        /// Creates a cell of the tagged kind, names it with colName so Cells[name] lookups work,
        /// and adds it to the node. An unknown cell type returns null and adds nothing.
        /// </summary>
        private Cell addNodeCell(Node node, string colName, eObjectActionCell nodeCellExternalTag)
        {
            Cell nodeCell = null;
            switch (nodeCellExternalTag._nodeCellType)
            {
                case eTreeCellType.TREE_CELL_TYPE_TEXT:
                    // Text cells expect a string in _cellContent[0]. The three-argument string
                    // constructor of eObjectActionCell provides one.
                    nodeCell = new Cell((string)nodeCellExternalTag._cellContent[0]);

                    nodeCell.Name = colName;
                    nodeCell.Tag = nodeCellExternalTag;
                    node.Cells.Add(nodeCell);

                    break;

                case eTreeCellType.TREE_CELL_TYPE_BUTTON:
                    nodeCell = new Cell();
                    nodeCell.Name = colName;
                    nodeCell.Tag = nodeCellExternalTag;

                    eActionsColumnStates nodeState = GetActionState(nodeCellExternalTag);

                    // The button picture starts as idle Start for START_REMOVE_U_U and idle Stop
                    // for every other state.
                    nodeCell.StyleNormal = (ElementStyle)((nodeState == eActionsColumnStates.ACTIONS_START_REMOVE_U_U) ? cellImageUpperNA : defaultPendingAction);

                    node.Cells.Add(nodeCell);

                    break;

                case eTreeCellType.TREE_CELL_TYPE_LINK:

                    // Link cells host a LinkLabel. Its text and link area are set later through
                    // LinkLabel_Text, not from the content passed here.
                    nodeCell = new Cell();
                    nodeCell.Name = colName;
                    string linkText = (string)nodeCellExternalTag._cellContent[0];
                    LinkLabel label = new LinkLabel();
                    label.BackColor = Color.Transparent;
                    label.DisabledLinkColor = Color.Red;
                    label.VisitedLinkColor = Color.Blue;
                    label.LinkBehavior = LinkBehavior.AlwaysUnderline;
                    label.LinkColor = Color.Navy;
                    // Both the label and the cell carry the same tag, so LinkLabel_LinkClicked can
                    // recover the column name from the label alone.
                    label.Tag = nodeCellExternalTag;
                    label.AutoSize = false;
                    label.AutoEllipsis = true;
                    label.TextAlign = ContentAlignment.MiddleLeft;
                    label.LinkClicked += new LinkLabelLinkClickedEventHandler(LinkLabel_LinkClicked);
                    nodeCell.HostedControl = label;
                    nodeCell.Tag = nodeCellExternalTag;
                    node.Cells.Add(nodeCell);

                    break;

                default:
                    break;
            }

            return nodeCell;
        }

        /// <summary>
        /// Sets the label text and makes the first occurrence of linkText clickable. For example,
        /// text "3/5" with the same link text gives LinkArea(0, 3). Null text changes nothing.
        /// Empty text, or link text that is not found, leaves the previous LinkArea.
        /// </summary>
        private void LinkLabel_Text(LinkLabel label, string text,string linkText)
        {
            if (null != text)
            {
                label.Text = text;
                if (text.Length > 0)
                {
                    int linkIndex = text.IndexOf(linkText);
                    if (linkIndex != -1)
                    {
                        int linkTextLength = linkText.Length;
                        label.LinkArea = new LinkArea(linkIndex, linkTextLength);
                    }
                }
            }
        }

        /// <summary>
        /// Reads a numeric value under the console's key in HKEY_LOCAL_MACHINE. Any value above
        /// zero turns off the group stop and remove warnings. A missing key or value gives false,
        /// and so does a read or conversion error, since regValue then stays 0.
        /// </summary>
        private bool GetRegValueForMonitorsWarnings()
        {
            const string zalriVioRegistryConsoleKeyPath = @"SOFTWARE\CalnoRix\ZalriVio\" + "Console";
            const string ignoreMonitorsRiskyActionsWarnings = "IgnoreRiskyMonitorActionsWarnings";
            string fName = "GetRegValueForMonitorsWarnings";

            m_Log.Debug($"function={fName} Begins.");
            int regValue = 0;

            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(zalriVioRegistryConsoleKeyPath, false))
                {
                    // The key is opened read-only and closed by the using block. OpenSubKey
                    // returns null for a missing key, which the null-conditional operator turns
                    // into 0.
                    regValue = Convert.ToInt32(key?.GetValue(ignoreMonitorsRiskyActionsWarnings) ?? 0);
                }

                m_Log.Debug($"function={fName} Ends.");
            }
            catch (Exception ex)
            {
                m_Log.Debug($"function=GetRegValueForMonitorsWarning errorMessage={ex.Message} stackTrace={ex.StackTrace}");
            }
            return regValue > 0;
        }

        private void ColumnHeader_MouseClick(Object sender, MouseEventArgs e)
        {
            // Create the new, empty sorter.
            System.Collections.IComparer magicSort = System.Collections.Comparer.Default;
            // Toggles the sort direction on each header press. sortedDirection starts as
            // SortOrder.None, so the first press gives Ascending with Comparer.Default, and the
            // second gives Descending with HEM_IP_SORT.
            if (sortedDirection == SortOrder.Ascending)
            {
                sortedDirection = SortOrder.Descending;
                magicSort = new HEM_IP_SORT();
            }
            else
            {
                sortedDirection = SortOrder.Ascending;
            }
            DevComponents.AdvTree.ColumnHeader headerClicked = sender as DevComponents.AdvTree.ColumnHeader;
            if (null != headerClicked)
            {
                // Only the tree column leaves SortingEnabled at its default. Every other header
                // sets it to false in InitializeComponent.
                if (true == headerClicked.SortingEnabled)
                {
                    // Sorts the monitors inside each site under the first root node. The sites
                    // themselves keep their order.
                    foreach (var child in DataGridView.Nodes[0].Nodes)
                    {
                        NodeCollection nc = ((Node)child).Nodes;
                        if (null != nc)
                        {
                            nc.Sort(magicSort);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Wired to the Actions header's HeaderSizeChanged event. It puts the width back to 45
        /// pixels, so the column cannot be resized.
        /// </summary>
        private void menuItemViewMonitorSettings_OnRequestDialog(object sender, EventArgs e)
        {
            columnHeaderActions.Width.Absolute = 45;
            columnHeaderActions.MinimumWidth = 45;
        }

        /// <summary>
        /// Resets the search state: no current match, no selection, and highlight colours removed
        /// from all previous matches and their ancestors.
        /// </summary>
        public void ClearFiltered()
        {
            _filterIndex = 0;
            this.DataGridView.SelectedNodes.Clear();
            ClearFilteredColor();
        }

        private void ClearFilteredColor()
        {
            SetBackGroundColorWhite(_filterdNodes);
            _filterdNodes.Clear();
        }

        /// <summary>
        /// Highlights each node together with its ancestors, skipping the organization root.
        /// </summary>
        private void SetBackGroundColorYelow(List<Node> nodes)
        {
            foreach (Node node in nodes)
            {
                SetBackGroundColorYelowForNode(node);
            }
        }



        private void SetBackGroundColorYelowForNode(Node node)
        {
            if (node == null)
            {
                return;
            }

            // Each call replaces the node's style with a new one, so earlier style settings on
            // that node are lost. The root is recognized by its text matching the organization
            // name.
            if (node != null && !node.Text.Equals(m_Manager.ZalriVioAccount.CurrentOrganization.OrganizationName))
            {
                node.Style = new ElementStyle();
                node.Style.BackColor = Color.LightYellow;
            }
            this.SetBackGroundColorYelowForNode(node.Parent);
        }

        private void SetBackGroundColorWhite(Dictionary<int, Node> nodes)
        {
            foreach (Node node in nodes.Values)
            {
                SetBackGroundColorWhiteForNode(node);
            }
        }

        /// <summary>
        /// Clears highlight colours starting from the top ancestor and working down to the node.
        /// Nodes that never received a Style are left alone.
        /// </summary>
        private void SetBackGroundColorWhiteForNode(Node node)
        {
            if (node == null)
            {
                return;
            }

            SetBackGroundColorWhiteForNode(node.Parent);
            if (node?.Style != null)
            {
                node.Style.BackColor = Color.Transparent;
            }
        }

        /// <summary>
        /// Runs a new search and returns the match count as text, or an empty string when nothing
        /// matches. Every match is selected, and matches under a site are highlighted together with
        /// their site.
        /// </summary>
        public string Search(string text)
        {
            this.DataGridView.SelectedNodes.Clear();
            ClearFilteredColor();
            FilterMonitors(text);
            if (_filterdNodes == null || _filterdNodes.Count == 0)
            {
                return string.Empty;
            }
            List<Node> nodes = new List<Node>();
            foreach (var node in _filterdNodes.Values)
            {
                // A monitor's parent is a site, whose text is not the organization name, so every
                // matched monitor is highlighted.
                if (node.Parent != null && !node.Parent.Text.Equals(m_Manager.ZalriVioAccount.CurrentOrganization.OrganizationName))
                {
                    nodes.Add(node);
                }
            }

            SetBackGroundColorYelow(nodes);

            foreach (var node in _filterdNodes.Values)
            {
                DataGridView.SelectedNodes.Add(node);
            }

            return $"{_filterdNodes.Count}";
        }

        /// <summary>
        /// Case-insensitive substring match on the text of every monitor node under the sites of
        /// the first root. The dictionary is not cleared here, so calling this directly adds to
        /// earlier matches.
        /// </summary>
        public void FilterMonitors(string text)
        {
            foreach (var child in DataGridView.Nodes[0].Nodes)
            {
                NodeCollection nc = ((Node)child).Nodes;
                if (null != nc)
                {
                    foreach (Node node in nc)
                    {
                        if (node.Text.ToLower().Contains(text.ToLower()))
                        {
                            // Keys run 1, 2, 3… when the dictionary starts empty. For example,
                            // searching "srv" among "srv-a", "SRV-b" and "web1" stores keys 1 and
                            // 2.
                            int key = _filterdNodes.Count + 1;
                            this._filterdNodes.Add(key, node);
                        }
                    }
                }
            }
        }

        public int GetFilteredCount()
        {
            return _filterdNodes.Count;
        }

        /// <summary>
        /// Returns the current match position: 0 before any stepping, otherwise 1 to the match
        /// count.
        /// </summary>
        public int SelectedNode
        {
            get { return _filterIndex; }
        }

        /// <summary>
        /// Steps to the previous match and returns "position/count". For example, from 3 of 3 it
        /// restores the yellow highlight on match 3, marks match 2 in the chosen colour, and
        /// returns "2/3".
        /// </summary>
        public string ButtonUpClick()
        {
            if (_filterdNodes.Count == 0)
            {
                return string.Empty;
            }

            // At position 1 there is no previous match. At position 0 the key check below returns
            // empty after the selection has been cleared.
            if (_filterIndex - 1 == 0)
            {
                return string.Empty;
            }
            
            this.DataGridView.SelectedNodes.Clear();
            if (!this._filterdNodes.ContainsKey(_filterIndex))
            {
                return string.Empty;
            }
            SetBackGroundColorYelowForNode(_filterdNodes[_filterIndex]);
            _filterIndex--;

            _filterdNodes[_filterIndex].Style.BackColor = chosenFilterColor;
            this.DataGridView.SelectedNodes.Add(_filterdNodes[_filterIndex]);
            _filterdNodes[_filterIndex].EnsureVisible();

            return $"{_filterIndex}/{_filterdNodes.Count}";
        }

        /// <summary>
        /// Steps to the next match and returns "position/count". With 3 matches, successive calls
        /// return "1/3", "2/3", "3/3", and then an empty string.
        /// </summary>
        public string ButtonDownClick()
        {
            if (_filterdNodes.Count == 0)
            {
                return string.Empty;
            }
            if (_filterIndex + 1 > _filterdNodes.Count)
            {
                return string.Empty;
            }
            
            this.DataGridView.SelectedNodes.Clear();
            // The first step highlights all matches, so the node styles exist before one of them
            // gets chosenFilterColor.
            if (_filterIndex == 0)
            {
                SetBackGroundColorYelow(_filterdNodes.Values.ToList());
            }

            if (_filterIndex > 0 && this._filterdNodes.ContainsKey(_filterIndex))
            {
                SetBackGroundColorYelowForNode(_filterdNodes[_filterIndex]);
            }
            _filterIndex++;

            _filterdNodes[_filterIndex].Style.BackColor = chosenFilterColor;
            this.DataGridView.SelectedNodes.Add(_filterdNodes[_filterIndex]);
            _filterdNodes[_filterIndex].EnsureVisible();
            return $"{_filterIndex}/{_filterdNodes.Count}";
        }

        /// <summary>
        /// Tag data for a cell: its kind, its content and its column name. For text and link cells
        /// the content is a single string. For the Actions button it is a single state value that
        /// GetActionState and SetCellActions read and rewrite.
        /// </summary>
        private class eObjectActionCell
        {
            public eTreeCellType _nodeCellType;
            public object[] _cellContent;
            public string _cellName;

            public eObjectActionCell(string cellName, eTreeCellType cellType, string content)
            {
                _nodeCellType = cellType;
                _cellContent = new object[] { content };
                _cellName = cellName;
            }

            /// <summary>
            /// Leaves _cellContent null. GetActionState then gives ACTIONS_UNDEFINED and
            /// SetCellActions does nothing.
            /// </summary>
            public eObjectActionCell(string cellName, eTreeCellType cellType)
            {
                _nodeCellType = cellType;
                _cellName = cellName;
            }

            public eObjectActionCell(string cellName, eTreeCellType cellType, object[] content)
            {
                _nodeCellType = cellType;
                _cellContent = content;
                _cellName = cellName;
            }
        }

        /// <summary>
        /// Tag data for a node. findNode matches on nodeType and nodeId. _externalObjectReference
        /// holds a ClusterSiteManager for sites, a MonitorBindedObject for monitors, and null for
        /// the root.
        /// </summary>
        private class eObjectExternalTag
        {
            public eTreeNodeType nodeType;
            public string nodeId;
            public object _externalObjectReference;

            public eObjectExternalTag(eTreeNodeType type)
            {
                nodeType = type;
                nodeId = string.Empty;
                _externalObjectReference = null;
            }

            public eObjectExternalTag(eTreeNodeType type, string id)
            {
                nodeType = type;
                nodeId = id;
                _externalObjectReference = null;
            }

            public eObjectExternalTag(eTreeNodeType type, string id, object externalObject)
            {
                nodeType = type;
                nodeId = id;
                _externalObjectReference = externalObject;
            }
        }

        /// <summary>
        /// The three tree levels. findNode treats ORG_ROOT specially by ignoring the id.
        /// </summary>
        private enum eTreeNodeType
        {
            TREE_NODE_TYPE_ORG_ROOT = 1,
            TREE_NODE_TYPE_SITE,
            TREE_NODE_TYPE_MONITOR
        };

        private enum eTreeCellType
        {
            TREE_CELL_TYPE_TEXT = 1,
            TREE_CELL_TYPE_BUTTON,
            TREE_CELL_TYPE_LINK
        };
        /// <summary>
        /// RedeployMonitor is accepted by MonitorUserActionsConfirmation but sends no request in
        /// doMonitorAction.
        /// </summary>
        private enum eDoMonitorActionOptions
        {
            StartMonitor = 1,
            StopMonitor,
            RedeployMonitor,
            RemoveMonitor            
        };

        /// <summary>
        /// Values 0–5 are both the button state and the actionsImagesList image index, matching the
        /// image keys set in InitializeComponent. Bits above ACTIONS_MASK_ACTIONS are flags kept
        /// apart from the state by SetCellActions.
        /// </summary>
        private enum eActionsColumnStates
        {
            ACTIONS_START_REMOVE_D_U = 0,
            ACTIONS_START_REMOVE_U_D = 1,
            ACTIONS_START_REMOVE_U_U = 2,
            ACTIONS_STOP_REMOVE_D_U = 3,
            ACTIONS_STOP_REMOVE_U_D = 4,
            ACTIONS_STOP_REMOVE_U_U = 5,
            ACTIONS_MASK_ACTIONS = 63,  //Mask for the action states
            ACTIONS_LEFT_DIS = 64,
            ACTIONS_RIGHT_DIS = 128,
            ACTIONS_DIS = 256,
            ACTIONS_UNDEFINED = 32768
        }
        /// <summary>
        /// Node image indices into _imageList, in the order the constructor adds the images.
        /// </summary>
        private enum eSharedImageList
        {
            SHARED_IMAGE_MY_ORG = 0,
            SHARED_IMAGE_SITE = 1,
            SHARED_IMAGE_MONITOR_PENDING = 2,
            SHARED_IMAGE_MONITOR_NOT_CONNECTED = 3,
            SHARED_IMAGE_MONITOR_CONNECTED = 4
        };

        /// <summary>
        /// Upload times before this year are shown as no activity in the organization cell.
        /// </summary>
        private const int MIN_VALID_YEAR = 1970;
        /// <summary>
        /// Horizontal pixel offset from the Start/Stop button to the Remove button inside the
        /// Actions cell.
        /// </summary>
        private const int ACTION_CELLS_MARGIN = 20;
        private const string NO_UPLOAD_ACTIVITY = "No upload activity";
        private const string NO_UPLOAD_ACTIVITY_ORG = "Organization: No upload activity";

        // column names
        private const string status = "sts";
        /// <summary>
        /// Cell names used by Cells[name] lookups and stored as _cellName. They are matched in
        /// LinkLabel_LinkClicked and OnMonitorCellHover, so the same constant must be used in every
        /// place.
        /// </summary>
        private const string detailsLink = "det";
        private const string monitorVersion = "ver";
        private const string inboundDataSources = "inds";
        private const string outboundDataSources = "outds";
        private const string colUserName = "usn";
        private const string colLastUpload = "lst";
        private const string actions = "act";
        private const string colCapacity = "cpc";
        private const string colTemplate = "tmp";
        private const string colRoles = "rol";

        private System.ComponentModel.IContainer m_Components;
        private DevComponents.AdvTree.AdvTree DataGridView;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem startMonitorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem stopMonitorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem removeMonitorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem upgradeMonitorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem settingsMonitorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem distributeCertificateToolStripMenuItem;
        private ImageElementStyle elementStyleTreeGlobal;
        private ToolTip _toolTip;
        /// <summary>
        /// The latest organization upload time seen so far. It starts at MinValue, so the first
        /// real time always replaces it.
        /// </summary>
        private DateTime _lastOrgUploadTime = DateTime.MinValue;
        /// <summary>
        /// Starts at MinValue, so the first OnShouldRefreshSites call always raises the event.
        /// </summary>
        private DateTime timeOfLastRefreshEventInvocation = DateTime.MinValue;
        private IAdvancedAuthenticationController m_AdvancedAuthenticationController;
        private bool _monitorsWarningsRegEbled;
        private DevComponents.AdvTree.NodeCollection SelectedMonitors;
        /// <summary>
        /// Search matches keyed from 1. Cleared by ClearFiltered and by Search.
        /// </summary>
        private Dictionary<int, Node> _filterdNodes = new Dictionary<int, Node>();
        private SortOrder sortedDirection;
        /// <summary>
        /// 0 means no match has been stepped to yet. Otherwise it is the key of the current match
        /// in _filterdNodes.
        /// </summary>
        private int _filterIndex;
        private readonly Color chosenFilterColor = Color.Yellow;

        // OBSERVER   
        private paConsoleEngine m_ConsoleEngine;
        private IConsoleIndependentSitesHelper _independentSitesHelper;

        /// <summary>
        /// Set at the end of Init, so a second Init call skips the whole setup.
        /// </summary>
        bool _init;

        /// <summary>
        /// Backing field for ShouldRefreshSites. It is written only through the CompareExchange
        /// loops in the add and remove accessors.
        /// </summary>
        private EventHandler<EventArgs> _shouldRefreshSites;
        /// <summary>
        /// Binding objects stay here until MonitorClientRemoved or Dispose removes them.
        /// </summary>
        private List<MonitorBindedObject> m_monitorBoundObjects = new List<MonitorBindedObject>(); // Stores MonitorBindedObject objects for monitor nodes in the grid 
        private ImageList _imageList = new ImageList();
        private BelmeZoManager m_Manager   ;
        /// <summary>
        /// The node whose Actions button is pressed, or null. It decides whether UpdateActionsCell
        /// schedules the delayed release check.
        /// </summary>
        private Node cellImageLastClicked = null;
        private System.Windows.Forms.ImageList actionsImagesList;
        private DevComponents.AdvTree.ColumnHeader columnHeaderTree;
        private DevComponents.AdvTree.ColumnHeader columnHeaderStatus;
        private DevComponents.AdvTree.ColumnHeader columnHeaderDetails;
        private DevComponents.AdvTree.ColumnHeader columnHeaderVersion;
        private DevComponents.AdvTree.ColumnHeader columnHeaderInboundDataSources;
        private DevComponents.AdvTree.ColumnHeader columnHeaderOutboundDataSources;
        private DevComponents.AdvTree.ColumnHeader columnHeaderUserName;
        private DevComponents.AdvTree.ColumnHeader columnHeaderLastUpload;
        private DevComponents.AdvTree.ColumnHeader columnHeaderActions;
        private System.Windows.Forms.ImageList imageListStatus;
        /// <summary>
        /// Set by the right-click handler and read by the menu-item handlers and the warning-box
        /// callbacks. It is cleared after each handled menu click.
        /// </summary>
        private List<WcfDorveTiaClientManager> m_selectedClients = new List<WcfDorveTiaClientManager>();
        private List<WcfDorveTiaClientManager> m_selectedClientsWithFailedToLogin = new List<WcfDorveTiaClientManager>();
        private ImageElementStyle cellImageUnderMouse;
        private ImageElementStyle cellImageClicked;
        private ImageElementStyle cellImageUpperNA;
        private ImageElementStyle cellImageLowerNA;
        private ImageElementStyle cellImageNA;
        private ImageElementStyle defaultPendingAction;
        private DevComponents.AdvTree.ColumnHeader colHeaderTemplate;
        private DevComponents.AdvTree.ColumnHeader columnHeaderCapacity;
        private DevComponents.AdvTree.ColumnHeader columnHeaderRoles;

        /// <summary>
        /// The last data-source count text per monitor node, used to raise ShouldRefreshSites only
        /// when a count text changes. Entries are keyed by Node and are not removed when nodes are
        /// removed.
        /// </summary>
        private Dictionary<Node, string> _lastDataSourcesCountDecriptionPerMonitor = new Dictionary<Node, string>();

        #region Component Designer generated code

        /// <summary>
        /// Designer setup for the tree, its twelve columns in display order, the context menu and
        /// the action image list. Init later replaces several of these widths through
        /// InitColumnsWidth and changes the hot-tracking and selection styles.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_Components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucSiteMonitorsGrid));
            this.DataGridView = new DevComponents.AdvTree.AdvTree();
            this.columnHeaderTree = new DevComponents.AdvTree.ColumnHeader();
            this.columnHeaderStatus = new DevComponents.AdvTree.ColumnHeader();
            this.columnHeaderDetails = new DevComponents.AdvTree.ColumnHeader();
            this.columnHeaderVersion = new DevComponents.AdvTree.ColumnHeader();
            this.columnHeaderInboundDataSources = new DevComponents.AdvTree.ColumnHeader();
            this.columnHeaderOutboundDataSources = new DevComponents.AdvTree.ColumnHeader();
            this.columnHeaderUserName = new DevComponents.AdvTree.ColumnHeader();
            this.columnHeaderLastUpload = new DevComponents.AdvTree.ColumnHeader();
            this.columnHeaderActions = new DevComponents.AdvTree.ColumnHeader();
            this.colHeaderTemplate = new DevComponents.AdvTree.ColumnHeader();
            this.columnHeaderCapacity = new DevComponents.AdvTree.ColumnHeader();
            this.columnHeaderRoles = new DevComponents.AdvTree.ColumnHeader();
            this.elementStyleTreeGlobal = new ImageElementStyle();
            this.contextMenuStrip= new System.Windows.Forms.ContextMenuStrip(this.m_Components);
            this.startMonitorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.stopMonitorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeMonitorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.upgradeMonitorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.settingsMonitorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.distributeCertificateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.actionsImagesList = new System.Windows.Forms.ImageList(this.m_Components);
            this.imageListStatus = new System.Windows.Forms.ImageList(this.m_Components);
            ((System.ComponentModel.ISupportInitialize)(this.DataGridView)).BeginInit();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // DataGridView
            // 
            this.DataGridView.BackColor = System.Drawing.SystemColors.Window;
            // 
            // 
            // 
            this.DataGridView.BackgroundStyle.Class = "TreeBorderKey";
            this.DataGridView.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.DataGridView.Columns.Add(this.columnHeaderTree);
            this.DataGridView.Columns.Add(this.columnHeaderStatus);
            this.DataGridView.Columns.Add(this.columnHeaderDetails);
            this.DataGridView.Columns.Add(this.columnHeaderVersion);
            this.DataGridView.Columns.Add(this.columnHeaderInboundDataSources);
            this.DataGridView.Columns.Add(this.columnHeaderOutboundDataSources);
            this.DataGridView.Columns.Add(this.columnHeaderUserName);
            this.DataGridView.Columns.Add(this.columnHeaderLastUpload);
            this.DataGridView.Columns.Add(this.columnHeaderActions);
            this.DataGridView.Columns.Add(this.colHeaderTemplate);
            this.DataGridView.Columns.Add(this.columnHeaderCapacity);
            this.DataGridView.Columns.Add(this.columnHeaderRoles);
            this.DataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DataGridView.ExpandButtonType = DevComponents.AdvTree.eExpandButtonType.Triangle;
            this.DataGridView.ExpandWidth = 14;
            this.DataGridView.GridRowLines = true;
            this.DataGridView.HotTracking = true;
            this.DataGridView.LicenseKey = "<DOTNETBAR_LICENSE_KEY>";
            this.DataGridView.Location = new System.Drawing.Point(0, 0);
            this.DataGridView.Name = "advTree1";
            this.DataGridView.NodeStyle = (ElementStyle)this.elementStyleTreeGlobal;
            this.DataGridView.PathSeparator = ";";
            this.DataGridView.SelectionBox = false;
            this.DataGridView.SelectionBoxStyle = DevComponents.AdvTree.eSelectionStyle.FullRowSelect;
            this.DataGridView.Size = new System.Drawing.Size(1140, 268);
            this.DataGridView.Styles.Add((ElementStyle)this.elementStyleTreeGlobal);
            this.DataGridView.TabIndex = 0;
            this.DataGridView.Text = "advTree1";
            this.DataGridView.BeforeExpand += new DevComponents.AdvTree.AdvTreeNodeCancelEventHandler(this.treeGlobal_BeforeExpand);
            // 
            // columnHeaderTree
            // 
            this.columnHeaderTree.DoubleClickAutoSize = false;
            this.columnHeaderTree.Editable = false;
            this.columnHeaderTree.Name = "columnHeaderTree";
            this.columnHeaderTree.Text = "Site/Monitor";
            this.columnHeaderTree.Width.Absolute = 122;
            // 
            // columnHeaderStatus
            // 
            this.columnHeaderStatus.DoubleClickAutoSize = false;
            this.columnHeaderStatus.Editable = false;
            this.columnHeaderStatus.Name = "columnHeaderStatus";
            this.columnHeaderStatus.SortingEnabled = false;
            this.columnHeaderStatus.Text = "Status";
            this.columnHeaderStatus.Width.Absolute = 50;
            // 
            // columnHeaderDetails
            // 
            this.columnHeaderDetails.DoubleClickAutoSize = false;
            this.columnHeaderDetails.Editable = false;
            this.columnHeaderDetails.Name = "columnHeaderDetails";
            this.columnHeaderDetails.SortingEnabled = false;
            this.columnHeaderDetails.Text = "Details";
            this.columnHeaderDetails.Width.Absolute = 140;
            // 
            // columnHeaderVersion
            // 
            this.columnHeaderVersion.DoubleClickAutoSize = false;
            this.columnHeaderVersion.Editable = false;
            this.columnHeaderVersion.Name = "columnHeaderVersion";
            this.columnHeaderVersion.SortingEnabled = false;
            this.columnHeaderVersion.Text = "Version";
            this.columnHeaderVersion.Width.Absolute = 60;
            // 
            // columnHeaderInboundDataSources
            // 
            this.columnHeaderInboundDataSources.DoubleClickAutoSize = false;
            this.columnHeaderInboundDataSources.Editable = false;
            this.columnHeaderInboundDataSources.Name = "columnHeaderInboundDataSources";
            this.columnHeaderInboundDataSources.SortingEnabled = false;
            this.columnHeaderInboundDataSources.Text = "Connected / Total (Inbound)";
            this.columnHeaderInboundDataSources.Tooltip = resources.GetString("columnHeaderInboundDataSources.ToolTip");
            this.columnHeaderInboundDataSources.Width.Absolute = 145;
            this.columnHeaderInboundDataSources.Image = UIResources.info;
            // 
            // columnHeaderOutboundDataSources
            // 
            this.columnHeaderOutboundDataSources.DoubleClickAutoSize = false;
            this.columnHeaderOutboundDataSources.Editable = false;
            this.columnHeaderOutboundDataSources.Name = "columnHeaderOutboundDataSources";
            this.columnHeaderOutboundDataSources.SortingEnabled = false;
            this.columnHeaderOutboundDataSources.Text = "Connected (Outbound)";
            this.columnHeaderOutboundDataSources.Tooltip = resources.GetString("columnHeaderOutboundDataSources.ToolTip");
            this.columnHeaderOutboundDataSources.Width.Absolute = 120;
            this.columnHeaderOutboundDataSources.Image = UIResources.info;
            // 
            // columnHeaderUserName
            // 
            this.columnHeaderUserName.DoubleClickAutoSize = false;
            this.columnHeaderUserName.Editable = false;
            this.columnHeaderUserName.Name = "columnHeaderUserName";
            this.columnHeaderUserName.SortingEnabled = false;
            this.columnHeaderUserName.Text = "Username";
            this.columnHeaderUserName.Width.Absolute = 60;
            // 
            // columnHeaderLastUpload
            // 
            this.columnHeaderLastUpload.DoubleClickAutoSize = false;
            this.columnHeaderLastUpload.Editable = false;
            this.columnHeaderLastUpload.Name = "columnHeaderLastUpload";
            this.columnHeaderLastUpload.SortingEnabled = false;
            this.columnHeaderLastUpload.Text = "Last Upload";
            this.columnHeaderLastUpload.Width.Absolute = 120;
            // 
            // columnHeaderActions
            // 
            this.columnHeaderActions.DoubleClickAutoSize = false;
            this.columnHeaderActions.Editable = false;
            this.columnHeaderActions.MinimumWidth = 45;
            this.columnHeaderActions.Name = "columnHeaderActions";
            this.columnHeaderActions.SortingEnabled = false;
            this.columnHeaderActions.Text = "Actions";
            this.columnHeaderActions.Width.Absolute = 45;
            this.columnHeaderActions.HeaderSizeChanged += new System.EventHandler(this.menuItemViewMonitorSettings_OnRequestDialog);
            // 
            // colHeaderTemplate
            // 
            this.colHeaderTemplate.DoubleClickAutoSize = false;
            this.colHeaderTemplate.Editable = false;
            this.colHeaderTemplate.Name = "colHeaderTemplate";
            this.colHeaderTemplate.SortingEnabled = false;
            this.colHeaderTemplate.Text = "Template";
            this.colHeaderTemplate.Width.Absolute = 80;
            // 
            // columnHeaderCapacity
            // 
            this.columnHeaderCapacity.DoubleClickAutoSize = false;
            this.columnHeaderCapacity.Editable = false;
            this.columnHeaderCapacity.Name = "columnHeaderCapacity";
            this.columnHeaderCapacity.SortingEnabled = false;
            this.columnHeaderCapacity.Text = "Capacity";
            this.columnHeaderCapacity.Width.Absolute = 60;
            // 
            // columnHeaderRoles
            // 
            this.columnHeaderRoles.DoubleClickAutoSize = false;
            this.columnHeaderRoles.Editable = false;
            this.columnHeaderRoles.Name = "columnHeaderRoles";
            this.columnHeaderRoles.SortingEnabled = false;
            this.columnHeaderRoles.Text = "Roles";
            this.columnHeaderRoles.Width.Absolute = 400;
            // 
            // elementStyleTreeGlobal
            // 
            this.elementStyleTreeGlobal.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.elementStyleTreeGlobal.Name = "elementStyle1";
            this.elementStyleTreeGlobal.TextColor = System.Drawing.SystemColors.ControlText;
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.startMonitorToolStripMenuItem,
            this.upgradeMonitorToolStripMenuItem,
            this.distributeCertificateToolStripMenuItem,
            this.stopMonitorToolStripMenuItem,
            this.removeMonitorToolStripMenuItem,
            this.settingsMonitorToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip1";
            this.contextMenuStrip.Size = new System.Drawing.Size(176, 184);
            // 
            // startMonitorToolStripMenuItem
            // 
            this.startMonitorToolStripMenuItem.Image = UIResources.Start_Agent24;
            this.startMonitorToolStripMenuItem.Name = "startMonitorToolStripMenuItem";
            this.startMonitorToolStripMenuItem.Size = new System.Drawing.Size(175, 30);
            this.startMonitorToolStripMenuItem.Text = "Start";
            this.startMonitorToolStripMenuItem.Click += new System.EventHandler(this.contextMenuStrip_Click);
            // 
            // stopMonitorToolStripMenuItem
            // 
            this.stopMonitorToolStripMenuItem.Image = UIResources.Stop_Agent24;
            this.stopMonitorToolStripMenuItem.Name = "stopMonitorToolStripMenuItem";
            this.stopMonitorToolStripMenuItem.Size = new System.Drawing.Size(175, 30);
            this.stopMonitorToolStripMenuItem.Text = "Stop";
            this.stopMonitorToolStripMenuItem.Click += new System.EventHandler(this.contextMenuStrip_Click);
            // 
            // removeMonitorToolStripMenuItem
            // 
            this.removeMonitorToolStripMenuItem.Image = UIResources.Delete;
            this.removeMonitorToolStripMenuItem.Name = "removeMonitorToolStripMenuItem";
            this.removeMonitorToolStripMenuItem.Size = new System.Drawing.Size(175, 30);
            this.removeMonitorToolStripMenuItem.Text = "Remove";
            this.removeMonitorToolStripMenuItem.Click += new System.EventHandler(this.contextMenuStrip_Click);
            // 
            // upgradeMonitorToolStripMenuItem
            // 
            this.upgradeMonitorToolStripMenuItem.Image = UIResources.Upgrade_Agent16;
            this.upgradeMonitorToolStripMenuItem.Name = "upgradeMonitorToolStripMenuItem";
            this.upgradeMonitorToolStripMenuItem.Size = new System.Drawing.Size(175, 30);
            this.upgradeMonitorToolStripMenuItem.Text = "Upgrade";
            this.upgradeMonitorToolStripMenuItem.Click += new System.EventHandler(this.contextMenuStrip_Click);
            // 
            // settingsMonitorToolStripMenuItem
            // 
            this.settingsMonitorToolStripMenuItem.Image = UIResources.Rename_16;
            this.settingsMonitorToolStripMenuItem.Name = "settingsMonitorToolStripMenuItem";
            this.settingsMonitorToolStripMenuItem.Size = new System.Drawing.Size(175, 30);
            this.settingsMonitorToolStripMenuItem.Text = "Settings...";
            this.settingsMonitorToolStripMenuItem.Click += new System.EventHandler(this.contextMenuStrip_Click);
            // 
            // distributeCertificateToolStripMenuItem
            // 
            this.distributeCertificateToolStripMenuItem.Image = UIResources.DistributeCert_16;
            this.distributeCertificateToolStripMenuItem.Name = "distributeCertificateToolStripMenuItem";
            this.distributeCertificateToolStripMenuItem.Size = new System.Drawing.Size(175, 30);
            this.distributeCertificateToolStripMenuItem.Text = "Update certificate";
            this.distributeCertificateToolStripMenuItem.Click += new System.EventHandler(this.contextMenuStrip_Click);
            // 
            // actionsImagesList
            // 
            this.actionsImagesList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("actionsImagesList.ImageStream")));
            this.actionsImagesList.TransparentColor = System.Drawing.Color.Transparent;
            this.actionsImagesList.Images.SetKeyName(0, "Start-Remove (D-U).png");
            this.actionsImagesList.Images.SetKeyName(1, "Start-Remove (U-D).png");
            this.actionsImagesList.Images.SetKeyName(2, "Start-Remove (U-U).png");
            this.actionsImagesList.Images.SetKeyName(3, "Stop-Remove (D-U).png");
            this.actionsImagesList.Images.SetKeyName(4, "Stop-Remove (U-D).png");
            this.actionsImagesList.Images.SetKeyName(5, "Stop-Remove (U-U).png");
            // 
            // imageListStatus
            //
            this.imageListStatus.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imageListStatus.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListStatus.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // ucSiteMonitorsGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.DataGridView);
            this.Name = "ucSiteMonitorsGrid";
            this.Size = new System.Drawing.Size(955, 268);
            ((System.ComponentModel.ISupportInitialize)(this.DataGridView)).EndInit();
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
