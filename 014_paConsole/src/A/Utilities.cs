/*
 * Declares contracts and enumerations that other parts of the console program code against:
 * interfaces without bodies, enums with explicit values and one string constant, across many
 * namespaces. Nothing here runs. Each interface fixes the member signatures an implementer must
 * supply, and each enum fixes which integer each member name stands for. Several interfaces
 * describe trees as a source that returns a root plus nodes that expose children and a data value.
 * Several enums are bit flags whose "All" member equals the OR of the single bits.
 */
using System;
using System.Collections.Generic;
namespace A
{
    /// <summary>
    /// Per-record predicate: returns true when the given repository record satisfies the
    /// implementer's condition.
    /// </summary>
    internal interface IRecordFilter
    {
        bool IsMatch(CalnoRix.ZalriVio.Client.Records.paRepositoryRecord record);
    }
	/// <summary>
	/// Six callbacks that hand views to an implementer after construction. Four receive the view
	/// interface as an argument; LateInitActionsView and LateInitControllersView take none.
	/// </summary>
	internal interface ILateViewInitializer
	{
		void LateInitRDPView(paConsole.UI.Views.RDP.IRDPControl oRDPControl);
		void LateInitActionsView();
		void LateInitEventsView(paConsole.UI.Views.Events.IEventsControl eventsControl);
		void LateInitControllersView();
		void LateInitSecurityView(paConsole.UI.SecurityPolicy.ISecurityView securityView);
		void LateInitIncidentsView(paConsole.UI.IncidentsViewer.Controls.IIncidentView incidentsView);
	}
    /// <summary>
    /// Returns a sequence rather than a single TRE, so the contract allows zero, one or several
    /// results per key.
    /// </summary>
    internal interface IItemLookup
    {
        IEnumerable<TRE> Find(string key);
    }
	/// <summary>
	/// One remote-desktop tab. The RDP control, the repository record and the flags are settable,
	/// while the owning TabControl and the TabItem are read-only. GetKey yields an int key for the
	/// tab.
	/// </summary>
	internal interface IRdpTabItem
	{
		paConsole.UI.IRDPUserControl RDPConnection { get; set; }

		CalnoRix.ZalriVio.Client.Records.paRepositoryRecord Record { get; set; }
		bool IsInMainWindow { get; set; }
		bool CancelRemoveEvent { get; set; }

		DevComponents.DotNetBar.TabControl Owner { get;  }
		DevComponents.DotNetBar.TabItem TabItem { get; }

		int GetKey();
		void SetControlText(string text);
		void SelectRdpControl();
		void RemoveItem();
	}
    /// <summary>
    /// Root provider for IDataNode trees; callers start at GetRoot and walk Children from there.
    /// </summary>
    internal interface IDataNodeSource
    {
        IDataNode GetRoot();
    }
	static class VdiProviderNames
	{
		/// <summary>
		/// Because this is a const, its text is copied into each referencing assembly at compile
		/// time, so changing it also requires rebuilding those callers.
		/// </summary>
		public const  string DexVdi = "DEX VDI";
	}
	/// <summary>
	/// Validation and writing are separate calls: ValidateInput reports through its bool result,
	/// and WriteInput has none. Value is typed object, so its runtime type is left to the
	/// implementer.
	/// </summary>
	internal interface IInputEditor
	{
		bool ValidateInput() ;
		void WriteInput() ;
		System.Int32 Index { get; set; }
        
		System.Object Value { get; set; }
	}

    /// <summary>
    /// Children is an IReadOnlyCollection, so callers can count and enumerate child nodes but
    /// cannot add or remove them through this interface.
    /// </summary>
    internal interface IItemNode
    {
        IReadOnlyCollection<IItemNode> Children { get; }
        MRE Data { get; }
    }



    /// <summary>
    /// Same shape as IDataNodeSource, but for trees of IItemNode carrying MRE data.
    /// </summary>
    internal interface IItemNodeSource
    {
        IItemNode GetRoot();
    }
    /// <summary>
    /// Given a WinForms TreeNode and a ComputerTreeEditModes value, returns whether that edit may
    /// proceed.
    /// </summary>
    internal interface ITreeNodeEditValidator
    {
        bool CanEdit(System.Windows.Forms.TreeNode node, paConsole.UI.TreeViews.ComputerTreeEditModes mode);
    }
    /// <summary>
    /// Mirrors IItemNode with NSE data, so the same recursive walk over Children works for both
    /// node types.
    /// </summary>
    internal interface IDataNode
    {
        IReadOnlyCollection<IDataNode> Children { get; }
        NSE Data { get; }
    }
}

#region paClient.Core.IL
namespace ZalriVio.Controls.Tree
{
    /// <summary>
    /// Explicit values fix the integer each member converts to, so reordering the members does not
    /// change them; None = 0 is also the default value.
    /// </summary>
    public enum DrawSelectionMode : int
    {
        None = 0,
        Active = 1,
        Inactive = 2,
        FullRowSelect = 3
    }
    public interface IToolTipProvider
    {
        System.String GetToolTip(TreeNodeAdv node);
    }
    /// <summary>
    /// GetChildren returns the children at a TreePath as a non-generic IEnumerable, and IsLeaf
    /// answers per path. The first three events carry TreeModelEventArgs, while StructureChanged
    /// carries TreePathEventArgs.
    /// </summary>
    public interface ITreeModel
    {
        System.Collections.IEnumerable GetChildren(TreePath treePath);
        System.Boolean IsLeaf(TreePath treePath);
        event System.EventHandler<TreeModelEventArgs> NodesChanged;
        event System.EventHandler<TreeModelEventArgs> NodesInserted;
        event System.EventHandler<TreeModelEventArgs> NodesRemoved;
        event System.EventHandler<TreePathEventArgs> StructureChanged;
    }
    /// <summary>
    /// Inside is 0, so an uninitialised NodePosition reads as Inside.
    /// </summary>
    public enum NodePosition : int
    {
        Inside = 0,
        Before = 1,
        After = 2
    }
    /// <summary>
    /// Single is 0, so it is the default selection mode.
    /// </summary>
    public enum TreeSelectionMode : int
    {
        Single = 0,
        Multi = 1,
        MultiSameParent = 2
    }
}
#endregion

#region GarmeRo.IL
namespace GarmeRo
{
    /// <summary>
    /// The ServiceContract attribute exposes this interface as a WCF service. Only methods marked
    /// OperationContract become callable operations, and both methods here are.
    /// </summary>
    [System.ServiceModel.ServiceContract]
    public interface IHideApplication
    {
        [System.ServiceModel.OperationContract]
        void RestoreApplicationService();
        /// <summary>
        /// Neither operation sets IsOneWay, so both are request-reply and callers wait for the
        /// reply even though the methods return void. The RestoreApplicationArgs parameter must be
        /// serializable by WCF to cross a channel.
        /// </summary>
        [System.ServiceModel.OperationContract]
        void RestoreApplicationServiceEx(RestoreApplicationArgs args);
    }
}
#endregion

#region Dashboards.GUI.IL
namespace Dashboards.GUI
{
    /// <summary>
    /// GetResponse returns the result as an untyped object, so callers cast it to whatever type the
    /// implementer produces; ValidateResponse reports acceptance as a bool.
    /// </summary>
    public interface IDashboardUC
    {
        System.Boolean ValidateResponse();
        System.Windows.Forms.Control GetAdvancedControl();
        System.String GetCaption();
        System.String GetDescription();
        System.Object GetResponse();
    }
}
#endregion

#region CalnoRix.ZalriVio.Client.Incidents.IL
namespace CalnoRix.ZalriVio.Client.Incidents
{
    /// <summary>
    /// All = 7 is the OR of T0, T1 and T2 (1 | 2 | 4 = 7). The enum has no Flags attribute, so
    /// ToString on a combination such as 3 prints "3" rather than member names.
    /// </summary>
    public enum DigestLevel : int
    {
        None = 0,
        T0 = 1,
        T1 = 2,
        T2 = 4,
        All = 7
    }
    /// <summary>
    /// Both callbacks receive the same CacheView.CommitBuffer type, one at the start and one at the
    /// end of a commit.
    /// </summary>
    public interface IBufferTimer
    {
        void OnStartCommitBuffer(CacheView.CommitBuffer b);
        void OnEndCommitBuffer(CacheView.CommitBuffer b);
    }
    public enum UpdateIncidentType : int
    {
        Add = 0,
        Update = 1,
        Remove = 2
    }
}
#endregion

#region CalnoRix.ZalriVio.Instructions.IL
namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Handler through which instructions reach report forms.
    /// </summary>
    public interface IConsoleUIActionHandler
    {
        System.Windows.Forms.Form GetReportForm();
        /// <summary>
        /// The constraint requires T to be a Form that implements IActionReportForm and has a
        /// public parameterless constructor, so an implementation can create it with new T() and
        /// return it typed as T.
        /// </summary>
        T ShowReportForm<T>() where T : System.Windows.Forms.Form, IActionReportForm, new();
    }
}
#endregion

#region CalnoRix.ZalriVio.ScriptBasedActions.UI.IL
namespace CalnoRix.ZalriVio.ScriptBasedActions.UI
{
    public enum SBAManagementAction : int
    {
        New = 0,
        Remove = 1,
        Modify = 2,
        Share = 3,
        ContactAuthor = 4,
        UpdateAll = 5,
        Update = 6,
        Export = 7,
        Import = 8
    }
    public enum SBARepositotyView : int
    {
        Store = 0,
        Shared = 1,
        Draft = 2
    }
    public enum SBAStoreItemPropertyType : int
    {
        Title = 0,
        Description = 1,
        Status = 2
    }
    /// <summary>
    /// ReadyToDownload is 0 and therefore the default state.
    /// </summary>
    public enum StoreItemState : int
    {
        ReadyToDownload = 0,
        Installed = 1,
        HasUpdates = 2,
        Downloading = 3,
        Installing = 4,
        NA = 5,
        Error = 6,
        Revoked = 7
    }
}
#endregion

#region CalnoRix.ZalriVio.SessionProviders.IL
namespace CalnoRix.ZalriVio.SessionProviders
{
    using global::ZalriVio.WCFConnector.Engines;
    using System.Windows.Forms;
    using System.Collections.Generic;

    /// <summary>
    /// StartOperation takes a callback in addition to returning an OperationRequest, so a response
    /// can be delivered through the callback. SetServer takes one name, and SetServers takes a
    /// list.
    /// </summary>
    public interface IPrivateLogonSessionController
    {
        System.Windows.Forms.Form ActiveLoginForm { get; }
        OperationRequest StartOperation(PrivateOperationType type, object request, OperationResponseCallBack callback);
        /// <summary>
        /// GetNetworkUserName returns only the user name; the password passed here has no getter on
        /// this interface.
        /// </summary>
        void SetNetworkCredentials(System.String userName, System.String password);
        System.String GetNetworkUserName();
        void SetServer(System.String serverName);
        void SetServers(List<string> servers);
        void CancelLogin();
        void LoadConfiguration();
    }
}
#endregion

#region CalnoRix.FileMasterUI.Controls.IL
namespace CalnoRix.FileMasterUI.Controls
{
    public enum FileSystemOperationCode : int
    {
        DeleteFolder = 0,
        DeleteFile = 1,
        RenameFolder = 2,
        RenameFile = 3,
        CopyMoveFolder = 4,
        CopyMoveFile = 5,
        EditFolderAttributes = 6,
        EditFilesAttributes = 7,
        Export = 8
    }
    /// <summary>
    /// FolderType and RegKeyType use the same four names with the same values, 0 to 3, but they are
    /// distinct types, so converting between them needs an explicit cast.
    /// </summary>
    public enum FolderType : int
    {
        All = 0,
        Some = 1,
        One = 2,
        None = 3
    }
    /// <summary>
    /// Empty is 0, so a fresh NodeState reads as Empty.
    /// </summary>
    public enum NodeState : int
    {
        Empty = 0,
        Fetches = 1,
        Ready = 2
    }
}
#endregion

#region CalnoRix.FileMasterUI.Dialogs.IL
namespace CalnoRix.FileMasterUI.Dialogs
{
    /// <summary>
    /// Unlike IRegistryUC, this interface does not inherit IDashboardUC. It has its own init,
    /// validate and response members with dedicated request and response types, and
    /// InitFilesDashbordUC returns a string.
    /// </summary>
    public interface IFilesDashboardUC
    {
        String InitFilesDashbordUC(InitFilesDashbordUCRequest request);

        bool Validate(ValidateFilesDashboardUCRequest request);

        UcFilesDashboardResponse GetFilesDashbordUCResponse();
        System.Windows.Forms.Control CreateAdvancedControl();
        System.String GetDescription();
    }
}
#endregion

#region CalnoRix.InstalledSoftwareControllerUI.Controls.IL
namespace CalnoRix.InstalledSoftwareControllerUI.Controls
{
    public enum InstalledSoftwaresOperations : int
    {
        Search = 0,
        FindNext = 1,
        Export = 2
    }
}
#endregion

#region CalnoRix.RegMasterUI.Controls.IL
namespace CalnoRix.RegMasterUI.Controls
{
    public enum ComparisonView : int
    {
        Keys = 0,
        Values = 1
    }
    /// <summary>
    /// Same member names and values as FolderType, but a separate type.
    /// </summary>
    public enum RegKeyType : int
    {
        All = 0,
        Some = 1,
        One = 2,
        None = 3
    }
    public enum RegistryOperationCode : int
    {
        NewKey = 0,
        NewValue = 1,
        DeleteKey = 2,
        DeleteValue = 3,
        RenameKey = 4,
        RenameValue = 5,
        ChangeValueData = 6,
        CopyMoveKey = 7,
        CopyMoveValue = 8,
        Search = 9,
        FindNext = 10,
        Export = 11
    }
}
#endregion

#region CalnoRix.RegMasterUI.Dialogs.RegistryUserControls.IL
namespace CalnoRix.RegMasterUI.Dialogs.RegistryUserControls
{
    /// <summary>
    /// Inherits IDashboardUC, so an implementer must supply all five dashboard members as well as
    /// InitRegistryDashbordUC.
    /// </summary>
    public interface IRegistryUC : Dashboards.GUI.IDashboardUC
    {
        void InitRegistryDashbordUC(InitRegistryOperationRequest request);
    }
}
#endregion

#region CalnoRix.ServicesDashboardUI.Controls.IL
namespace CalnoRix.ServicesDashboardUI.Controls
{
    /// <summary>
    /// Each member is a distinct power of two, so search fields combine with OR. For example, Name
    /// | ExePath = 1 | 4 = 5, and a mask or HasFlag tests each field. None = 0 selects no field.
    /// </summary>
    [System.Flags]
    public enum SearchType : int
    {
        None = 0,
        Name = 1,
        LogonAs = 2,
        ExePath = 4,
        Status = 8,
        StartupType = 16,
        Description = 32,
        MachineUniqueName = 64,
        OsName = 128
    }
    public enum ServicesOperationEnum : int
    {
        StartService = 0,
        StopService = 1,
        PauseService = 2,
        RestartService = 3,
        RemoveService = 4,
        EditProperties = 5,
        Search = 6,
        FindNext = 7,
        Export = 8
    }
}
#endregion

#region System.Dataflow.IL
namespace System.Dataflow
{
    /// <summary>
    /// Single-method sink: Deliver receives a value of type T and returns nothing.
    /// </summary>
    public interface ITarget<T>
    {
        void Deliver(T value);
    }
}
#endregion

#region paConsole.UI.IL
namespace paConsole.UI
{
    public enum DashboardType : int
    {
        Registry = 0,
        Services = 1,
        Files = 2,
        CloseFiles = 3,
        NetWorkShare = 4,
        InstalledSoftwares = 5
    }
    /// <summary>
    /// Extends IUIGrid with selection, column freezing and model-update hooks. OnBeforeModelUpdate
    /// receives the update arguments, and OnModelBindingComplete receives the bound ViewModel.
    /// </summary>
    public interface IZalriVioGrid : CalnoRix.ZalriVio.Client.IUIGrid
    {
        paSelectedRowCollection SelectedRows { get; }
        bool ChangeFreezeState(bool freezeState);
        bool HasFrozenColumn { get; }
        bool SetFirstColumnFreeze();
        void OnBeforeModelUpdate(CalnoRix.ZalriVio.Client.ModelView.ViewModels.ViewModelUpdateEventArgs e);
        void OnModelBindingComplete(CalnoRix.ZalriVio.Client.ModelView.ViewModels.ViewModel model);
        void OnShowRecommendationsForNonStressedChanged();
        void SavePresetConfiguration();
        string SortByColumn { get; }
        CalnoRix.ZalriVio.Client.Records.paRecord GetFirstRecordInGrid();
    }
    /// <summary>
    /// Inherits IDisposable, and bIsDisposed lets callers check the state. It mirrors control
    /// layout properties (Dock, Location, Size, Parent) so the control can be placed through the
    /// interface, and it republishes events whose delegate types come from the AxMSTSCLib interop.
    /// </summary>
    public interface IRDPUserControl : System.IDisposable
    {
        event System.EventHandler<paConsole.UI.Views.RDP.RDPConnectionChangedEventArgs> RDPConnectionChanged;
        DevComponents.DotNetBar.TabItem TabItem { get; }
        bool bIsDisposed { get; }
        void Connect(CalnoRix.ZalriVio.Client.Records.paRepositoryRecord oMachine);
        bool IsReconnecting { get; set; }
        System.Windows.Forms.DockStyle Dock { get; set; }
        bool Enabled { get; set; }
        System.Drawing.Point Location { get; set; }
        System.String Name { get; set; }
        System.Drawing.Size Size { get; set; }
        System.Int32 TabIndex { get; set; }
        System.Windows.Forms.Control Parent { get; set; }
        event System.EventHandler OnAuthenticationWarningDismissed;
        event System.EventHandler OnAuthenticationWarningDisplayed;
        event AxMSTSCLib.IMsTscAxEvents_OnAutoReconnectingEventHandler OnAutoReconnecting;
        event AxMSTSCLib.IMsTscAxEvents_OnChannelReceivedDataEventHandler OnChannelReceivedData;
        event AxMSTSCLib.IMsTscAxEvents_OnConfirmCloseEventHandler OnConfirmClose;
        event System.EventHandler OnConnected;
        event System.EventHandler OnConnecting;
        event AxMSTSCLib.IMsTscAxEvents_OnDisconnectedEventHandler OnDisconnected;
        event System.EventHandler OnEnterFullScreenMode;
        event AxMSTSCLib.IMsTscAxEvents_OnFatalErrorEventHandler OnFatalError;
        event AxMSTSCLib.IMsTscAxEvents_OnFocusReleasedEventHandler OnFocusReleased;
        event System.EventHandler OnIdleTimeoutNotification;
        event System.EventHandler OnLeaveFullScreenMode;
        event System.EventHandler OnLoginComplete;
        event AxMSTSCLib.IMsTscAxEvents_OnLogonErrorEventHandler OnLogonError;
        event AxMSTSCLib.IMsTscAxEvents_OnMouseInputModeChangedEventHandler OnMouseInputModeChanged;
        event AxMSTSCLib.IMsTscAxEvents_OnReceivedTSPublicKeyEventHandler OnReceivedTSPublicKey;
        event AxMSTSCLib.IMsTscAxEvents_OnRemoteDesktopSizeChangeEventHandler OnRemoteDesktopSizeChange;
        event AxMSTSCLib.IMsTscAxEvents_OnRemoteProgramDisplayedEventHandler OnRemoteProgramDisplayed;
        event AxMSTSCLib.IMsTscAxEvents_OnRemoteProgramResultEventHandler OnRemoteProgramResult;
        event System.EventHandler OnRequestContainerMinimize;
        event System.EventHandler OnRequestGoFullScreen;
        event System.EventHandler OnRequestLeaveFullScreen;
        event AxMSTSCLib.IMsTscAxEvents_OnUserNameAcquiredEventHandler OnUserNameAcquired;
        event AxMSTSCLib.IMsTscAxEvents_OnWarningEventHandler OnWarning;
        System.Windows.Forms.AxHost.State OcxState { get; set; }
        /// <summary>
        /// Typed as Int16, not bool, so callers compare it numerically.
        /// </summary>
        System.Int16 Connected { get; }
        System.String Server { get; set; }
        void Connect();
        void Disconnect();
        /// <summary>
        /// Turns a disconnect reason and its extended reason code into text.
        /// </summary>
        string GetErrorDescription(uint disconnectReason, uint extendedDisconnectReason);
    }
    public interface IRdpErrorProvider
    {
        System.String GetError(uint errorId);
    }
    public interface ISubscribeInstallCellClick
    {
        void OnInstallCellClick(object sender, InstallCellClickEventArgs e);
    }
    public interface ITableViewBuilder
    {
        ModelView.TableView CreateFromDescriptor(CalnoRix.ZalriVio.Client.ModelView.ViewDescriptor desc);
        void SendToBack(ViewCommand vc);
    }
    /// <summary>
    /// Follows the Try pattern with a bool result and an out command. commandEnum is typed object,
    /// so a value of any enum can serve as the key.
    /// </summary>
    public interface IToolBarCommandCollection
    {
        Boolean TryGetCommand(Object commandEnum, out IToolBarCommandData command);
        void SetCommandListener(IToolBarCommandEventListener listener);
    }
    /// <summary>
    /// Invoke has a second overload that carries a state object.
    /// </summary>
    public interface IToolBarCommandData
    {
        Object CommandType { get; }
        Object Tag { get; set; }
        Boolean Allowed { get; set; }
        void Invoke();
        void Invoke(Object state);
    }
    public interface IToolBarCommandEventArgs
    {
        IToolBarCommandData Data { get; }
        Object Argument { get; }
    }
    public interface IToolBarCommandEventListener
    {
        void OnCommandModified(IToolBarCommandEventArgs e);
    }
    public interface ITraceWriter
    {
        void SaveTraceFile(string path);
    }
    public interface IViewCommandBuilder
    {
        ViewCommand BuildCommand(ITableViewBuilder tableBuilder);
    }
    /// <summary>
    /// Flags with one bit per hex digit (0x1, 0x10, 0x100, 0x1000). All = 4369 = 1 + 16 + 256 +
    /// 4096 = 0x1111, the OR of the four corners.
    /// </summary>
    [System.Flags]
    public enum eCorner : uint
    {
        None = 0U,
        UpLeft = 1U,
        UpRight = 16U,
        DownLeft = 256U,
        DownRight = 4096U,
        All = 4369U
    }
    /// <summary>
    /// In this enum ClearAll is 0, while in eToolBarEventsOperations ClearAll is 1, so equal names
    /// do not share values across these enums.
    /// </summary>
    public enum eToolBarActionsOperations : uint
    {
        ClearAll = 0U,
        AddProcedure = 1U,
        ToogleHiddenActions = 2U,
        Rerun = 3U
    }
    public enum eToolBarControllerOperations : uint
    {
        AddTarget = 0U,
        RemoveTarget = 1U,
        NewList = 2U,
        SaveList = 3U,
        Refresh = 4U,
        ChooseColumns = 5U,
        BinaryDword = 6U
    }
    public enum eToolBarDrillDownSettingsOperations : uint
    {
        Show = 0U
    }
    public enum eToolBarEventsOperations : uint
    {
        Clear = 0U,
        ClearAll = 1U,
        Export = 2U,
        ChooseColumns = 3U,
        ToogleAllowGrouping = 4U,
        EventsRetention = 5U,
        Settings = 6U,
        Filter = 7U,
        FilterOut = 8U,
        FrequentEventsFilter = 9U,
        AddEventLog = 10U,
        RemoveEventLog = 11U
    }
}
#endregion
