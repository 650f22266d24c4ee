/*
 * Shows the per-agent data sources of one monitor in a dialog. Init stores the manager and monitor
 * once and queues RetrieveMonitorStatus on a thread-pool thread with a request carrying the
 * monitor and the caller's connection type. The worker queries the manager and builds a summary
 * and a status row, and its finally block passes the response to OnAfterRetrieveMonitorStatus.
 * That method goes through sxGeneralHelper.QueueSafeInvoke and then loads the response's
 * AgentStatus into the grid. The response stays in a local variable, and nothing is cleaned up
 * when the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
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
using log4net;

namespace paConsole.UI.ElvaVelMonitor.ManagementDilaog {
    public class MonitoredDataSourcesDialog : MetroForm {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Agent status grid created in the constructor and filled from the response's AgentStatus.
        /// </summary>
        private StatusDialog.ucMonitorAgentsStatus    m_statusControl; 
        private BelmeZoManager m_monitorManager;
        private MonitorBindedObject     m_monitor;
        /// <summary>
        /// Makes Init effective only once.
        /// </summary>
        private bool                    m_retrieveMonitorStatusCalledOnInit = false;
        private System.ComponentModel.IContainer components;

        public MonitoredDataSourcesDialog() {
            InitializeComponent();
            // Added after InitializeComponent so the designer settings apply first; as the only
            // docked control it fills the client area.
            this.m_statusControl = new StatusDialog.ucMonitorAgentsStatus();
            this.m_statusControl.Dock = DockStyle.Fill;
            this.Controls.Add(this.m_statusControl);
        }

        #region External methods
        /// <summary>
        /// Only the first call stores the manager and monitor and starts retrieval. connectionType
        /// is forwarded unchanged to the manager's query.
        /// </summary>
        public void Init(BelmeZoManager manager, MonitorBindedObject monitor, ConnectionType connectionType) {
            if (m_retrieveMonitorStatusCalledOnInit == false) {
                m_monitor = monitor;
                m_monitorManager = manager;
                this.RetrieveMonitorStatusAsync(connectionType);
                m_retrieveMonitorStatusCalledOnInit = true;
            }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e) {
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
        private void RetrieveMonitorStatusAsync(ConnectionType ct) {
            // A work item takes one state object, so the monitor and the connection type travel
            // together in a RetrieveMonitorStatusRequest. The callback runs off the UI thread.
            ThreadPool.QueueUserWorkItem(this.RetrieveMonitorStatus, new RetrieveMonitorStatusRequest(m_monitor, ct));
        }

        private void RetrieveMonitorStatus(object monitorInfo) {
            RetrieveMonitorStatusRequest retrieveMonitorStatusData = monitorInfo as RetrieveMonitorStatusRequest;
            // A missing or wrongly typed request returns before the try block, so the grid is
            // never updated.
            if(retrieveMonitorStatusData == null)
                return;
            
            MonitorBindedObject monitor = retrieveMonitorStatusData.MonitorBoundObject;
            // Starts as an empty response so the catch blocks can mark it failed when the manager
            // throws before returning.
            ElvaVelMonitor.StatusDialog.MonitorStatusResponse respone = new ElvaVelMonitor.StatusDialog.MonitorStatusResponse();
            string clientId = string.Empty;
            bool cancel = false;

            try {
                if (monitor != null) {
                    clientId = monitor.ClientId;
                    // Unlike the status history query, this one uses the connection type chosen by
                    // the caller.
                    respone = this.m_monitorManager.RetrieveMonitorStatus(monitor.ClientId, retrieveMonitorStatusData.ConnectionType);
                    if (respone.HasConnectionFailure) {
                        // A connection failure throws only when the service process is down but
                        // the monitor is configured; the CommunicationException catch below
                        // handles it.
                        if (!this.m_monitorManager.CheckServiceProcessState(clientId) && this.m_monitorManager.IsMonitorInConfiguration(clientId)) {
                            throw new System.ServiceModel.CommunicationException("ZalriVio could not establish a communication channel with the monitor service.\r\nPlease check your network connectivity and retry later or open a support case if this condition persists.");
                        }

                        // The null response is passed on by finally, and
                        // OnAfterRetrieveMonitorStatus swaps it for a placeholder.
                        respone = null;
                        return;
                    }

                    // Summary...
                    string connectedTo = "Offline";

                    // Mode stays Offline without login info; private cloud takes precedence over
                    // the online flag.
                    if (respone.LoginInfo != null && respone.LoginInfo.LoginInfo != null) {
                        if (respone.LoginInfo.LoginInfo.IsPrivateCloud)
                            connectedTo = "On-premises";
                        else
                            connectedTo = respone.LoginInfo.LoginInfo.IsOnlineMode ? "Online" : "Offline";
                    }
                    
                    string ccMode = string.Empty;
                    ccMode = this.GetLicenseInfo(respone);
                    string connectionCounter = this.BuildConnectionCounterString(respone);
                    string monitorVersion = string.Empty;
                    try {
                        // Any failure reading the version leaves it empty instead of aborting the
                        // summary.
                        monitorVersion = respone.LoginInfo.LoginInfo.MonitorVersion;
                    }
                    catch { }
                    // Summary...
                    respone.Summary = new ElvaVelMonitor.StatusDialog.MonitorStatusSummary(
                        monitor.ServerFQDN,
                        monitor.State,
                        connectionCounter,
                        connectedTo,
                        ccMode,
                        respone.LoginInfo.ConnectedToConfigurations,
                        monitorVersion,
                        respone.LoginInfo.UploaderSummary);

                    // What log message to show
                    string timestamp = monitor.MonitorClientManager.State == eMonitorStatus.Running ? respone.LoginInfo.LoginInfo.LastLoginDateTime.ToString(CultureInfo.CurrentCulture) : monitor.LastTimeStamp.ToString(CultureInfo.CurrentCulture);
                    // The row shows the monitor's error description when there is one and its
                    // state otherwise. It is stamped, in the current culture, with the last login
                    // time when the client manager's state is Running and the monitor's last
                    // timestamp otherwise.
                    if (string.IsNullOrEmpty(monitor.ErrorDescription)) {
                        respone.Status.Add(new ElvaVelMonitor.StatusDialog.MonitorStatus(monitor.State, timestamp));
                    }
                    else {
                        respone.Status.Add(new ElvaVelMonitor.StatusDialog.MonitorStatus(monitor.ErrorDescription, timestamp));
                    }
                }
            }
            catch (OperationCanceledException) {
                // Remembered so finally skips the UI update.
                cancel = true;
            }
            catch (CommunicationException cex) {
                // A fixed user-facing message goes onto the monitor object, while ExceptionData
                // keeps the original exception.
                string msg = "ZalriVio could not establish a communication channel with the monitor service.\r\nPlease check your network connectivity and retry later or open a support case if this condition persists.";

                if (monitor != null) {
                    // Set the error on the client object.
                    monitor.MonitorClientManager.ErrorDescription = msg;
                    monitor.MonitorClientManager.State = eMonitorStatus.Error;
                }

                respone.HasErrors = true;
                respone.ExceptionData = new ExceptionDetail(cex);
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

                respone.HasErrors = true;
                respone.ExceptionData = new ExceptionDetail(ex);
                log.Error("Unexpected error occurred during retrieve monitor status.", ex);
            }
            finally {
                if (!cancel) {
                    // Reached on every path past the request check except cancellation, including
                    // the null-response return. clientId is empty when the request held no
                    // monitor.
                    this.OnAfterRetrieveMonitorStatus(respone, clientId);
                }
            }
        }

        private void OnAfterRetrieveMonitorStatus(ElvaVelMonitor.StatusDialog.MonitorStatusResponse response, string nodeTitle) {
            // Returns at once when QueueSafeInvoke returns true; only a pass where it returns
            // false touches the grid.
            if (sxGeneralHelper.QueueSafeInvoke(this, new object[] { response, nodeTitle }))
                return;

            string exceptionMessage = null;
            // An error result gets its message appended to Status with the current time, but the
            // grid below is given AgentStatus.
            if (response != null && response.ExceptionData != null) {
                exceptionMessage = response.ExceptionData.Message;
                response.Status.Add(new ElvaVelMonitor.StatusDialog.MonitorStatus(exceptionMessage, DateTime.Now.ToString()));
            }
            else if (response == null) {
                // A null response becomes a placeholder with "N/A" summary fields so the grid
                // still receives a response object.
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
            // The clientId from the worker becomes the grid's node title.
            m_statusControl.Init(m_monitorManager, response.AgentStatus, nodeTitle);
        }

        /// <summary>
        /// Returns "" without a license, otherwise "Class type: X, Exp. Y". Free licenses give
        /// "Unlimited", or "Undetermined" in Evaluation. Trials give their end date, or
        /// "Undetermined" for DateTime.MaxValue. Other licenses give LicenseExpireAt.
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
                    // A failed friendly-name lookup keeps the raw LicenseClass.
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

            // With no reported computers and a connection total that differs from the agent count,
            // the agent count is used. For example, 0 computers, two cloud connections and four
            // agents give "x/4 Inbound computers".
            if (computerCount == 0 && connectionCount != monitorManagement.AgentStatus.Count) {
                computerCount = monitorManagement.AgentStatus.Count;
            }

            str.AppendFormat("{0}/{1} Inbound computers", monitorManagement.ConnectedAgents, computerCount);
            str.AppendFormat(", {0}/{1} Outbound computers", monitorManagement.ConnectedOutboundAgents, computerCount);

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

            // The " connections" suffix appears once, only when any connection type is listed.
            if (connectionCount > 0) {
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
            // KeyPreview lets the form catch Escape even when the grid has focus.
            if (e.KeyCode == Keys.Escape)
            {
                Close();
            }
        }

        /// <summary>
        /// Designer layout: centred on the parent, minimum 700 by 300, no minimize or maximize. The
        /// style manager lives in components.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MonitoredDataSourcesDialog));
            this.styleManagerAmbient = new DevComponents.DotNetBar.StyleManagerAmbient(this.components);
            this.SuspendLayout();
            // 
            // MonitoredDataSourcesDialog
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
            this.Name = "MonitoredDataSourcesDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ZalriVio";
            this.Load += new System.EventHandler(this.MonitorStatusHistoryDialog_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MonitorStatusHistoryDialog_KeyDown);
            this.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            // Disposing components also releases styleManagerAmbient.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private DevComponents.DotNetBar.StyleManagerAmbient styleManagerAmbient;
    }
}
