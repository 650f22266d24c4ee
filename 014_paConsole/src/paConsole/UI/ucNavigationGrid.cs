/*
 * Keeps a set of entity grids, each on its own tab, plus a parent grid, and routes their
 * drill-down, link-label, double-click, cell-click and selection events into shared handlers so
 * one grid can drive navigation in the others. The constructor calls InitializeComponent first,
 * since every later step reads the controls it creates. It then hooks the grid events, sets up
 * navigation history with back and forward callbacks, and builds the lookup maps before
 * NewNG_FrameworkProcess runs. entityPairViews maps many entity types, some sharing one tab and
 * grid pair, to their view, and tabEntityTypes maps each tab back to a single entity type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ZalriVio.ConfigurationModels;
using DevComponents.DotNetBar;
using paCommon.Core.Passwords;
using paConsole.UI.AlertOnStatus;
using paConsole.UI.BreadCramps;
using paConsole.UI.ConfigurationSetting;
using paConsole.UI.Dialogs;
using paConsole.UI.DXSessionTimeOut;
using paConsole.UI.Instructions;
using paConsole.UI.WarningForUserSession;
using CalnoRix.Common.Additional_Methods;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Client.SchemesHost;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.EntityNotification;
using CalnoRix.ZalriVio.CoreComponents.ManageProperties;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Master.Client;
using CalnoRix.ZalriVio.Models;
using CalnoRix.ZalriVio.ScriptBasedActions.Domain;
using CalnoRix.ZalriVio.ScriptBasedActions.Domain.CommandBuilder;
using CalnoRix.Core;
using CalnoRix.Core.ADM;
using CalnoRix.ZalriVio.UI;
using THTools;
using VE = CalnoRix.ZalriVio.Client.VirtualExpert;
using log4net;
using CalnoRix.Controls;
using DataTable = System.Data.DataTable;
using System.Reflection;
using paConsole.UI.FrameProvider;


namespace paConsole.UI
{
    public partial class ucNavigationGrid : UserControl, ModelView.IViewController
    {
        #region Consts

        private const string ScriptActionText = "Script Action";

        #endregion

        #region Members

        /// <summary>
        /// Created in the constructor around an EntityViewBuilder that starts at
        /// eEntityType.Machine. Its HasBackChanged and HasForwardChanged events go to the HW_
        /// handlers.
        /// </summary>
        private NavigationHistory navigationHistory;
        /// <summary>
        /// Not created here. The constructor takes navigationToolBar.historyContextMenu1, so this
        /// field and the toolbar refer to the same menu instance.
        /// </summary>
        private paConsole.UI.BreadCramps.HistoryContextMenu historyContextMenu;
        private SuggestPODDialog suggestPodDialog;
        private paConsoleEngine consoleEngine;
        private ZalriVioUIManager uiManager;

        private IViewManager viewManager;

        private IComputerRepositoryObserver computerRepositoryObserver;

        private IXDSiteConnectionObserver xdSiteConnectionObserver;

        private IRelatedEntitiesProvider relatedEntitiesProvider;
        private eEntityType _drilldownViewChoose;

        private bool isDrillDownPending;
        private sxKeyPreviewHelper keyPreviewHelper;

        /// <summary>
        /// Map Entity Type to ucVirtualPlusPhysical
        /// </summary> 

        private Dictionary<eEntityType, EPE> entityPairViews;
        private Dictionary<EntityTypeSet, BPE> breadCrumbEntityPairs; // Breadcrumb entity pair

        private List<SuggestedDrillDownEventArgs> suggestedDrillDowns;
        private List<SuggestedDrillDownEventArgs> pendingSuggestedDrillDowns;

        /// <summary>
        /// Total bread crumbs acquired after the removal of BreadCrumb from the head of the stack.
        /// </summary>
        private int breadCrumbsAfterRemoval;

        private int breadCrumbCount;
        private bool isSuggestedDrillDownShown;
        private bool isResetting;
        private bool isLoaded;
        private bool isContextualView;
        private string _contextualNavigationTableName;
        private bool _needToResetOnChange;
        private paRecord selectedRecord;
        private SBAVersion sbaVersion;
        private CommonSBAOperations commonSbaOperations;
        private IVirtualExpertConfigurationComponent virtualExpertConfiguration;
        private bool isVirtualExpertEnabled;

        /// <summary>
        /// Filled once in the constructor and never reassigned. It runs opposite to entityPairViews
        /// but holds one type per tab. For example, AWSComputer resolves to machinesTab through
        /// entityPairViews, yet machinesTab maps back only to Machine here.
        /// </summary>
        private readonly Dictionary<SuperTabItem, eEntityType> tabEntityTypes;

        private paSelectedRowCollection selectedRows;
        private bool isAlertShown;
        /// <summary>
        /// Starts at DateTime.MinValue, so any real timestamp compares later than it until an
        /// action time is stored.
        /// </summary>
        private DateTime lastActionTime = DateTime.MinValue;
        /// <summary>
        /// Starts at EntityTypes.None, not at any concrete entity type.
        /// </summary>
        private EntityTypeSet currentEntityTypeSet = EntityTypes.None;

        /// <summary>
        /// The constructor dereferences these controls right after InitializeComponent, so they
        /// must be set by that call before any event subscription below.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private ucGridView avdHostPoolsGrid;
        private SuperTabItem avdHostPoolsTab;
        private SuperTabControlPanel superTabControlPanel1;
        private SuperTabItem avdApplicationGroupsTab;
        private SuperTabControlPanel superTabControlPanel2;
        private ucGridView avdApplicationGroupsGrid;
        private ucGridView avdWorkspacesGrid;
        private SuperTabItem avdWorkspacesTab;
        private SuperTabControlPanel superTabControlPanel3;
        private System.Windows.Forms.Timer timer1;
        private ActionsProgressBar actionsProgressBar;
        private ucFocusedFolderAlert focusedFolderAlert;
        private NavigationToolBar navigationToolBar;
        private ucAlertStatus alertStatus;
        private ADMControlsComponent admControlsComponent;
        private ucParentGridView parentGridView;
        private System.Windows.Forms.SplitContainer splitContainer;
        private System.Windows.Forms.Timer timer2;
        private System.Windows.Forms.Timer timer3;
        private System.Windows.Forms.Timer timer4;
        private SuperTabControl superTabControl;
        private SuperTabControlPanel superTabControlPanel4;
        private SuperTabItem hostsTab;
        private SuperTabControlPanel superTabControlPanel5;
        private ucGridView machinesGrid;
        private SuperTabItem machinesTab;
        private ucGridView hostsGrid;
        private SuperTabControlPanel superTabControlPanel6;
        private ucGridView processesGrid;
        private SuperTabItem processesTab;
        private SuperTabControlPanel superTabControlPanel7;
        private ucGridView sessionsGrid;
        private SuperTabItem sessionsTab;
        private SuperTabControlPanel superTabControlPanel8;
        private ucGridView processGroupsGrid;
        private SuperTabItem processGroupsTab;
        private SuperTabControlPanel superTabControlPanel9;
        private ucGridView accountsGrid;
        private SuperTabItem accountsTab;
        private SuperTabControlPanel superTabControlPanel10;
        private ucGridView foldersGrid;
        private SuperTabItem foldersTab;
        private SuperTabControlPanel superTabControlPanel11;
        private SuperTabControlPanel superTabControlPanel12;
        private ucGridView citrixLicensingGrid;
        private SuperTabItem citrixLicensingTab;
        private SuperTabControlPanel superTabControlPanel13;
        private SuperTabItem vDisksTab;
        private SuperTabControlPanel superTabControlPanel14;
        private SuperTabItem dshaTab;
        private SuperTabControlPanel superTabControlPanel15;
        private SuperTabItem datastoresTab;
        private SuperTabItem superTabItem1;
        private SuperTabControlPanel superTabControlPanel16;
        private ucGridView vDisksGrid;
        private ucGridView dshaGrid;
        private ucGridView datastoresGrid;
        private SuperTabControlPanel superTabControlPanel17;
        private ucGridView logicalDisksGrid;
        private SuperTabItem logicalDisksTab;
        private SuperTabControlPanel superTabControlPanel18;
        private ucGridView nicsGrid;
        private SuperTabItem nicsTab;
        private SuperTabControlPanel superTabControlPanel19;
        private ucGridView stasGrid;
        private SuperTabItem stasTab;
        private SuperTabControlPanel superTabControlPanel20;
        private ucGridView gatewaysGrid;
        private SuperTabItem gatewaysTab;
        private SuperTabControlPanel superTabControlPanel21;
        private ucGridView hdxSessionsGrid;
        private SuperTabItem hdxSessionsTab;
        private SuperTabControlPanel superTabControlPanel22;
        private ucGridView lbServicesGrid;
        private SuperTabItem lbServicesTab;
        private SuperTabControlPanel superTabControlPanel23;
        private ucGridView lbServiceGroupsGrid;
        private SuperTabItem lbServiceGroupsTab;
        private SuperTabControlPanel superTabControlPanel24;
        private ucGridView loadBalancersGrid;
        private SuperTabItem loadBalancersTab;
        private SuperTabControlPanel superTabControlPanel25;
        private ucGridView netScalersGrid;
        private SuperTabItem netScalersTab;
        private ucSuggestedDrillDownAlert suggestedDrillDownAlert;
        private System.Windows.Forms.Timer timer5;
        private System.Windows.Forms.Timer timer6;
        private ucRemoteDxSessionsUnUsed remoteDxSessionsUnUsed;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private SuperTabControlPanel superTabControlPanel26;
        private ucGridView fsLogixDisksGrid;
        private SuperTabItem fsLogixDisksTab;
        private ucGridView gpusGrid;
        private SuperTabItem gpusTab;
        private SuperTabControlPanel superTabControlPanel27;
        private ucGridView vGpusGrid;
        private SuperTabItem vGpusTab;
        private SuperTabControlPanel superTabControlPanel28;
        #endregion

        #region Static
        /// <summary>
        /// Inside a static field initializer, GetCurrentMethod returns the type's static
        /// initializer, so DeclaringType is ucNavigationGrid and the logger is named after this
        /// class.
        /// </summary>
        private readonly static log4net.ILog log =
            log4net.LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        #endregion

        #region ContextualNavigationTableName
        /// <summary>
        /// Plain wrapper over _contextualNavigationTableName with no checks, so writing through the
        /// property or the field has the same effect.
        /// </summary>
        private string contextualNavigationTableName
        {
            get { return _contextualNavigationTableName; }
            set { _contextualNavigationTableName = value; }
        }

        #endregion

        #region NeedToResetOnChange

        /// <summary>
        /// Plain wrapper over _needToResetOnChange with no side effects, so the property and the
        /// field can be used interchangeably.
        /// </summary>
        private bool NeedToResetOnChange
        {
            get { return _needToResetOnChange; }
            set { _needToResetOnChange = value; }
        }

        #endregion

        #region Events

        /// <summary>
        /// Stored delegate fields. Removing a handler with -= needs the same delegate instance that
        /// was added, and a field keeps that instance. The constructor assigns none of them.
        /// </summary>
        private EventHandler<paSelectedRowsChangedEventArgs> selectedRowsChangedHandler;
        private EventHandler<paSelectedRowsChangedEventArgs> gridSelectedRowsChangedHandler;
        private EventHandler<paSelectedRowsChangedEventArgs> parentSelectedRowsChangedHandler;
        private EventHandler<BreadCrumbEventArgs> breadCrumbHandler;
        private EventHandler navigationHandler;
        private EventHandler<AlertStatusEventArgs> alertStatusHandler;

        #endregion

        /// <summary>
        /// Subscribed to remoteDxSessionsUnUsed.HideRemoteDxBar in the constructor, so the
        /// unused-sessions control can ask this control to hide its own bar.
        /// </summary>
        private void ucRemoteDxSessionsUnUsed_HideRemoteDxBar(object sender, EventArgs e)
        {
            ShowRemoteDxSessionsUnUsedBar(false);
        }
        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the <see cref="ucNavigationGrid" /> class.
        /// </summary>
        public ucNavigationGrid()
        {
            // Must run before everything else. The handlers wired below attach to controls that do
            // not exist until this call returns.
            InitializeComponent();
            // Only sets isContextualView to false, so the control starts in direct view before any
            // event can fire.
            InitComponents();

            // Each instance gets its own key preview helper. Its KeyDown is routed to
            // ModeView_KeyDown.
            keyPreviewHelper = new sxKeyPreviewHelper();
            keyPreviewHelper.KeyDown += ModeView_KeyDown;
            // The suggested drill-down alert's reset request reaches ResetViewInSuggestedDrillDown
            // through the forwarding handler below.
            suggestedDrillDownAlert.ResetFilterForDrillDown += ucSuggestedDrillDownAlert_ResetFilterForDrillDown;

            // The parent grid is hooked only for OnDrillDown. It shares AllGrids_OnDrillDown with
            // the tab grids but gets none of their other handlers.
            parentGridView.OnDrillDown += AllGrids_OnDrillDown;

            ucGridView[] grids =
            {
                machinesGrid, sessionsGrid, processesGrid, accountsGrid, processGroupsGrid, foldersGrid,
                hostsGrid, citrixLicensingGrid, datastoresGrid, dshaGrid, vDisksGrid, logicalDisksGrid,
                netScalersGrid, loadBalancersGrid, lbServiceGroupsGrid, lbServicesGrid, hdxSessionsGrid,
                gatewaysGrid, stasGrid, nicsGrid, avdWorkspacesGrid, avdApplicationGroupsGrid,
                avdHostPoolsGrid, gpusGrid, vGpusGrid
            };

            // The same handler methods serve every grid in the array. Any per-grid behaviour
            // therefore has to come from the sender or the event arguments, not from which handler
            // runs.
            foreach (var sourceGrid in grids)
            {
                sourceGrid.OnDrillDown += AllGrids_OnDrillDown;
                sourceGrid.DrillDownWithContextualOnLinkLabel += AllGrids_DrillDownWithContextualOnLinkLabel;
                sourceGrid.RecordDoubleClick += AllGrids_RecordDoubleClick;
                sourceGrid.RecordCellClicked += AllGrids_RecordCellClicked;
                sourceGrid.SelectedRowsChanged += paGrid_SelectedRowsChanged;
            }

            // A smaller set than the one above. Grids missing here, such as processesGrid,
            // nicsGrid or hdxSessionsGrid, never call grid_ViewModelBindCompleted.
            ucGridView[] bindCompletedGrids =
            {
                machinesGrid, hostsGrid, sessionsGrid, datastoresGrid, dshaGrid, vDisksGrid, accountsGrid,
                processGroupsGrid, loadBalancersGrid, netScalersGrid, lbServiceGroupsGrid, gatewaysGrid,
                foldersGrid, avdWorkspacesGrid, avdApplicationGroupsGrid, avdHostPoolsGrid, gpusGrid, vGpusGrid
            };

            foreach (var sourceGrid in bindCompletedGrids)
            {
                sourceGrid.ViewModelBindCompleted += grid_ViewModelBindCompleted;
            }

            remoteDxSessionsUnUsed.HideRemoteDxBar += ucRemoteDxSessionsUnUsed_HideRemoteDxBar;

            // Reuses the toolbar's menu instance instead of building a new one.
            historyContextMenu = navigationToolBar.historyContextMenu1;
            // Navigation history starts from a Machine view builder, matching machinesTab as the
            // default entity view.
            EntityViewBuilder builder = new EntityViewBuilder(eEntityType.Machine);
            navigationHistory = new NavigationHistory(builder);
            // Back and forward availability are reported as separate events, so each toolbar state
            // can update on its own.
            navigationHistory.HasBackChanged += HW_HasBackChanged;
            navigationHistory.HasForwardChanged += HW_HasForwardChanged;

            // Builds entityPairViews. It does not depend on tabEntityTypes, which is created
            // afterwards.
            InitStoreHW();

            InitExportStore();

            // Each tab maps to exactly one primary entity type. Types that share a tab in
            // entityPairViews, such as XDSite or AzureConnection with foldersTab, resolve here
            // only to that tab's main type, Folder.
            tabEntityTypes = new Dictionary<SuperTabItem, eEntityType>
            { 
              {  hostsTab, eEntityType.Hosts},
              {  machinesTab, eEntityType.Machine},
              {  foldersTab, eEntityType.Folder},
              {  accountsTab, eEntityType.Account},
              {  processGroupsTab, eEntityType.ProcessGroup},
              {  sessionsTab, eEntityType.Session},
              {  processesTab, eEntityType.Process},
              {  citrixLicensingTab, eEntityType.CitrixLicensing},
              {  datastoresTab, eEntityType.Datastore},
              {  dshaTab, eEntityType.DSHA},
              {  vDisksTab, eEntityType.VDisk},
              {  logicalDisksTab, eEntityType.LogicalDisk},
              {  fsLogixDisksTab, eEntityType.FsLogixDisk},
              {  netScalersTab, eEntityType.NetScaler},
              {  loadBalancersTab, eEntityType.LoadBalancer},
              {  lbServiceGroupsTab, eEntityType.LBServiceGroup},
              {  lbServicesTab, eEntityType.LBService},
              {  hdxSessionsTab, eEntityType.HDXSession},
              {  gatewaysTab, eEntityType.Gateway},
              {  stasTab, eEntityType.STA},
              {  nicsTab, eEntityType.NIC},
              {  avdWorkspacesTab, eEntityType.AvdWorkspace},
              {  avdApplicationGroupsTab, eEntityType.AvdApplicationGroup},
              {  avdHostPoolsTab, eEntityType.AvdHostPool},
              {  gpusTab, eEntityType.Gpu},
              {  vGpusTab, eEntityType.VGpu},
            };
            // Runs last, after both maps, the history and every subscription exist.
            NewNG_FrameworkProcess();
        }

        #endregion Constructors

        #region Methods

        #region Methods (3)

        // Private Methods (3) 

        #region Init()

        private void InitComponents()
        {
            isContextualView = false; // we start in DirectView
        }

        private void ucSuggestedDrillDownAlert_ResetFilterForDrillDown(object sender, EventArgs e)
        {
            ResetViewInSuggestedDrillDown();
        }

        /// <summary>
        /// Builds the map of entity types to entity pair views
        /// </summary>
        private void InitStoreHW()
        {
            // A new dictionary on each call, so a second call replaces the map instead of adding
            // to it. Within one call, adding an entity type twice would throw, because
            // Dictionary.Add rejects duplicate keys.
            entityPairViews = new Dictionary<eEntityType, EPE>();
            // One EPE instance is shared by five machine-like types. Looking up Machine,
            // MachineExtention, AWSComputer, AwsWorkspace or AzureComputer returns the same
            // machinesTab and machinesGrid pair.
            EPE vph = new EPE(machinesTab, machinesGrid);
            entityPairViews.Add(eEntityType.Machine, vph);
            entityPairViews.Add(eEntityType.MachineExtention, vph);
            entityPairViews.Add(eEntityType.AWSComputer, vph);
            entityPairViews.Add(eEntityType.AwsWorkspace, vph);
            entityPairViews.Add(eEntityType.AzureComputer, vph);
            // Folder-like containers, hypervisor and site entries, and cloud connection and
            // resource-group types all share foldersTab and foldersGrid through this single
            // instance.
            EPE rpv = new EPE(foldersTab, foldersGrid);
            entityPairViews.Add(eEntityType.Folder, rpv);
            entityPairViews.Add(eEntityType.HFolder, rpv);
            entityPairViews.Add(eEntityType.vSan, rpv);
            entityPairViews.Add(eEntityType.Hypervisor, rpv);
            entityPairViews.Add(eEntityType.XDFolder, rpv);
            entityPairViews.Add(eEntityType.XDSite, rpv);
            entityPairViews.Add(eEntityType.AWSFolder, rpv);
            entityPairViews.Add(eEntityType.AWSConnection, rpv);
            entityPairViews.Add(eEntityType.AzureConnection, rpv);
            entityPairViews.Add(eEntityType.AzureResourceGroup, rpv);
            // Plain, XD and AVD user sessions all resolve to sessionsTab and sessionsGrid.
            EPE sppv = new EPE(sessionsTab, sessionsGrid);
            entityPairViews.Add(eEntityType.Session, sppv);
            entityPairViews.Add(eEntityType.XDSession, sppv);
            entityPairViews.Add(eEntityType.AvdUserSession, sppv);
            EPE gpv = new EPE(gpusTab, gpusGrid);
            entityPairViews.Add(eEntityType.Gpu, gpv);
            EPE vgpv = new EPE(vGpusTab, vGpusGrid);
            entityPairViews.Add(eEntityType.VGpu, vgpv);
            // AvdRemoteApp reuses the process-group view, so its records show in
            // processGroupsGrid.
            EPE pgpv = new EPE(processGroupsTab, processGroupsGrid);
            entityPairViews.Add(eEntityType.ProcessGroup, pgpv);
            entityPairViews.Add(eEntityType.AvdRemoteApp, pgpv);
            // From here on, each type gets its own EPE, giving a one-to-one type-to-view mapping
            // for the remaining entries.
            entityPairViews.Add(eEntityType.Hosts, new EPE(hostsTab, hostsGrid));
            entityPairViews.Add(eEntityType.Account, new EPE(accountsTab, accountsGrid));
            entityPairViews.Add(eEntityType.Process, new EPE(processesTab, processesGrid));
            entityPairViews.Add(eEntityType.CitrixLicensing, new EPE(citrixLicensingTab, citrixLicensingGrid));
            entityPairViews.Add(eEntityType.Datastore, new EPE(datastoresTab, datastoresGrid));
            entityPairViews.Add(eEntityType.DSHA, new EPE(dshaTab, dshaGrid));
            entityPairViews.Add(eEntityType.VDisk, new EPE(vDisksTab, vDisksGrid));
            entityPairViews.Add(eEntityType.LogicalDisk, new EPE(logicalDisksTab, logicalDisksGrid));
            entityPairViews.Add(eEntityType.FsLogixDisk, new EPE(fsLogixDisksTab, fsLogixDisksGrid));
            entityPairViews.Add(eEntityType.NetScaler, new EPE(netScalersTab, netScalersGrid));
            entityPairViews.Add(eEntityType.LoadBalancer, new EPE(loadBalancersTab, loadBalancersGrid));
            entityPairViews.Add(eEntityType.LBServiceGroup, new EPE(lbServiceGroupsTab, lbServiceGroupsGrid));
            entityPairViews.Add(eEntityType.LBService, new EPE(lbServicesTab, lbServicesGrid));
            entityPairViews.Add(eEntityType.HDXSession, new EPE(hdxSessionsTab, hdxSessionsGrid));
            entityPairViews.Add(eEntityType.Gateway, new EPE(gatewaysTab, gatewaysGrid));
            entityPairViews.Add(eEntityType.STA, new EPE(stasTab, stasGrid));
            entityPairViews.Add(eEntityType.NIC, new EPE(nicsTab, nicsGrid));
            entityPairViews.Add(eEntityType.AvdWorkspace, new EPE(avdWorkspacesTab, avdWorkspacesGrid));
            entityPairViews.Add(eEntityType.AvdApplicationGroup, new EPE(avdApplicationGroupsTab, avdApplicationGroupsGrid));
            entityPairViews.Add(eEntityType.AvdHostPool, new EPE(avdHostPoolsTab, avdHostPoolsGrid));
        }

        #endregion
            #endregion Methods
            #endregion Properties
        }
}
