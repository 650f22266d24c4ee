/*
 * A fallback UI manager that meets several client interfaces without doing any UI work. Its
 * methods do nothing or return null. Its getters return null, fixed values or new stub objects,
 * and only NotificationBarContextMenu and ViewOfSelectedRecord keep what is assigned to them. The
 * component-manager getters build a new stub on each read, so state set on one result is not seen
 * on the next read. The two events are declared but never raised in this class.
 */
using System.Windows.Forms;
using Dashboards.Shared;
using Dashboards.Shared.Interfaces;
using CalnoRix.ZalriVio.Client.Enums;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.MonitorService;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.MonikerService;
using CalnoRix.ZalriVio.Client.Interfaces;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Default empty implementation of IUIManager.
    /// </summary>
    public class DefaultUIManager : IUIManager, IUISecurityRestrictionManager, IMonikerService, ICloudServicesConsumer
    {
        /// <summary>
        /// This is the only field; the setter stores whatever menu it is given, null included.
        /// </summary>
        private ContextMenuStrip _notificationBarContextMenu;

        public DefaultUIManager()
        {
        }

        public void SwitchToView(eUserView eView, object arg)
        {
        }

        public string GetSupportURL(string sURLSupportType)
        {
            return null;
        }

        public ContextMenuStrip NotificationBarContextMenu
        {
            get { return _notificationBarContextMenu; }
            set { _notificationBarContextMenu = value; }
        }

        public IRecordsCustomPaint CustomRecordPaint
        {
            // Returns a new painter on each read instead of the shared
            // DefaultRecordsCustomPaint.Default; both give no style.
            get { return new DefaultRecordsCustomPaint(); }
        }

        public ControllersUIManager ControllersUiManager
        {
            get
            {
                return null;
            }

            // Assignments are discarded, so the getter keeps returning null.
            set
            {
            }
        }

        public IUIComponentsManager StressManager
        {
            // Returns a new instance on each read, so setting Enabled on the returned manager is
            // lost by the next read of this property.
            get { return new DefaultStressManger(); }
        }

        public IUIComponentsManager SbaUiManager { get => new UIComponentManagerAdapter(); }

        /// <summary>
        /// Fixed at Settings; SwitchToView and EnableView do not change it.
        /// </summary>
        public eUserView CurrentSelectedPane => eUserView.Settings;

        public string ViewOfSelectedRecord { get; set; }

        public void SuspendActionsAvailabiltyEvents()
        {
        }

        public void ResumeActionsAvailabilityEvents()
        {
        }


        /// <summary>
        /// The current monitor user interface manager. 
        /// </summary>
        public IMonitorUIManager MonitorUIManager
        {
            get { return null; }
            // The setter ignores the value and the getter stays null.
            set {}
        }

        /// <summary>
        /// Retrieves the type of the current selected view.
        /// </summary>
        public EntityTypeSet CurrentSelectedView
        {
            // Always EntityTypes.None, whatever view has been switched to.
            get { return EntityTypes.None; }
        }

        /// <summary>
        /// Enable or disable a view
        /// </summary>
        public void EnableView(eUserView view, bool enable)
        {
        }

        /// <summary>
        /// Is raised each time when the session was created
        /// </summary>
        public event System.EventHandler<OnSessionCreatedEventArgs> OnSessionCreatedEvt;

        /// <summary>
        /// Is raised each time when the view changed
        /// </summary>
        public event System.EventHandler<ChangeViewEventArgs> ViewChanged;


        public void InvokeMonikerOperation(MonikerServiceRequest request)
        {
        }

        public void UpdateAvailableServers(ZalriVioSession session)
        {
        }

        public void OnSessionInitialized(ZalriVioSession session)
        {
        }

        public void OnSessionCreated(ZalriVioSession session)
        {
        }

        public void OnSessionEnded(ZalriVioSession session)
        {
        }

        public void RegisterAnalyticsMessageFilter()
        {
        }

        public void SwitchControllersView(ControllersViewType type)
        {
        }
    }
}
