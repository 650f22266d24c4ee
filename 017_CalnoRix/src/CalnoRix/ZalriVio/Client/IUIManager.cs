/*
 * Contract for the main client UI manager. It also inherits the security restriction, moniker and
 * cloud services consumer contracts, so one object enables views and serves those roles. Views are
 * switched with SwitchToView plus an argument, the current view and pane can be read, and
 * ViewChanged reports switches. Actions availability events can be suspended and resumed, and
 * session creation is announced through OnSessionCreatedEvt.
 */
using CalnoRix.ZalriVio.Client.ClientServices.NetScalerHandling;
using CalnoRix.ZalriVio.Client.Enums;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.MonitorService;
using CalnoRix.ZalriVio.Client.ObserversManagement.Observers;
using CalnoRix.ZalriVio.Client.Properties;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Citrix;
using CalnoRix.ZalriVio.Client.Records.GLAccelerator;
using CalnoRix.ZalriVio.Client.Records.LinuxDC;
using CalnoRix.ZalriVio.MonikerService;
using System;
using System.Windows.Forms;
using Dashboards.Shared.Interfaces;
using Dashboards.Shared;

namespace CalnoRix.ZalriVio.Client
{
    public interface IUIManager : IUISecurityRestrictionManager, IMonikerService, ICloudServicesConsumer
    {
        #region Properties

            #region Public Properties
           
            /// <summary>
            /// Both sub-managers are settable, so they can be assigned after the UI manager is
            /// created.
            /// </summary>
            IMonitorUIManager MonitorUIManager { get; set; }
            ControllersUIManager ControllersUiManager { get; set; }

            #endregion // Public Properties

        #endregion // Properties

        #region Methods

        #region Public Methods

        void SwitchToView(eUserView eView, object arg); 
        /// <summary>
        /// A settable property sitting inside the methods region; it holds the view name for the
        /// selected record as a string.
        /// </summary>
        string ViewOfSelectedRecord { get; set; }

        EntityTypeSet CurrentSelectedView { get; }
        ContextMenuStrip NotificationBarContextMenu {get;}

        IRecordsCustomPaint CustomRecordPaint { get; }

        IUIComponentsManager StressManager { get; }

        IUIComponentsManager SbaUiManager { get; }

        /// <summary>
        /// Suspend and resume form a pair, so a caller that suspends these events needs to resume
        /// them for availability updates to flow again.
        /// </summary>
        void SuspendActionsAvailabiltyEvents();
        void ResumeActionsAvailabilityEvents();
        #endregion // Public Methods

        #region Events
        event EventHandler<OnSessionCreatedEventArgs> OnSessionCreatedEvt;
        #endregion
        eUserView CurrentSelectedPane { get; }
        event EventHandler<ChangeViewEventArgs> ViewChanged;
        void RegisterAnalyticsMessageFilter();
        void SwitchControllersView(ControllersViewType type);
        #endregion // Methods
    }
}
