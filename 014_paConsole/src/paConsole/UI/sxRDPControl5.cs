/*
 * Wraps the RDP ActiveX client so that a repository record can be opened as a remote session, and
 * reduces its connecting, connected and disconnected events to one RDPConnectionChanged event
 * carrying the old state, the new state and the record. Connect(paRepositoryRecord) checks the
 * user's permission, throttles repeated calls, copies credentials and RDPProperties into the
 * ActiveX settings, and then starts the inherited connect. The event handlers are attached in the
 * constructor and detached when the control is disposed. OnLeave and WndProc work as a pair:
 * OnLeave arms a lock, and the next WM_PARENTNOTIFY releases it and takes keyboard focus back. The
 * IRDPUserControl members forward to the inherited members of the same name.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.DirectoryServices;
using CalnoRix.ZalriVio.Client;
using AxMSTSCLib;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.Crypto;
using CalnoRix.Net;
using CalnoRix.Net.Interfaces;
using MSTSCLib;
using CalnoRix.General;
using CalnoRix.Configuration;
using DevComponents.DotNetBar;
using paConsole.UI.Views.RDP;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.SecurityPolicy;

namespace paConsole.UI
{
	/// <summary>
	/// Augments RDP control for use in ZalriVio.
	/// The MSRDP control is an ActiveX control, which should be wrapped as user controls in .NET.
	/// AxInterop creates a wrapper for us.
    /// </summary>
    public class sxRDPControl5 : AxMSTSCLib.AxMsRdpClient5NotSafeForScripting, IRDPUserControl, IDisposable, IRdpErrorProvider
    {
	    /// <summary>
	    /// Handlers are attached here, not in Connect, so state tracking covers every connection
	    /// this control makes; the Disposed hook is the only place they are detached again.
	    /// </summary>
	    public sxRDPControl5() : base()
	    {
		    // Add events
		    this.AdviseEvents();

		    // Subscribe to when disposed
		    this.Disposed += new EventHandler(sxRDPControl__Disposed);
	    }

	    /// <summary>
	    /// Subscribe to control events
	    /// </summary>
	    private void AdviseEvents()
	    {
            // The connecting, connected and disconnected handlers all funnel into ChangeState,
            // which is the single place the state field changes.
            this.OnConnected += new EventHandler(sxRDPEvent_OnConnected);
            this.OnConnecting += new EventHandler(sxRDPEvent_OnConnecting);
            this.OnDisconnected += new IMsTscAxEvents_OnDisconnectedEventHandler(sxRDPEvent_OnDisconnected);
            this.OnFatalError += new IMsTscAxEvents_OnFatalErrorEventHandler(sxRDPEvent_OnFatalError);
            this.OnLogonError += new IMsTscAxEvents_OnLogonErrorEventHandler(sxRDPEvent_OnLogonError);
	    }

	    /// <summary>
	    /// Unsubscribe from control events
	    /// </summary>
	    private void UnAdviseEvents()
	    {
            // Removing with a freshly built delegate still works, because delegates compare equal
            // when their target and method match. This list must stay in step with AdviseEvents.
            this.OnConnected -= new EventHandler(sxRDPEvent_OnConnected);
            this.OnConnecting -= new EventHandler(sxRDPEvent_OnConnecting);
            this.OnDisconnected -= new IMsTscAxEvents_OnDisconnectedEventHandler(sxRDPEvent_OnDisconnected);
            this.OnFatalError -= new IMsTscAxEvents_OnFatalErrorEventHandler(sxRDPEvent_OnFatalError);
            this.OnLogonError -= new IMsTscAxEvents_OnLogonErrorEventHandler(sxRDPEvent_OnLogonError);
	    }

        /// <summary>
        /// Holds the last state passed to ChangeState and is reported as OldRDPState on the next
        /// change. Before the first event it holds the enum's default value.
        /// </summary>
        volatile RDPState state;

        /// <summary>
        /// Armed by OnLeave and cleared by the first WM_PARENTNOTIFY that WndProc sees afterwards.
        /// </summary>
        protected bool _isLocked;

        /// <summary>
        /// The record from the last Connect call that got past the permission, throttle and
        /// reconnect checks. It is put into every state-change event and used to name the machine
        /// in connect errors.
        /// </summary>
        protected paRepositoryRecord _oRecord;

        /// <summary>
        /// Starts at DateTime.MinValue so the first Connect call always passes the 2000 ms
        /// throttle.
        /// </summary>
        private DateTime _lastConnectTime = DateTime.MinValue;

        private void sxRDPEvent_OnLogonError(object sender, AxMSTSCLib.IMsTscAxEvents_OnLogonErrorEvent e)
        {
        }

        /// <summary>
        /// Pairs the caller's error id with the control's current ExtendedDisconnectReason, so the
        /// description reflects the most recent disconnect.
        /// </summary>
        public string GetError(uint errorId)
        {
            return GetErrorDescription(errorId, (uint)ExtendedDisconnectReason);
        }

        private void sxRDPEvent_OnFatalError(object sender, AxMSTSCLib.IMsTscAxEvents_OnFatalErrorEvent e)
        {
        }

	    /// <summary>
	    /// The flag is set before the handlers are unhooked, so bIsDisposed is already true while
	    /// UnAdviseEvents runs.
	    /// </summary>
	    private void sxRDPControl__Disposed(object sender, EventArgs e)
	    {
		    bIsDisposed = true;
		    this.UnAdviseEvents();
	    }

	    /// <summary>
	    /// A disconnect that ends a reconnect starts a new connection at once, using the Server and
	    /// settings already on the control. That parameterless Connect skips the permission check
	    /// and the throttle in Connect(paRepositoryRecord).
	    /// </summary>
	    private void sxRDPEvent_OnDisconnected(object sender, AxMSTSCLib.IMsTscAxEvents_OnDisconnectedEvent e)
	    {
            if (this.IsReconnecting)
            {
                // The flag is cleared before connecting again, so the disconnect that follows is
                // treated as a normal one and does not trigger another reconnect.
                this.IsReconnecting = false;
                Connect();
            }
            // Reported even when a reconnect was just started. Listeners then see Disconnected,
            // and the new attempt's Connecting and Connected states follow through the usual
            // events.
            ChangeState(CalnoRix.ZalriVio.Client.Records.RDPState.Disconnected);
        }

	    private void sxRDPEvent_OnConnecting(object sender, EventArgs e)
	    {
            ChangeState(CalnoRix.ZalriVio.Client.Records.RDPState.Connecting);
	    }

	    private void sxRDPEvent_OnConnected(object sender, EventArgs e)
	    {
            // A successful connect moves the state from Connecting to Connected, so
            // OnRDPConnectionChanged does not report a failure.
            ChangeState(CalnoRix.ZalriVio.Client.Records.RDPState.Connected);
        }

        /// <summary>
        /// Retrieves the TabItem if this control's Parent control is of type RdpTabControlPanel
        /// </summary>
        public TabItem TabItem
        {
            get
            {
                // The as-cast gives null when the parent is missing or is some other control, and
                // this property then returns null instead of throwing.
                RdpTabControlPanel oTabPanel = this.Parent as RdpTabControlPanel;

                if (oTabPanel != null)
                    return oTabPanel.TabItem;

                return null;
            }
        }

        /// <summary>
        /// Gets and sets the value specifying whether this control has been disposed.
        /// </summary>
        public bool bIsDisposed { get; private set; }

		/// <summary>
		/// To prevent currently focused button from receiving the click event (that propagates to RDP activex for some reason),
		/// following is done on winProc, which sets keyboard focus to the RDP as soon as the control is unlocked.
		/// </summary>
		/// <param name="m"></param>
		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			// WM_PARENTNOTIFY is the Win32 message a parent window receives when a child window is
			// created or destroyed, or gets a mouse click.
			const int	WM_PARENTNOTIFY = 0x21;

			// Only the first such message after OnLeave does anything, because the lock is cleared
			// at once. Later messages pass straight through to base processing.
			if ( m.Msg == WM_PARENTNOTIFY && _isLocked )
			{
				// deactivate locking and focus the RDP when window is unlocked
				_isLocked = false;
				// Focus is taken before base processing, so the RDP control already holds keyboard
				// focus when the message is handled further.
				Focus();
			}

			// call default stuff
			base.WndProc (ref m);
		}

		/// <summary>
		/// Finish result of user switching focus to another control is that we lock further processing and wait for WM_PARENTNOTIFY.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLeave	(EventArgs e)
		{
			// enable locking
			this._isLocked = true;		// lock winProc

			// do base processing
			base.OnLeave(e);
		}

        /// <summary>
        /// 'new' hides an inherited member of the same name. The disconnect handler and Connect
        /// read this auto-property, so a value set through a reference typed as the base class
        /// would not reach them.
        /// </summary>
        new public bool IsReconnecting { get; set; }

        #region IRDPUserControl implementation

        /// <summary>
        /// The explicit IRDPUserControl members let code that holds only the interface move, name,
        /// size and parent the control. Each one reads or writes the inherited member directly.
        /// </summary>
        System.Drawing.Point IRDPUserControl.Location 
        { 
            get
            {
                return this.Location;
            }

            set
            {
                this.Location = value;
            }
        }

        string IRDPUserControl.Name
        {
            get
            {
                return this.Name;
            }
            set
            {
                this.Name = value;           
            }
        }

        Size IRDPUserControl.Size
        {
            get
            {
                return this.Size;
            }
            set
            {
                this.Size = value;
            }
        }

        int IRDPUserControl.TabIndex
        {
            get
            {
                return this.TabIndex;
            }
            set
            {
                this.TabIndex = value;
            }
        }



        Control IRDPUserControl.Parent
        {
            get
            {
                return this.Parent;
            }
            set
            {
                this.Parent = value;
            }
        }

        /// <summary>
        /// Each interface event forwards add and remove to the wrapper's own event. Subscribers
        /// reached through IRDPUserControl therefore get the raw ActiveX events alongside the
        /// internal handlers attached in AdviseEvents.
        /// </summary>
        event EventHandler IRDPUserControl.OnAuthenticationWarningDismissed
        {
            add
            {
                this.OnAuthenticationWarningDismissed += value;
            }
            remove
            {
                this.OnAuthenticationWarningDismissed -= value;
            }
        }

        event EventHandler IRDPUserControl.OnAuthenticationWarningDisplayed
        {
            add
            {
                this.OnAuthenticationWarningDisplayed += value;
            }
            remove
            {
                this.OnAuthenticationWarningDisplayed -= value;
            }
        }

        event IMsTscAxEvents_OnAutoReconnectingEventHandler IRDPUserControl.OnAutoReconnecting
        {
            add
            {
                this.OnAutoReconnecting += value;
            }
            remove
            {
                this.OnAutoReconnecting -= value;
            }
        }

        event IMsTscAxEvents_OnChannelReceivedDataEventHandler IRDPUserControl.OnChannelReceivedData
        {
            add
            {
                this.OnChannelReceivedData += value;
            }
            remove
            {
                this.OnChannelReceivedData -= value;
            }
        }

        event IMsTscAxEvents_OnConfirmCloseEventHandler IRDPUserControl.OnConfirmClose
        {
            add
            {
                this.OnConfirmClose += value;
            }
            remove
            {
                this.OnConfirmClose -= value;
            }
        }

        event EventHandler IRDPUserControl.OnConnected
        {
            add
            {
                this.OnConnected += value;
            }
            remove
            {
                this.OnConnected -= value;
            }
        }

        event EventHandler IRDPUserControl.OnConnecting
        {
            add
            {
                this.OnConnecting += value;
            }
            remove
            {
                this.OnConnecting -= value;
            }
        }

        event IMsTscAxEvents_OnDisconnectedEventHandler IRDPUserControl.OnDisconnected
        {
            add
            {
                this.OnDisconnected += value;
            }
            remove
            {
                this.OnDisconnected -= value;
            }
        }

        event EventHandler IRDPUserControl.OnEnterFullScreenMode
        {
            add
            {
                this.OnEnterFullScreenMode += value;
            }
            remove
            {
                this.OnEnterFullScreenMode -= value;
            }
        }

        event IMsTscAxEvents_OnFatalErrorEventHandler IRDPUserControl.OnFatalError
        {
            add
            {
                this.OnFatalError += value;
            }
            remove
            {
                this.OnFatalError -= value;
            }
        }

        event IMsTscAxEvents_OnFocusReleasedEventHandler IRDPUserControl.OnFocusReleased
        {
            add
            {
                this.OnFocusReleased += value;
            }
            remove
            {
                this.OnFocusReleased -= value;
            }
        }

        event EventHandler IRDPUserControl.OnIdleTimeoutNotification
        {
            add
            {
                this.OnIdleTimeoutNotification += value;
            }
            remove
            {
                this.OnIdleTimeoutNotification -= value;
            }
        }

        event EventHandler IRDPUserControl.OnLeaveFullScreenMode
        {
            add
            {
                this.OnLeaveFullScreenMode += value;
            }
            remove
            {
                this.OnLeaveFullScreenMode -= value;
            }
        }

        event EventHandler IRDPUserControl.OnLoginComplete
        {
            add
            {
                this.OnLoginComplete += value;
            }
            remove
            {
                this.OnLoginComplete -= value;
            }
        }

        event IMsTscAxEvents_OnLogonErrorEventHandler IRDPUserControl.OnLogonError
        {
            add
            {
                this.OnLogonError += value;
            }
            remove
            {
                this.OnLogonError -= value;
            }
        }

        event IMsTscAxEvents_OnMouseInputModeChangedEventHandler IRDPUserControl.OnMouseInputModeChanged
        {
            add
            {
                this.OnMouseInputModeChanged += value;
            }
            remove
            {
                this.OnMouseInputModeChanged -= value;
            }
        }

        event IMsTscAxEvents_OnReceivedTSPublicKeyEventHandler IRDPUserControl.OnReceivedTSPublicKey
        {
            add
            {
                this.OnReceivedTSPublicKey += value;
            }
            remove
            {
                this.OnReceivedTSPublicKey -= value;
            }
        }

        event IMsTscAxEvents_OnRemoteDesktopSizeChangeEventHandler IRDPUserControl.OnRemoteDesktopSizeChange
        {
            add
            {
                this.OnRemoteDesktopSizeChange += value;
            }
            remove
            {
                this.OnRemoteDesktopSizeChange -= value;
            }
        }

        event IMsTscAxEvents_OnRemoteProgramDisplayedEventHandler IRDPUserControl.OnRemoteProgramDisplayed
        {
            add
            {
                this.OnRemoteProgramDisplayed += value;
            }
            remove
            {
                this.OnRemoteProgramDisplayed -= value;
            }
        }

        event IMsTscAxEvents_OnRemoteProgramResultEventHandler IRDPUserControl.OnRemoteProgramResult
        {
            add
            {
                this.OnRemoteProgramResult += value;
            }
            remove
            {
                this.OnRemoteProgramResult -= value;
            }
        }

        event EventHandler IRDPUserControl.OnRequestContainerMinimize
        {
            add
            {
                this.OnRequestContainerMinimize += value;
            }
            remove
            {
                this.OnRequestContainerMinimize -= value;
            }
        }

        event EventHandler IRDPUserControl.OnRequestGoFullScreen
        {
            add
            {
                this.OnRequestGoFullScreen += value;
            }
            remove
            {
                this.OnRequestGoFullScreen -= value;
            }
        }

        event EventHandler IRDPUserControl.OnRequestLeaveFullScreen
        {
            add
            {
                this.OnRequestLeaveFullScreen += value;
            }
            remove
            {
                this.OnRequestLeaveFullScreen -= value;
            }
        }

        event IMsTscAxEvents_OnUserNameAcquiredEventHandler IRDPUserControl.OnUserNameAcquired
        {
            add
            {
                this.OnUserNameAcquired += value;
            }
            remove
            {
                this.OnUserNameAcquired -= value;
            }
        }

        event IMsTscAxEvents_OnWarningEventHandler IRDPUserControl.OnWarning
        {
            add
            {
                this.OnWarning += value;
            }
            remove
            {
                this.OnWarning -= value;
            }
        }

        /// <summary>
        /// OcxState is the AxHost persisted state of the ActiveX control. Exposing it lets
        /// interface users save or restore the control's state.
        /// </summary>
        System.Windows.Forms.AxHost.State IRDPUserControl.OcxState
        {
            get
            {
                return this.OcxState;
            }
            set
            {
                this.OcxState = value;
            }
        }
        #endregion

        /// <summary>
        /// Configures the control from a record and starts an asynchronous connect. The outcome
        /// arrives later through OnConnecting, OnConnected or OnDisconnected rather than as a
        /// return value.
        /// </summary>
        public void Connect(paRepositoryRecord oMachine) 
        {
            try
            {
                // The permission check comes first, so a denied user sees the security message
                // even during the throttle window.
                if (!CheckPermissions(oMachine))
                    return;

                // Throttles repeated calls. For example, a call at t=0 s records the time, a call
                // at t=1.5 s returns silently, and a call at t=2.1 s proceeds. The time is
                // recorded only after every check has passed.
                if (DateTime.Now.Subtract(_lastConnectTime) < TimeSpan.FromMilliseconds(2000))
                    return;

                // While a reconnect is under way and the control still reports itself as
                // connected, new connect requests are dropped.
                if (this.Connected == 1 && IsReconnecting == true)//Reconnecting
                    return;
                
                _lastConnectTime = DateTime.Now;
                // The record is stored before any setting is applied, so the catch block and later
                // state events refer to this machine.
                _oRecord = oMachine;
                this.Server = oMachine.sName;
                // A record with no RDP properties of its own falls back to RDPProperties.Default.
                RDPProperties tmpProps = oMachine.GetRDPProperties();

                if (tmpProps == null)
                    tmpProps = RDPProperties.Default;

                // The password is cleared first, so one left from an earlier connection is not
                // reused when this record has no keychain credential.
                this.AdvancedSettings2.ClearTextPassword = "";

                KeyChainItem keyChainItem = tmpProps.GetCredential();

                if (keyChainItem != null)
                {
                    this.UserName = keyChainItem.UserName;
                    this.Domain = keyChainItem.UserDomain;
                    this.AdvancedSettings2.ClearTextPassword = keyChainItem.Creds.GetPlainPassword();
                }
                else
                {
                    // With no stored credential, the current Windows user and domain are used and
                    // no password is set.
                    this.UserName = Environment.UserName;
                    this.Domain = Environment.UserDomainName;
                    

                }

                this.AdvancedSettings6.ConnectToServerConsole = tmpProps.bConnectToConsole;
                this.AdvancedSettings2.RDPPort = tmpProps.iPort;
                this.AdvancedSettings6.SmartSizing = tmpProps.bSmartSizing;
                this.AdvancedSettings6.RedirectClipboard = tmpProps.bRedirectClipboard;
                this.AdvancedSettings6.RedirectDrives = tmpProps.bRedirectDrives;
                this.AdvancedSettings6.RedirectPorts = tmpProps.bRedirectPorts;
                this.AdvancedSettings6.RedirectPrinters = tmpProps.bRedirectPrinters;
                this.AdvancedSettings6.RedirectSmartCards = tmpProps.bRedirectSmartCards;

                // The start program and working directory are written only when enabled for this
                // record; otherwise these settings on the control are left as they are.
                if (tmpProps.bStartProgramOnConnection)
                {
                    this.SecuredSettings2.StartProgram = tmpProps.sProgram;
                    this.SecuredSettings2.WorkDir = tmpProps.sWorkingDir;
                }

                this.SecuredSettings2.AudioRedirectionMode = tmpProps.iAudioRedirectionMode;
                this.SecuredSettings2.KeyboardHookMode = tmpProps.iKeyboardHookMode;
                this.FullScreen = tmpProps.bStartInFullScreen;
                this.AdvancedSettings6.AuthenticationLevel = tmpProps.AuthenticationLevel;

                // The inherited parameterless Connect starts the session using the Server and
                // settings assigned above.
                this.Connect();
            }
            catch (Exception ex)
            {
                // Any failure while applying settings or starting the connect is shown to the
                // user, naming the record's machine.
                ucRDPView.ShowConnectErrorMsg(ex, _oRecord.sName);
            }
        }

        /// <summary>
        /// Perform a check for the current user to connect to machine.
        /// </summary>
        /// <returns>true if action is allowed, false if action is not allowed</returns>
        private bool CheckPermissions(paRepositoryRecord oMachine)
        {
            var securableRecord = oMachine.SecurableRecord;

            try
            {
                // The evaluation signals a denial by throwing, not by returning a value. Reaching
                // the line after the try block therefore means the right, identified by a fixed
                // GUID string, was granted.
                SecurityPolicyFactory.Instance.EvaluateRightOrCustomPermission(securableRecord,
                    "6ea010be-f248-462b-bcbe-c29939b6712e", (CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.PrincipleContext)null, null);
            }
            catch (EvaluationFailedException ex)
            {
                // A policy denial is shown to the user and blocks the connect.
                MessageBox.Show(ex.Message, "Security Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            catch (Exception ex)
            {
                // don't throw runtime exception.
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "Error during RDP permission evaluation." + Environment.NewLine + CalnoRix.General.sxDebug.GetRecursiveException(ex));
                // Any other exception is logged, not shown, and still blocks the connect.
                return false;
            }

            return true;
        }

        #region RDP connection change event wrapper

        /// <summary>
        /// Raised after the state field has been updated, so handlers that read the control see the
        /// new state.
        /// </summary>
        public event EventHandler<RDPConnectionChangedEventArgs> RDPConnectionChanged;

        /// <summary>
        /// The arguments capture the old state before the field is overwritten. The virtual hook
        /// runs next, then the field is updated, then the public event fires. For example,
        /// Connecting followed by a disconnect yields OldRDPState=Connecting and
        /// NewRDPState=Disconnected.
        /// </summary>
        private void ChangeState(RDPState newState)
        {
            var args = new RDPConnectionChangedEventArgs()
            {
                NewRDPState = newState,
                OldRDPState = this.state,
                Record = this._oRecord
            };

            OnRDPConnectionChanged(args);
            this.state = newState;

            // The null check skips raising the event when nothing has subscribed.
            if (RDPConnectionChanged != null)
                RDPConnectionChanged(this, args);
        }

        protected virtual void OnRDPConnectionChanged(RDPConnectionChangedEventArgs e)
        {
            // Going from Connecting straight to Disconnected, with no Connected in between, means
            // the connect attempt failed, so a generic connect error is shown. A disconnect from
            // Connected shows nothing.
            if (e.OldRDPState == CalnoRix.ZalriVio.Client.Records.RDPState.Connecting && e.NewRDPState == CalnoRix.ZalriVio.Client.Records.RDPState.Disconnected)
                ucRDPView.ShowConnectErrorMsg(null, null);

        }

        #endregion
    }
}
