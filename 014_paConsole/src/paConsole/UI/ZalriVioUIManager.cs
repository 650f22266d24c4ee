using Dashboards.Shared;
using Dashboards.Shared.Interfaces;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Enums;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.MonitorService;
using CalnoRix.ZalriVio.MonikerService;
using paConsole.UI.TreeViews;
using UserManagement.EventSearcher;
using System;
using System.Windows.Forms;

namespace paConsole.UI
{
    /// <summary>
    /// The console's UI manager: it ties the engine to the main window's views, toolbar operations,
    /// selection and sub-managers. Switching to a view asks the ViewChanged handlers first; a
    /// handler's Cancel keeps the current pane.
    /// </summary>
    public class ZalriVioUIManager : IUIManager, IUISecurityRestrictionManager, IMonikerService, ICloudServicesConsumer
    {
        public event EventHandler<ChangeViewEventArgs> ViewChanged;

        /// <summary>
        /// Raised by Close, before the main window goes, so views stop listening to the manager.
        /// </summary>
        public event EventHandler BeforeDispose;

        public event EventHandler<OnSessionCreatedEventArgs> OnSessionCreatedEvt;

        public ZalriVioUIManager(paConsoleEngine engine)
        {
            Engine = engine;
            ToolBarOperations = new ToolBarOperations();
            SyncSelectedRecords = new SyncSelectedRecords();
            ControllersUiManager = new ControllersUIManager(Engine);
            ControllersUiManager.Init();
            CurrentSelectedPane = eUserView.Computers;
        }

        public paConsoleEngine Engine { get; private set; }

        public ToolBarOperations ToolBarOperations { get; private set; }

        public SyncSelectedRecords SyncSelectedRecords { get; private set; }

        public ControllersUIManager ControllersUiManager { get; set; }

        public IMonitorUIManager MonitorUIManager { get; set; }

        public IUIComponentsManager StressManager { get; set; } = new DefaultStressManger();

        public IUIComponentsManager SbaUiManager { get; set; } = new SBAUIManager();

        public ContextMenuStrip NotificationBarContextMenu { get; set; }

        public IRecordsCustomPaint CustomRecordPaint
        {
            get { return DefaultRecordsCustomPaint.Default; }
        }

        /// <summary>
        /// Whether the grids are bound to the records (the agent settings' check box).
        /// </summary>
        public bool GridBinded { get; set; }

        /// <summary>
        /// Whether actions marked hidden are offered in the actions menus.
        /// </summary>
        public bool ShowHiddenActions { get; set; }

        /// <summary>
        /// The event search sites that the events view offers; null when there are none.
        /// </summary>
        public EventSearchCollection EventSearchCollection { get; set; }

        public string ViewOfSelectedRecord { get; set; }

        public eUserView CurrentSelectedPane { get; private set; }

        public EntityTypeSet CurrentSelectedView { get; private set; } = EntityTypeSet.For();

        public EventSearchCollection GetEventSearchCollection()
        {
            return EventSearchCollection;
        }

        public void SwitchToView(eUserView eView, object arg)
        {
            var args = new ChangeViewEventArgs(eView, arg);
            ViewChanged?.Invoke(this, args);
            if (!args.Cancel)
                CurrentSelectedPane = eView;
        }

        public void EnableView(eUserView view, bool enable)
        {
        }

        public void SuspendActionsAvailabiltyEvents()
        {
        }

        public void ResumeActionsAvailabilityEvents()
        {
        }

        public void SwitchControllersView(ControllersViewType type)
        {
            ControllersUiManager?.SwitchView(type, true);
        }

        public void InvokeMonikerOperation(MonikerServiceRequest request)
        {
        }

        public void RegisterAnalyticsMessageFilter()
        {
        }

        #region CloudServices Session
        public void UpdateAvailableServers(ZalriVioSession session) { }

        public void OnSessionInitialized(ZalriVioSession session) { }

        public void OnSessionCreated(ZalriVioSession session)
        {
            OnSessionCreatedEvt?.Invoke(this, new OnSessionCreatedEventArgs(session));
        }

        public void OnSessionEnded(ZalriVioSession session) { }
        #endregion

        /// <summary>
        /// Tells the views that the manager is going away.
        /// </summary>
        public void Close()
        {
            BeforeDispose?.Invoke(this, EventArgs.Empty);
        }
    }
}
