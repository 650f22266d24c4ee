/*
 * Shows the RDP repository as a tree of folders, RDP connections and machines, and keeps it in
 * step with a flat data table that an RDP control displays as a grid. Init creates the view source
 * and stores the RDP control and UI manager, which most handlers use afterwards. Folder tree
 * events update rows in the view source. Connection events from the RDP control update node
 * images, row states and the connect/disconnect button. Tree selection changes set which toolbar
 * operations are allowed and push a ConnectDisconnectBtn tag through the shared ToolBarOperations.
 * Toolbar operations, context menu items and ribbon buttons all lead into a small set of private
 * action methods.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Threading.Tasks;
using log4net;
using CalnoRix;
using DevComponents.DotNetBar;
using Syncfusion.Grouping;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Exceptions;
using CalnoRix.General;
using CalnoRix.ServicesWrapper;
using paConsole.UI.Dialogs;
using paConsole.UI.ErrorHandling;
using paConsole.UI.Properties;
using paConsole.UI.RDP;
using paConsole.UI.Views.RDP;


namespace paConsole.UI.TreeViews
{
    /// <summary>
    /// User control that hosts the ucFoldersBase tree together with its context menu, a hidden
    /// ribbon bar and a hidden bottom panel, and routes their commands to the repository engine and
    /// the RDP control.
    /// </summary>
    public class ucRDPRepository : UserControl
    {
        /// <summary>
        /// Logger under a fixed name. It records failures from adding folders and adding RDP
        /// connections.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger( "paConsole.UI.TreeViews.ucRDPRepository" );
        
        /// <summary>
        /// Flat table built from the folder tree and handed to the RDP control as its data source.
        /// It is created in Init, so any handler that reaches it before Init runs throws a
        /// NullReferenceException.
        /// </summary>
        private RDPFlatViewSource _oViewSource;
        /// <summary>
        /// RDP control supplied to Init. It connects, disconnects, reconnects and opens the
        /// selected records, and it raises the connection events handled below.
        /// </summary>
        private IRDPControl _oRDPControl;
        /// <summary>
        /// Toolbar operations taken from the UI manager in Init. updateToolBarOpertions returns
        /// early while this is still null.
        /// </summary>
        private ToolBarOperations _oToolBarOperations;
        private ZalriVioUIManager _ZalriVioUIManager;
        /// <summary>
        /// Image shown on btnConnectDisconnect while the single selected record is Disconnected, or
        /// when several records are selected.
        /// </summary>
        private static readonly Image _imgConnect = Resources.rdp_connect_2;
        /// <summary>
        /// Image shown on btnConnectDisconnect while the single selected record is Connected or
        /// Connecting.
        /// </summary>
        private static readonly Image _imgIdle = Resources.rdp_idle_2;
        /// <summary>
        /// Goes up by one for each Connected event and down by one for each Disconnected event;
        /// events for other states leave it unchanged.
        /// </summary>
        private volatile int _iConnectedCount = 0;

        private IContainer components;
        private ucFoldersBase ucFolders;
        private ContextMenuStrip cmiMenu;
        private ToolStripMenuItem cmiRename;
        private ToolStripMenuItem cmiConnect;
        private ToolStripMenuItem cmiDisconnect;
        private ToolStripMenuItem cmiDelete;
        private ToolStripSeparator deleteSeperator;
        private ToolStripSeparator addSeperator;
        private ToolStripMenuItem cmiAdd;
        private ToolStripMenuItem cmiAddConnection;
        private ToolStripMenuItem cmiAddFolder;
        private ToolStripMenuItem cmiProperties;
        private ToolStripSeparator propertiesSeperator;
        private RibbonBar compNewBar;
        private ButtonItem btnOrganize;
        private ButtonItem btnConnectDisconnect;
        private ButtonItem btnConnect;
        private ButtonItem btnDisconnect;
        private PanelEx panelEx1;
        private ButtonX btnBarRemove;
        private ButtonX btnBarAdd;
        private ButtonItem btnBarAddMachine;
        private ButtonItem btnBarAddFolder;
        private ButtonItem btnMoveTo;
        private ButtonItem btnRename;
        private ButtonItem btnRemoveEdit;
        private ButtonItem btnProperties;
        private ButtonItem btnAddEdit;
        private ButtonItem btnAddConnectionEdit;
        private ButtonItem btnAddFolderEdit;
        private ButtonItem btnReconnect;
        private ToolStripMenuItem cmiReconnect;
        private ToolStripMenuItem openInNewTabToolStripMenuItem;
        private ToolStripMenuItem openInNewFormToolStripMenuItem;
        /// <summary>
        /// Created in InitializeComponent under the components container. It supplies the tree's
        /// image list and maps a record and RDP state to an image index.
        /// </summary>
        private RepositoryTreeImages _RepositoryTreeImages;

        public ucRDPRepository()
        {
            // This call must come first, because it creates ucFolders and _RepositoryTreeImages,
            // which the following lines configure.
            InitializeComponent();

            // Limits the tree to these three entity types.
            this.ucFolders.EntityTypeSet = EntityTypeSet.For( eEntityType.Folder , eEntityType.RDPCnnection , eEntityType.Machine );
            this.ucFolders.LabelEdit = true;
            this.ucFolders.AllowDrop = true;
            this.ucFolders.ShowNodeToolTips = true;
            // The same context menu serves every node; cmpRenameBar_Opening hides or shows its
            // items each time it opens.
            this.ucFolders.ContextMenuStrip = this.cmiMenu;
            this.ucFolders.ImageList = _RepositoryTreeImages.RepositoryImageList;
            // Lets this control choose each node's image instead of the tree's default logic.
            this.ucFolders.QueryRecordImageIndex += new EventHandler<RecordImageIndexEventArgs>( OnRepositoryTreeQueryRecordImageIndex );
            this.ucFolders.SetFriendlyName( "RDP Tree" );
        }

        void OnRepositoryTreeQueryRecordImageIndex( object sender , RecordImageIndexEventArgs e )
        {
            // Every node first gets the Disconnected image for its record.
            // OnRefreshConnectionStatus later overwrites ImageIndex and SelectedImageIndex when
            // the RDP control reports a new state.
            e.ImageIndex = _RepositoryTreeImages.GetRdpImageIndex( e.Record , RDPState.Disconnected );
            e.Handled = true;
        }
        
        public CalnoRix.Controls.TreeViewSelectedNodes SelectedNodes
        {
            // Selection of the inner tree. FirstSelected, LastSelected and Count are read
            // throughout this control.
            get { return ucFolders.SelectedNodes; }
        }

        private EntityTypeSet EntityTypeSet_Selected
        {
            // Set of entity types present in the current selection. Rename, add, delete and
            // AreAllMachines decisions test it with MatchesExactly and Contains.
            get { return ucFolders.SelectedTypes; }
        }

        private TreeNodeCollection treNodes
        {
            // Top-level nodes of the tree. Index 0 is used as the default node to select, and
            // index 1, when present, is treated as a second root that cannot be deleted.
            get{ return ucFolders.Nodes;}
        }

        /// <summary>
        /// Must run before the tree raises selection or repository events. It creates the view
        /// source, binds it before passing its DataTable to the RDP control, and then subscribes to
        /// engine, toolbar and RDP control events.
        /// </summary>
        public void Init(ZalriVioUIManager manager , IRDPControl oRDPControl)
        {
            this._oViewSource = new RDPFlatViewSource();
            this._oRDPControl = oRDPControl;
            this._ZalriVioUIManager = manager;

            // Binding fills the view source from the current folder tree, so the DataTable already
            // holds rows when the RDP control receives it on the next line.
            _oViewSource.BindToTree( _ZalriVioUIManager.Engine.FolderTree );
            _oRDPControl.SetDataSource( _oViewSource.DataTable );

            _ZalriVioUIManager.Engine.FolderTree.RepositoryChanged += new EventHandler<RepositoryChangedEventArgs>( OnFolderTree_RepositoryChanged );
            this._oToolBarOperations = _ZalriVioUIManager.ToolBarOperations;
            // Toolbar RDP commands are routed through OnDoRDPOperations, and home commands only
            // affect how node names are displayed.
            this._oToolBarOperations.RDPOperations.OperationInvoked += new EventHandler<ToolBarOperationEventArgs<eToolBarRDPOperations>>( OnDoRDPOperations );
            _oToolBarOperations.HomeOperations.OperationInvoked += OnHomeOperation;
            // The RDP control reports state changes, explicit refresh requests and full rebind
            // requests through these three events.
            _oRDPControl.RDPConnectionChanged += new EventHandler<RDPConnectionChangedEventArgs>(OnRDPConnectionChanged);
            _oRDPControl.RefreshConnectionStatus += new EventHandler<RDPConnectionChangedEventArgs>(OnRefreshConnectionStatus);
            _oRDPControl.RDPNeedRefresh += new EventHandler<RDPConnectionChangedEventArgs>(OnRDPNeedRefresh);
            // Committed property edits update the matching rows in the flat view.
            this._ZalriVioUIManager.Engine.FolderTree.RDPPropertiesCommitted += new EventHandler<RDPPropertiesCommitedEventArgs>( OnFolderTree_RDPPropertiesCommitted );
            _ZalriVioUIManager.Engine.PublicConfiguration.PublicConfigurationUnloaded += OnPublicConfigurationUnloaded;
        }

        /// <summary>
        /// Gives the tree its engine and subscribes to its add, node added and removed events. The
        /// handlers use _oViewSource and _ZalriVioUIManager, so this should follow Init.
        /// </summary>
        internal void InitPresentTree()
        {
            ucFolders.InitTemporaryTree(_ZalriVioUIManager.Engine);
            ucFolders.AddFolderRequest += OnAddFolder;
            ucFolders.RepositoryNodeAdded += OnRepositoryNodeUpdated;
            ucFolders.RepositoryRecordRemoved += FolderTree_RepositoryRecordRemoved;
        }

        void OnPublicConfigurationUnloaded( object sender , ConfigurationEventArgs<PublicConfiguration> e )
        {
            // Empties the flat view when the public configuration is unloaded. A failure is
            // written to the trace and no message is shown.
            try
            {
                _oViewSource.Clear();
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent( System.Diagnostics.TraceEventType.Error, "Error during unload public configuration in RDP repository view.\r\n{0}" , sxDebug.GetRecursiveException( ex ) );
            }
        }
     
        private void OnHomeOperation( object sender, ToolBarOperationEventArgs<eToolBarHomeOperations> e )
        {
            try
            {
                // Only the computer domain toggle matters here. Its Tag carries the current flag
                // as a bool, and the negated value goes to SetTreeNodeDisplayName; a Tag that is
                // not a bool makes the cast throw, and the catch shows the error.
                if( e.OperationInfo.OperationType == eToolBarHomeOperations.ToogleHideComputersDomain )
                {
                    ucFolders.SetTreeNodeDisplayName( !(bool)e.OperationInfo.Tag );
                }
            }
            catch( Exception ex )
            {
                MessageBoxEx.Show( sxDebug.GetRecursiveException( ex ), this.FindForm().Text, MessageBoxButtons.OK ,MessageBoxIcon.Error );
            }
        }

        private void OnFolderTree_RDPPropertiesCommitted(object sender, RDPPropertiesCommitedEventArgs e)
        {
            // Each committed record updates its own row, so a batch of N records makes N
            // UpdateRDPProperties calls.
            foreach( paRepositoryRecord oRecord in e.Records )
            {
                _oViewSource.UpdateRDPProperties( oRecord );
            }
        }

        private void OnFolderTree_RootFolderChanged( object sender, RootFolderChangedEventArgs e )
        {
            // Rebinds to the folder tree and then gives the RDP control the resulting DataTable
            // again, so the grid shows the rows of the new root.
            _oViewSource.BindToTree( _ZalriVioUIManager.Engine.FolderTree );
            _oRDPControl.SetDataSource( _oViewSource.DataTable );
        }

        void OnRDPNeedRefresh(object sender, RDPConnectionChangedEventArgs e)
        {
            // Rebinds the view source only; unlike the root change handler it does not pass the
            // DataTable to the RDP control again.
            _oViewSource.BindToTree( _ZalriVioUIManager.Engine.FolderTree );
        }

        private void OnFolderTree_RepositoryChanged(object sender, RepositoryChangedEventArgs e)
        {
            // When the helper returns true the call has been queued with the same sender and
            // arguments, and this pass stops; otherwise handling continues on the current thread.
            if( sxGeneralHelper.QueueSafeInvoke( this , new object[]{sender, e} ) ) return;
            // Only renames are reflected in the flat view; every other change type is ignored
            // here.
            if( e.Action == RepositoryItemChangeType.Rename )
            {
                _oViewSource.UpdateRecordName( e.Child );
            }
        }


        /// <summary>
        /// As an async void handler, any exception from the awaited delete, move or add operations
        /// would escape to the synchronization context, so everything is caught and shown in a
        /// message box.
        /// </summary>
        private async void OnDoRDPOperations(object sender, ToolBarOperationEventArgs<eToolBarRDPOperations> e)
        {
            try
            {
                switch (e.OperationInfo.OperationType)
                {
                    case eToolBarRDPOperations.ConnectDisconnect:
                        {
                            // The tag must be a ConnectDisconnectBtn. Nothing happens unless
                            // PerformConnectDisconnect is set, and then Connect decides between
                            // connecting and disconnecting the selected records.
                            ConnectDisconnectBtn connectDisconnect = (ConnectDisconnectBtn)e.OperationInfo.Tag;
                            if (connectDisconnect.PerformConnectDisconnect && connectDisconnect.Connect)
                            {
                                this.connect();
                            }
                            else if (connectDisconnect.PerformConnectDisconnect)
                            {
                                this.disconnectOnMachine();
                            }
                        }
                        break;
                    case eToolBarRDPOperations.AddFolder:
                        UiAddFolder();
                        break;
                    case eToolBarRDPOperations.Properties:
                        PropertiesToolStripMenuItemClicked();
                        break;
                    case eToolBarRDPOperations.Rename:
                        OnRenameClick();
                        break;
                    case eToolBarRDPOperations.Delete:
                        await Delete_Click();
                        break;
                    case eToolBarRDPOperations.Move:
                        await MoveSelected();
                        break;
                    case eToolBarRDPOperations.Connect:
                        connect();
                        break;
                    case eToolBarRDPOperations.Disconnect:
                        disconnectOnMachine();
                        break;
                    case eToolBarRDPOperations.AddMachine:
                        await ud_BarButtonClick_AddMachine();
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show(sxDebug.GetRecursiveException(ex), this.FindForm().Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void OnRDPConnectionChanged( object sender, RDPConnectionChangedEventArgs e )
        {
            // Only Connected and Disconnected change the counter; every event still goes on to the
            // refresh below.
            switch ( e.NewRDPState )
            {
                case RDPState.Disconnected:
                    {
                        _iConnectedCount--;
                        break;
                    }
                case RDPState.Connected:
                    {
                        _iConnectedCount++;
                        break;
                    }
                default:
                    break;
            }

            OnRefreshConnectionStatus( e );
        }

        private void OnRefreshConnectionStatus( RDPConnectionChangedEventArgs oConnection )
        {
            try
            {
                // The changed record may not be in the tree. The node image and the view row are
                // updated only when a node is found, while the button state is refreshed in every
                // case.
                TreeNode oNode = ucFolders.GetNode( oConnection.Record );
                if( oNode != null)
                {
                    oNode.ImageIndex = oNode.SelectedImageIndex = _RepositoryTreeImages.GetRdpImageIndex( oConnection.Record , oConnection.NewRDPState );
                    _oViewSource.UpdateRDPStateChanged( oConnection.Record , oConnection.NewRDPState );
                }
                // Updates the connect/disconnect button for this change and writes the new state
                // onto the node's record.
                this.updatePopupMenu( oConnection );
            }
            catch( Exception ex )
            {
                // Refresh errors are only traced, so one failing node does not interrupt the event
                // from the RDP control.
                string sMessage = "Error during refresh rdp images. " + sxDebug.GetRecursiveException( ex );
                sxTrace.WriteEvent( System.Diagnostics.TraceEventType.Error , "RDP Connections" , sMessage );
            }
        }

        private void OnRefreshConnectionStatus( object sender, RDPConnectionChangedEventArgs e )
        {
            // Selects the record's node before refreshing, so GetSelectedRecords inside
            // updatePopupMenu sees this record as the selection. When GetNode finds no node, the
            // tree selection is set to null.
            TreeNode oNode = ucFolders.GetNode( e.Record );
            ucFolders.SelectedNode = oNode;
            this.OnRefreshConnectionStatus( e );
        }
        
        #region Popup

        private void updatePopupMenu()
        {
            // Linux records are already filtered out. A single record of type Machine or
            // RDPCnnection uses its own RDPState; anything else, including one folder or several
            // connections, switches the button to the drop-down with Connect, Disconnect and
            // Reconnect.
            List<paRepositoryRecord> oRDPRecords = this.GetSelectedRecords();
            bool bIsSingleMachine = oRDPRecords.Count == 1 && (oRDPRecords[0].EntityType == eEntityType.Machine || oRDPRecords[0].EntityType == eEntityType.RDPCnnection);
            if ( bIsSingleMachine )
            {
                paRepositoryRecord oRecord = oRDPRecords[0];
                SetPopupConnectDisconnectText( oRecord.RDPState );
                this.fireConnectDisconnectOperation( bIsSingleMachine , oRecord.RDPState );
            }
            else 
            {
                SetPopupOptions();
                // RDPState.Connected is passed for selections that are not a single machine, where
                // the state plays no part in the button text.
                this.fireConnectDisconnectOperation( bIsSingleMachine , RDPState.Connected );
            }
        }

        private void fireConnectDisconnectOperation( bool isSingleMachine , RDPState rdpState )
        {
            // The tag carries whether one machine is selected and its state, so other listeners of
            // the ConnectDisconnect operation can update their own button.
            ConnectDisconnectBtn connectDisconnect = new ConnectDisconnectBtn
                                                         {
                                                             IsSingleMachine = isSingleMachine ,
                                                             RDPState        = rdpState
                                                         };
            // Before Init the manager is null, so nothing is published.
            if( this._ZalriVioUIManager!=null && this._ZalriVioUIManager.ToolBarOperations!=null)
            {
                this._ZalriVioUIManager.ToolBarOperations.RDPOperations[eToolBarRDPOperations.ConnectDisconnect].Tag = connectDisconnect;
                // OnDoRDPOperations receives ConnectDisconnect operations, but it connects or
                // disconnects only when the tag has PerformConnectDisconnect set.
                this._ZalriVioUIManager.ToolBarOperations.RDPOperations.InvokeOperation( eToolBarRDPOperations.ConnectDisconnect );
            }
        }

        private void updatePopupMenu( RDPConnectionChangedEventArgs oConnection )
        {
            var records = this.GetSelectedRecords();
            TreeNode selectedNode;

            // The button follows a connection event only when exactly one record is selected and
            // it is the same object as the event's record. Example: with server A selected, an
            // event for server B leaves the button alone but still updates B's stored state below.
            bool   bIsSingleCOnnectedMachine = records.Count == 1 &&
                                               ReferenceEquals( oConnection.Record , records[0] );

            if (bIsSingleCOnnectedMachine)
            {
                // The record is the one in the event, so this second test checks only its entity
                // type.
                bool bIsSingleMachine = records.Count == 1 &&
                                        (records[0].EntityType == eEntityType.Machine || records[0].EntityType == eEntityType.RDPCnnection);

                if ( bIsSingleMachine )
                {
                    SetPopupConnectDisconnectText( oConnection.NewRDPState );
                    this.fireConnectDisconnectOperation( bIsSingleMachine , oConnection.NewRDPState );
                }
                else
                {
                    SetPopupOptions();
                    this.fireConnectDisconnectOperation( bIsSingleMachine , RDPState.Connected );
                }
            }

            // Copies the new state onto the record in the node's Tag. The parameterless
            // updatePopupMenu reads RDPState from there when the selection changes later.
            selectedNode = ucFolders.GetNode( oConnection.Record );
            if( selectedNode != null)
            {
                paRepositoryRecord oRecord = selectedNode.Tag as paRepositoryRecord;
                if( oRecord != null )
                {
                    oRecord.RDPState = oConnection.NewRDPState;
                }
            }
        }

        private void SetPopupConnectDisconnectText(RDPState oRDPState)
        {
            // Connected and Connecting both offer Disconnect, so a connection still in progress
            // can be cancelled from the same button.
            if (oRDPState == RDPState.Connected || oRDPState == RDPState.Connecting)
            {
                btnConnectDisconnect.Text = "Disconnect";
                btnConnectDisconnect.Image = _imgIdle;
            }
            else if (oRDPState == RDPState.Disconnected)
            {
                btnConnectDisconnect.Text = "Connect";
                btnConnectDisconnect.Image = _imgConnect;
            }

            // In single-record mode the sub items are hidden and the main button acts directly.
            // Other states such as a failed connection keep the previous text and image but still
            // hide the sub items.
            btnConnect.Visible = btnDisconnect.Visible = btnReconnect.Visible = false;
            btnConnectDisconnect.ShowSubItems = false;
        }

        private void SetPopupOptions()
        {
            // With several records the main button shows Connect, and the actual command is picked
            // from the sub items, which cmpConnectionDetails_PopupOpen allows to open only in this
            // mode.
            btnConnectDisconnect.Text = "Connect";
            btnConnectDisconnect.Image = _imgConnect;

            btnConnect.Visible = btnDisconnect.Visible = btnReconnect.Visible= true;
            btnConnectDisconnect.ShowSubItems = true;
        }

        #endregion

        private void OnTreeNodeSelectionChanged( object sender , CalnoRix.Controls.SelectedTreeNodesChangedEventArgs e )
        {
            // Toolbar permissions are updated first, so they stay correct even when the early
            // return below is taken.
            this.updateToolBarOpertions();

            var selectedTab = _oRDPControl.GetSelectedTabItem();
            // With no RDP tab selected the handler stops here, and the rename and remove
            // visibility and the button state below keep their previous values.
            if( selectedTab == null ) return;
           
            if( SelectedNodes != null && SelectedNodes.FirstSelected != null)
            {
                paRepositoryRecord record = SelectedNodes.FirstSelected.Tag as paRepositoryRecord;

                if( record != null)
                { 
                    // A folder selects its row in the grid. A single non-folder record opens its
                    // RDP view with false as the second argument, and focus then returns to this
                    // control.
                    if( record.EntityType == eEntityType.Folder )
                    {
                        _oRDPControl.SelectRecodOnGrid(record);
                    }
                    else if( _oRDPControl != null && SelectedNodes.Count == 1 )
                    {
                        _oRDPControl.ShowRDPControl( record , false );
                        Focus();
                    }
                }
            }

            // Rename is shown only for exactly one selected folder; Remove needs a non-empty
            // selection that does not include the root.
            btnRename.Visible    = ucFolders.SelectedNodes.Count == 1 && EntityTypeSet_Selected.MatchesExactly( eEntityType.Folder );
            btnRemoveEdit.Visible = !ucFolders.IsRootSelected && SelectedNodes.Count > 0;
            updatePopupMenu();
        }

        private void OnRenameClick()
        {
            // Renames the last selected node after the rename folders right has been evaluated on
            // the record's securable record.
            if (SelectedNodes.LastSelected != null)
            {
                paRepositoryRecord record = SelectedNodes.LastSelected.Tag as paRepositoryRecord;
                if ( record != null )
                {
                    var pp = record.SecurableRecord;
                    try
                    {
                        // "Rename Folders" right identifier
                        SecurityPolicyFactory.Instance.EvaluateRightOrCustomPermission(pp, "ACEC20BB-CF8B-416B-94F2-BACB8B5FA931", null, null);
                    }
                    catch (EvaluationFailedException exp)
                    {
                        // A denied right shows its message as a warning and the label edit never
                        // starts.
                        MessageBox.Show(exp.Message, "Security Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    catch (Exception exp)
                    {
                        // Any other evaluation error is only traced, and the label edit is not
                        // started.
                        sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "Unexpected error occurred during rename folders permission evaluation.\r\n" + sxDebug.GetRecursiveException(exp));
                        return;
                    }

                    // Starts inline label editing, which is possible because LabelEdit is enabled
                    // in the constructor.
                    SelectedNodes.LastSelected.BeginEdit();
                }
            }
        }

        private void connect()
        {
            // Linux records are removed before connecting. If any selected record is a folder the
            // user is asked once, with No as the default button, and answering No cancels the
            // whole connect, not only the folder.
            List<paRepositoryRecord> oRDPRecords = this.GetSelectedRecords();
            bool bAllreadyAskMultiConnect = false;
            foreach ( paRepositoryRecord record in oRDPRecords )
            {
                if( record.EntityType == eEntityType.Folder && bAllreadyAskMultiConnect == false)
                {
                    DialogResult oResult = MessageBoxEx.Show( string.Format("You have chosen to connect to multiple remote desktops.\r\nThis operation might take some time to complete during which the application may appear frozen.\r\nAre you sure you want to continue?") , Application.ProductName ,
                                                                MessageBoxButtons.YesNo , MessageBoxIcon.Question , MessageBoxDefaultButton.Button2 );
                    if( oResult == DialogResult.No )
                    {
                        return;
                    }
                    // The flag makes sure a second selected folder does not ask again.
                    bAllreadyAskMultiConnect = true;
                }
            }
            if( _oRDPControl != null)
            {
                // All selected records, folders included, go to the RDP control in a single call.
                _oRDPControl.Connect( oRDPRecords );
            }
        }

        private List<paRepositoryRecord> GetSelectedRecords()
        {
            // RDPHelper.FilterOutLinux has to change this list itself, because the same list
            // object is returned to callers.
            var selectedRDP = ucFolders.GetSelectedRecords();
            RDPHelper.FilterOutLinux( selectedRDP );

            return selectedRDP;
        }
        
        private void disconnectOnMachine()
        {
            if( _oRDPControl != null)
            {
                // Disconnects every selected record, with Linux records removed, and asks no
                // confirmation.
                _oRDPControl.Disconnect(this.GetSelectedRecords());
            }
        }

        private void UiAddFolder()
        {
            List<paRepositoryRecord> selectedRDP = this.GetSelectedRecords();
            // The new folder's parent is the first selected record, which must be a folder;
            // otherwise the method returns quietly.
            if ( selectedRDP.Count == 0 ) return;

            paFolderRecord oParentFolder = selectedRDP[0] as paFolderRecord;
            if( oParentFolder == null)
            {
                return;
            }

            try
            {
                // "Add Folders" right identifier
                SecurityPolicyFactory.Instance.EvaluateRightOrCustomPermission(oParentFolder.SecurableRecord, "CE68D9F7-B776-47AA-B8E3-0E9C356BBE49", null, null);
            }
            catch (EvaluationFailedException exp)
            {
                MessageBox.Show(exp.Message, "Security Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            catch (Exception exp)
            {
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "Unexpected error occurred during add folders permission evaluation.\r\n" + sxDebug.GetRecursiveException(exp));
                return;
            }

            // Starts the add in the tree with null as the second argument.
            ucFolders.AddFolder(oParentFolder, null);
        }

        private async void OnAddFolder(object sender, AddFolderRequestEvenArgs e)
        {
            // Folders under the private RDP root are added synchronously with AddRdpFolder; all
            // other folders are added asynchronously on the configuration side, where failures are
            // caught.
            if (IsPrivateRepos( e.ParentFolder ))
            {
                ucFolders._oFoldersTree.AddRdpFolder( e.ParentFolder , e.NewName );
            }
            else
            {
                try
                {
                   await   ucFolders._oFoldersTree.AddFolder( e.ParentFolder , e.NewName );
                }
                catch (CalnoRix.Configuration.Exceptions.ConfigurationServiceRequestException csrex )
                {
                    // Configuration service errors are shown as a toast; any other failure is
                    // logged with a stack trace and shown in a message box.
                    ErrorHandlingHelper.ShowToastConfigurationErrorMessage(csrex.Message);
                }
                catch (Exception ex)
                {
                    _log.Error("Failed during AddFolder.\r\n" + sxDebug.GetStackTrace() , ex);
                    MessageBoxEx.Show(ex.Message, "Add Folder Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private async Task ud_BarButtonClick_AddMachine()
        {
            // Works only when the first selected record is a folder, which becomes the parent of
            // the new connection.
            List<paRepositoryRecord> selectedRDP = this.GetSelectedRecords();

            if ( selectedRDP.Any() )
            {
                var selectedParentFolder = selectedRDP[ 0 ] as paFolderRecord;

                if ( selectedParentFolder != null )
                {
                    using ( var connectionProps = new frmRDPProperties() )
                    {
                        // The dialog collects the computer name and RDP properties; nothing is
                        // added unless it closes with OK.
                        if ( connectionProps.ShowAddNewConnectionDialog( selectedParentFolder, _ZalriVioUIManager ) == DialogResult.OK )
                        {
                            try
                            {
                                // Connections under the private RDP root are added locally; all
                                // others are added through the awaited repository call.
                                if ( IsPrivateRepos( selectedParentFolder ) )
                                {
                                    ucFolders._oFoldersTree.AddPrivateRDPConnection( selectedParentFolder , connectionProps.sComputer , connectionProps.oRDPProperties );
                                }
                                else
                                {
                                    await ucFolders._oFoldersTree.AddRDPConnection( selectedParentFolder , connectionProps.sComputer , connectionProps.oRDPProperties );
                                }
                            }
                            catch ( ItemAlreadyExistsException ex )
                            {
                                // A duplicate computer name is reported to the user and logged.
                                // Other exceptions propagate to the caller's catch.
                                MessageBoxEx.Show( $"The remote connection {connectionProps.sComputer} already exist." , this.FindForm().Text , MessageBoxButtons.OK , MessageBoxIcon.Error );
                                _log.Error( "Unexpected error occurred.\r\n" + sxEventLog.GetExceptionDescription( ex , true ) );
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks up the Parent chain to the top folder and reports whether its Guid equals that of
        /// MyRdpRoot. Example: for MyRdp\Lab\Servers the calls go Servers, Lab, MyRdp, and the
        /// result is the Guid comparison at MyRdp. The recursion depth equals the folder depth, and
        /// a null record throws.
        /// </summary>
        private bool IsPrivateRepos( paFolderRecord record )
        {
            if ( record.Parent == null )
            {
                return record.oGuid.CompareTo( ucFolders._oFoldersTree.MyRdpRoot.oGuid ) == 0;
            }
            return IsPrivateRepos( record.Parent );
        }
        private void PropertiesToolStripMenuItemClicked()
        {
            // When nothing is selected, the first top-level node is selected so the dialog has a
            // record to show; an empty tree returns.
            if (this.SelectedNodes.LastSelected == null)
            {
                if( treNodes.Count > 0)
                {
                    SelectedNodes.Add( treNodes[0] );
                }
                else
                {
                    return;
                }
            }

            paRepositoryRecord oRecord = SelectedNodes.LastSelected.Tag as paRepositoryRecord;
            if( oRecord == null) return;

            // Loads the record's RDP properties before the property window opens.
            oRecord.GetRDPProperties();
            bool bReset       = oRecord.bHasRDPProperties;

            using( frmRDPProperties oConnectionProps = new frmRDPProperties() )
            {
                // The window is modal and disposed by the using block; any changes come back
                // through the RDPPropertiesCommitted event.
                oConnectionProps.ShowProperyWindow( oRecord , _ZalriVioUIManager );
            }
        }

        private void OnMenuPropertiesClicked(object sender, EventArgs e)
        {
            try
            {
                // Both branches start label editing. A selection made only of folders goes through
                // the rename permission check, and anything else is edited without it.
                if( EntityTypeSet_Selected.MatchesExactly( eEntityType.Folder ) )
                {
                    OnRenameClick();
                }
                else
                {
                    this.RenameToolStripMenuItemClicked();
                }
            }
            catch( Exception ax )
            {
                MessageBoxEx.Show( sxDebug.GetRecursiveException( ax ) , this.FindForm().Text , MessageBoxButtons.OK,
                                  MessageBoxIcon.Error );
            } 
        }

        private void RenameToolStripMenuItemClicked()
        {
            try
            {
                // With no node selected this throws, and the catch shows the error.
                SelectedNodes.LastSelected.BeginEdit();
            }
            catch( Exception ex )
            {
                DevComponents.DotNetBar.MessageBoxEx.Show( sxDebug.GetRecursiveException( ex ) , "Error during rename" , MessageBoxButtons.OK , MessageBoxIcon.Error );
            }
        }

        private void ud_BarButtonClick_AddFolder(object sender, EventArgs e)
        {
            try
            {
                // Wraps UiAddFolder for the menu and ribbon buttons so exceptions end up in a
                // message box.
                UiAddFolder();
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show(sxDebug.GetRecursiveException(ex), this.FindForm().Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            
        }

        private async void DeleteToolStripMenuItemClicked(object sender, System.EventArgs e)
        {
            try
            {
                // The try surrounds the await, so failures from the asynchronous removal are shown
                // instead of escaping the async void handler.
                await Delete_Click();
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show(sxDebug.GetRecursiveException(ex), this.FindForm().Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private async Task Delete_Click()
        {
            List<paRepositoryRecord> records = GetSelectedRecords();

            // Removes the selected non-Linux records through the folder tree, with RDPView as the
            // source and true as the final argument.
            await _ZalriVioUIManager.Engine.FolderTree.Remove( records ,TreeUpdateSource.RDPView , true );
        }

        private void DisconnectToolStripMenuItemClicked(object sender, EventArgs e)
        {
            try
            {
                // Menu and ribbon wrapper that shows any disconnect error in a message box.
                disconnectOnMachine();
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show(sxDebug.GetRecursiveException(ex), this.FindForm().Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void ConnectToolStripMenuItemClicked(object sender, EventArgs e)
        {
            try
            {
                // Menu and ribbon wrapper that shows any connect error in a message box.
                connect();
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show(sxDebug.GetRecursiveException(ex), this.FindForm().Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void ReconnectToolStripMenuItemClicked(object sender, EventArgs e)
        {
            try
            {
                // Calls the parameterless overload, which does the work, and shows its errors.
                ReconnectToolStripMenuItemClicked();
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show(sxDebug.GetRecursiveException(ex), this.FindForm().Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void ReconnectToolStripMenuItemClicked()
        {
            // Same confirmation rule as connect: the first selected folder asks once with No as
            // the default, No cancels, and the break prevents further prompts.
            List<paRepositoryRecord> oRDPRecords = this.GetSelectedRecords();
            foreach (paRepositoryRecord record in oRDPRecords)
            {
                if (record.EntityType == eEntityType.Folder)
                {
                    DialogResult oResult = MessageBoxEx.Show(string.Format("You have chosen to reconnect to multiple remote desktops.\r\nThis operation might take some time to complete during which the application may appear frozen.\r\nAre you sure you want to continue?"), Application.ProductName,
                                                                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                    if (oResult == DialogResult.No)
                    {
                        return;
                    }
                    break;
                }
            }
            if (_oRDPControl != null)
            {
                // All selected records, with Linux records removed, are reconnected in one call.
                _oRDPControl.Reconnect(oRDPRecords);
            }
        }

        private void cmpRenameBar_Opening(object sender, CancelEventArgs e)
        {
            // On an empty tree the items keep their last visibility.
            if (treNodes.Count == 0) return;

            // Properties needs exactly one node; Add and Rename also need that node to be a
            // folder. Example: one non-root folder shows Properties, Add and Rename.
            bool   showSingle = SelectedNodes.Count == 1;
            cmiProperties.Visible = propertiesSeperator.Visible = showSingle;
            cmiAdd.Visible = cmiRename.Visible = addSeperator.Visible = showSingle && EntityTypeSet_Selected.MatchesExactly(eEntityType.Folder);
            cmiMenu.Visible = showSingle && (EntityTypeSet_Selected.MatchesExactly(eEntityType.Folder) || EntityTypeSet_Selected.MatchesExactly(eEntityType.RDPCnnection));
            // Rename is removed again when the root is selected, unless the selection is exactly
            // one RDP connection, which the last line of this method allows.
            cmiRename.Visible &= !ucFolders.IsRootSelected && (EntityTypeSet_Selected.Contains(eEntityType.Folder) || EntityTypeSet_Selected.MatchesExactly(eEntityType.RDPCnnection));

            TreeNode root  = treNodes[0];
            // The second top-level node, when present, is protected from deletion like the root.
            TreeNode boot  = treNodes.Count > 1 ? treNodes[1] : null;

            // Remove is hidden for either root node, for an empty selection, and whenever
            // AreAllMachines finds a machine anywhere in the selection.
            cmiDelete.Visible = deleteSeperator.Visible = !SelectedNodes.IsSelected( root ) && !SelectedNodes.IsSelected( boot )
                                                          && SelectedNodes.Count > 0 && !AreAllMachines( );

            // After the checks above the menu and Disconnect are shown for every selection, and
            // Rename is added back for an exact RDP connection selection.
            cmiMenu.Visible = true;
            cmiDisconnect.Visible = true;
            cmiRename.Visible |= EntityTypeSet_Selected.MatchesExactly(eEntityType.RDPCnnection);
        }

        private void updateToolBarOpertions()
        {
            if (_oToolBarOperations == null) return;

            // Adding folders, adding connections and renaming are allowed only for exactly one
            // selected folder.
            bool bAllow = SelectedNodes.Count == 1 && EntityTypeSet_Selected.MatchesExactly( eEntityType.Folder );
            
            _oToolBarOperations.RDPOperations[eToolBarRDPOperations.AddFolder].Allowed    = bAllow;
            _oToolBarOperations.RDPOperations[eToolBarRDPOperations.AddMachine].Allowed = bAllow;

            // Delete and Move are refused for the root and whenever a machine is found in the
            // selection.
            _oToolBarOperations.RDPOperations[eToolBarRDPOperations.Delete].Allowed       = !ucFolders.IsRootSelected && !AreAllMachines( );
            _oToolBarOperations.RDPOperations[eToolBarRDPOperations.Move].Allowed          = !ucFolders.IsRootSelected && !AreAllMachines( );
            _oToolBarOperations.RDPOperations[eToolBarRDPOperations.Rename].Allowed        = bAllow;

            btnBarAdd.Enabled = bAllow;
            // The same rules drive the buttons on the hidden bottom panel.
            btnBarRemove.Enabled = !ucFolders.IsRootSelected && !AreAllMachines( );
        }

        private bool AreAllMachines( )
        {
            // A selection made only of RDP connections counts as no machines. Any selected machine
            // gives true at once; otherwise the selected records are searched recursively.
            if(EntityTypeSet_Selected.MatchesExactly( eEntityType.RDPCnnection ))
                return false;

            if( EntityTypeSet_Selected.Contains( eEntityType.Machine ) )
                return true;

            var records = GetSelectedRecords();
            return AreAllMachines( records );
        }
        
        /// <summary>
        /// Returns true as soon as any machine is found at any depth. Folders are searched through
        /// their Children values, and other records are skipped. Example: folder A holding
        /// connection c and folder B with machine m gives A, c skipped, B, m, true. An empty list
        /// gives false.
        /// </summary>
        private bool AreAllMachines( IEnumerable<paRepositoryRecord> oRecords )
        {
            bool areMachines = false;

            foreach ( paRepositoryRecord oRecord in oRecords )
            {
                if( oRecord.EntityType == eEntityType.Machine)
                {
                    return true;
                }

                if( oRecord.EntityType == eEntityType.Folder )
                {
                    paFolderRecord folder = oRecord as paFolderRecord;
                    // Each child folder is searched fully before the next sibling, so a machine
                    // deep in the first folder ends the search early.
                    areMachines = AreAllMachines( folder.Children.Values.ToArray() );
                    if( areMachines )
                    {
                        return true;
                    }
                }
            }

            return areMachines;
        }

        private void OnRepositoryRecordRemoved( object sender , RemoveRepositoryRecordEventArgs e )
        {
            
            // Runs before the tree removes a record: selection moves to the first top-level node
            // and the record is removed from the RDP control. This assumes at least one top-level
            // node.
            var list = new List<paRepositoryRecord>();
            list.Add( e.RepositoryRecord );
            SelectedNodes.Clear(); 
            SelectedNodes.Add( treNodes[0] );
            _oRDPControl.Remove( list );

        }

        private void OnRepositoryNodeUpdated( object sender , RepositoryTreeChangedEventArgs e )
        {
            // Adds a row for a new node under its parent together with its RDP properties; a null
            // record is ignored.
            if( e.Record == null ) return;
            
            _oViewSource.AddRepositoryItem( e.Record.Parent , e.Record , e.Record.GetRDPProperties() );
        }

        private void FolderTree_RepositoryRecordRemoved( object sender , RemoveRepositoryRecordEventArgs e )
        {
            // Removes the deleted record's row from the flat view; a null record is ignored.
            if( e.RepositoryRecord == null ) return;
            _oViewSource.RemoveRepositoryItem( e.RepositoryRecord );
        }

        private void btnOrganize_Click(object sender, EventArgs e)
        {
            
        }

        private async void ud_BarButtonClick_MoveTo(object sender, EventArgs e)
        {
            try
            {

                // The try surrounds the await, so move failures are shown instead of escaping the
                // async void handler.
                await MoveSelected();
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show(sxDebug.GetRecursiveException(ex), this.FindForm().Text, MessageBoxButtons.OK, MessageBoxIcon.Error);

            }
        }

        protected async Task MoveSelected()
        {
            paFolderRecord selectedFolder = null;
            // A selected folder is checked directly and any other record through its parent, so
            // the folder dialog offers only the private or only the shared part of the repository.
            bool isInPrivateRepos = IsPrivateRepos( ( ucFolders.SelectedNode.Tag is paFolderRecord ) ? 
                ucFolders.SelectedNode.Tag as paFolderRecord : 
                ( ucFolders.SelectedNode.Tag as paRepositoryRecord ).Parent );
            
            // Show Folder Tree
            using ( SelectFolderDialog selectForm = new Dialogs.SelectFolderDialog() )
            {
                // Opens the dialog at the context menu's last Left and Top.
                var location = new Point(cmiMenu.Left, cmiMenu.Top);
                selectForm.Initialize( _ZalriVioUIManager.Engine , isInPrivateRepos );
                selectForm.Location = location;

                // Cancelling the dialog, or confirming without a folder, moves nothing.
                if ( selectForm.ShowDialog() == DialogResult.OK )
                {
                    selectedFolder = selectForm.SelectedLocation;
                }
                else
                {
                    return;
                }
            }
            
            if( selectedFolder == null ) return;

            // The dragged nodes collection is filled from the current selection, and its TopNodes
            // are what gets moved.
            CalnoRix.Controls.msTreeView.__dragedNodesCollection selectedNodesCollection = new CalnoRix.Controls.msTreeView.__dragedNodesCollection();
            selectedNodesCollection.Fill(ucFolders.SelectedNodes);

            TreeNode selectedTreeNode= ucFolders.GetNode(selectedFolder);
            // A folder with no node in this tree ends the move without action.
            if( selectedTreeNode == null ) return;
            await ucFolders.MoveNodes( selectedNodesCollection.TopNodes , selectedTreeNode);
        }

        private async void ud_BarButton_AddMachineClick(object sender, EventArgs e)
        {
            try
            {
                // Wrapper for menu and panel buttons that shows errors from adding a connection.
                await ud_BarButtonClick_AddMachine();
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show(sxDebug.GetRecursiveException(ex), this.FindForm().Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        
        private void cmiConnectionDetails_PropertiesClick(object sender, EventArgs e)
        {
            try
            {
                // Wrapper for the Properties menu item and ribbon button.
                PropertiesToolStripMenuItemClicked();
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show(sxDebug.GetRecursiveException(ex), this.FindForm().Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// connect / disconnect button.
        /// </summary>
        private void cmiConnectionDetails_ConnectDissconnectClick(object sender, EventArgs e)
        {
            // Selects the first top-level node when nothing is selected, then acts only for a
            // single machine or RDP connection. The button text kept by
            // SetPopupConnectDisconnectText decides between connecting and disconnecting; with
            // several records the sub items do the work.
            SelectInTreeIfNeeded();

            var records = this.GetSelectedRecords();

            bool bIsSingleMachine = records.Count == 1 &&
                                    (records[0].EntityType == eEntityType.Machine || records[0].EntityType == eEntityType.RDPCnnection);
            
            if ( bIsSingleMachine )
            {
                 if( this.btnConnectDisconnect.Text == "Connect" )
                {
                    this.connect();
                }
                else
                {
                    this.disconnectOnMachine();
                }
            }
        }

        private void SelectInTreeIfNeeded()
        {
            // When no node is selected and the tree is not empty, the first top-level node is
            // selected so later actions have a target.
            if ( SelectedNodes.LastSelected == null )
            {
                if ( treNodes.Count > 0 )
                {
                    SelectedNodes.Add( treNodes[ 0 ] );
                }
                else
                {
                    return;
                }
            }
        }

        private void btnOrganize_ExpandChange(object sender, EventArgs e)
        {
            // Expanding the Manage button ensures its sub items have a selection to act on.
            SelectInTreeIfNeeded();
        }


        private void cmpConnectionDetails_PopupOpen(object sender, DevComponents.DotNetBar.PopupOpenEventArgs e)
        {
            // Cancels the drop-down unless SetPopupOptions turned on sub items for a selection
            // that is not a single machine.
            if( !this.btnConnectDisconnect.ShowSubItems)
            {
                e.Cancel = true;
            }
        }

        private void OnFolderTreeViewNodeDoubleClick(object sender , TreeNodeMouseClickEventArgs e)
        {
            paRepositoryRecord oRecord = e.Node.Tag as paRepositoryRecord;
            // Double-clicking a connection or machine connects to it; folders are ignored, and any
            // error is shown with the record name.
            if (oRecord != null && oRecord.EntityType != eEntityType.Folder && _oRDPControl != null)
            {
                try
                {
                    _oRDPControl.Connect(oRecord);
                }
                catch (Exception ex)
                {
                    DevComponents.DotNetBar.MessageBoxEx.Show( string.Format("Error while connecting to {0}.\r\n{1}", oRecord.sName, sxDebug.GetRecursiveException(ex)));
                }
            }
        }

        private void OnFolderTreeAfterSelect(object sender, TreeViewEventArgs e)
        {
            // Manage is disabled when the new node's text equals that of the first or second
            // top-level node, compared without case.
            string needConnectToFolder    = this.treNodes[0].Text;
            string needConnectToLinuxRoot = this.treNodes.Count > 1 ? this.treNodes[1].Text : string.Empty;
            this.btnOrganize.Enabled = string.Compare(e.Node.Text, needConnectToFolder, true) != 0 && string.Compare( e.Node.Text , needConnectToLinuxRoot , true ) != 0;
            
            // The RDP control is told which folder path to focus: a top-level node's own path, a
            // folder's path, or the parent's path for anything else. Example: Root\Servers\web1
            // where web1 is a connection sends Root\Servers.
            if (e.Node.Parent == null)
            {
                this._oRDPControl.FocusChanged(e.Node.FullPath);
                return;
            }
            bool isFolder = IsFolder(e.Node.FullPath);
            if (isFolder)
            {
                this._oRDPControl.FocusChanged(e.Node.FullPath);

            }
            else
            {
                this._oRDPControl.FocusChanged(e.Node.Parent.FullPath);
            }

           

        }

        /// <summary>
        /// Takes the last backslash-separated segment and looks for a folder row with that name,
        /// compared without case. Example: Root\Lab\Servers searches for Servers. Only the name is
        /// compared, so any folder row with that name counts.
        /// </summary>
        private bool IsFolder(string text)
        {
            try
            {
                string[] arrFullPath = text.Split('\\');
                string nameToSearch = arrFullPath[arrFullPath.Length - 1];
                // Copies the rows into an array first and walks over the copy instead of the live
                // row collection.
                var messige = new DataRow[_oViewSource.DataTable.Rows.Count];
                _oViewSource.DataTable.Rows.CopyTo(messige, 0);

                foreach (DataRow row in messige)
                {
                    var fileName = row.ItemArray[1] as string;
                    // Column 1 is read as the row name, and column 9 as the row's repository
                    // record, whose entity type must be Folder.
                    if (!string.IsNullOrEmpty(fileName) && string.Compare( nameToSearch , fileName , true ) == 0 &&
                        (row.ItemArray[9] as paRepositoryRecord).EntityType == eEntityType.Folder)
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a row with a null record, is traced as verbose and the path
                // is treated as not a folder.
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Verbose, "Unexpected error occurred during remote desktop tree view selection changed.\r\nError Description: " + ex.Message);
            }
            return false;
        }

        private void OnFolderTreeBeforeSelect(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
        {

        }
        
        private void btnOpenInNewTab_Click(object sender, EventArgs e)
        {
            try
            {
                var rdpList = GetSelectedRecords();

                // Opens the selected non-Linux records in a new tab; errors are shown.
                _oRDPControl.OpenInNewTab(rdpList);
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show(sxDebug.GetRecursiveException(ex), this.FindForm().Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnWorkOffline_Click(object sender, EventArgs e)
        {
            try
            {
                List<paRepositoryRecord> rdpList = GetSelectedRecords();

                // Opens the selected non-Linux records in a new window; errors are shown.
                _oRDPControl.OpenInNewWindow(rdpList);
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show(sxDebug.GetRecursiveException(ex), this.FindForm().Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public paRepositoryRecord SelectRecordOnSwitchToView( paRepositoryRecord record )
        {
            // If the record has a node it is selected and returned. Otherwise an IRDPConnection
            // record is matched by its server address against display names under the private RDP
            // root, and a new private connection is created when none matches.
            TreeNode node = ucFolders.GetNode( record );
            if( node == null && record is IRDPConnection)
            {
                string rdpAddress = ((IRDPConnection)record).GetRDPServerAddress();
                paRepositoryRecord newRDP = null;
                paFolderRecord privateRDPFolder = this.ucFolders._oFoldersTree.MyRdpRoot;
                this.ucFolders._oFoldersTree.PreOrder(privateRDPFolder ,
                                               ( paRepositoryRecord item , TraversialLoopContext context ) =>
                                               {
                                                   // The comparison ignores case, and context.Break
                                                   // stops the pre-order traversal at the first match,
                                                   // so the earliest match wins.
                                                   if( string.Compare( item.GetDispalyName() , rdpAddress , true ) == 0 )
                                                   {
                                                       newRDP = item;
                                                       context.Break();
                                                   }
                                               } );
                if( newRDP != null)
                {
                    return newRDP;
                }

                // Creates the connection under MyRdpRoot with the original record's RDP properties
                // and returns the new record; it is not selected here.
                return ucFolders._oFoldersTree.AddPrivateRDPConnection( ucFolders._oFoldersTree.MyRdpRoot , rdpAddress , record.GetRDPProperties() );
            }
            // Reached when a node exists, or when the record is not an IRDPConnection; in that
            // second case the selection is cleared, because node is null.
            ucFolders.SelectedNode = node;
            return record;
        } 

        protected override void Dispose( bool disposing )
        {
            // Disposes the container, which also owns the context menu and the tree images.
            if( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Builds the context menu, the ribbon bar and the bottom panel and wires their events. The
        /// ribbon bar and panel start hidden. ucFolders is added first with Dock Fill, so it is
        /// laid out last and fills the space left by the top and bottom controls.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.cmiMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmiConnect = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiDisconnect = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiReconnect = new System.Windows.Forms.ToolStripMenuItem();
            this.openInNewTabToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openInNewFormToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addSeperator = new System.Windows.Forms.ToolStripSeparator();
            this.cmiAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiAddConnection = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiAddFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiRename = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteSeperator = new System.Windows.Forms.ToolStripSeparator();
            this.cmiDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.propertiesSeperator = new System.Windows.Forms.ToolStripSeparator();
            this.cmiProperties = new System.Windows.Forms.ToolStripMenuItem();
            this.compNewBar = new DevComponents.DotNetBar.RibbonBar();
            this.btnOrganize = new DevComponents.DotNetBar.ButtonItem();
            this.btnMoveTo = new DevComponents.DotNetBar.ButtonItem();
            this.btnRename = new DevComponents.DotNetBar.ButtonItem();
            this.btnRemoveEdit = new DevComponents.DotNetBar.ButtonItem();
            this.btnConnectDisconnect = new DevComponents.DotNetBar.ButtonItem();
            this.btnConnect = new DevComponents.DotNetBar.ButtonItem();
            this.btnDisconnect = new DevComponents.DotNetBar.ButtonItem();
            this.btnReconnect = new DevComponents.DotNetBar.ButtonItem();
            this.btnProperties = new DevComponents.DotNetBar.ButtonItem();
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.btnBarRemove = new DevComponents.DotNetBar.ButtonX();
            this.btnBarAdd = new DevComponents.DotNetBar.ButtonX();
            this.btnBarAddMachine = new DevComponents.DotNetBar.ButtonItem();
            this.btnBarAddFolder = new DevComponents.DotNetBar.ButtonItem();
            this.btnAddFolderEdit = new DevComponents.DotNetBar.ButtonItem();
            this.btnAddConnectionEdit = new DevComponents.DotNetBar.ButtonItem();
            this.btnAddEdit = new DevComponents.DotNetBar.ButtonItem();
            this.ucFolders = new ucFoldersBase();
            this._RepositoryTreeImages = new RepositoryTreeImages(this.components);
            this.cmiMenu.SuspendLayout();
            this.panelEx1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmiMenu
            // 
            this.cmiMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmiConnect,
            this.cmiDisconnect,
            this.cmiReconnect,
            this.openInNewTabToolStripMenuItem,
            this.openInNewFormToolStripMenuItem,
            this.addSeperator,
            this.cmiAdd,
            this.cmiRename,
            this.deleteSeperator,
            this.cmiDelete,
            this.propertiesSeperator,
            this.cmiProperties});
            this.cmiMenu.Name = "cmiRename";
            this.cmiMenu.Size = new System.Drawing.Size(187, 220);
            this.cmiMenu.Opening += new System.ComponentModel.CancelEventHandler(this.cmpRenameBar_Opening);
            // 
            // cmiConnect
            // 
            this.cmiConnect.Image = Resources.Connect_32;
            this.cmiConnect.Name = "cmiConnect";
            this.cmiConnect.Size = new System.Drawing.Size(186, 22);
            this.cmiConnect.Text = "Connect";
            this.cmiConnect.Click += new System.EventHandler(this.ConnectToolStripMenuItemClicked);
            // 
            // cmiDisconnect
            // 
            this.cmiDisconnect.Image = Resources.Disconnect_32;
            this.cmiDisconnect.Name = "cmiDisconnect";
            this.cmiDisconnect.Size = new System.Drawing.Size(186, 22);
            this.cmiDisconnect.Text = "Disconnect";
            this.cmiDisconnect.Click += new System.EventHandler(this.DisconnectToolStripMenuItemClicked);
            // 
            // cmiReconnect
            // 
            this.cmiReconnect.Image = Resources.Connect_32;
            this.cmiReconnect.Name = "cmiReconnect";
            this.cmiReconnect.Size = new System.Drawing.Size(186, 22);
            this.cmiReconnect.Text = "Reconnect";
            this.cmiReconnect.Click += new System.EventHandler(this.ReconnectToolStripMenuItemClicked);
            // 
            // openInNewTabToolStripMenuItem
            // 
            this.openInNewTabToolStripMenuItem.Image = Resources.open_in_new_tab_16;
            this.openInNewTabToolStripMenuItem.Name = "openInNewTabToolStripMenuItem";
            this.openInNewTabToolStripMenuItem.Size = new System.Drawing.Size(186, 22);
            this.openInNewTabToolStripMenuItem.Text = "Open in new tab";
            this.openInNewTabToolStripMenuItem.Click += new System.EventHandler(this.btnOpenInNewTab_Click);
            // 
            // openInNewFormToolStripMenuItem
            // 
            this.openInNewFormToolStripMenuItem.Image = Resources.open_in_new_window_16;
            this.openInNewFormToolStripMenuItem.Name = "openInNewFormToolStripMenuItem";
            this.openInNewFormToolStripMenuItem.Size = new System.Drawing.Size(186, 22);
            this.openInNewFormToolStripMenuItem.Text = "Open in new window";
            this.openInNewFormToolStripMenuItem.Click += new System.EventHandler(this.btnWorkOffline_Click);
            // 
            // addSeperator
            // 
            this.addSeperator.Name = "addSeperator";
            this.addSeperator.Size = new System.Drawing.Size(183, 6);
            // 
            // cmiAdd
            // 
            this.cmiAdd.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmiAddConnection,
            this.cmiAddFolder});
            this.cmiAdd.Image = Resources.Symbol_Add_2;
            this.cmiAdd.Name = "cmiAdd";
            this.cmiAdd.Size = new System.Drawing.Size(186, 22);
            this.cmiAdd.Text = "Add";
            // 
            // cmiAddConnection
            // 
            this.cmiAddConnection.Image = Resources.RDP;
            this.cmiAddConnection.Name = "cmiAddConnection";
            this.cmiAddConnection.Size = new System.Drawing.Size(161, 22);
            this.cmiAddConnection.Text = "RDP Connection";
            this.cmiAddConnection.Click += new System.EventHandler(this.ud_BarButton_AddMachineClick);
            // 
            // cmiAddFolder
            // 
            this.cmiAddFolder.Image = Resources.Add_folder_16;
            this.cmiAddFolder.Name = "cmiAddFolder";
            this.cmiAddFolder.Size = new System.Drawing.Size(161, 22);
            this.cmiAddFolder.Text = "Folder";
            this.cmiAddFolder.Click += new System.EventHandler(this.ud_BarButtonClick_AddFolder);
            // 
            // cmiRename
            // 
            this.cmiRename.Image = Resources.Rename_32;
            this.cmiRename.Name = "cmiRename";
            this.cmiRename.Size = new System.Drawing.Size(186, 22);
            this.cmiRename.Text = "Rename";
            this.cmiRename.Click += new System.EventHandler(this.OnMenuPropertiesClicked);
            // 
            // deleteSeperator
            // 
            this.deleteSeperator.Name = "deleteSeperator";
            this.deleteSeperator.Size = new System.Drawing.Size(183, 6);
            // 
            // cmiDelete
            // 
            this.cmiDelete.BackColor = System.Drawing.SystemColors.Control;
            this.cmiDelete.Image = Resources.Delete_32;
            this.cmiDelete.Name = "cmiDelete";
            this.cmiDelete.Size = new System.Drawing.Size(186, 22);
            this.cmiDelete.Text = "Remove";
            this.cmiDelete.Click += new System.EventHandler(this.DeleteToolStripMenuItemClicked);
            // 
            // propertiesSeperator
            // 
            this.propertiesSeperator.Name = "propertiesSeperator";
            this.propertiesSeperator.Size = new System.Drawing.Size(183, 6);
            // 
            // cmiProperties
            // 
            this.cmiProperties.Image = Resources.RDP_preperties;
            this.cmiProperties.Name = "cmiProperties";
            this.cmiProperties.Size = new System.Drawing.Size(186, 22);
            this.cmiProperties.Text = "Properties";
            this.cmiProperties.Click += new System.EventHandler(this.cmiConnectionDetails_PropertiesClick);
            // 
            // compNewBar
            // 
            this.compNewBar.AutoOverflowEnabled = false;
            this.compNewBar.BackgroundMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.compNewBar.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.compNewBar.ContainerControlProcessDialogKey = true;
            this.compNewBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.compNewBar.DragDropSupport = true;
            this.compNewBar.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnOrganize,
            this.btnConnectDisconnect,
            this.btnProperties});
            this.compNewBar.LicenseKey = "00000000-0000-0000-0000-000000000000";
            this.compNewBar.Location = new System.Drawing.Point(0, 0);
            this.compNewBar.Name = "compNewBar";
            this.compNewBar.Size = new System.Drawing.Size(274, 81);
            this.compNewBar.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.compNewBar.TabIndex = 2;
            this.compNewBar.TabStop = false;
            this.compNewBar.Text = "Machines";
            this.compNewBar.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.compNewBar.TitleStyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.compNewBar.Visible = false;
            // 
            // btnOrganize
            // 
            this.btnOrganize.AutoExpandOnClick = true;
            this.btnOrganize.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnOrganize.FixedSize = new System.Drawing.Size(60, 62);
            this.btnOrganize.Image = Resources.Manage_32;
            this.btnOrganize.ImageIndex = 0;
            this.btnOrganize.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnOrganize.Name = "btnOrganize";
            this.btnOrganize.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnMoveTo,
            this.btnRename,
            this.btnRemoveEdit});
            this.btnOrganize.SubItemsExpandWidth = 14;
            this.btnOrganize.Text = "Manage";
            this.btnOrganize.Click += new System.EventHandler(this.btnOrganize_Click);
            this.btnOrganize.ExpandChange += new System.EventHandler(this.btnOrganize_ExpandChange);
            // 
            // btnMoveTo
            // 
            this.btnMoveTo.Image = Resources.move_to;
            this.btnMoveTo.Name = "btnMoveTo";
            this.btnMoveTo.Text = "Move To";
            this.btnMoveTo.Click += new System.EventHandler(this.ud_BarButtonClick_MoveTo);
            // 
            // btnRename
            // 
            this.btnRename.Image = Resources.Rename_16;
            this.btnRename.Name = "btnRename";
            this.btnRename.Text = "Rename";
            this.btnRename.Click += new System.EventHandler(this.OnMenuPropertiesClicked);
            // 
            // btnRemoveEdit
            // 
            this.btnRemoveEdit.Image = Resources.Delete;
            this.btnRemoveEdit.Name = "btnRemoveEdit";
            this.btnRemoveEdit.Text = "Remove";
            this.btnRemoveEdit.Visible = false;
            this.btnRemoveEdit.Click += new System.EventHandler(this.DeleteToolStripMenuItemClicked);
            // 
            // btnConnectDisconnect
            // 
            this.btnConnectDisconnect.AutoExpandOnClick = true;
            this.btnConnectDisconnect.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnConnectDisconnect.FixedSize = new System.Drawing.Size(60, 62);
            this.btnConnectDisconnect.Image = Resources.rdp_connect_2;
            this.btnConnectDisconnect.ImageIndex = 1;
            this.btnConnectDisconnect.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnConnectDisconnect.Name = "btnConnectDisconnect";
            this.btnConnectDisconnect.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnConnect,
            this.btnDisconnect,
            this.btnReconnect});
            this.btnConnectDisconnect.SubItemsExpandWidth = 14;
            this.btnConnectDisconnect.Text = "Connect";
            this.btnConnectDisconnect.PopupOpen += new DevComponents.DotNetBar.DotNetBarManager.PopupOpenEventHandler(this.cmpConnectionDetails_PopupOpen);
            this.btnConnectDisconnect.Click += new System.EventHandler(this.cmiConnectionDetails_ConnectDissconnectClick);
            // 
            // btnConnect
            // 
            this.btnConnect.Image = Resources.connect;
            this.btnConnect.Name = "btnConnect";
            this.btnConnect.Text = "Connect";
            this.btnConnect.Click += new System.EventHandler(this.ConnectToolStripMenuItemClicked);
            // 
            // btnDisconnect
            // 
            this.btnDisconnect.Image = Resources.Disconnect;
            this.btnDisconnect.Name = "btnDisconnect";
            this.btnDisconnect.Text = "Disconnect";
            this.btnDisconnect.Click += new System.EventHandler(this.DisconnectToolStripMenuItemClicked);
            // 
            // btnReconnect
            // 
            this.btnReconnect.Image = Resources.connect;
            this.btnReconnect.Name = "btnReconnect";
            this.btnReconnect.Text = "Reconnect";
            this.btnReconnect.Click += new System.EventHandler(this.ReconnectToolStripMenuItemClicked);
            // 
            // btnProperties
            // 
            this.btnProperties.AutoExpandOnClick = true;
            this.btnProperties.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnProperties.FixedSize = new System.Drawing.Size(68, 62);
            this.btnProperties.Image = Resources.Connection_properties;
            this.btnProperties.ImageIndex = 1;
            this.btnProperties.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnProperties.Name = "btnProperties";
            this.btnProperties.ShowSubItems = false;
            this.btnProperties.SubItemsExpandWidth = 14;
            this.btnProperties.Text = "Properties";
            this.btnProperties.Click += new System.EventHandler(this.cmiConnectionDetails_PropertiesClick);
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelEx1.Controls.Add(this.btnBarRemove);
            this.panelEx1.Controls.Add(this.btnBarAdd);
            this.panelEx1.DisabledBackColor = System.Drawing.Color.Empty;
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelEx1.Location = new System.Drawing.Point(0, 570);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(274, 32);
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 12;
            this.panelEx1.Visible = false;
            // 
            // btnBarRemove
            // 
            this.btnBarRemove.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnBarRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnBarRemove.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnBarRemove.Image = Resources.UninstallAgent_16;
            this.btnBarRemove.Location = new System.Drawing.Point(53, 5);
            this.btnBarRemove.Name = "btnBarRemove";
            this.btnBarRemove.Size = new System.Drawing.Size(25, 21);
            this.btnBarRemove.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnBarRemove.TabIndex = 3;
            this.btnBarRemove.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            this.btnBarRemove.Click += new System.EventHandler(this.DeleteToolStripMenuItemClicked);
            // 
            // btnBarAdd
            // 
            this.btnBarAdd.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnBarAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnBarAdd.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnBarAdd.Image = Resources.Symbol_Add_2;
            this.btnBarAdd.Location = new System.Drawing.Point(7, 5);
            this.btnBarAdd.Name = "btnBarAdd";
            this.btnBarAdd.Size = new System.Drawing.Size(36, 21);
            this.btnBarAdd.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnBarAdd.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnBarAddMachine,
            this.btnBarAddFolder});
            this.btnBarAdd.TabIndex = 2;
            // 
            // btnBarAddMachine
            // 
            this.btnBarAddMachine.Image = Resources.Add_computer_16;
            this.btnBarAddMachine.Name = "btnBarAddMachine";
            this.btnBarAddMachine.Text = "Add Machines";
            this.btnBarAddMachine.Click += new System.EventHandler(this.ud_BarButton_AddMachineClick);
            // 
            // btnBarAddFolder
            // 
            this.btnBarAddFolder.Image = Resources.Add_folder_16;
            this.btnBarAddFolder.Name = "btnBarAddFolder";
            this.btnBarAddFolder.Text = "Add Folder";
            this.btnBarAddFolder.Click += new System.EventHandler(this.ud_BarButtonClick_AddFolder);
            // 
            // btnAddFolderEdit
            // 
            this.btnAddFolderEdit.Image = Resources.Add_folder_16;
            this.btnAddFolderEdit.Name = "btnAddFolderEdit";
            this.btnAddFolderEdit.Text = "Add Folder";
            this.btnAddFolderEdit.Click += new System.EventHandler(this.ud_BarButtonClick_AddFolder);
            // 
            // btnAddConnectionEdit
            // 
            this.btnAddConnectionEdit.Image = Resources.RDP;
            this.btnAddConnectionEdit.Name = "btnAddConnectionEdit";
            this.btnAddConnectionEdit.Text = "RDP connection";
            this.btnAddConnectionEdit.Click += new System.EventHandler(this.ud_BarButton_AddMachineClick);
            // 
            // btnAddEdit
            // 
            this.btnAddEdit.Image = Resources.Symbol_Add_2;
            this.btnAddEdit.Name = "btnAddEdit";
            this.btnAddEdit.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnAddConnectionEdit,
            this.btnAddFolderEdit});
            this.btnAddEdit.Text = "Add";
            // 
            // ucFolders
            // 
            this.ucFolders.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucFolders.DoNotCheckStatusForImage = false;
            this.ucFolders.Indent = 19;
            this.ucFolders.ItemHeight = 20;
            this.ucFolders.LabelEdit = true;
            this.ucFolders.Location = new System.Drawing.Point(0, 81);
            this.ucFolders.Name = "oTree";
            this.ucFolders.ShowNodeToolTips = true;
            this.ucFolders.Size = new System.Drawing.Size(274, 489);
            this.ucFolders.TabIndex = 0;
            this.ucFolders.BeforeRepositoryRecordRemoved += new System.EventHandler<RemoveRepositoryRecordEventArgs>(this.OnRepositoryRecordRemoved);
            this.ucFolders.SelectedNodesChanged += new System.EventHandler<CalnoRix.Controls.SelectedTreeNodesChangedEventArgs>(this.OnTreeNodeSelectionChanged);
            this.ucFolders.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.OnFolderTreeBeforeSelect);
            this.ucFolders.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.OnFolderTreeAfterSelect);
            this.ucFolders.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.OnFolderTreeViewNodeDoubleClick);
            // 
            // ucRDPRepository
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ucFolders);
            this.Controls.Add(this.compNewBar);
            this.Controls.Add(this.panelEx1);
            this.Name = "ucRDPRepository";
            this.Size = new System.Drawing.Size(274, 602);
            this.cmiMenu.ResumeLayout(false);
            this.panelEx1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
