/*
 * Embeds a Remote Desktop ActiveX client in a WinForms control that connects to a repository
 * machine record and reports connection state changes. Connect first checks a security permission,
 * throttles repeated calls and skips while a reconnect is in flight, then copies the record's RDP
 * properties and stored credentials onto the ActiveX settings before starting the session. The
 * ActiveX connecting, connected and disconnected events feed one state-change method that runs a
 * virtual hook, stores the new state and raises RDPConnectionChanged. A lock flag set on leaving
 * the control and cleared on the next mouse activation gives focus back to the session. The
 * explicit IRDPUserControl members forward to the control's own properties and ActiveX events.
 */
using AxMSTSCLib;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using paConsole.UI.Views.RDP;
using CalnoRix.General;

namespace paConsole.UI
{

    /// <summary>
    /// Acts both as the hosted Remote Desktop client and as the IRDPUserControl and
    /// IRdpErrorProvider that callers work through.
    /// </summary>
    public class sxRDPControl6 :AxMsRdpClient6NotSafeForScripting, IRDPUserControl, IRdpErrorProvider
    {
        #region Public Properties

        public DevComponents.DotNetBar.TabItem TabItem
        {
            get
            {
                // Only resolves when the direct parent is an RdpTabControlPanel; any other parent,
                // or no parent, yields null.
                RdpTabControlPanel tabControlPanel = this.Parent as RdpTabControlPanel;
                if (tabControlPanel == null)
                    return null;
                else
                    return tabControlPanel.TabItem;
            }
        }

        /// <summary>
        /// Set from the Disposed event handler, so it reads true only once the dispose sequence has
        /// raised that event.
        /// </summary>
        public bool bIsDisposed { get; private set; }

        #endregion

        #region mouse handling
        /// <summary>
        /// When the control was locked by OnLeave, the first mouse activation unlocks it and takes
        /// focus back, so clicking into the session works again after focus moved elsewhere.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // Intercept WM_MOUSEACTIVATE message (0x0021)
            if (m.Msg == 0x0021 && _isLocked)
            {
                _isLocked = false;
                this.Focus();
            }
            // The message is always passed on, locked or not, so the ActiveX control still sees
            // every activation.
            base.WndProc(ref m);
        }

        protected override void OnLeave(EventArgs e)
        {
            // Locking here arms the focus grab in WndProc for the next mouse activation.
            _isLocked = true;
            base.OnLeave(e);
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Connects to the given machine using its RDP properties and stored credentials.
        /// </summary>
        /// <param name="oMachine"></param>
        public void Connect(paRepositoryRecord oMachine)
        {
            // Any exception raised while applying settings or starting the connection is caught
            // below and shown through the view's error message, not rethrown to the caller.
            try
            {
                //Validate user permissions
                if (!ValidatePermissions(oMachine))
                {
                    return;
                }

                // Calls within 2000 ms of the last accepted attempt are dropped; for example, a
                // call 1.5 s after the last one returns at once, while one 2.5 s after goes on.
                if (DateTime.Now.Subtract(_lastConnectionTime) < TimeSpan.FromMilliseconds(2000))
                {
                    return;
                }

                /*Wait for previous connection attempt to finish. Resolved FIN-54382. Lack of this check caused credentials errors when moving between machines quickly.*/
                if (Connected == 1 && IsReconnecting)
                {
                    // While a reconnect is in progress the call is dropped, so a new machine's
                    // settings are not written over a session that is still being re-established.
                    return;
                }
                // The timestamp is taken only after all checks pass, so rejected calls do not push
                // back the throttle window.
                _lastConnectionTime = DateTime.Now;

                // The record is kept for the error message below and for the Record carried by
                // later state-change events.
                _oRecord = oMachine;
                Server = oMachine.sName;
                RDPProperties oRDPProperties = oMachine.GetRDPProperties();    //Get RDP properties of this machine.
                if (oRDPProperties == null)
                {
                    // A machine without its own RDP properties falls back to the default property
                    // set rather than failing.
                    oRDPProperties = RDPProperties.Default;
                }

                // The password is cleared before credentials are applied, so a password set for an
                // earlier machine is not reused when this one has no stored credential.
                this.AdvancedSettings2.ClearTextPassword = "";
                KeyChainItem oCredentials = oRDPProperties.GetCredential();
                if (oCredentials != null)
                {
                    this.UserName = oCredentials.UserName;
                    this.Domain = oCredentials.UserDomain;
                    this.AdvancedSettings2.ClearTextPassword = oCredentials.Creds.GetPlainPassword();
                }
                else
                {
                    // Without a stored credential, the current Windows user and domain are sent
                    // with the empty password set above.
                    this.UserName = Environment.UserName;
                    this.Domain = Environment.UserDomainName;
                }

                // The one console flag drives both the console and the administer-server settings.
                this.AdvancedSettings6.ConnectToServerConsole = oRDPProperties.bConnectToConsole;
                this.AdvancedSettings7.ConnectToAdministerServer = oRDPProperties.bConnectToConsole;
                this.AdvancedSettings2.RDPPort = oRDPProperties.iPort;
                this.AdvancedSettings6.SmartSizing = oRDPProperties.bSmartSizing;
                this.AdvancedSettings6.RedirectClipboard = oRDPProperties.bRedirectClipboard;
                this.AdvancedSettings6.RedirectDrives = oRDPProperties.bRedirectDrives;
                this.AdvancedSettings6.RedirectPorts = oRDPProperties.bRedirectPorts;
                this.AdvancedSettings6.RedirectPrinters = oRDPProperties.bRedirectPrinters;
                this.AdvancedSettings6.RedirectSmartCards = oRDPProperties.bRedirectSmartCards;
                // The start program and working directory are only written when the properties ask
                // for a program at connection.
                if (oRDPProperties.bStartProgramOnConnection)
                {
                    this.SecuredSettings2.StartProgram = oRDPProperties.sProgram;
                    this.SecuredSettings2.WorkDir = oRDPProperties.sWorkingDir;
                }
                this.SecuredSettings2.AudioRedirectionMode = oRDPProperties.iAudioRedirectionMode;
                this.SecuredSettings2.KeyboardHookMode = oRDPProperties.iKeyboardHookMode;
                this.FullScreen = oRDPProperties.bStartInFullScreen;

                // The full screen title is always the machine name, even when the session does not
                // start in full screen.
                this.FullScreenTitle = oMachine.sName;
                if (oRDPProperties.bStartInFullScreen)
                {
                    // Full screen sessions take the primary screen's size; a 1920x1080 primary
                    // screen gives a 1920x1080 remote desktop.
                    this.DesktopWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
                    this.DesktopHeight = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
                }
                else
                {
                    // Windowed sessions match the control's current bounds, so a control 1024x768
                    // in size asks for a 1024x768 remote desktop.
                    this.DesktopWidth = Bounds.Width;
                    this.DesktopHeight = Bounds.Height;
                }
                // Server authentication level and network level authentication both come from the
                // properties, with no default applied here.
                this.AdvancedSettings6.AuthenticationLevel = oRDPProperties.AuthenticationLevel;
                this.AdvancedSettings7.EnableCredSspSupport = oRDPProperties.EnableNetworkLevelAuthentication;
                // Calls the ActiveX control's own parameterless Connect, which uses every setting
                // applied above.
                this.Connect();
            }
            catch (Exception ex)
            {
                // Shows the failure against the machine name stored in _oRecord.
                ucRDPView.ShowConnectErrorMsg(ex, _oRecord.sName);
            }
        }

        /// <summary>
        /// Validates that the current user has the appropriate permissions to start an RDP session
        /// </summary>
        /// <param name="paRepositoryRecord">The record representing the entity that we are trying to start an RDP session for</param>
        /// <returns>True when the validation succeeds. False otherwise</returns>
        private bool ValidatePermissions(paRepositoryRecord paRepositoryRecord)
        {
            // Permission is granted when the evaluation returns normally; denial is signalled only
            // by an exception.
            ISecurableRecord isr = paRepositoryRecord.SecurableRecord;
            try
            {
                SecurityPolicyFactory.Instance.EvaluateRightOrCustomPermission(isr, "6ea010be-f248-462b-bcbe-c29939b6712e", null, null);
            }
            catch (EvaluationFailedException ex)
            {
                // A failed evaluation is reported to the user with the policy's own message.
                MessageBox.Show(ex.Message, "Security Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            catch (Exception ex)
            {
                // Any other error is traced with its full exception chain but not shown to the
                // user; the session is still refused.
                sxTrace.WriteEvent(TraceEventType.Error, "Error during RDP permission evaluation.\r\n" + sxDebug.GetRecursiveException(ex));
                return false;
            }
            return true;
        }


        /// <summary>
        /// Raised after the internal state field is updated, with the previous and new state and
        /// the machine record.
        /// </summary>
        public event EventHandler<RDPConnectionChangedEventArgs> RDPConnectionChanged;

        /// <summary>
        /// Builds the event args before overwriting the state field, so OldRDPState holds the value
        /// from before this change.
        /// </summary>
        private void OnRDPConnectionStateChanged(RDPState state)
        {
            // Raise ondemand event first
            RDPConnectionChangedEventArgs e = new RDPConnectionChangedEventArgs();
            e.NewRDPState = state;
            e.OldRDPState = this.state;
            e.Record = this._oRecord;
            // The virtual hook runs before the field update and before external subscribers, so
            // overrides see the old state in the field as well as in the args.
            this.OnRDPConnectionChanged(e);

            this.state = state;

            // The event is only raised when it has subscribers.
            if (RDPConnectionChanged != null)
            {
                RDPConnectionChanged(this, e);
            }
        }


        /// <summary>
        /// Only a Connecting to Connected transition clears a shown connection error; every other
        /// transition leaves the error display as it is.
        /// </summary>
        protected virtual void OnRDPConnectionChanged(RDPConnectionChangedEventArgs e)
        {
            if (e.OldRDPState == RDPState.Connecting && e.NewRDPState == RDPState.Connected)
            {
                // ascertain no connection error message persists (ticket FIN-52118)
                ucRDPView.ShowConnectErrorMsg(null, null);
            }
        }
        #endregion

        /// <summary>
        /// Construct an instance of the class
        /// </summary>
        public sxRDPControl6()
        {
            // Handlers are wired at construction so state changes are tracked from the first
            // connection on.
            AddEventHandlers();

            // The Disposed event is used to mark the control and detach the handlers added above.
            this.Disposed += new EventHandler(sxRDPControl6_Disposed);
        }

        /// <summary>
        /// Subscribes the connection handlers that feed OnRDPConnectionStateChanged, plus the logon
        /// and fatal error handlers.
        /// </summary>
        private void AddEventHandlers()
        {
            this.OnConnected += sxRDPControl6_OnConnected;
            this.OnConnecting += sxRDPControl6_OnConnecting;
            this.OnDisconnected += sxRDPControl6_OnDisconnected;
            this.OnFatalError += sxRDPControl6_OnFatalError;
            this.OnLogonError += sxRDPControl6_OnLogonError;
        }

        /// <summary>
        /// Get error by ErrorId and reason
        /// </summary>
        /// <param name="errorId"></param>
        /// <returns>description of error</returns>
        public string GetError(uint errorId)
        {
            // Pairs the given error id with the control's current extended disconnect reason, so
            // the description reflects the most recent disconnect.
            return GetErrorDescription(errorId, (uint)ExtendedDisconnectReason);
        }

        /// <summary>
        /// Removes exactly the handlers added in AddEventHandlers.
        /// </summary>
        private void DeleteEventHandlers()
        {
            this.OnConnected -= sxRDPControl6_OnConnected;
            this.OnConnecting -= sxRDPControl6_OnConnecting;
            this.OnDisconnected -= sxRDPControl6_OnDisconnected;
            this.OnFatalError -= sxRDPControl6_OnFatalError;
            this.OnLogonError -= sxRDPControl6_OnLogonError;
        }

        /// <summary>
        /// Subscribed to the ActiveX logon error event; the handler takes no action.
        /// </summary>
        private void sxRDPControl6_OnLogonError(object sender, IMsTscAxEvents_OnLogonErrorEvent e)
        {
        }

        /// <summary>
        /// Subscribed to the ActiveX fatal error event; the handler takes no action.
        /// </summary>
        private void sxRDPControl6_OnFatalError(object sender, IMsTscAxEvents_OnFatalErrorEvent e)
        {
        }

        /// <summary>
        /// Marks the control as disposed and detaches the RDP event handlers.
        /// </summary>
        private void sxRDPControl6_Disposed(object sender, EventArgs e)
        {
            // Sets the flag before detaching, so code that reads bIsDisposed sees the disposed
            // state at once.
            bIsDisposed = true;
            DeleteEventHandlers();
        }

        private void sxRDPControl6_OnDisconnected(object sender, IMsTscAxEvents_OnDisconnectedEvent e)
        {
            // On a disconnect that is part of a reconnect, the flag is cleared first and the
            // parameterless Connect is called again with the settings already on the control.
            if (IsReconnecting)
            {
                IsReconnecting = false;
                Connect();
            }
            // Disconnected is reported in both cases, before any new Connecting event from the
            // restarted attempt.
            OnRDPConnectionStateChanged(RDPState.Disconnected);
        }

        /// <summary>
        /// Forwards the ActiveX connecting event as the Connecting state.
        /// </summary>
        private void sxRDPControl6_OnConnecting(object sender, EventArgs e)
        {
            OnRDPConnectionStateChanged(RDPState.Connecting);
        }

        /// <summary>
        /// Forwards the ActiveX connected event as the Connected state.
        /// </summary>
        private void sxRDPControl6_OnConnected(object sender, EventArgs e)
        {
            OnRDPConnectionStateChanged(RDPState.Connected);
        }

        protected override void Dispose(bool disposing)
        {
            // SX-19819: RDP box not properly disposing
            // Internally, the RDP X control is doing its own dispose of things that causes a potential NullReferenceException to be
            // raised themselves from within the control.  Try to cope with that situation, knowing that we're already disposing of
            // our wrapper anyway.
            try
            {
                base.Dispose(disposing);
            }
            catch (Exception ex)
            {
                // Only the exception message is written to the trace; the exception does not leave
                // Dispose.
                Trace.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Read by Connect to skip new attempts and by the disconnect handler to restart the
        /// connection.
        /// </summary>
        public bool IsReconnecting { get; set; }

        #region IRDPUserControl explicit interface definitions

        /// <summary>
        /// The explicit IRDPUserControl members below forward straight to this control's own
        /// properties and ActiveX events.
        /// </summary>
        Control IRDPUserControl.Parent
        {
            get { return this.Parent; }
            set { this.Parent = value; }
        }

        Point IRDPUserControl.Location
        {
            get { return this.Location; }
            set { this.Location = value; }
        }

        string IRDPUserControl.Name
        {
            get { return this.Name; }
            set { this.Name = value; }
        }

        Size IRDPUserControl.Size
        {
            get { return this.Size; }
            set { this.Size = value; }
        }

        int IRDPUserControl.TabIndex
        {
            get { return this.TabIndex; }
            set { this.TabIndex = value; }
        }

        /// <summary>
        /// Subscribing through the interface adds the handler directly to the ActiveX event, and
        /// removing it takes it off the same event.
        /// </summary>
        event EventHandler IRDPUserControl.OnAuthenticationWarningDismissed
        {
            add { base.OnAuthenticationWarningDismissed += value; }
            remove { base.OnAuthenticationWarningDismissed -= value; }
        }

        event EventHandler IRDPUserControl.OnAuthenticationWarningDisplayed
        {
            add { base.OnAuthenticationWarningDisplayed += value; }
            remove { base.OnAuthenticationWarningDisplayed -= value; }
        }

        event IMsTscAxEvents_OnAutoReconnectingEventHandler IRDPUserControl.OnAutoReconnecting
        {
            add { base.OnAutoReconnecting += value; }
            remove { base.OnAutoReconnecting -= value; }
        }

        event IMsTscAxEvents_OnChannelReceivedDataEventHandler IRDPUserControl.OnChannelReceivedData
        {
            add { base.OnChannelReceivedData += value; }
            remove { base.OnChannelReceivedData -= value; }
        }

        event IMsTscAxEvents_OnConfirmCloseEventHandler IRDPUserControl.OnConfirmClose
        {
            add { base.OnConfirmClose += value; }
            remove { base.OnConfirmClose -= value; }
        }

        event EventHandler IRDPUserControl.OnConnected
        {
            add { base.OnConnected += value; }
            remove { base.OnConnected -= value; }
        }

        event EventHandler IRDPUserControl.OnConnecting
        {
            add { base.OnConnecting += value; }
            remove { base.OnConnecting -= value; }
        }

        event IMsTscAxEvents_OnDisconnectedEventHandler IRDPUserControl.OnDisconnected
        {
            add { base.OnDisconnected += value; }
            remove { base.OnDisconnected -= value; }
        }

        event EventHandler IRDPUserControl.OnEnterFullScreenMode
        {
            add { base.OnEnterFullScreenMode += value; }
            remove { base.OnEnterFullScreenMode -= value; }
        }

        event IMsTscAxEvents_OnFatalErrorEventHandler IRDPUserControl.OnFatalError
        {
            add { base.OnFatalError += value; }
            remove { base.OnFatalError -= value; }
        }

        event IMsTscAxEvents_OnFocusReleasedEventHandler IRDPUserControl.OnFocusReleased
        {
            add { base.OnFocusReleased += value; }
            remove { base.OnFocusReleased -= value; }
        }

        event EventHandler IRDPUserControl.OnIdleTimeoutNotification
        {
            add { base.OnIdleTimeoutNotification += value; }
            remove { base.OnIdleTimeoutNotification -= value; }
        }

        event EventHandler IRDPUserControl.OnLeaveFullScreenMode
        {
            add { base.OnLeaveFullScreenMode += value; }
            remove { base.OnLeaveFullScreenMode -= value; }
        }

        event EventHandler IRDPUserControl.OnLoginComplete
        {
            add { base.OnLoginComplete += value; }
            remove { base.OnLoginComplete -= value; }
        }

        event IMsTscAxEvents_OnLogonErrorEventHandler IRDPUserControl.OnLogonError
        {
            add { base.OnLogonError += value; }
            remove { base.OnLogonError -= value; }
        }

        event IMsTscAxEvents_OnMouseInputModeChangedEventHandler IRDPUserControl.OnMouseInputModeChanged
        {
            add { base.OnMouseInputModeChanged += value; }
            remove { base.OnMouseInputModeChanged -= value; }
        }

        event IMsTscAxEvents_OnReceivedTSPublicKeyEventHandler IRDPUserControl.OnReceivedTSPublicKey
        {
            add { base.OnReceivedTSPublicKey += value; }
            remove { base.OnReceivedTSPublicKey -= value; }
        }

        event IMsTscAxEvents_OnRemoteDesktopSizeChangeEventHandler IRDPUserControl.OnRemoteDesktopSizeChange
        {
            add { base.OnRemoteDesktopSizeChange += value; }
            remove { base.OnRemoteDesktopSizeChange -= value; }
        }

        event IMsTscAxEvents_OnRemoteProgramDisplayedEventHandler IRDPUserControl.OnRemoteProgramDisplayed
        {
            add { base.OnRemoteProgramDisplayed += value; }
            remove { base.OnRemoteProgramDisplayed -= value; }
        }

        event IMsTscAxEvents_OnRemoteProgramResultEventHandler IRDPUserControl.OnRemoteProgramResult
        {
            add { base.OnRemoteProgramResult += value; }
            remove { base.OnRemoteProgramResult -= value; }
        }

        event EventHandler IRDPUserControl.OnRequestContainerMinimize
        {
            add { base.OnRequestContainerMinimize += value; }
            remove { base.OnRequestContainerMinimize -= value; }
        }

        event EventHandler IRDPUserControl.OnRequestGoFullScreen
        {
            add { base.OnRequestGoFullScreen += value; }
            remove { base.OnRequestGoFullScreen -= value; }
        }

        event EventHandler IRDPUserControl.OnRequestLeaveFullScreen
        {
            add { base.OnRequestLeaveFullScreen += value; }
            remove { base.OnRequestLeaveFullScreen -= value; }
        }

        event IMsTscAxEvents_OnUserNameAcquiredEventHandler IRDPUserControl.OnUserNameAcquired
        {
            add { base.OnUserNameAcquired += value; }
            remove { base.OnUserNameAcquired -= value; }
        }

        event IMsTscAxEvents_OnWarningEventHandler IRDPUserControl.OnWarning
        {
            add { base.OnWarning += value; }
            remove { base.OnWarning -= value; }
        }

        /// <summary>
        /// Exposes the ActiveX persisted state through the interface.
        /// </summary>
        AxHost.State IRDPUserControl.OcxState
        {
            get { return this.OcxState; }
            set { this.OcxState = value; }
        }
        #endregion

        #region internal attributes

        /// <summary>
        /// Volatile so the last stored state is seen by any thread that reads it; updated only in
        /// OnRDPConnectionStateChanged.
        /// </summary>
        private volatile RDPState state;
        /// <summary>
        /// Set true by OnLeave and cleared by WndProc on the next mouse activation.
        /// </summary>
        protected bool _isLocked;

        /// <summary>
        /// Assigned in Connect and sent as the Record of every later state-change event.
        /// </summary>
        protected paRepositoryRecord _oRecord;

        /// <summary>
        /// Starts at DateTime.MinValue so the first Connect call always passes the 2000 ms
        /// throttle.
        /// </summary>
        private DateTime _lastConnectionTime = DateTime.MinValue;
        #endregion
    }
}
