/*
 * Wraps one monitor client manager as a bindable row for the management dialog. It turns the
 * manager's status enum into a State text, its client state into a status icon, and its
 * description, preferred-server and version events into a StateDescription text. The constructor
 * reads the manager's current values once and then subscribes to six manager events. Dispose
 * removes those same six handlers; while they stay attached, the manager holds references to this
 * object. The two state handlers store the new value, then redo both the text update and the icon
 * update on the main thread, and changes reach the dialog through PropertyChanged.
 */
using log4net;
using CalnoRix.ZalriVio.Client;
using CalnoRix.General;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Client.LoginSSO;
using WcfMonitor = CalnoRix.ZalriVio.Client.WcfMonitor;

namespace paConsole.UI.ElvaVelMonitor.ManagementDilaog
{

    /// <summary>
    /// This class is used to bind monitor information to the monitor management dialog.
    /// </summary>
    public class MonitorBindedObject : INotifyPropertyChanged
    {
        #region MonitorBindedObject definitions

        /// <summary>
        /// Icon category set alongside MonitorImageState in UpdateMonitorClientState; it always
        /// changes together with the image, but its own setter raises no change notification.
        /// </summary>
        public enum eMonitorImageState
        {
            IMAGE_MONITOR_PENDING = 2,
            IMAGE_MONITOR_NOT_CONNECTED = 3,
            IMAGE_MONITOR_CONNECTED = 4,
        }

        #endregion

        # region conastructor

        public MonitorBindedObject(CalnoRix.ZalriVio.Client.WcfMonitor.WcfDorveTiaClientManager monitorClientManager)
        {
            // With a null manager the object keeps default values and subscribes to nothing, and
            // the pass-through accessors then return empty strings or 0.
            if (monitorClientManager == null)
                return;
            this.MonitorClientManager = monitorClientManager;
            // The snapshot is taken before subscribing so the row shows the current status at
            // once; MonitorStatusState and _eClientState are not filled here and keep their
            // defaults until the first StateChanged or MonitorClientStateChanged event.
            UpdateMonitorStatus(this.MonitorClientManager.State);
            IsRunning = monitorClientManager.IsRunning;
            // The manager's status is passed only here, so the StatusCheckInProgress test in
            // UpdateMonitorClientState applies to this first call; the event handlers pass the
            // default None.
            UpdateMonitorClientState(this.MonitorClientManager.MonitorClientState, monitorClientManager.State);

            // Each subscription below has a matching removal in Dispose, and the two lists must
            // stay in step.
            this.MonitorClientManager.StateChanged += MonitorClientManager_StateChanged;
            this.MonitorClientManager.MonitorClientStateChanged += MonitorClientManager_MonitorClientStateChanged;

            this.MonitorClientManager.StateDescriptionChanged += MonitorClientManager_StateDescriptionChanged;

            this.MonitorClientManager.PreferredServerChanged += MonitorClientManager_PreferredServerChanged;
            this.MonitorClientManager.RunningStateChanged += MonitorClientManager_RunningStateChanged;
            this.MonitorClientManager.ConnectedDataSourcesChanged += MonitorClientManager_ConnectedDataSourcesChanged;
        }

        private void MonitorClientManager_ConnectedDataSourcesChanged(object sender, EventArgs e)
        {
            OnPropertyChanged("MonitorConnectedDS");
        }

        /// <summary>
        /// Toggles a "Configuration Disconnected." suffix on StateDescription: it is appended with
        /// a comma after existing text or with a leading space when the text is empty, and it is
        /// stripped again on reconnect.
        /// </summary>
        private void MonitorClientManager_PreferredServerChanged(object sender, CalnoRix.ZalriVio.Client.WcfMonitor.PreferredServerChangedEventArgs e)
        {
            if (e.IsConnected)
            {
                if (!string.IsNullOrEmpty(this.StateDescription))
                {
                    // The comma form is removed first: "Running, Configuration Disconnected."
                    // becomes "Running", whereas removing the space form first would leave
                    // "Running,".
                    this.StateDescription = this.StateDescription.Replace(", Configuration Disconnected.", "").Replace(" Configuration Disconnected.", "");
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(this.StateDescription) &&
                (this.StateDescription.Contains(" Configuration Disconnected.")
                || (this.StateDescription.Contains(", Configuration Disconnected."))))
                {
                    // The suffix is already present, so nothing is appended twice.
                    return;
                }

                if (string.IsNullOrEmpty(this.StateDescription))
                {
                    this.StateDescription += " Configuration Disconnected.";
                }
                else
                {
                    this.StateDescription += ", Configuration Disconnected.";
                }
            }

        }

        /// <summary>
        /// Replaces the whole description, which drops any suffixes appended earlier. The
        /// version-mismatch text returns on the next UpdateMonitorStatus, and the setter may re-add
        /// the penalty text.
        /// </summary>
        private void MonitorClientManager_StateDescriptionChanged(object sender, CalnoRix.ZalriVio.Client.WcfMonitor.StateChangedEventArgs e)
        {
            this.StateDescription = e.StateDescription;
        }


        /// <summary>
        /// Detaches all six handlers but leaves MonitorClientManager set, so the pass-through
        /// accessors keep reading the manager.
        /// </summary>
        public void Dispose()
        {
            if (this.MonitorClientManager != null)
            {
                this.MonitorClientManager.StateChanged -= MonitorClientManager_StateChanged;
                this.MonitorClientManager.MonitorClientStateChanged -= MonitorClientManager_MonitorClientStateChanged;
                this.MonitorClientManager.StateDescriptionChanged -= MonitorClientManager_StateDescriptionChanged;
                this.MonitorClientManager.PreferredServerChanged -= MonitorClientManager_PreferredServerChanged;
                this.MonitorClientManager.RunningStateChanged -= MonitorClientManager_RunningStateChanged;
                this.MonitorClientManager.ConnectedDataSourcesChanged -= MonitorClientManager_ConnectedDataSourcesChanged;
            }

        }




        #endregion

        #region Event handling



        /// <summary>
        /// IsRunning's setter raises no PropertyChanged, so bound controls are not told of this
        /// change.
        /// </summary>
        private void MonitorClientManager_RunningStateChanged(object sender, CalnoRix.ZalriVio.Client.WcfMonitor.RunningStateChangedEventArgs e)
        {
            IsRunning = e.IsRunning;
        }

        /// <summary>
        /// Monitor client state 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MonitorClientManager_MonitorClientStateChanged(object sender, CalnoRix.ZalriVio.Client.WcfMonitor.MonitorClientStateChangedEventArgs e)
        {
            // The field is written on the event's thread, and the queued lambda reads it later, so
            // it applies whatever value is latest when it runs on the main thread.
            _eClientState = e.NewState;
            //Need to do conversion because this can be done from backgroud tread and change GUI thread element error.
            ApplicationRunner.RunOnMainThread(
                new MethodInvoker(
                    () =>
                    {
                        UpdateMonitorStatus(MonitorStatusState);
                        // No status argument is passed, so the default None is used and only the
                        // offline, penalty and version checks and the client state decide the
                        // icon.
                        UpdateMonitorClientState(_eClientState);
                    }));


        }

        /// <summary>
        /// Monitor status 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MonitorClientManager_StateChanged(object sender, CalnoRix.ZalriVio.Client.WcfMonitor.StateChangedEventArgs e)
        {
            // Stored before marshalling for the same reason as _eClientState; both updates rerun
            // so text and icon are recomputed from the latest pair of values.
            MonitorStatusState = e.NewState;
            //Need to do conversion because this can be done from backgroud tread and change GUI thread element error.
            ApplicationRunner.RunOnMainThread(
                new MethodInvoker(
                    () =>
                    {
                        UpdateMonitorStatus(MonitorStatusState);
                        UpdateMonitorClientState(_eClientState);
                    }));
        }

        #endregion

        #region Properties

        /// <summary>
        /// Latest client state, shared by both state handlers so either event can redraw the icon.
        /// </summary>
        CalnoRix.ZalriVio.Client.WcfMonitor.eMonitorClientState _eClientState;

        bool _isRunning;
        #region PropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Only the two state handlers marshal to the main thread before setting properties; the
        /// description, preferred-server and data-source handlers raise this on whichever thread
        /// fires the event.
        /// </summary>
        private void OnPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
        public CalnoRix.ZalriVio.Client.WcfMonitor.WcfDorveTiaClientManager MonitorClientManager { get; private set; }

        /// <summary>
        /// Last status received through StateChanged; the constructor leaves it at its default.
        /// </summary>
        public CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.eMonitorStatus MonitorStatusState { get; private set; }

        public bool IsRunning { get { return _isRunning; } private set { _isRunning = value; } }

        Image _monitorImageState;
        public Image MonitorImageState
        {
            get
            {
                return _monitorImageState;
            }
            set
            {
                _monitorImageState = value;
                OnPropertyChanged("MonitorImageState");
            }
        }


        eMonitorImageState _MonitorImageStateEnum;
        /// <summary>
        /// The setter raises no notification, so readers rely on the MonitorImageState change that
        /// UpdateMonitorClientState raises right after setting this.
        /// </summary>
        public eMonitorImageState MonitorImageStateEnum
        {
            get
            {
                return _MonitorImageStateEnum;
            }
            set
            {
                _MonitorImageStateEnum = value;
            }
        }
        string _state;
        public string State
        {
            get
            {
                return _state;
            }
            set
            {
                // The comparison ignores case, so "running" replacing "Running" changes nothing,
                // and neither the timestamp nor the event is updated.
                if (0 != string.Compare(_state, value, true))
                {
                    _state = value;
                    // The time is refreshed only when the text actually changes, e.g. "Running" to
                    // "Running-Master" updates it, but a repeated "Running" does not.
                    LastTimeStamp = DateTime.UtcNow;
                    OnPropertyChanged("State");
                }
            }
        }

        string _stateDescription;
        public string StateDescription
        {
            get
            {
                return _stateDescription;
            }
            set
            {                
                // The case-insensitive comparison runs before any penalty text is appended, so an
                // unchanged description is skipped entirely.
                if (0 != string.Compare(_stateDescription, value, true))
                {
                    if (AlertsFactory.Current.IncidentsDispatcherPanelty)
                    {
                        string PanaltyString = string.Format(" Incident reporting suspended - daily limit exceeded since {0}.", AlertsFactory.Current.IncidentsDispatcherPaneltySince.ToString());
                        // The penalty sentence is appended to the incoming value unless the
                        // currently stored description already contains it; its date part comes
                        // from DateTime.ToString, so it follows the current culture.
                        if (string.IsNullOrEmpty(_stateDescription) || (!_stateDescription.Contains(PanaltyString)))
                            value += PanaltyString;
                    }

                    _stateDescription = value;
                    OnPropertyChanged("StateDescription");
                }
            }
        }

        /// <summary>
        /// This getter and the five that follow read the manager on every call and raise no change
        /// events; with a null manager they return an empty string, or 0 for Port.
        /// </summary>
        public string ClientId
        {
            get
            {
                if (this.MonitorClientManager != null)
                {
                    return this.MonitorClientManager.ClientId;
                }

                return string.Empty;
            }
        }

        public string ServerFQDN
        {
            get
            {

                if (this.MonitorClientManager != null)
                {
                    return this.MonitorClientManager.ServerFQDN;
                }

                return string.Empty;
            }
        }

        public int Port
        {
            get
            {
                if (this.MonitorClientManager != null)
                {
                    return this.MonitorClientManager.Port;
                }

                return 0;
            }
        }

        public string DomainFQDN
        {
            get
            {
                if (this.MonitorClientManager != null)
                {
                    return this.MonitorClientManager.DomainFQDN;
                }

                return string.Empty;
            }
        }

        public string OrganizationName
        {
            get
            {
                if (this.MonitorClientManager != null)
                {
                    return this.MonitorClientManager.OrganizationName;
                }

                return string.Empty;
            }
        }

        public string ErrorDescription
        {
            get
            {
                if (this.MonitorClientManager != null)
                {
                    return this.MonitorClientManager.ErrorDescription;
                }

                return string.Empty;
            }
        }


        /// <summary>
        /// UTC time of the last State text change, written by the State setter; this public setter
        /// raises no notification.
        /// </summary>
        DateTime _lastTimeStamp;
        /// <summary>
        /// Turms Set/Gets the last timestamp 
        /// </summary>
        public DateTime LastTimeStamp { get { return _lastTimeStamp; } set { _lastTimeStamp = value; } }

        #endregion


        /// <summary>
        /// Chooses the icon by priority. The pending icon wins when the offline-service flag is set
        /// or the status is StatusCheckInProgress. Next, the not-connected icon is used on
        /// dispatcher penalty or version mismatch. Last, the client state decides. For example,
        /// Ready with a version mismatch shows not_connected.
        /// </summary>
        private void UpdateMonitorClientState(CalnoRix.ZalriVio.Client.WcfMonitor.eMonitorClientState eClientState, CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.eMonitorStatus MonitorStatus = CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.eMonitorStatus.None)
        {            
            if (AlertsFactory.Current.IncidentsOfflineService || MonitorStatus == WcfMonitor.Contracts.eMonitorStatus.StatusCheckInProgress)
            {
                // The enum is set before the image, so a handler of the image's PropertyChanged
                // already sees the matching enum.
                this.MonitorImageStateEnum = eMonitorImageState.IMAGE_MONITOR_PENDING;
                this.MonitorImageState = paConsole.UI.Properties.Resources.Pending;
                return;
            }
            if (AlertsFactory.Current.IncidentsDispatcherPanelty || this.MonitorClientManager.MismatchVersion)
            {
                this.MonitorImageStateEnum = eMonitorImageState.IMAGE_MONITOR_NOT_CONNECTED;
                this.MonitorImageState = paConsole.UI.Properties.Resources.not_connected;
                return;
            }

            // Client states other than Ready, Warning and Error leave both the enum and the image
            // as they were.
            switch (eClientState)
            {
                case CalnoRix.ZalriVio.Client.WcfMonitor.eMonitorClientState.Ready:
                    this.MonitorImageStateEnum = eMonitorImageState.IMAGE_MONITOR_CONNECTED;
                    this.MonitorImageState = paConsole.UI.Properties.Resources.connected;
                    break;
                case CalnoRix.ZalriVio.Client.WcfMonitor.eMonitorClientState.Warning:
                    this.MonitorImageStateEnum = eMonitorImageState.IMAGE_MONITOR_PENDING;
                    this.MonitorImageState = paConsole.UI.Properties.Resources.Pending;
                    break;
                case CalnoRix.ZalriVio.Client.WcfMonitor.eMonitorClientState.Error:
                    this.MonitorImageStateEnum = eMonitorImageState.IMAGE_MONITOR_NOT_CONNECTED;
                    this.MonitorImageState = paConsole.UI.Properties.Resources.not_connected;
                    break;
            }
        }

        private void UpdateMonitorStatus(CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.eMonitorStatus state)
        {
            // The "Version mismatch. Running: …" text is appended with no separator, and only if
            // StateDescription does not already contain it, so repeated status events do not stack
            // it.
            if (this.MonitorClientManager.MismatchVersion)
            {
                string VersionMismatchString = "Version mismatch. Running: " + this.MonitorClientManager.RunnigVersion;
                if (string.IsNullOrEmpty(StateDescription) || !StateDescription.Contains(VersionMismatchString))
                    StateDescription+= VersionMismatchString;
            }
            // Maps each status to its display text through the State setter; a status with no case
            // here leaves State unchanged.
            switch (state)
            {
                #region General
                case WcfMonitor.Contracts.eMonitorStatus.None:
                    State = "None";
                    break;
                case WcfMonitor.Contracts.eMonitorStatus.Disconnected:
                    State = "Disconnected";
                    break;
                case WcfMonitor.Contracts.eMonitorStatus.LoggedIn:
                    State = "Logged in";
                    break;
                case WcfMonitor.Contracts.eMonitorStatus.Config: // loaded
                    State = "Configuration loaded";
                    break;
                case WcfMonitor.Contracts.eMonitorStatus.Initial:
                    State = "Pending setup";
                    break;
                case WcfMonitor.Contracts.eMonitorStatus.Running:
                    // The same Running status shows "Running-Master" when the manager reports
                    // itself as coordinator.
                    if (this.MonitorClientManager.IsCoordinator)
                        State = "Running-Master";
                    else
                        State = "Running";
                    break;
                case WcfMonitor.Contracts.eMonitorStatus.Error:
                    State = "Error";
                    break;
                #endregion
                #region Monitor start
                case WcfMonitor.Contracts.eMonitorStatus.Pinging:
                    State = "Pinging";
                    break;

                case WcfMonitor.Contracts.eMonitorStatus.TestingRPC:
                    State = "Validate RPC";
                    break;

                case WcfMonitor.Contracts.eMonitorStatus.TestingWMI:
                    State = "Validate WMI";
                    break;

                case WcfMonitor.Contracts.eMonitorStatus.TestingFramework:
                    State = "Validate framework version";
                    break;

                case WcfMonitor.Contracts.eMonitorStatus.StartingMonitor:
                    State = "Starting monitor";
                    break;

                case WcfMonitor.Contracts.eMonitorStatus.Connecting:
                    State = "Connecting";
                    break;

                #endregion
                #region Monitor user connect
                case WcfMonitor.Contracts.eMonitorStatus.Login:
                    State = "Logging in";
                    break;
                #endregion

                #region Install / Uninstall
                case WcfMonitor.Contracts.eMonitorStatus.Deploying:
                    State = "Deploying";
                    break;

                case WcfMonitor.Contracts.eMonitorStatus.Installing:
                    State = "Installing";
                    break;

                case WcfMonitor.Contracts.eMonitorStatus.StoppingMonitor:
                    State = "Stopping monitor";
                    break;

                case WcfMonitor.Contracts.eMonitorStatus.Uninstalling:
                    State = "Uninstalling";
                    break;
                    #endregion

                #region Monitor change state
                case WcfMonitor.Contracts.eMonitorStatus.Connected:
                    State = "Connected";
                    break;
                case WcfMonitor.Contracts.eMonitorStatus.Loggedoff:
                    State = "Logged off";
                    break;
                case WcfMonitor.Contracts.eMonitorStatus.Redeploy:
                    State = "Redeploy";
                    break;
                case WcfMonitor.Contracts.eMonitorStatus.Stopped:
                    State = "Stopped";
                    break;
                case WcfMonitor.Contracts.eMonitorStatus.Started:
                    State = "Started";
                    break;
                case WcfMonitor.Contracts.eMonitorStatus.Unreachable:
                    State = "Unreachable";
                    break;
                case WcfMonitor.Contracts.eMonitorStatus.UpgradeNeeded:
                    State = "Upgrade Needed";
                    break;
                case WcfMonitor.Contracts.eMonitorStatus.JoiningCluster:
                    State = "Joining Cluster";
                    break;
                case WcfMonitor.Contracts.eMonitorStatus.CoordinatorNorAvailable:
                    State = "Disconnected from cluster, coordinator is not available";
                    break;
                case WcfMonitor.Contracts.eMonitorStatus.AdvancedLoginFailed:
                    State = "Failed to authenticate using advanced authentication";
                    break;
                case WcfMonitor.Contracts.eMonitorStatus.DotNETFrameworkError:
                    State = "Install .NET FW 4.8 on the target machine.";
                    break;
                case WcfMonitor.Contracts.eMonitorStatus.MakAuthenticationFailed:
                    State = "Access to ZalriVio backend is not permitted";
                    break;
                    #endregion
                case WcfMonitor.Contracts.eMonitorStatus.StatusCheckInProgress:
                    State = "Status check in progress";
                    break;
            }


        }


    }
}
