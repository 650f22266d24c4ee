/*
 * Forms part of a WinForms panel for browsing file system folders and files on machines or network
 * shares, and for handling the lists of instances a controller manager supplies. The constructor
 * builds the designer controls. Init then takes the provider type and the UI manager, sets up the
 * child views, and subscribes the panel to controller manager, files engine and action grid
 * events. The handlers here react to list switching and data fetch requests from the controller
 * manager. Init must run before any of these handlers, because ControllerManager stays null until
 * Init stores the manager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Dashboards.GUI;
using Dashboards.GUI.Utils;
using Dashboards.GUI.VM;
using Dashboards.Shared;
using Dashboards.Shared.Interfaces;
using DevComponents.DotNetBar;
using CalnoRix.Common;
using CalnoRix.ZalriVio.Store.Records;
using CalnoRix.FileMasterEngine;
using CalnoRix.FileMasterShared;
using CalnoRix.FileMasterUI.ControlObjects;
using CalnoRix.FileMasterUI.Dialogs;
using CalnoRix.FileMasterUI.Properties;
using CalnoRix.FileMasterUI.Utils;
using CalnoRix.General;
using CalnoRix.Providers;
using CalnoRix.Services;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Grid.Grouping;
using SxLoadTimeTrace;
using CalnoRix.NTFSPermissions;
using CalnoRix.FileMasterUI.Dialogs.ZalriVio;
using Auditing.Interfaces;
using WelteTia;
using MasterUICallsDirector;
using Microsoft.Win32;
using paConsole.UI;

namespace CalnoRix.FileMasterUI.Controls
{
    public partial class InstanceViewPanel : UserControl, IDisposable, IInstanceViewPanelController
    {
         #region Constructors

        /// <summary>
        /// The designer-built controls exist only after InitializeComponent returns, so the grid
        /// setting below must come after that call.
        /// </summary>
        public InstanceViewPanel()
        {
            InitializeComponent();
            // With automatic column generation off, the folders grid shows only the columns
            // defined on it, not one column per property of whatever object is bound as its data
            // source.
            foldersDataGridView.AutoGenerateColumns = false;
        }

        #endregion

        #region Events

        /// <summary>
        /// Events the panel exposes to its host for action start and end, folder changes, search
        /// progress, migration errors and copy results. Subscribers attach through the usual add
        /// accessor.
        /// </summary>
        public event EventHandler<ActionStartedEventArgs> ActionStarted;
        public event EventHandler<ActionCompletedEventArgs> ActionCompleted;
        public event EventHandler<FolderChangedEventArgs> FolderChanged;
        public event EventHandler<OperationStatusEventArgs> SearchStatusChanged;
        public event EventHandler<HasNextSearchResultEventArgs> HasNextSearchResult;
        public event EventHandler<MigrateErrorOccurredEventArgs> MigrateError;
        public event EventHandler<ActionCompletedEventArgs> CopyOperationEnded;
        public event EventHandler<FileCopyInfoEventArgs> ShowCopyErrorInMonitor;

        #endregion

        #region Methods

        #region Members
        /// <summary>
        /// files engine member used for perform files action like: rename, delete and copy
        /// </summary>
        protected FilesEngine _filesEngine = new FilesEngine((IActionAuditingManager)ServiceDirector.GetService<IActionAuditingManager>());

        /// <summary>
        /// A stack of request objects, so the most recently pushed request is always the one on top
        /// and is popped first.
        /// </summary>
        private Stack<GetFoldersOrFilesRequestObject> _currentPath = new Stack<GetFoldersOrFilesRequestObject>();
        /// <summary>
        /// Keyed by string; each key maps to at most one request object, so a later assignment to
        /// an existing key replaces the earlier request.
        /// </summary>
        private Dictionary<string, GetFoldersOrFilesRequestObject> _foldersOrFilesReqHistory = new Dictionary<string, GetFoldersOrFilesRequestObject>();
     
        /// <summary>
        /// dictionary used to hold all the retrived files from the provider
        /// </summary>
        protected Dictionary<string, EngineFileInfo> _retrivedFiles = new Dictionary<string, EngineFileInfo>();

        /// <summary>
        /// dictionary used to hold all the retrived foldres from the provider
        /// </summary>
        protected Dictionary<string, EngineFolderInfo> _retrivedFolders = new Dictionary<string, EngineFolderInfo>();

// string that represtent folder this is the root for computers
        private const string COMPUTERROOT = "my computer";
        // string that represtent folder this is the root for shares
        private const string SHARESROOT = "shares";

        /// <summary>
        /// Placeholder text constant for entries whose content has not been retrieved yet.
        /// </summary>
        private const string LOADING = "Loading...";

        /// <summary>
        /// Created together with the panel, so it is never null even before Init runs.
        /// </summary>
        private RootInstanceCollection _viewGroups = new RootInstanceCollection();
        /// <summary>
        /// Holds a single request object, which is replaced rather than accumulated each time it is
        /// assigned.
        /// </summary>
        private GetFoldersOrFilesRequestObject _filesCallbackParams;
        private string _nodeState;
        private bool _isDirty;
        private SearchResultsHandler _searchHandler = new SearchResultsHandler();
        private CompareFilesParameters _compareParams;
        private string _fileName;
        /// <summary>
        /// report that show the transfer files status
        /// </summary>
        private Dictionary<int, CopyOperationReportDialog> _copyOperationReport = new Dictionary<int, CopyOperationReportDialog>();
        /// <summary>
        /// Folder size progress dialogs keyed by string, unlike the copy reports above, which are
        /// keyed by int.
        /// </summary>
        private Dictionary<string, FolderSizeProgressDialog> _folderSizeProgressReport = new Dictionary<string, FolderSizeProgressDialog>();

        // objects use for lock access
        private object _folderSizeLock = new object();
        /// <summary>
        /// A second lock object, kept apart from _folderSizeLock so that the two can be locked
        /// independently.
        /// </summary>
        private object _folderSizeStartLock = new object();
        /// <summary>
        /// Migration reports keyed by int, in the same way as the copy operation reports.
        /// </summary>
        private Dictionary<int, MigrateAclReport> _moveOperationReports = new Dictionary<int, MigrateAclReport>();

        /// <summary>
        /// Set only in Init. Until then ControllerManager returns null.
        /// </summary>
        private ZalriVioUIManager _zalriVioUIManager;

        /// <summary>
        /// Starts at -1, which is never a valid index into a list or collection.
        /// </summary>
        private int _recentlyAddedInstanceIndex = -1;
        /// <summary>
        /// Stays null until Init creates it, so any use of it before Init would dereference null.
        /// </summary>
        private ManualResetEvent _searchDataCachedWaitHandle;
        private bool _searchOnStart;
        /// <summary>
        /// Together with _searchOnStart and _searchResults, this holds the panel's search state
        /// between engine callbacks.
        /// </summary>
        private bool _isSearching;
        private SearchResultQueue _searchResults = new SearchResultQueue();
        private TreeNode _selectedNode;
        private ListView _lastInvokerControl;
        /// <summary>
        /// False until Init sets it to true.
        /// </summary>
        private bool _checkAccess;
        /// <summary>
        /// Held true only while the list-switching handlers below assign the combo box selection.
        /// Their finally blocks reset it.
        /// </summary>
        private bool _isSwitchingList;
        /// <summary>
        /// The only field here that starts true, so list loading is permitted from construction on.
        /// </summary>
        private bool _allowListLoad = true;
        private DashboardOperationRequest<IFileSystemProvider> _currentOperationRequest;
        private SearchResults _lastSearchResults;

        #endregion

        #region Designer members

        /// <summary>
        /// The standard designer container, holding non-control components such as the timers and
        /// image list so they can be disposed with the panel.
        /// </summary>
        private System.ComponentModel.IContainer components;
        protected System.Windows.Forms.SplitContainer splitContainer1;
        protected DevComponents.DotNetBar.PanelEx pnlLeft;
        protected System.Windows.Forms.SplitContainer splitContainer2;
        protected DevComponents.DotNetBar.PanelEx pnlMiddle;
        protected System.Windows.Forms.ColumnHeader name;
        protected System.Windows.Forms.ColumnHeader refreshIcon;
        protected System.Windows.Forms.ColumnHeader closeIcon;
        protected System.Windows.Forms.ContextMenuStrip foldersMenu;
        protected System.Windows.Forms.ToolStripMenuItem CreateFolderItem;
        protected System.Windows.Forms.ToolStripMenuItem deleteFolderItem;
        protected System.Windows.Forms.ToolStripMenuItem renameFolderItem;
        protected System.Windows.Forms.ToolStripMenuItem copyMoveFolderItem;
        protected System.Windows.Forms.ContextMenuStrip filesMenu;
        protected System.Windows.Forms.ToolStripMenuItem deleteFileItem;
        protected System.Windows.Forms.ToolStripMenuItem renameFileItem;
        protected System.Windows.Forms.ToolStripMenuItem copyMoveFileItem;
        private System.Windows.Forms.SplitContainer splitContainer3;
        protected DevComponents.DotNetBar.PanelEx pnlRight;
        protected DevComponents.DotNetBar.PanelEx pnlHives;
        private System.Windows.Forms.ContextMenuStrip instancesMenu;
        private System.Windows.Forms.ToolStripMenuItem removeInstanceItem;
        private System.Windows.Forms.ContextMenuStrip rootMenu;
        private System.Windows.Forms.ToolStripMenuItem refreshRootItem;
        protected FoldersTreeView foldersTreeView1;
        private FilesListView filesListView1;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        /// <summary>
        /// Menu items with designer-generated numbered names, kept under those names.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem3;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem4;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem5;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem6;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem7;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem8;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem9;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem10;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem11;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem12;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem13;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem14;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem15;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem16;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem17;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem18;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem19;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem20;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem21;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem22;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem23;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem24;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem25;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem26;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem27;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem28;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem29;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem30;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem31;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem32;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem33;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem34;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem35;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem36;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem37;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem38;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem39;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem40;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem41;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem42;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem43;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem44;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem45;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem46;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem47;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem48;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem49;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem50;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem51;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem52;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem53;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem54;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem55;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem56;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem57;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem58;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem59;
        /// <summary>
        /// The actions grid. Init initializes it and subscribes to its menu events.
        /// </summary>
        private ucGrids instanceViewPanelActions1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem60;
        private DevComponents.DotNetBar.LabelX panelRightHeader;
        private DevComponents.DotNetBar.LabelX labelX1;
        private DevComponents.DotNetBar.LabelX labelX2;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem61;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem62;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem63;
        private DevComponents.DotNetBar.LabelX labelX3;
        private System.Windows.Forms.Timer timer1;
        /// <summary>
        /// The grid whose column generation the constructor turns off.
        /// </summary>
        private DevComponents.DotNetBar.Controls.DataGridViewX foldersDataGridView;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip2;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem64;
        private System.Windows.Forms.Timer timer2;
        /// <summary>
        /// Welcome view that ControllerManager_FetchData hides after a fetch.
        /// </summary>
        private Dashboards.GUI.ucWelcomeView _welcomeView;
        /// <summary>
        /// Combo box whose SelectedItem the list-switching handlers set to the controller manager's
        /// current list.
        /// </summary>
        private System.Windows.Forms.ComboBox cmbExplorerList;
        private DevComponents.DotNetBar.LabelX labelX4;
        private DevComponents.DotNetBar.LabelX labelX5;
        private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private System.Windows.Forms.DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn6;
        private System.Windows.Forms.DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn2;

        #endregion

        /// <summary>
        /// Reads through the stored UI manager on every access, so it returns null before Init or
        /// when Init got a null manager.
        /// </summary>
        private ControllersUIManager ControllerManager
        {
            get
            {
                // Guards only the outer manager. If it is set but its ControllersUiManager is
                // null, the property also returns null.
                if (_zalriVioUIManager != null)
                    return _zalriVioUIManager.ControllersUiManager;
                return null;
            }
        }

        /// <summary>
        /// The private setter means only this class can change the dirty state. Callers can only
        /// read it.
        /// </summary>
        public bool IsDirty { get { return _isDirty; } private set { _isDirty = value; } }

        /// <summary>
        /// Read-only to callers for the same reason as IsDirty.
        /// </summary>
        public string FileName { get { return _fileName; } private set { _fileName = value; } }

        /// <summary>
        /// Assigned by Init, but a public setter, so callers can also change it later.
        /// </summary>
        public ProviderType DescriptorsTypeToShow { get; set; }

        /// <summary>
        /// Narrows the stored type to three values. Computer and Share map to themselves, and every
        /// other provider type becomes Session. For example, a value that is neither Computer nor
        /// Share yields Session.
        /// </summary>
        private ProviderType GetDescriptorsViewType
        {
            get
            {
                switch (DescriptorsTypeToShow)
                {
                    case ProviderType.Computer:
                        return ProviderType.Computer;
                    case ProviderType.Share:
                        return ProviderType.Share;
                    default :
                        return ProviderType.Session;
                }
            }
        }
        #region methods

        /// <summary>
        /// Initialize the instancev list view.
        /// </summary>
        public void Init(ProviderType descriptorsTypeToShow, ZalriVioUIManager zalriVioUIManager)
        {
            // Stored first so the property holds the new type before the child views are
            // initialized with the same value.
            DescriptorsTypeToShow = descriptorsTypeToShow;
            // Turns access checking on for every panel that has been initialized.
            _checkAccess = true;
            _zalriVioUIManager = zalriVioUIManager;
            // The folder tree receives the same provider type as the panel, so both work with one
            // kind of descriptor.
            foldersTreeView1.Init(descriptorsTypeToShow);
            // Comparison parameters are read from application configuration once per Init and
            // passed on to the files list view below.
            _compareParams = ConfigUtils.GetParamsFromAppConfig();
            filesListView1.Init(_compareParams);
            // Only Computer and Share get a header caption. Any other type keeps whatever text the
            // header already had.
            switch (descriptorsTypeToShow)
            {
                case ProviderType.Computer:
                    panelRightHeader.Text = "Machines";
                    break;
                case ProviderType.Share:
                    panelRightHeader.Text = "Network Shares";
                    break;
            }

            // Dereferences ControllerManager, so a null manager passed to Init throws here, after
            // the earlier steps have already run. Each call to Init adds another subscription, so
            // a second call makes every handler run twice per event.
            ControllerManager.OperationInvoked += ControllerManager_OperationInvoked;
            ControllerManager.LoadListsToCombo += ControllerManager_LoadListsToCombo;
            ControllerManager.MachineUnavailable += ControllerManager_ItemUnavailable;
            ControllerManager.ConfigurationUnloaded += ControllerManager_ConfigurationUnloaded;
            ControllerManager.SwitchingList += ControllerManager_SwitchingList;
            ControllerManager.ConfigurationLoaded += ControllerManager_ConfigurationLoaded;
            ControllerManager.FetchData += ControllerManager_FetchData;
            ControllerManager.ListAdded += ControllerManager_ListAdded;
            ControllerManager.SwitchToDefult += ControllerManager_SwitchToDefult;

            // _filesEngine is created when the panel is constructed, so it already exists here.
            // These subscriptions route its folder, file, search, copy, attribute, size, migration
            // and deletion callbacks into the panel.
            _filesEngine.FoldersRetrievedStarted += OnFoldersRetrievedStarted;
            _filesEngine.FoldersRetrievedEnded += OnFoldersRetrievedEnded;
            _filesEngine.FilesRetrievedStarted += OnFilesRetrievedStarted;
            _filesEngine.FilesRetrievedEnded += OnFilesRetrievedEnded;
            _filesEngine.FoldersRetrieved += _filesEngine_FoldersRetrieved;
            _filesEngine.FilesRetrieved += _filesEngine_FilesRetrieved;
            _filesEngine.SearchItemFound += OnSearchItemFound;
            _filesEngine.SearchFinished += OnSearchFinished;
            _filesEngine.SearcAbortedByConnectionEnd += OnSearcAbortedByConnectionEnd;
            _filesEngine.ActionCompleted += OnActionCompleted;
            _filesEngine.CopyOperationEnded += OnCopyOperationEnded;
            _filesEngine.SetAttributeFolderFinished += OnSetAttributeFolderFinished;
            _filesEngine.SetAttributeFileFinished += OnSetAttributeFileFinished;
            _filesEngine.RenameFolderFinished += OnRenameFolderFinished;
            _filesEngine.FolderSizeRetrieved += OnFolderSizeRetrieved;
            _filesEngine.FolderSizeIsCalculating += OnFolderSizeIsCalculating;
            _filesEngine.CopyOperationCreated += OnCopyOperationCreated;
            _filesEngine.FileSystemMigrateAcl += OnFileSystemMigrateAcl;
            _filesEngine.ProviderUnavailable += OnProviderUnavailable;
            _filesEngine.MigrateEnded += OnMigrateEnded;
            _filesEngine.ProviderFolderSizeFinished += OnProviderFolderSizeFinished;
            _filesEngine.FolderSizeAbortedCalculating += OnFolderSizeAbortedCalculating;
            _filesEngine.MultiFolderDeletedCompleted += OnMultiFolderDeletedCompleted;

            // Created unsignaled, so a WaitOne on this handle blocks until Set is called.
            _searchDataCachedWaitHandle = new ManualResetEvent(false);
            // The search-on-start flag is read once during Init and kept for later use.
            _searchOnStart = GetSearchOnStartUpFlag();

            // The actions grid is initialized with the same provider type before its menu events
            // are subscribed.
            instanceViewPanelActions1.Init(descriptorsTypeToShow);
            instanceViewPanelActions1.ShowFilesMenue += OnShowFilesMenue;
            instanceViewPanelActions1.ShowFoldersMenue += OnShowFoldersMenue;
            instanceViewPanelActions1.ShowRemoveInstanceMenu += OnShowRemoveInstanceMenu;
        }
        #region Operations

        /// <summary>
        /// Select the default list for the current view.
        /// </summary>
        /// <param name="sender">event source object</param>
        /// <param name="e">arguments</param>
        private void ControllerManager_SwitchToDefult(object sender, EventArgs e)
        {
            // Ignores the event unless the controller manager shows one of the two file system
            // views. The same guard opens ControllerManager_ListAdded.
            if (ControllerManager.CurrentControllersView != ControllersViewType.FileSystemComputers
                && ControllerManager.CurrentControllersView != ControllersViewType.FileSystemShared)
                return;

            // The flag is raised before SelectedItem is assigned, so it reads true throughout the
            // assignment.
            try
            {
                // Only Computer and Share select anything. For other provider types neither branch
                // runs, and the finally block still clears the flag.
                if (DescriptorsTypeToShow == ProviderType.Computer)
                {
                    _isSwitchingList = true;
                    InstancesList currentList = ControllerManager.GetCurrentList(ControllersViewType.Services);
                    // Assigning SelectedItem changes the combo box selection, and any
                    // selection-change handling happens while _isSwitchingList is still true.
                    cmbExplorerList.SelectedItem = currentList;
                }
                else if (DescriptorsTypeToShow == ProviderType.Share)
                {
                    _isSwitchingList = true;
                    InstancesList currentList = ControllerManager.GetCurrentList(ControllersViewType.FileSystemShared);
                    cmbExplorerList.SelectedItem = currentList;
                }
            }
            catch (Exception ex)
            {
                // The exception is traced as an error and not rethrown, so the event source
                // continues normally.
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during add new list.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
            }
            finally
            {
                // Runs on success, on failure and when no branch ran, so the flag never stays true
                // after the handler returns.
                _isSwitchingList = false;
            }
        }

        /// <summary>
        /// Select the newly added list.
        /// </summary>
        /// <param name="sender">event source object</param>
        /// <param name="e">arguments</param>
        private void ControllerManager_ListAdded(object sender, EventArgs e)
        {
            // Uses the same view guard and branch layout as ControllerManager_SwitchToDefult and
            // selects the manager's current list in the same way.
            if (ControllerManager.CurrentControllersView != ControllersViewType.FileSystemComputers
                && ControllerManager.CurrentControllersView != ControllersViewType.FileSystemShared)
                return;

            try
            {
                if (DescriptorsTypeToShow == ProviderType.Computer)
                {
                    _isSwitchingList = true;
                    InstancesList addedList = ControllerManager.GetCurrentList(ControllersViewType.Services);
                    // The controller manager's current list is taken as the one to select, and the
                    // combo box is set to it.
                    cmbExplorerList.SelectedItem = addedList;
                }
                else if (DescriptorsTypeToShow == ProviderType.Share)
                {
                    _isSwitchingList = true;
                    InstancesList addedList = ControllerManager.GetCurrentList(ControllersViewType.FileSystemShared);
                    cmbExplorerList.SelectedItem = addedList;
                }
            }
            catch (Exception ex)
            {
                // Errors are traced with full exception details and then swallowed, as in the
                // default-switch handler.
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during add new list.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
            }
            finally
            {
                // Resets the flag in every outcome, matching the finally block of the
                // default-switch handler.
                _isSwitchingList = false;
            }
        }

        /// <summary>
        ///  Perform action for file system fetch data.
        /// </summary>
        /// <param name="sender">event source object</param>
        /// <param name="e">arguments</param>
        private void ControllerManager_FetchData(object sender, EventArgs e)
        {
            // Returns early unless IsCurrentView is true, so only the panel for the current view
            // runs the fetch.
            if (!IsCurrentView)
                return;

            // The welcome view is hidden only after FetchData(true) returns. If FetchData throws,
            // the welcome view stays visible.
            FetchData(true);
            _welcomeView.Visible = false;
        }
		#endregion
        #endregion

        #endregion
    }
}
