// Stands in for the Windows Forms wrapper of the Remote Desktop ActiveX control (namespace
// AxMSTSCLib). No remote desktop can be shown here: the control is a plain panel that keeps its
// connection settings, and Connect raises OnConnecting and then OnDisconnected with the connection
// refused by the server, as the real control does when the host refuses it.
using System;
using System.Drawing;
using System.Windows.Forms;
using MSTSCLib;

namespace AxMSTSCLib
{
    public delegate void IMsTscAxEvents_OnDisconnectedEventHandler(object sender, IMsTscAxEvents_OnDisconnectedEvent e);
    public delegate void IMsTscAxEvents_OnFatalErrorEventHandler(object sender, IMsTscAxEvents_OnFatalErrorEvent e);
    public delegate void IMsTscAxEvents_OnLogonErrorEventHandler(object sender, IMsTscAxEvents_OnLogonErrorEvent e);
    public delegate void IMsTscAxEvents_OnWarningEventHandler(object sender, IMsTscAxEvents_OnWarningEvent e);
    public delegate void IMsTscAxEvents_OnUserNameAcquiredEventHandler(object sender, IMsTscAxEvents_OnUserNameAcquiredEvent e);
    public delegate void IMsTscAxEvents_OnAutoReconnectingEventHandler(object sender, IMsTscAxEvents_OnAutoReconnectingEvent e);
    public delegate void IMsTscAxEvents_OnChannelReceivedDataEventHandler(object sender, IMsTscAxEvents_OnChannelReceivedDataEvent e);
    public delegate void IMsTscAxEvents_OnConfirmCloseEventHandler(object sender, IMsTscAxEvents_OnConfirmCloseEvent e);
    public delegate void IMsTscAxEvents_OnFocusReleasedEventHandler(object sender, IMsTscAxEvents_OnFocusReleasedEvent e);
    public delegate void IMsTscAxEvents_OnMouseInputModeChangedEventHandler(object sender, IMsTscAxEvents_OnMouseInputModeChangedEvent e);
    public delegate void IMsTscAxEvents_OnReceivedTSPublicKeyEventHandler(object sender, IMsTscAxEvents_OnReceivedTSPublicKeyEvent e);
    public delegate void IMsTscAxEvents_OnRemoteDesktopSizeChangeEventHandler(object sender, IMsTscAxEvents_OnRemoteDesktopSizeChangeEvent e);
    public delegate void IMsTscAxEvents_OnRemoteProgramDisplayedEventHandler(object sender, IMsTscAxEvents_OnRemoteProgramDisplayedEvent e);
    public delegate void IMsTscAxEvents_OnRemoteProgramResultEventHandler(object sender, IMsTscAxEvents_OnRemoteProgramResultEvent e);

    public class IMsTscAxEvents_OnDisconnectedEvent { public int discReason; public IMsTscAxEvents_OnDisconnectedEvent(int discReason) { this.discReason = discReason; } }
    public class IMsTscAxEvents_OnFatalErrorEvent { public int errorCode; public IMsTscAxEvents_OnFatalErrorEvent(int errorCode) { this.errorCode = errorCode; } }
    public class IMsTscAxEvents_OnLogonErrorEvent { public int lError; public IMsTscAxEvents_OnLogonErrorEvent(int lError) { this.lError = lError; } }
    public class IMsTscAxEvents_OnWarningEvent { public int warningCode; public IMsTscAxEvents_OnWarningEvent(int warningCode) { this.warningCode = warningCode; } }
    public class IMsTscAxEvents_OnUserNameAcquiredEvent { public string bstrUserName; }
    public class IMsTscAxEvents_OnAutoReconnectingEvent { public int disconnectReason; public int attemptCount; }
    public class IMsTscAxEvents_OnChannelReceivedDataEvent { public string chanName; public string data; }
    public class IMsTscAxEvents_OnConfirmCloseEvent { public bool pfAllowClose; }
    public class IMsTscAxEvents_OnFocusReleasedEvent { public int iDirection; }
    public class IMsTscAxEvents_OnMouseInputModeChangedEvent { public bool fMouseModeRelative; }
    public class IMsTscAxEvents_OnReceivedTSPublicKeyEvent { public string publicKey; public bool pfContinueLogon; }
    public class IMsTscAxEvents_OnRemoteDesktopSizeChangeEvent { public int width; public int height; }
    public class IMsTscAxEvents_OnRemoteProgramDisplayedEvent { public bool vbDisplayed; public uint uDisplayInformation; }
    public class IMsTscAxEvents_OnRemoteProgramResultEvent { public string bstrRemoteProgram; public int lError; public bool vbIsExecutable; }

    internal sealed class AdvancedSettings : IMsRdpClientAdvancedSettings
    {
        public string ClearTextPassword { internal get; set; }
        public int RDPPort { get; set; } = 3389;
        public bool ConnectToServerConsole { get; set; }
        public bool ConnectToAdministerServer { get; set; }
        public bool SmartSizing { get; set; }
        public bool RedirectClipboard { get; set; }
        public bool RedirectDrives { get; set; }
        public bool RedirectPorts { get; set; }
        public bool RedirectPrinters { get; set; }
        public bool RedirectSmartCards { get; set; }
        public bool EnableCredSspSupport { get; set; }
        public uint AuthenticationLevel { get; set; }
    }

    internal sealed class SecuredSettings : IMsRdpClientSecuredSettings
    {
        public string StartProgram { get; set; }
        public string WorkDir { get; set; }
        public int AudioRedirectionMode { get; set; }
        public int KeyboardHookMode { get; set; }
    }

    /// <summary>The remote desktop client control (version 5 of its interfaces).</summary>
    public class AxMsRdpClient5NotSafeForScripting : Panel
    {
        /// <summary>The disconnect reason of a connection the server refused.</summary>
        public const int ConnectionRefusedReason = 516;

        private readonly AdvancedSettings _advanced = new AdvancedSettings();
        private readonly SecuredSettings _secured = new SecuredSettings();
        private short _connected;

        public AxMsRdpClient5NotSafeForScripting()
        {
            BackColor = Color.Black;
        }

        /// <summary>The saved state of the control, kept as given (the plain control has no ActiveX state of its own).</summary>
        public System.Windows.Forms.AxHost.State OcxState { get; set; }

        public event EventHandler OnConnecting;
        public event EventHandler OnConnected;
        public event EventHandler OnLoginComplete;
        public event EventHandler OnAuthenticationWarningDisplayed;
        public event EventHandler OnAuthenticationWarningDismissed;
        public event EventHandler OnEnterFullScreenMode;
        public event EventHandler OnLeaveFullScreenMode;
        public event EventHandler OnIdleTimeoutNotification;
        public event EventHandler OnRequestContainerMinimize;
        public event EventHandler OnRequestGoFullScreen;
        public event EventHandler OnRequestLeaveFullScreen;
        public event IMsTscAxEvents_OnDisconnectedEventHandler OnDisconnected;
        public event IMsTscAxEvents_OnFatalErrorEventHandler OnFatalError;
        public event IMsTscAxEvents_OnLogonErrorEventHandler OnLogonError;
        public event IMsTscAxEvents_OnWarningEventHandler OnWarning;
        public event IMsTscAxEvents_OnUserNameAcquiredEventHandler OnUserNameAcquired;
        public event IMsTscAxEvents_OnAutoReconnectingEventHandler OnAutoReconnecting;
        public event IMsTscAxEvents_OnChannelReceivedDataEventHandler OnChannelReceivedData;
        public event IMsTscAxEvents_OnConfirmCloseEventHandler OnConfirmClose;
        public event IMsTscAxEvents_OnFocusReleasedEventHandler OnFocusReleased;
        public event IMsTscAxEvents_OnMouseInputModeChangedEventHandler OnMouseInputModeChanged;
        public event IMsTscAxEvents_OnReceivedTSPublicKeyEventHandler OnReceivedTSPublicKey;
        public event IMsTscAxEvents_OnRemoteDesktopSizeChangeEventHandler OnRemoteDesktopSizeChange;
        public event IMsTscAxEvents_OnRemoteProgramDisplayedEventHandler OnRemoteProgramDisplayed;
        public event IMsTscAxEvents_OnRemoteProgramResultEventHandler OnRemoteProgramResult;

        public string Server { get; set; } = "";
        public string UserName { get; set; } = "";
        public string Domain { get; set; } = "";
        public int DesktopWidth { get; set; }
        public int DesktopHeight { get; set; }
        public bool FullScreen { get; set; }
        public string FullScreenTitle { get; set; } = "";
        public short Connected => _connected;
        public ExtendedDisconnectReasonCode ExtendedDisconnectReason { get; private set; }
        public IMsRdpClientAdvancedSettings AdvancedSettings2 => _advanced;
        public IMsRdpClientAdvancedSettings AdvancedSettings6 => _advanced;
        public IMsRdpClientAdvancedSettings AdvancedSettings7 => _advanced;
        public IMsRdpClientSecuredSettings SecuredSettings2 => _secured;

        /// <summary>Starts a connection: there is no remote desktop here, so the server refuses it.</summary>
        public void Connect()
        {
            _connected = 2;
            OnConnecting?.Invoke(this, EventArgs.Empty);
            _connected = 0;
            ExtendedDisconnectReason = ExtendedDisconnectReasonCode.exDiscReasonServerDeniedConnection;
            OnDisconnected?.Invoke(this, new IMsTscAxEvents_OnDisconnectedEvent(ConnectionRefusedReason));
        }

        public void Disconnect()
        {
            if (_connected == 0) return;
            _connected = 0;
            ExtendedDisconnectReason = ExtendedDisconnectReasonCode.exDiscReasonAPIInitiatedDisconnect;
            OnDisconnected?.Invoke(this, new IMsTscAxEvents_OnDisconnectedEvent(1));
        }

        public string GetErrorDescription(uint disconnectReason, uint extendedDisconnectReason) =>
            disconnectReason == ConnectionRefusedReason
                ? "The remote computer refused the connection: remote desktop is not available on this machine."
                : "The remote desktop session ended (reason " + disconnectReason + ", " + extendedDisconnectReason + ").";
    }

    /// <summary>The remote desktop client control (version 6 of its interfaces).</summary>
    public class AxMsRdpClient6NotSafeForScripting : AxMsRdpClient5NotSafeForScripting { }
}
