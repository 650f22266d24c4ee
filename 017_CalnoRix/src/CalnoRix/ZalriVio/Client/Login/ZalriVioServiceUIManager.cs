/*
 * Implements the UI, security-restriction, moniker and cloud-services interfaces around a
 * paConsoleEngine with fixed answers. View switching, session callbacks and moniker operations
 * have empty bodies, and lookups return null or defaults. The current view is reported as no
 * entity type on the Settings pane. The only setup happens in the constructor, which stores the
 * engine and builds and initialises a ControllersUIManager over it.
 */
using Dashboards.Shared;
using Dashboards.Shared.Interfaces;
using log4net;
using paClient.Core;
using CalnoRix.ZalriVio.Client.Engine;
using CalnoRix.ZalriVio.Client.EntitiesWorkspace;
using CalnoRix.ZalriVio.Client.Enums;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.MonitorService;
using CalnoRix.ZalriVio.MonikerService;
using System;
using System.Windows.Forms;

namespace CalnoRix.ZalriVio.Client.Login
{
    public class ZalriVioServiceUIManager : IUIManager, IUISecurityRestrictionManager, IMonikerService, ICloudServicesConsumer
    {
        private paConsoleEngine _engine;
        public event EventHandler<ChangeViewEventArgs> ViewChanged;
        public void SwitchToView(eUserView eView, object arg) { }

        public ZalriVioServiceUIManager(paConsoleEngine engine)
        {
            // Engine is assigned first because the controllers manager is created from it on the
            // next line.
            Engine = engine;
            // Controllers
            ControllersUiManager = new ControllersUIManager(Engine);
            ControllersUiManager.Init();
        }

        #region IUIConsoleManager members
        public string GetSupportURL(string sURLSupportType)
        {
            return null;
        }

        public ContextMenuStrip NotificationBarContextMenu { get { return null; } }

        public IUIComponentsManager StressManager
        {
            get
            {
                // Each get returns a new DefaultStressManger, so two reads do not give the same
                // object.
                return new DefaultStressManger();
            }
        }

        public IRecordsCustomPaint CustomRecordPaint
        {
            get
            {
                // Unlike StressManager, this returns the shared Default instance.
                return DefaultRecordsCustomPaint.Default;
            }
        }

        public paConsoleEngine Engine
        {
            get { return _engine; }
            private set { _engine = value; }
        }

        public ControllersUIManager ControllersUiManager { get; set; }
        public void SuspendActionsAvailabiltyEvents() { }
        public void ResumeActionsAvailabilityEvents() { }

        /// <summary>
        /// The constructor does not set this, so it stays null until a caller assigns it.
        /// </summary>
        public IMonitorUIManager MonitorUIManager { get; set; }

        /// <summary>
        /// Like StressManager, each read creates a new adapter.
        /// </summary>
        public IUIComponentsManager SbaUiManager { get => new UIComponentManagerAdapter(); }
        #endregion

        #region IConsoleManager members
        public EntityTypeSet CurrentSelectedView => EntityTypes.None;
        public eUserView CurrentSelectedPane => eUserView.Settings;
        public string ViewOfSelectedRecord { get; set; }
        #endregion

        public void EnableView(eUserView view, bool enable)
        {
        }

        public void InvokeMonikerOperation(MonikerServiceRequest request) { }
        #region CloudServices Session
        public void UpdateAvailableServers(ZalriVioSession session) { }
        public void OnSessionInitialized(ZalriVioSession session) { }
        public void OnSessionCreated(ZalriVioSession session) { }
        public void OnSessionEnded(ZalriVioSession session) { }
        public event EventHandler<OnSessionCreatedEventArgs> OnSessionCreatedEvt;

        public void RegisterAnalyticsMessageFilter() { }

        public void SwitchControllersView(ControllersViewType type) {  }
        #endregion
    }
}
