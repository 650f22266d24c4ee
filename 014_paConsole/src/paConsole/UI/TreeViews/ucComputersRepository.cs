/*
 * Hosts the console's organization tree as a user control. It sets up a multi-select folder tree
 * of machines and connections, picks each node's image, and wires state events on records as their
 * nodes are added. Selection moves both ways: a change made in the tree is pushed to the UI
 * manager's selection sync, and selection events from other views are applied back to the tree
 * while isSyncingSelection is set, so they are not sent out again. Double-clicks and toolbar
 * operations either connect the selected records or focus the main view on them. Context menu and
 * toolbar items are shown or allowed according to what is selected, and the security policy
 * together with the registry decides whether the synchronization controls appear.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ZalriVio.Common;
using ZalriVio.Common.Enums;
using DevComponents.DotNetBar.Controls;
using log4net;
using Microsoft.Win32;
using paConsole.UI.Common;
using paConsole.UI.Forms;
using paConsole.UI.SecurityPolicy;
using paConsole.UI.Views;
using Calnorix.ZalriVio.Master.Client;
using CalnoRix;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Azure;
using CalnoRix.ZalriVio.Client.Records.LinuxDC;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Client.Vsan;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.Controls;
using CalnoRix.General;

namespace paConsole.UI.TreeViews
{
    
    public partial class ucComputersRepository : UserControl
    {
        
        /// <summary>
        /// Created once in the static constructor, with the logger named after this class.
        /// </summary>
        private static readonly ILog log;
        
        /// <summary>
        /// Read from the registry in the constructor. It stays false when the key or value is
        /// missing or the read fails.
        /// </summary>
        private bool usingMockUI;
        
        private CalnoRix.ZalriVio.Client.paConsoleEngine engine;
        
        private ILinuxRecordsHandler linuxRecordsHandler;
        
        private IMainViewControl mainView;
        
        private ZalriVioUIManager uiManager;
        
        /// <summary>
        /// Nullable edit mode for the check-box tree. Null means no mode is active. When a node is
        /// added while the tree shows check boxes, this must hold a value, because
        /// OnRepositoryTreeNodeAdded reads editMode.Value.
        /// </summary>
        private ComputerTreeEditModes? editMode;
        
        private A.XEE treePolicy;
        
        /// <summary>
        /// Set while a selection coming from another view is applied to the tree.
        /// OnSelectedNodesChanged reads it so that a change it did not start is not published back
        /// to the UI manager.
        /// </summary>
        private bool isSyncingSelection;
        
        private bool treeStateFlag;
        
        /// <summary>
        /// Snapshot of the tree's nodes keyed by entity id. It is rebuilt each time
        /// ApplyEditModeFromCheckBox switches mode.
        /// </summary>
        private Dictionary<string, TreeNode> nodesByEntityId;
        
        /// <summary>
        /// Per-connection include-agents flags taken from configuration. It is rebuilt together
        /// with nodesByEntityId when the edit mode changes.
        /// </summary>
        private Dictionary<string, bool> includeAgentsByConnection;

        private readonly A.TEE treeOperations;

        /// <summary>
        /// Starts as true, in line with the DefaultValue(true) on bAllowConnecting. That attribute
        /// only informs the designer; the initializer is what actually sets the value.
        /// </summary>
        private bool allowConnecting = true;

        /// <summary>
        /// Security entry ids whose change triggers a refresh of the sync controls.
        /// OnSecurityPolicyChanged compares them case-insensitively, so letter case in the incoming
        /// id does not matter.
        /// </summary>
        private readonly List<string> watchedSecurityEntryIds = new List<string>
        {
            "CE68D9F7-B776-47AA-B8E3-0E9C356BBE49",
            "B7DA460F-781F-4A9B-AFCC-2ECF466037C6",
            "DF16ECC3-7F60-495D-85BF-5EE2F1C24D8D",
            "721F981F-115D-400F-A821-5C8C9A2CA3FA"
        };

        
        private bool selectionFlag;

        
        private Dictionary<string, List<object>> groupedItems;

        
        private Dictionary<string, List<object>> groupedItemsBackup;

        private Dictionary<int, RWE> nodeFrames = new Dictionary<int, RWE>();

        
        private int frameCounter;

        private List<object> addedObjects = new List<object>();

        private List<object> removedObjects = new List<object>();

        /// <summary>
        /// Opaque light blue built from RGB 226, 239, 255. The alpha defaults to 255.
        /// </summary>
        private static Color lightBlueColor = Color.FromArgb(226, 239, 255);

        /// <summary>
        /// Blue with an explicit alpha of 255, so it is fully opaque: A=255, R=51, G=153, B=255.
        /// </summary>
        private static Color accentBlueColor = Color.FromArgb(255, 51, 153, 255);

        /// <summary>
        /// Private wrapper that reads and writes isDisplayAdvancedAuthentication without any
        /// further logic.
        /// </summary>
        private bool IsDislayAdvancedAuthentication
        {
            get { return isDisplayAdvancedAuthentication; }
            set { isDisplayAdvancedAuthentication = value; }
        }

        
        private const string RootFolderKey = "RootFolder";
        
        private const string RootHypervisorsKey = "rootHypervisors";
        
        private const string RootXDSitesKey = "rootXDSites";
        
        private const string RootAwsConnectionKey = "rootAwsConnection";
        
        private const string RootNetScalerConnectionKey = "rootNetScalerConnection";
        
        private const string AllowManageHypervisorsKey = "allowManageHypervisors";
        
        private const string AllowManageHypervisorFolderKey = "allowManageHypervisorFolder";
        
        private const string AllowManageXDFolderKey = "allowManageXDFolder";
        
        private const string AllowManageXDSitesKey = "allowManageXDSites";
        
        private const string AllowManageCloudsKey = "allowManageClouds";
        
        private const string AllowManageNetScalersKey = "allowManageNetScalers";
        
        private const string AllowManageNetScalerFolderKey = "allowManageNetScalerFolder";
        
        private const string AllowVolatileHypervisorKey = "allowVolatileHypervisor";
        
        private const string RootLinuxDCConnectionKey = "rootLinuxDCConnection";
        
        private const string AllowManageLinuxDataCollectorsKey = "allowManageLinuxDataCollectors";

        /// <summary>
        /// Image index given to a node whose record guid is Guid.Empty. Type-specific branches in
        /// OnRepositoryTreeNodeAdded can overwrite it afterwards. For example, a new Machine record
        /// keeps 147, because the Machine branch sets no image.
        /// </summary>
        private const int NewRecordImageIndex = 147;

        private bool isDisplayAdvancedAuthentication;

        private int nodeCounter;
        
        private Dictionary<int, TreeNode> nodesByIndex;
        
        private bool isExpanding;
        
        private bool allowVirtualComputers;
        
        private string searchText;
        
        private string previousSearchText;
        
        private string currentFilter;
        
        private int searchIndex;
        
        private int searchResultCount;
        
        private int searchStartIndex;
        
        private int searchDelay = 100;
        
        private int maxSearchResults = 1000;
        
        private bool isSearching;
        
        private bool searchCancelled;
        
        private CalnoRix.ZalriVio.Client.Records.paFolderRecord currentFolder;
        
        private SecurityPolicyOperationsFilter operationsFilter;
        
        private EventHandler treeLoadedHandler;
        
        private ToolBarOperations toolBarOperations;
        
        /// <summary>
        /// Win32 tree-view constant: the TVIF_STATE flag, which marks the state member of the item
        /// structure as valid.
        /// </summary>
        private const int TVIF_STATE = 8;
        
        /// <summary>
        /// Mask 0xF000 covering the state-image bits of a tree-view item's state, which hold the
        /// check box image.
        /// </summary>
        private const int TVIS_STATEIMAGEMASK = 61440;
        
        /// <summary>
        /// Base value 0x1100 from which the Win32 tree-view messages are numbered.
        /// </summary>
        private const int TV_FIRST = 4352;
        
        /// <summary>
        /// Equals TV_FIRST + 63 (4352 + 63 = 4415), the wide-character form of the tree-view
        /// set-item message sent through SendMessage.
        /// </summary>
        private const int TVM_SETITEM = 4415;

        private IContainer components;

        private ucFoldersBase foldersTree;

        private ContextMenuStrip treeContextMenu;

        private ToolStripMenuItem toolStripMenuItem1;

        private ToolStripMenuItem toolStripMenuItem2;

        private ToolStripMenuItem toolStripMenuItem3;

        private ToolStripMenuItem toolStripMenuItem4;

        private ToolStripMenuItem toolStripMenuItem5;

        private ToolStripMenuItem toolStripMenuItem6;

        private ToolStripMenuItem toolStripMenuItem7;

        private ToolStripMenuItem toolStripMenuItem8;

        private ToolStripMenuItem toolStripMenuItem9;

        private ToolStripSeparator toolStripSeparator1;

        private ToolStripSeparator toolStripSeparator2;

        private ToolStripSeparator toolStripSeparator3;

        private ToolStripMenuItem toolStripMenuItem10;

        private ToolStripMenuItem toolStripMenuItem11;

        private ToolStripMenuItem toolStripMenuItem12;

        private ToolStripMenuItem toolStripMenuItem13;

        private ToolStripMenuItem toolStripMenuItem14;

        private ToolStripMenuItem toolStripMenuItem15;

        private ToolStripMenuItem toolStripMenuItem16;

        private ToolStripMenuItem toolStripMenuItem17;

        private ToolStripMenuItem toolStripMenuItem18;

        private ToolStripMenuItem toolStripMenuItem19;

        private ToolStripMenuItem toolStripMenuItem20;

        private ToolStripMenuItem toolStripMenuItem21;

        private ToolStripMenuItem toolStripMenuItem22;

        private DevComponents.DotNetBar.DockContainerItem dockContainerItem1;

        private DevComponents.DotNetBar.ButtonItem buttonItem1;

        private DevComponents.DotNetBar.ButtonItem buttonItem2;

        private DevComponents.DotNetBar.ButtonItem buttonItem3;

        private DevComponents.DotNetBar.ButtonItem buttonItem4;

        private ToolStripMenuItem toolStripMenuItem23;

        private ToolStripMenuItem toolStripMenuItem24;

        private ToolStripMenuItem toolStripMenuItem25;

        private ToolStripMenuItem toolStripMenuItem26;

        private CheckBoxX showAutoConnectCheckBox;

        private ToolStripMenuItem toolStripMenuItem27;

        private ToolStripMenuItem toolStripMenuItem28;

        private CalnoRix.Core.ADM.ADMControlsComponent admControlsComponent;

        private ToolStripMenuItem toolStripMenuItem29;

        private ToolStripMenuItem toolStripMenuItem30;

        private ToolStripMenuItem toolStripMenuItem31;

        private ToolStripMenuItem toolStripMenuItem32;

        private ToolStripMenuItem toolStripMenuItem33;

        private ToolStripMenuItem toolStripMenuItem34;

        private ToolStripMenuItem toolStripMenuItem35;

        private ToolStripMenuItem toolStripMenuItem36;

        private RepositoryTreeImages repositoryTreeImages;

        private Timer timer1;

        private ToolStripMenuItem toolStripMenuItem37;

        private ToolStripMenuItem toolStripMenuItem38;

        private ToolStripMenuItem toolStripMenuItem39;

        private Button button1;

        private Button button2;

        private CommonControls.TextBoxWatermarkEx searchTextBox;

        private Button button3;

        private SplitContainer splitContainer1;

        private Panel panel1;

        private Label label1;

        private TableLayoutPanel tableLayoutPanel1;

        private ToolStripMenuItem syncMenuItem;

        private ToolTip toolTip1;

        private Panel panel2;

        private Panel syncPanel;

        private CheckBoxX enableSyncCheckBox;

        private PictureBox pictureBox1;

        private DevComponents.DotNetBar.PanelEx panelEx1;

        /// <summary>
        /// Context menu operations that stand beside the toolbar home operations in the per-type
        /// operation lists and decide which context menu items show.
        /// </summary>
        internal enum ContextMenuOps
        {
            AgentControl,
            AutoConnect,
            ConnectionSettings,
            Diagnostics,
            OrganizationProperties,
            WOL
        }

        /// <summary>
        /// True when there is no engine, or when the folder tree's root folder has no children. The
        /// second check reads engine.FolderTree.RootFolder, so it needs the folder tree and its
        /// root to exist.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return (engine == null || (engine.FolderTree.RootFolder.Children.Count == 0));
            }
        }

        /// <summary>
        /// Gets the logger through reflection on the static constructor's declaring type, which is
        /// this class.
        /// </summary>
        static ucComputersRepository()
        {
            log = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
        }

        /// <summary>
        /// CQ runs first, before any control is touched, so the designer fields used below have to
        /// be set up by then. treeOperations gets this control as its owner.
        /// </summary>
        public ucComputersRepository()
        {
            CQ();
            treeOperations = new A.TEE(this);
            try
            {
                // Opens the key read-only under HKLM. A missing key returns null and leaves
                // usingMockUI false. Convert.ToBoolean turns a stored 0 into false and any nonzero
                // number into true.
                using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\CalnoRix\ZalriVio", false))
                {
                    if (key != null)
                    {
                        usingMockUI = Convert.ToBoolean(key.GetValue("UsingMockUI", 0));
                    }
                }
            }
            catch
            {
                usingMockUI = false;
            }
            treePolicy = new A.QEE();
            // Lets the tree hold the container entity types plus Machine and NetScaler records.
            foldersTree.EntityTypeSet = CalnoRix.ZalriVio.EntityTypes.TreeContainer.With(new[]
            {
                CalnoRix.ZalriVio.eEntityType.Machine,
                CalnoRix.ZalriVio.eEntityType.NetScaler
            });
            foldersTree.LabelEdit = true;
            foldersTree.AllowDrop = true;
            foldersTree.ShowNodeToolTips = true;
            // The tree shares the single treeContextMenu, so the visibility changes made by the
            // selection handlers apply to whatever node is right-clicked.
            foldersTree.ContextMenuStrip = treeContextMenu;
            // The tree asks this control for record images, so OnQueryRecordImageIndex can
            // override images for items under hypervisor folders.
            foldersTree.QueryRecordImageIndex += new EventHandler<RecordImageIndexEventArgs>(OnQueryRecordImageIndex);
            foldersTree.ImageList = repositoryTreeImages.RepositoryImageList;
            foldersTree.SetFriendlyName("My Organization Tree");
            CD();
            ED();
            // The watermark text is set in code, and the box's own click, leave and mouse-down
            // handlers are hooked so it can manage that text itself.
            searchTextBox.Text = "Search";
            searchTextBox.Click += new EventHandler(searchTextBox.searchTextBox_Click);
            searchTextBox.Leave += new EventHandler(searchTextBox.searchTextBox_Leave);
            searchTextBox.MouseDown += new MouseEventHandler(searchTextBox.SearchTextBox_MouseDown);
            // The policy factory is a singleton whose event can be raised from any thread. That is
            // why the handler only queues the refresh through BeginInvoke.
            CalnoRix.ZalriVio.Client.SecurityPolicy.SecurityPolicyFactory.Instance.SecurityPolicyChanged += new EventHandler<SecurityPolicyChangedEventArgs>(OnSecurityPolicyChanged);
        }

        /// <summary>
        /// Ignores changes to any entry outside watchedSecurityEntryIds. For a watched entry, it
        /// queues the refresh on the UI thread instead of touching controls directly.
        /// </summary>
        private void OnSecurityPolicyChanged(object sender, SecurityPolicyChangedEventArgs e)
        {
            if (watchedSecurityEntryIds.Contains(e.SecurityEntryId, StringComparer.OrdinalIgnoreCase))
            {
                InvokeUpdatePermissionBasedControlsViewState();
            }
        }

        /// <summary>
        /// Returns early until the folder tree is loaded, so the first refresh has to come after
        /// loading. The panel and the menu item are visible only when the policy allows built-in
        /// sync and the registry reports advanced cluster management. For example, if the policy
        /// allows sync but the registry check returns false, both stay hidden.
        /// </summary>
        private void UpdatePermissionBasedControlsViewState()
        {
            if (engine.FolderTree.IsLoaded == false)
            {
                return;
            }
            bool allowBuiltInSync = SecurityPolicyFactory.Instance.SecurityPoliciesAllowBuiltInSync;
            // The registry is checked only when the policy already allows sync, because &&
            // short-circuits.
            bool isAdvancedDCEnabled = allowBuiltInSync && RegistryHelper.IsMonitorClusterAdvancedManagementEnabled();
            if ((allowBuiltInSync && isAdvancedDCEnabled) == false)
            {
                syncPanel.Hide();
                syncMenuItem.Visible = false;
            }
            else
            {
                syncPanel.Show();
                syncMenuItem.Visible = true;
            }
        }

        /// <summary>
        /// Merges XenDesktop sites and Azure connections into a single map from connection key to
        /// its IncludeGarvoRas flag. The indexer assigns rather than adds, so a key present in both
        /// lists takes the Azure value and raises no duplicate-key error.
        /// </summary>
        private Dictionary<string, bool> GetIncludeAgentsByConnection()
        {
            var dictionary = new Dictionary<string, bool>();
            engine.PublicConfiguration.PublicConfig.FolderTree.XDSites.ForEach(item => dictionary[item.Key] = item.Value.IncludeGarvoRas);
            engine.PublicConfiguration.PublicConfig.FolderTree.AzureConnections.ForEach(item => dictionary[item.Key] = item.Value.IncludeGarvoRas);
            return dictionary;
        }

        /// <summary>
        /// Snapshots the current nodes and include-agents flags before changing mode. It detaches
        /// the IY AfterCheck handler and makes the two check boxes exclusive by unchecking the box
        /// that was not passed in. editMode is then set from the passed box's Checked state. An
        /// argument that is neither box changes only the snapshots and the handler.
        /// </summary>
        private void ApplyEditModeFromCheckBox(object checkBox)
        {
            nodesByEntityId = A.FEE.J(foldersTree.Nodes);
            includeAgentsByConnection = GetIncludeAgentsByConnection();
            foldersTree.AfterCheck -= IY;
            if (checkBox == showAutoConnectCheckBox)
            {
                enableSyncCheckBox.Checked = false;
                editMode = showAutoConnectCheckBox.Checked ? null : new ComputerTreeEditModes?(ComputerTreeEditModes.ShowAutoConnect);
            }
            if (checkBox == enableSyncCheckBox)
            {
                showAutoConnectCheckBox.Checked = false;
                editMode = enableSyncCheckBox.Checked ? null : new ComputerTreeEditModes?(ComputerTreeEditModes.EnableSynchronization);
            }
        }

        /// <summary>
        /// Always reads through engine, so it can only be used after the engine is assigned.
        /// </summary>
        private CalnoRix.ZalriVio.CoreComponents.ITreeItemUpdateDispatcher TreeItemUpdateDispatcher => engine.TreeItemUpdateDispatcher;

        [DefaultValue(true)]
        public bool bAllowConnecting
        {
            get { return allowConnecting; }
            set { allowConnecting = value; }
        }

        public bool AllowVirtualComputers
        {
            get { return allowVirtualComputers; }
            set { allowVirtualComputers = value; }
        }

        /// <summary>
        /// Acts only on records whose parent is a hypervisor folder. For the folder-like types
        /// listed, it takes the image from repositoryTreeImages and marks the event handled. Every
        /// other record, including children of other parents, keeps the tree's default image.
        /// </summary>
        private void OnQueryRecordImageIndex(object sender, RecordImageIndexEventArgs e)
        {
            if ((e.Record.Parent != null) && (e.Record.Parent.EntityType == CalnoRix.ZalriVio.eEntityType.HFolder))
            {
                switch (e.Record.EntityType)
                {
                    case CalnoRix.ZalriVio.eEntityType.HFolder:
                    case CalnoRix.ZalriVio.eEntityType.Folder:
                    case CalnoRix.ZalriVio.eEntityType.HRFolder:
                    case CalnoRix.ZalriVio.eEntityType.XDFolder:
                    case CalnoRix.ZalriVio.eEntityType.XDRFolder:
                    case CalnoRix.ZalriVio.eEntityType.NetScalerFolder:
                    case CalnoRix.ZalriVio.eEntityType.LinuxDCFolder:
                    case CalnoRix.ZalriVio.eEntityType.vSan:
                        e.ImageIndex = repositoryTreeImages.GetImageIndexByType(e.Record);
                        e.Handled = true;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// If the root node is already selected, AD is called directly rather than assigning the
        /// same node again. Otherwise selecting it goes through the normal selection path. When the
        /// root has no node, nothing is selected. In every case the permission-based controls
        /// refresh is queued.
        /// </summary>
        private void OnSelectRootFolder(object sender, EventArgs e)
        {
            CalnoRix.ZalriVio.Client.Records.paFolderRecord TreeItem = engine.FolderTree.RootFolder;
            TreeNode TreeNode = foldersTree.GetNode(TreeItem);
            if (TreeNode != null)
            {
                if (TreeNode.IsSelected)
                {
                    AD();
                }
                else
                {
                    foldersTree.SelectedNode = TreeNode;
                }
            }
            InvokeUpdatePermissionBasedControlsViewState();
        }

        /// <summary>
        /// BeginInvoke posts the refresh to the UI thread and returns at once. The control's window
        /// handle must already exist when this is called.
        /// </summary>
        private void InvokeUpdatePermissionBasedControlsViewState()
        {
            this.BeginInvoke((MethodInvoker)delegate
            {
                UpdatePermissionBasedControlsViewState();
            });
        }

        private void OnTreeDragEnter(object sender, DragEventArgs e)
        {
        }

        /// <summary>
        /// Only drags that carry the tree's own dragged-nodes collection are examined. The drop
        /// point arrives in screen coordinates and is converted to tree client coordinates before
        /// the hit test. A target whose full path begins with the simulators folder's name is
        /// refused. Any other target keeps the effect set elsewhere.
        /// </summary>
        private void OnTreeDragOver(object sender, DragEventArgs e)
        {
            if ((e.Data != null) && (e.Data.GetData(typeof(msTreeView.__dragedNodesCollection)) != null))
            {
                var DragLocation = foldersTree.PointToClient(new Point(e.X, e.Y));
                var DestinationNode = foldersTree.GetNodeAt(DragLocation);
                CalnoRix.ZalriVio.Client.Records.paFolderRecord sClientSimulationFolder = engine.FolderTree.SimulatorsFolder;
                if ((DestinationNode != null) && !(sClientSimulationFolder is null) && (DestinationNode.FullPath.StartsWith(sClientSimulationFolder.sName)))
                {
                    e.Effect = DragDropEffects.None;
                }
            }
        }

        /// <summary>
        /// Every change except a removal runs AD. Machine records in the changed nodes are
        /// published to the UI manager's selection sync, but only when the change did not come from
        /// OnClearFocusRequested, OnSelectionAppended or OnSelectionReplaced, so a selection pushed
        /// from another view is not sent straight back.
        /// </summary>
        private void OnSelectedNodesChanged(object sender, SelectedTreeNodesChangedEventArgs e)
        {
            if (e.ActionType != SelectedNodeChangeType.Remove)
            {
                AD();
            }
            if (isSyncingSelection == false)
            {
                var records = e.Nodes.Where(node => node.Tag is CalnoRix.ZalriVio.Client.Records.paMachineRecord).Select(node => (CalnoRix.ZalriVio.Client.Records.paMachineRecord)(node.Tag)).ToList();
                uiManager.SyncSelectedRecords.OnSelectionChanged(records, SelectionChangeSource.TreeView, e.ActionType);
            }
        }
        /// <summary>
        /// With both machines and RDP connections selected, all connection operations are hidden.
        /// Otherwise they are hidden first, then ShowOperationsForMachines receives true for
        /// machines or false for RDP connections only. When neither kind is selected only the reset
        /// applies, and toolStripMenuItem15 keeps its previous visibility, because
        /// SetConnectionOperationsVisible does not touch it.
        /// </summary>
        private void UpdateConnectionOperations()
        {
            var connectedMachines = foldersTree.SelectedNodes.Where(node => node.Tag is CalnoRix.ZalriVio.Client.Records.paMachineRecord).ToList();
            var rdpConnections = foldersTree.SelectedNodes.Where(node => node.Tag is CalnoRix.ZalriVio.Client.InformationSources.paRDPConnectionInformationSource).ToList();
            if (connectedMachines.Count > 0 && rdpConnections.Count > 0)
            {
                SetConnectionOperationsVisible(false);
                return;
            }

            SetConnectionOperationsVisible(false);
            if (connectedMachines.Count > 0)
            {
                ShowOperationsForMachines(true);
            }
            else if (rdpConnections.Count > 0)
            {
                ShowOperationsForMachines(false);
            }
        }

        /// <summary>
        /// Sets the three connection menu items and the RDP and agent toolbar operations to the
        /// same value.
        /// </summary>
        private void SetConnectionOperationsVisible(bool visible)
        {
            toolStripMenuItem13.Visible = visible;
            toolStripMenuItem27.Visible = visible;
            toolStripMenuItem29.Visible = visible;
            toolBarOperations.HomeOperations[eToolBarHomeOperations.RDP].Allowed = visible;
            toolBarOperations.HomeOperations[eToolBarHomeOperations.AgentOperation].Allowed = visible;
        }

        /// <summary>
        /// Every item it touches, including toolStripMenuItem15, receives the inverse of
        /// machinesSelected. Passing false therefore shows them and allows the RDP and agent
        /// operations.
        /// </summary>
        private void ShowOperationsForMachines(bool machinesSelected)
        {
            toolStripMenuItem13.Visible = !machinesSelected;
            toolStripMenuItem27.Visible = !machinesSelected;
            toolStripMenuItem29.Visible = !machinesSelected;
            toolStripMenuItem15.Visible = !machinesSelected;
            toolBarOperations.HomeOperations[eToolBarHomeOperations.RDP].Allowed = !machinesSelected;
            toolBarOperations.HomeOperations[eToolBarHomeOperations.AgentOperation].Allowed = !machinesSelected;
        }

        /// <summary>
        /// Works from two nodes: the last selected node decides the action, and the clicked node's
        /// record is used for path comparison. For a machine or a connection, the action runs only
        /// when both resolve to the same full path, compared case-insensitively. Not ready or not
        /// connected means connect; otherwise the main view focuses on it. The folder branches
        /// check no path.
        /// </summary>
        private void OnNodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            TreeNode TreeNode = foldersTree.SelectedNodes.LastSelected;
            if (TreeNode == null)
            {
                return;
            }
            var TreeItem = e.Node.Tag as CalnoRix.ZalriVio.Client.Records.paRepositoryRecord;
            if (TreeItem == null)
            {
                return;
            }
            if (TreeNode.Tag is CalnoRix.ZalriVio.Client.Records.paMachineRecord Machine)
            {
                if (string.Compare(TreeItem.RetrieveFullPath(), Machine.RetrieveFullPath(), true) == 0)
                {
                    if (Machine.IsReady == false)
                    {
                        this.HI.Connect(Machine);
                    }
                    else
                    {
                        mainView.FocusOnRecord(Machine);
                    }
                    return;
                }
            }
            else if (TreeNode.Tag is CalnoRix.ZalriVio.Client.InformationSources.IExtensionConnectionRecord connectionRecord)
            {
                if (string.Compare(TreeItem.RetrieveFullPath(), connectionRecord.Connection.RetrieveFullPath(), true) == 0)
                {
                    if (connectionRecord.State != ExtensionConnectionState.Connected)
                    {
                        this.HI.Connect(connectionRecord.Connection);
                    }
                    else
                    {
                        mainView.FocusOnRecord(connectionRecord.Connection);
                    }
                    return;
                }
            }
            else if ((TreeNode.Tag is CalnoRix.ZalriVio.Client.Records.paHypervisorFolder))
            {
                var hFolder = TreeNode.Tag as CalnoRix.ZalriVio.Client.Records.paHypervisorFolder;
                // GPU folders switch the main view to the GPU or vGPU list and then call LY. Any
                // other hypervisor folder only focuses the main view on itself.
                if (hFolder.FolderType == ZalriVio.Common.Enums.HFolderType.PhysicalGPUs)
                {
                    mainView.SwitchView(eToolBarHomeOperations.ShowGPUs);
                    LY(sender, null);
                    return;
                }
                else if (hFolder.FolderType == ZalriVio.Common.Enums.HFolderType.VirtualGPUs)
                {
                    mainView.SwitchView(eToolBarHomeOperations.ShowVGPUs);
                    LY(sender, null);
                    return;
                }
                else
                {
                    mainView.FocusOnRecord(hFolder);
                }
            }
            else if ((TreeNode.Tag is CalnoRix.ZalriVio.Client.Records.XenDesktop.paXDResourceFolder))
            {
                var xdFolder = TreeNode.Tag as CalnoRix.ZalriVio.Client.Records.XenDesktop.paXDResourceFolder;
                mainView.FocusOnRecord(xdFolder);
            }
            else if ((TreeNode.Tag is CalnoRix.ZalriVio.Client.Records.XenDesktop.paXDContainer))
            {
                var xdContainer = TreeNode.Tag as CalnoRix.ZalriVio.Client.Records.XenDesktop.paXDContainer;
                // Site and connection-server containers are focused. Other containers are acted on
                // only when they belong to a Horizon environment.
                if (xdContainer.FolderType == ZalriVio.Common.Enums.XDFolderTypes.Site || xdContainer.FolderType == ZalriVio.Common.Enums.XDFolderTypes.ConnectionServerContainer)
                {
                    mainView.FocusOnRecord(xdContainer);
                }
                else if (xdContainer.IsHorizonEnvironment == true)
                {
                    ConnectHorizonContainer(xdContainer);
                }
            }
            else if ((TreeNode.Tag is CalnoRix.ZalriVio.Client.Records.Azure.paAzureResourceGroup))
            {
                var hFolder = TreeNode.Tag as paAzureResourceGroup;
                mainView.FocusOnRecord(hFolder);
            }
        }

        /// <summary>
        /// Starts a connect for each child connection that is not yet connected, and counts every
        /// other child, non-connection records included. The view focuses on the container only
        /// when no connect was started. For example, with 3 children and 1 disconnected the count
        /// is 2, not 3, so there is no focus. An empty container has 0 == 0 and is focused.
        /// </summary>
        private void ConnectHorizonContainer(CalnoRix.ZalriVio.Client.Records.XenDesktop.paXDContainer container)
        {
            var children = container.GetChildren();
            var alreadyConnectedChildrenCount = 0;
            foreach (CalnoRix.ZalriVio.Client.Records.paRepositoryRecord record in children)
            {
                if (record is CalnoRix.ZalriVio.Client.InformationSources.IExtensionConnectionRecord connectionRecord && connectionRecord.State != ExtensionConnectionState.Connected)
                {
                    this.HI.Connect(connectionRecord.Connection);
                }
                else
                {
                    alreadyConnectedChildrenCount++;
                }
            }

            if (alreadyConnectedChildrenCount == children.Count)
            {
                mainView.FocusOnRecord(container);
            }
        }

        /// <summary>
        /// Ignores requests that came from this tree. Otherwise it clears both the single and the
        /// multi selection and calls VD with replace set to true. The finally block resets
        /// isSyncingSelection on every path, including errors, which are logged as warnings and not
        /// rethrown.
        /// </summary>
        private void OnClearFocusRequested(object sender, SelectionChangeEventArgs e)
        {
            FunctionTrace.Enter();
            try
            {
                if (e.Source == SelectionChangeSource.TreeView) return;

                isSyncingSelection = true;
                foldersTree.SelectedNode = null;
                foldersTree.SelectedNodes.Clear();
                VD(e.Records, true);
                return;
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Warning, "Navigation Grid", 0, "An error occurred while clear focusing on record .\r\n{0}", sxDebug.GetRecursiveException(ex));
            }
            finally
            {
                isSyncingSelection = false;
                FunctionTrace.Exit();
            }
        }

        /// <summary>
        /// Same guard and flag handling as OnClearFocusRequested, but VD receives false, so the
        /// incoming records are added without clearing the current selection first.
        /// </summary>
        private void OnSelectionAppended(object sender, SelectionChangeEventArgs e)
        {
            FunctionTrace.Enter();
            try
            {
                if (e.Source == SelectionChangeSource.TreeView) return;

                isSyncingSelection = true;
                VD(e.Records, false);
                return;
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Warning, "Navigation Grid", 0, "An error occurred while modifying selection.\r\n{0}", sxDebug.GetRecursiveException(ex));
            }
            finally
            {
                isSyncingSelection = false;
                FunctionTrace.Exit();
            }
        }

        /// <summary>
        /// Same guard and flag handling, with VD receiving true so the incoming records replace the
        /// selection. Unlike OnClearFocusRequested, the tree's selection is not cleared here first.
        /// </summary>
        private void OnSelectionReplaced(object sender, SelectionChangeEventArgs e)
        {
            FunctionTrace.Enter();
            try
            {
                if (e.Source == SelectionChangeSource.TreeView) return;

                isSyncingSelection = true;
                VD(e.Records, true);
                return;
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Warning, "Navigation Grid", 0, "An error occurred while modifying selection.\r\n{0}", sxDebug.GetRecursiveException(ex));
            }
            finally
            {
                isSyncingSelection = false;
                FunctionTrace.Exit();
            }
        }

        /// <summary>
        /// Turns off both edit-mode check boxes when configuration loads. Failures are logged with
        /// the control's type name and are not rethrown.
        /// </summary>
        private void OnConfigurationLoaded(object sender, EventArgs e)
        {
            try
            {
                showAutoConnectCheckBox.Checked = false;
                enableSyncCheckBox.Checked = false;
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Error occurred while handle configuration load on '{0}'.\r\n{1}", GetType().Name, sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        private void OnIgnoredEvent(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// async void handler: an exception after the await is not returned to the caller. The
        /// first line dereferences LastSelected, so at least one node must be selected.
        /// </summary>
        private async void OnHomeToolBarOperation(object sender, ToolBarOperationEventArgs<eToolBarHomeOperations> e)
        {
            paRepositoryRecord TreeItem = foldersTree.SelectedNodes.LastSelected.Tag as paRepositoryRecord;
            switch (e.ItemID)
            {
                case eToolBarHomeOperations.RDP:

                    // When every RDP record is selected, each selected information source is
                    // opened and edited in a modal dialog, which is disposed even if it throws,
                    // and the RDP list is reordered after each one. Otherwise the selected tags
                    // are turned into new RDP connections.
                    if (engine.RdpRecords.Count == foldersTree.SelectedNodes.Count)
                    {
                        foreach (TreeNode node in foldersTree.SelectedNodes)
                        {
                            InformationSourceRecord Record = node.Tag as CalnoRix.ZalriVio.Client.InformationSources.InformationSourceRecord;
                            if (Record == null) continue;

                            engine.OpenRdpConnection(Record);
                            var editRdpPropertiesWindow = new FrmEditRDPCoonectionProperties(Record, engine);
                            try
                            {
                                editRdpPropertiesWindow.ShowDialog(this);
                            }
                            finally
                            {
                                editRdpPropertiesWindow.Dispose();
                            }
                            engine.ReorderRdpConnections();
                        }
                    }
                    else
                    {
                        // ConfigureAwait(true) resumes on the UI thread, which the selection sync
                        // after the switch needs because it reads foldersTree.
                        await this.HI.CreateRdpConnections(foldersTree.SelectedNodes.Select(node => node.Tag as CalnoRix.ZalriVio.Client.InformationSources.paRDPConnectionInformationSource)).ConfigureAwait(true);
                    }
                    break;

                case eToolBarHomeOperations.AgentOperation:
                    // The question switches to the plural wording when more than one node is
                    // selected. Any answer other than Yes ends the handler, and the selection sync
                    // does not run.
                    var question = $"{Strings.Get("Bms_Sure")} {Strings.Get("Bms_Uninstall")}?";
                    if (foldersTree.SelectedNodes.Count > 1)
                    {
                        question = $"{Strings.Get("Bms_QuestionToUninstallSelectedConnections")}?";
                    }

                    Debug.Assert(ApplicationHost.Current != null, "ApplicationHost.Current != null");

                    string title = Strings.Get("ConfirmationTitle");

                    DialogResult DR = paConsole.UI.Common.DialogHelper.ExpectYesOrNo(question, title, ()=>this);
                    if (DR != DialogResult.Yes)
                    {
                        return;
                    }

                    foreach (TreeNode node in foldersTree.SelectedNodes)
                    {
                        // Only remote-machine connection point records are unmonitored. Other
                        // selected tags are skipped.
                        if (node.Tag is paRemoteMachineConnectionPointMonitoredRecord machineRecord)
                        {
                            engine.UnMonitorRemoteMachine(machineRecord);
                        }
                    }
                    break;
                default:
                    // Other operations return here, so the selection sync below runs only after
                    // RDP or agent operations.
                    return;
            }
            // Uses a direct cast, so every selected node's tag must be a WTS_Record at this point.
            var list = foldersTree.SelectedNodes.Select(node => (WTS_Record)node.Tag).ToList();
            engine.SyncSelectedRecords.OnSelectionChanged(list.ToList().AsEnumerable<WTS_Record>());
        }

        /// <summary>
        /// Runs for each node the repository tree adds. An unsaved record, one with an empty guid,
        /// first gets the new-record image. After that, per entity type, the handler subscribes to
        /// the record's state and error events and, for most types, replaces the image with the
        /// type image.
        /// </summary>
        private void OnRepositoryTreeNodeAdded(object sender, RepositoryTreeChangedEventArgs e)
        {
            if (e.Record != null)
            {
                Guid RecordGuid = e.Record.oGuid;
                if (RecordGuid.CompareTo(Guid.Empty) == 0)
                {
                    e.Node.ImageIndex = e.Node.SelectedImageIndex = NewRecordImageIndex;
                }
            }
            // Machines and Linux data collector connections get their event handlers here. Linux
            // collectors are also subscribed again in the connection branch below, to different
            // handlers.
            if (e.Record.EntityType == CalnoRix.ZalriVio.eEntityType.Machine)
            {
                var Machine = e.Record as CalnoRix.ZalriVio.Client.Records.paMachineRecord;
                Machine.ErrorChanged += new EventHandler(VY);
                Machine.StateChanded += new EventHandler(BY);
            }
            else if (e.Record.EntityType == CalnoRix.ZalriVio.eEntityType.LinuxDC)
            {
                var connection = e.Record as paLinuxDCConnection;
                connection.ConnectionErrorChanged += TC;
                connection.StateChanged += TC;
            }
            var ImageIndex = repositoryTreeImages.GetImageIndexByType(e.Record);
            if ((e.Record.EntityType == CalnoRix.ZalriVio.eEntityType.HFolder) || (e.Record.EntityType == CalnoRix.ZalriVio.eEntityType.HRFolder))
            {
                if (e.Record is paHypervisorFolder hFolder)
                {
                    hFolder.StateChanged += new EventHandler(MC);
                    // FC decides whether the hypervisor folder's node starts expanded.
                    if (FC(hFolder)) e.Node.Expand();
                }
                e.Node.ImageIndex = e.Node.SelectedImageIndex = ImageIndex;
            }
            else if (e.Record.EntityType == CalnoRix.ZalriVio.eEntityType.vSan)
            {
                e.Node.ImageIndex = e.Node.SelectedImageIndex = ImageIndex;   
                var vsanFolder = e.Record as paHypervisorFolder;
                var vSanConnection = AC(vsanFolder);
                // The vSAN error delegate is assigned only when none is set, so a connection
                // already holding a delegate keeps it.
                if (vSanConnection != null && vSanConnection.VsanErrorDelegate == null)
                {
                    vSanConnection.VsanErrorDelegate = new paHypervisorConnection.vSanError(this.OC);
                }                
            }
            else if ((e.Record.EntityType == CalnoRix.ZalriVio.eEntityType.XDFolder) || (e.Record.EntityType == CalnoRix.ZalriVio.eEntityType.XDRFolder))
            {
                if (e.Record is paXDResourceFolder xdFolder)
                {
                    xdFolder.StateChanged += new EventHandler(MC);
                }
                e.Node.ImageIndex = e.Node.SelectedImageIndex = ImageIndex;
            }
            else if ((e.Record.EntityType == CalnoRix.ZalriVio.eEntityType.Hypervisor) || (e.Record.EntityType == CalnoRix.ZalriVio.eEntityType.XDSite)
                || (e.Record.EntityType == CalnoRix.ZalriVio.eEntityType.AWSConnection) || (e.Record.EntityType == CalnoRix.ZalriVio.eEntityType.NetScaler)
                || (e.Record.EntityType == CalnoRix.ZalriVio.eEntityType.LinuxDC) || (e.Record.EntityType == CalnoRix.ZalriVio.eEntityType.AzureConnection))
            {
                var connection = e.Record as CalnoRix.ZalriVio.Client.InformationSources.IExtensionConnectionRecord;
                connection.StateChanged += new EventHandler(LC);
                connection.ConnectionErrorChanged += new EventHandler(GC);
                // A connection that is still connecting keeps the image already on its node. The
                // type image is set only when it is not in a connecting state.
                if (IsConnectingState(connection) == false)
                {
                    e.Node.ImageIndex = e.Node.SelectedImageIndex = ImageIndex;
                }
            }
            else if (e.Record.EntityType == CalnoRix.ZalriVio.eEntityType.AzureResourceGroup)
            {
                e.Node.ImageIndex = e.Node.SelectedImageIndex = ImageIndex;
            }
            else if ((e.Record.EntityType == CalnoRix.ZalriVio.eEntityType.AWSFolder) || (e.Record.EntityType == CalnoRix.ZalriVio.eEntityType.NetScalerFolder)
                || (e.Record.EntityType == CalnoRix.ZalriVio.eEntityType.XDFolder) || (e.Record.EntityType == CalnoRix.ZalriVio.eEntityType.LinuxDCFolder))
            {
                e.Node.ImageIndex = e.Node.SelectedImageIndex = ImageIndex;
            }
            // In check-box mode, HC runs for every added node. The tree policy, given the current
            // edit mode, then decides whether JX runs on the node, which needs editMode to hold a
            // value.
            if (foldersTree.CheckBoxes == true)
            {
                HC(e);
                if (treePolicy.W(e.Node, editMode.Value)) JX(e.Node);
            }
        }
        /// <summary>
        /// Win32 SendMessage, resolved to its ANSI or Unicode entry by CharSet.Auto. The message
        /// parameter structure is passed by reference so the window can read it.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref LWE lParam);
    }
}
