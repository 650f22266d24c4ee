/*
 * Shows one monitor's status history in a dialog, with a Clear All button that empties the grid
 * and clears the monitor's recorded errors. Init stores the manager and monitor once and queues
 * RetrieveMonitorStatus on a thread-pool thread. That worker asks the manager for the status,
 * builds a summary and a history row, and then hands the result to OnAfterRetrieveMonitorStatus.
 * That method goes through sxGeneralHelper.QueueSafeInvoke, converts the rows' timestamps to local
 * time and loads them into the status control. The field m_retrieveMonitorStatusResult carries the
 * latest result between the worker, the UI callback and the error cleanup that runs on Clear All
 * or on closing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using System.Threading.Tasks;
using System.Threading;
using DevComponents.DotNetBar.Metro;
using paClient.Core;
using paCommon.Core;
using CalnoRix.General;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.ZalriVio;
using System.Linq;
using System.ServiceModel;
using UserManagement.DataContracts;
using System.Security.Cryptography.X509Certificates;
using License.WS.Shared.DataContracts;
using CalnoRix.ZalriVio.Common.UiControls;
using log4net;

namespace paConsole.UI.ElvaVelMonitor.ManagementDilaog {
    /// <summary>
    /// Nothing is fetched until Init supplies a manager and a monitor. Until then m_monitor is
    /// null, so the cleanup paths find no monitor and do nothing.
    /// </summary>
    public class MonitorStatusHistoryDialog : MetroForm {
        private static readonly ILog log                  = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private Button                                                     m_clearListButton;
        private StatusDialog.ucMonitorStatusControl                        m_statusControl;
        /// <summary>
        /// Starts as an empty response so the Unreachable/Stopped branch and the catch blocks can
        /// set HasErrors and ExceptionData before any server call. It is replaced by the manager's
        /// result, or set to null on a connection failure that is not turned into an exception.
        /// </summary>
        private ElvaVelMonitor.StatusDialog.MonitorStatusResponse                         m_retrieveMonitorStatusResult        = new ElvaVelMonitor.StatusDialog.MonitorStatusResponse();
        /// <summary>
        /// Certificates the server asks to approve, copied from the latest result that got past the
        /// connection check.
        /// </summary>
        private Collection<CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.CertificateInfo> m_serverCertificatesToApprove;
        private BelmeZoManager                                    m_monitorManager;
        private MonitorBindedObject                                        m_monitor;
        /// <summary>
        /// Read by the closing handler; cleanup after closing runs only while this is true.
        /// </summary>
        private bool                                                       m_retrieveMonitorStatusAsyncCalled   = false;
        /// <summary>
        /// Guards Init so a second call neither replaces the monitor nor queues another retrieval.
        /// </summary>
        private bool                                                       m_retrieveMonitorStatusCalledOnInit = false;
        private System.ComponentModel.IContainer                           components;

        public MonitorStatusHistoryDialog() {
            InitializeComponent();
            // Designer setup runs first, so size, icon and key preview are in place before the
            // dynamic controls are added.
            this.InitializeComponents();

            // Hooks closing so monitor errors can be cleaned up; the handler decides whether that
            // happens.
            this.FormClosing += this.MonitorStatusHistoryDialog_FormClosing;
        }

        #region Initialize and Destroy

        /// <summary>
        /// Implement the controls on the form dynamically.
        /// </summary>
        private void InitializeComponents() {
            // The Fill control is added before the button. WinForms docks the last-added control
            // first, so the bottom button takes its 30 pixels and the grid fills the rest.
            this.m_statusControl = new StatusDialog.ucMonitorStatusControl();
            this.m_statusControl.Dock = DockStyle.Fill;
            this.Controls.Add(this.m_statusControl);

            this.m_clearListButton = new Button {
                Height = 30,
                Text = "&Clear All",
                Dock = DockStyle.Bottom,
            };
            // The click clears the grid, starts error cleanup without waiting for it, and disables
            // the button.
            this.m_clearListButton.Click += this.m_clearListButton_Click;
            this.Controls.Add(this.m_clearListButton);

        }


        /// <summary>
        /// Enable/Disable on all buttons.
        /// </summary>
        /// <param name="enabled"></param>
        private void SetButtonsEnable(bool enabled)
        {
            // The enabled flag is handed to QueueSafeInvoke, matching this method's parameter.
            // When it returns true this pass stops, and only a pass where it returns false sets
            // the button. The worker thread reaches this method from RetrieveMonitorStatus.
            if (sxGeneralHelper.QueueSafeInvoke(this, new object[] { enabled }))
                return;

            this.m_clearListButton.Enabled = enabled;
        }

        /// <summary>
        /// Clears the history events grid.
        /// </summary>
        private void m_clearListButton_Click(object sender, EventArgs e) {

            // Finally cleanup any old error messages from the client UI
            Task.Run(this.ClearUpErrors);

            // Clear history events
            this.m_statusControl.ClearList();

            // Disable all buttons
            this.SetButtonsEnable(false);
        }

        #endregion

        #region External methods

        private async void MonitorStatusHistoryDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The cleanup is awaited on a pool thread, but the handler is async void, so closing
            // continues without waiting for it to finish.
            if (m_retrieveMonitorStatusAsyncCalled == true)
                await Task.Run(this.CleanMonitorErrorAfterClosing);
        }

        /// <summary>
        /// Entry point for callers. The manager performs every query and cleanup, and the monitor
        /// is the one shown; only the first call has any effect.
        /// </summary>
        public void Init(BelmeZoManager manager, MonitorBindedObject monitor) {
            log.Debug("'MonitorStatusHistoryDialog.Init' is called");

            if (m_retrieveMonitorStatusCalledOnInit == false)
            {
                m_monitor = monitor;
                m_monitorManager = manager;
                log.Debug("About to call 'RetrieveMonitorStatusAsync' is called");
                this.RetrieveMonitorStatusAsync();
                m_retrieveMonitorStatusCalledOnInit = true;
            }
        }

        protected override void OnClosing(CancelEventArgs e) {
            base.OnClosing(e);
        }

        private void MonitorStatusHistoryDialog_Load(object sender, EventArgs e) {
        }

        protected override void OnClosed(EventArgs e) {
            base.OnClosed(e);
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Retrieve the monitor status, and esablish a connection if needed.
        /// </summary>
        private void RetrieveMonitorStatusAsync() {
            log.Debug("Creating 'RetrieveMonitorStatus' thread.");
            // m_monitor is passed as the work-item state, so the worker uses the monitor captured
            // here. The callback runs off the UI thread and must reach controls only through
            // QueueSafeInvoke.
            ThreadPool.QueueUserWorkItem(this.RetrieveMonitorStatus, this.m_monitor);
        }

        /// <summary>
        /// Runs on a pool thread. Its finally block calls OnAfterRetrieveMonitorStatus on every
        /// path except cancellation, including the early return on a connection failure and a null
        /// monitor; in the null case it sends the current result with an empty clientId.
        /// </summary>
        private void RetrieveMonitorStatus(object monitorInfo) {
            log.Debug("'RetrieveMonitorStatus' is called");
            MonitorBindedObject monitor = monitorInfo as MonitorBindedObject;
            LoginInfoResponse response = new LoginInfoResponse();
            string clientId = string.Empty;
            bool cancel = false;

            try {
                if (monitor != null) {
                    clientId = monitor.ClientId;
                    // State is a string, so it is compared with the enum names. For Unreachable or
                    // Stopped the manager is not queried, and the existing result is marked failed
                    // with the monitor's error text, or "Monitor is Stopped" when that text is
                    // empty.
                    if ((monitor.State == eMonitorStatus.Unreachable.ToString() || monitor.State == eMonitorStatus.Stopped.ToString())) {
                        m_retrieveMonitorStatusResult.HasErrors = true;
                        string errorMessage = string.IsNullOrEmpty(monitor.ErrorDescription) ? "Monitor is " + monitor.State : monitor.ErrorDescription;
                        m_retrieveMonitorStatusResult.ExceptionData = new ExceptionDetail(new Exception(errorMessage));
                    }
                    else {
                        // ConnectionType.None is passed here, and the returned object replaces the
                        // shared result.
                        m_retrieveMonitorStatusResult = this.m_monitorManager.RetrieveMonitorStatus(monitor.ClientId, ConnectionType.None);
                        if (m_retrieveMonitorStatusResult.HasConnectionFailure) {
                            // A connection failure becomes an error only when the service process
                            // is not running but the monitor is configured. The thrown exception
                            // lands in the CommunicationException catch below.
                            if (!this.m_monitorManager.CheckServiceProcessState(clientId) && this.m_monitorManager.IsMonitorInConfiguration(clientId)) {
                                throw new System.ServiceModel.CommunicationException("ZalriVio could not establish a communication channel with the monitor service.\r\nPlease check your network connectivity and retry later or open a support case if this condition persists.");
                            }

                            // Otherwise the failure is silent. The null result travels through
                            // finally to OnAfterRetrieveMonitorStatus, which swaps in a
                            // placeholder with an empty status list.
                            m_retrieveMonitorStatusResult = null;
                            return;
                        }

                        // Summary...
                        string connectedTo = "Offline";

                        // Mode stays Offline when login info is missing; the private-cloud flag
                        // takes precedence over the online flag.
                        if (m_retrieveMonitorStatusResult.LoginInfo != null && m_retrieveMonitorStatusResult.LoginInfo.LoginInfo != null) {
                            if (m_retrieveMonitorStatusResult.LoginInfo.LoginInfo.IsPrivateCloud)
                                connectedTo = "On-premises";
                            else
                                connectedTo = m_retrieveMonitorStatusResult.LoginInfo.LoginInfo.IsOnlineMode ? "Online" : "Offline";
                        }

                        string ccMode = string.Empty;
                        // Empty when the response carries no license.
                        ccMode = this.GetLicenseInfo(m_retrieveMonitorStatusResult);
                        string connectionCounter = this.BuildConnectionCounterString(m_retrieveMonitorStatusResult);
                        string monitorVersion = string.Empty;
                        // Any failure reading the version, such as a missing LoginInfo, leaves it
                        // empty instead of aborting the summary.
                        try {
                            monitorVersion = m_retrieveMonitorStatusResult.LoginInfo.LoginInfo.MonitorVersion;
                        }
                        catch { }
                        // Summary...
                        m_retrieveMonitorStatusResult.Summary = new ElvaVelMonitor.StatusDialog.MonitorStatusSummary(
                            monitor.ServerFQDN,
                            monitor.State,
                            connectionCounter,
                            connectedTo,
                            ccMode,
                            m_retrieveMonitorStatusResult.LoginInfo.ConnectedToConfigurations,
                            monitorVersion,
                            m_retrieveMonitorStatusResult.LoginInfo.UploaderSummary);

                        // What log message to show
                        string timestamp = monitor.State == eMonitorStatus.Running.ToString() ? m_retrieveMonitorStatusResult.LoginInfo.LoginInfo.LastLoginDateTime.ToString() : monitor.LastTimeStamp.ToString();
                        // Appends one row, "state description". It is stamped with the last login
                        // time when the monitor is Running and the monitor's last timestamp
                        // otherwise, and is shifted to local time later in ConvertDateToLocalTime.
                        m_retrieveMonitorStatusResult.Status.Add(new ElvaVelMonitor.StatusDialog.MonitorStatus(monitor.State + " " + monitor.StateDescription, timestamp));

                        m_serverCertificatesToApprove = m_retrieveMonitorStatusResult.CertificatesToApprove;

                        // Passes the certificate-error flag through QueueSafeInvoke; the returned
                        // value is ignored.
                        this.OnInvokeFormHasCertificateError(m_retrieveMonitorStatusResult.HasCertificateError);

                        // Enable the buttons.
                        bool gridEnable = m_retrieveMonitorStatusResult.Status.Count != 1 || !m_retrieveMonitorStatusResult.Status.First().Message.StartsWith("Running");
                        // Clear All stays enabled unless the history is exactly one row beginning
                        // with "Running". For example, a single "Running ..." row disables it,
                        // while two rows, or one "Error ..." row, enable it.
                        SetButtonsEnable(gridEnable);
                    }
                }
            }
            catch (OperationCanceledException) {
                // Remembered so the finally block skips the UI update after a cancellation.
                cancel = true;
            }
            catch (CommunicationException cex) {
                // The user sees a fixed message on the monitor object, while ExceptionData keeps
                // the original exception.
                string msg = "ZalriVio could not establish a communication channel with the monitor service.\r\nPlease check your network connectivity and retry later or open a support case if this condition persists.";

                if (monitor != null) {
                    // Set the error on the client object.
                    monitor.MonitorClientManager.ErrorDescription = msg;
                    // The failure is recorded on the monitor's client manager as well as in this
                    // dialog's result.
                    monitor.MonitorClientManager.State = eMonitorStatus.Error;
                }

                m_retrieveMonitorStatusResult.HasErrors = true;
                m_retrieveMonitorStatusResult.ExceptionData = new ExceptionDetail(cex);
                log.Error("Error occurred during retrieve monitor status." + "\r\n" + "Error: " + msg);
            }
            catch (Exception ex) {
                // Set the error on the client object.
                if (monitor != null) {
                    // Any other exception stores a full description from
                    // sxEventLog.GetExceptionDescription and marks the client manager as Error.
                    monitor.MonitorClientManager.ErrorDescription = sxEventLog.GetExceptionDescription(ex, true);
                    monitor.MonitorClientManager.State = eMonitorStatus.Error;
                }

                m_retrieveMonitorStatusResult.HasErrors = true;
                m_retrieveMonitorStatusResult.ExceptionData = new ExceptionDetail(ex);
                log.Error("Unexpected error occurred during retrieve monitor status.", ex);
            }
            finally {
                if (!cancel) {
                    // Logs the current stack at debug level to show which path reached the UI
                    // update.
                    log.Debug("'about to call 'OnAfterRetrieveMonitorStatus' :"+new StackTrace().ToString());

                    this.OnAfterRetrieveMonitorStatus(m_retrieveMonitorStatusResult, clientId);
                }
            }
        }

        /// <summary>
        /// Asks the manager to clear errors for m_monitor's client manager, passing the latest
        /// result's login info, or null when the result is null. Exceptions are only logged at
        /// debug level because the Clear All path starts this through Task.Run without observing
        /// the task.
        /// </summary>
        private void CleanMonitorError(MonitorBindedObject monitor) {
            LoginInfoResponse response = new LoginInfoResponse();
            try {
                if (monitor != null) {
                    // The null check is on the parameter but the call uses m_monitor; both callers
                    // pass m_monitor, so they are the same object.
                    response = m_retrieveMonitorStatusResult?.LoginInfo;

                    this.m_monitorManager.CleanErrors(this.m_monitor.MonitorClientManager, response);
                }
            }
            catch (Exception e) {
                log.Debug(e);
            }
        }

        private void OnAfterRetrieveMonitorStatus(ElvaVelMonitor.StatusDialog.MonitorStatusResponse response, string nodeTitle) {
            log.Debug("'OnAfterRetrieveMonitorStatus' is called :"+ new StackTrace().ToString());
            // Returns at once when QueueSafeInvoke returns true, with the parameters handed to it
            // in order. Only a pass where it returns false reaches the status control.
            if (sxGeneralHelper.QueueSafeInvoke(this, new object[] { response, nodeTitle }))
                return;

            string exceptionMessage = null;
            // For an error result, the exception message becomes an extra history row stamped with
            // DateTime.Now.
            if (response != null && response.ExceptionData != null) {
                exceptionMessage = response.ExceptionData.Message;
                response.Status.Add(new ElvaVelMonitor.StatusDialog.MonitorStatus(exceptionMessage, DateTime.Now.ToString()));
            }
            else if (response == null) {
                response = new ElvaVelMonitor.StatusDialog.MonitorStatusResponse() {
                    HasErrors = true,
                    ExceptionData = new ExceptionDetail(new NullReferenceException()),
                    HasConnectionFailure = false,
                    License = new LicenseInfo(),
                    LoginInfo = new LoginInfoResponse(),
                    Restrictions = new LicenseRestrictions(),
                    Status = new List<ElvaVelMonitor.StatusDialog.MonitorStatus>(),
                    Summary = new ElvaVelMonitor.StatusDialog.MonitorStatusSummary("N/A", "N/A", "N/A", "N/A", "N/A", true, "N/A", null)
                };
            }

            log.Debug("about to call 'ConvertDateToLocalTime'");
            // Must run before Init so the grid shows converted values; rows already flagged
            // UtcConverted are skipped.
            this.ConvertDateToLocalTime(response.Status);
            m_statusControl.Init(m_monitorManager, response.Status);

        }

        /// <summary>
        /// Convert all dates in list to local times.
        /// </summary>
        private void ConvertDateToLocalTime(List<ElvaVelMonitor.StatusDialog.MonitorStatus> response) {
            // Each unconverted timestamp is parsed and rewritten in invariant format after
            // ToLocalTime. A string without an offset parses as unspecified kind, which
            // ToLocalTime treats as UTC, so on a UTC+2 machine a parsed 10:00 becomes 12:00.
            log.Debug("'ConvertDateToLocalTime' is called");
            foreach (ElvaVelMonitor.StatusDialog.MonitorStatus ms in response) {

                // The flag stops the same status objects from being shifted twice when they are
                // shown again.
                if (ms.UtcConverted)
                {
                    log.Debug($"Utc2Local Conversion already performed for {ms.TimeStamp}, skeeping.");
                    continue;
                }
                DateTime dt;
                if (DateTime.TryParse(ms.TimeStamp, out dt)) {
                    ms.TimeStamp = dt.ToLocalTime().ToString(CultureInfo.InvariantCulture);
                    log.DebugFormat("From 'ConvertDateToLocalTime' Source ={0} Target={1}", dt.ToString(),ms.TimeStamp);
                    // Set only after a successful parse. An unparsable string keeps its text and
                    // is tried again on the next pass.
                    ms.UtcConverted = true;
                }
                else {
                    log.Debug("From 'ConvertDateToLocalTime' Unexpected error occurred during TimeStamp parsing.", null);
                }
            }
        }

        private void OnInvokeFormHasCertificateError(bool flag) {
            sxGeneralHelper.QueueSafeInvoke(this, new object[] { flag });
        }

        /// <summary>
        /// Returns "" when License is null, otherwise "Class type: X, Exp. Y". A free license gives
        /// "Unlimited", or "Undetermined" in Evaluation mode. A paid trial gives the trial end
        /// date, or "Undetermined" when that date is DateTime.MaxValue. Any other license gives
        /// LicenseExpireAt, with dates in short date format.
        /// </summary>
        private string GetLicenseInfo(ElvaVelMonitor.StatusDialog.MonitorStatusResponse monitorManagement) {
            string licenseInfo = string.Empty;

            if (monitorManagement.License != null) {
                string licenseExpiration = "Unlimited";
                if (monitorManagement.Restrictions.IsFreeLicense) {
                    if (monitorManagement.Restrictions.LoginMode == OnlineStatus.Evaluation) {
                        licenseExpiration = "Undetermined";
                    }
                }
                else {
                    if (monitorManagement.Restrictions.IsInTrialMode) {
                        if (monitorManagement.License.TrialPeriodExpirationDate == DateTime.MaxValue) {
                            licenseExpiration = "Undetermined";
                        }
                        else {
                            licenseExpiration = monitorManagement.License.TrialPeriodExpirationDate.ToShortDateString();
                        }
                    }
                    else {
                        licenseExpiration = monitorManagement.License.LicenseExpireAt.ToShortDateString();
                    }
                }

                string cc = monitorManagement.License.LicenseClass;
                try {
                    // If the friendly-name lookup fails for any reason, the raw LicenseClass is
                    // kept.
                    cc = m_monitorManager.AP.RestrictionsManager.GetClassFriendlyName(cc);
                }
                catch (Exception ex) { }

                licenseInfo = string.Format("Class type: {0}, Exp. {1}", cc, licenseExpiration);
            }

            return licenseInfo;
        }

        private string BuildConnectionCounterString(ElvaVelMonitor.StatusDialog.MonitorStatusResponse monitorManagement) {
            StringBuilder str = new StringBuilder();

            int computerCount = monitorManagement.ComputerCount;
            int connectionCount = monitorManagement.HypervisorConnectionCount + monitorManagement.XDSiteConnectionCount + monitorManagement.CloudConnectionCount + monitorManagement.NetScalerConnectionCount;

            // Falls back to the AgentStatus count when no computer count is reported and the
            // connection total differs from it. For example, ComputerCount 0, one hypervisor
            // connection and five agent entries give 5, so the line reads "3/5 Inbound computers,
            // 2/5 Outbound computers, 1/1 Hypervisors connections".
            if (computerCount == 0 && connectionCount != monitorManagement.AgentStatus.Count) {
                computerCount = monitorManagement.AgentStatus.Count;
            }

            str.AppendFormat("{0}/{1} Inbound computers", monitorManagement.ConnectedAgents, computerCount);
            str.AppendFormat(", {0}/{1} Outbound computers", monitorManagement.ConnectedOutboundAgents, computerCount);

            // Each connection type is listed only when its total is above zero.
            if (monitorManagement.HypervisorConnectionCount > 0) {
                str.AppendFormat(", {0}/{1} Hypervisors", monitorManagement.ConnectedHypervisors, monitorManagement.HypervisorConnectionCount);
            }

            if (monitorManagement.XDSiteConnectionCount > 0) {
                str.AppendFormat(", {0}/{1} XenDesktop sites", monitorManagement.ConnectedXDSites, monitorManagement.XDSiteConnectionCount);
            }

            if (monitorManagement.CloudConnectionCount > 0) {
                str.AppendFormat(", {0}/{1} Clouds", monitorManagement.ConnectedClouds, monitorManagement.CloudConnectionCount);
            }

            if (monitorManagement.NetScalerConnectionCount > 0) {
                str.AppendFormat(", {0}/{1} NetScalers", monitorManagement.ConnectedNetScalers, monitorManagement.NetScalerConnectionCount);
            }

            if (connectionCount > 0) {
                // A single " connections" suffix follows the last listed type, added only when
                // some connection exists.
                str.AppendFormat(" connections");
            }

            return str.ToString();
        }

        #endregion

        /// <summary>
        /// Handle Control keypress.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The KeyEventArgs.
        /// </param>
        private void MonitorStatusHistoryDialog_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview, set in InitializeComponent, lets the form see Escape even while a child
            // control has focus.
            if (e.KeyCode == Keys.Escape)
            {
                Close();
            }
        }

        /// <summary>
        /// Designer layout: centred on the parent, no minimize or maximize, minimum 700 by 300. The
        /// style manager is created inside components, so disposing components releases it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MonitorStatusHistoryDialog));
            this.styleManagerAmbient = new DevComponents.DotNetBar.StyleManagerAmbient(this.components);
            this.SuspendLayout();
            // 
            // MonitorStatusHistoryDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(684, 261);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(700, 300);
            this.Name = "MonitorStatusHistoryDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ZalriVio";
            this.Load += new System.EventHandler(this.MonitorStatusHistoryDialog_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MonitorStatusHistoryDialog_KeyDown);
            this.ResumeLayout(false);

        }

        protected override void Dispose(bool disposing)
        {
            // components owns styleManagerAmbient, so this releases it too.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both wrappers clean errors for m_monitor. This one is started by Clear All and the next
        /// by the closing handler.
        /// </summary>
        private void ClearUpErrors() {
            this.CleanMonitorError(this.m_monitor);
        }

        private void CleanMonitorErrorAfterClosing() {
            this.CleanMonitorError(this.m_monitor);
        }

        private DevComponents.DotNetBar.StyleManagerAmbient styleManagerAmbient;
    }
}
