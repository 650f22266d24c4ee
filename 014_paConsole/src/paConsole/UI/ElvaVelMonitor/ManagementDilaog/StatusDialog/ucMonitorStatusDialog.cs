/*
 * Shows one monitor's status in two tabs and fetches that status off the UI thread. Init stores
 * the manager and monitor and starts a timer that ticks every 5000 ms. Each tick queues
 * UpdateStatus to the thread pool unless a fetch is already in flight. UpdateStatus builds a
 * MonitorStatusResponse with summary and license strings and hands it to SetUpdateMonitorStatus.
 * That method returns to the UI thread, fills both child controls and raises
 * OnRetrieveMonitorStatusCompleted. m_isUpdating is the flag shared across threads that prevents
 * overlapping timer fetches. CheckIsSelected discards results for a monitor that is no longer the
 * current one.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.ServiceModel;
using paConsole.UI.ElvaVelMonitor.StatusDialog;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using System.Threading;
using CalnoRix.General;
using log4net;
using System.Reflection;
using CalnoRix.ZalriVio;
using CUC = ZalriVio.Common;
using UserManagement.DataContracts;
using License.WS.Shared.DataContracts;
using System.Diagnostics;
using paConsole.UI.Common;
using System.Text;
using System.Globalization;

namespace paConsole.UI.ElvaVelMonitor.ManagementDilaog.StatusDialog
{
    public partial class ucMonitorStatusDialog : System.Windows.Forms.UserControl
    {
        private static readonly ILog m_log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Raised from the approve link and carries the certificates stored by the latest fetch
        /// that got that far.
        /// </summary>
        public event EventHandler<MonitorCertificateErrorEventArgs> ApproveCertificateClicked;
        private void OnApproveCertificateClicked(MonitorCertificateErrorEventArgs e)
        {
            if (ApproveCertificateClicked != null)
            {
                ApproveCertificateClicked(this, e);
            }
        }

        public event EventHandler StartedRetrieveMonitorStatus;
        private void OnStartedRefresh()
        {
            if (StartedRetrieveMonitorStatus != null)
                StartedRetrieveMonitorStatus(this, EventArgs.Empty);
        }
        public event EventHandler FinishedRetrieveMonitorStatus;
        private void OnFinishedRefresh()
        {
            if (FinishedRetrieveMonitorStatus != null)
                FinishedRetrieveMonitorStatus(this, EventArgs.Empty);
        }

        private BelmeZoManager m_monitorManager;
        private MonitorStatusResponse m_response;
        private MonitorBindedObject m_monitor;
        /// <summary>
        /// Set on the UI thread by GetMonitorStatus and cleared in SetUpdateMonitorStatus's finally
        /// block, so the timer skips its ticks while a fetch is running.
        /// </summary>
        private bool m_isUpdating = false;
        /// <summary>
        /// Written on the worker thread and read by the link handler. It stays null until a fetch
        /// reaches the end of the main path.
        /// </summary>
        private Collection<CertificateInfo> m_certificatesToApprove;

        public ucMonitorStatusDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// With a null monitor the child controls are cleared and no fetch is queued, but the timer
        /// still starts. Later ticks therefore queue passes with a null monitor, and
        /// CheckIsSelected rejects their results.
        /// </summary>
        public void Init(BelmeZoManager manager, MonitorBindedObject monitor)
        {
            m_monitorManager = manager;
            m_monitor = monitor;

            if (m_monitor != null)
                GetMonitorStatus();
            else
            {
                ctlMonitorStatus.Reset();
                ucMonitorAgentsStatus1.Reset();
            }
            m_timer.Start();
        }

        private void GetMonitorStatus()
        {
            m_isUpdating = true;
            // The monitor is passed as state at queue time, so the pass keeps working on that
            // object even if m_monitor is replaced meanwhile.
            ThreadPool.QueueUserWorkItem(new WaitCallback(UpdateStatus), m_monitor);
        }

        /// <summary>
        /// Has three outcomes. A cancelled pass updates nothing. A failing pass reports a response
        /// with HasErrors set and the error text. A pass with a connection failure and no service
        /// error passes null, which SetUpdateMonitorStatus replaces with an N/A placeholder.
        /// </summary>
        private void UpdateStatus(object obj)
        {
            MonitorBindedObject mbo = obj as MonitorBindedObject;
            String clientId = String.Empty;
            MonitorStatusResponse statusResponse = new MonitorStatusResponse();
            LoginInfoResponse loginInfoResponse = new LoginInfoResponse();
            bool operationCancelled = false;
            try
            {
                if (mbo != null)
                {
                    clientId = mbo.ClientId;
                    // Throws OperationCanceledException when another monitor is now selected, so
                    // no remote call is made for a stale selection. The same check is repeated
                    // after the status call.
                    CheckOperationStatus(clientId);

                    statusResponse = m_monitorManager.RetrieveMonitorStatus(mbo.ClientId, ConnectionType.None);
                    if (statusResponse.HasConnectionFailure)
                    {
                        // check if the monitors service is running
                        if (!m_monitorManager.CheckServiceProcessState(clientId) && m_monitorManager.IsMonitorInConfiguration(clientId))
                        {
                            throw new CommunicationException("ZalriVio could not establish a communication channel with the monitor service.\r\nPlease check your network connectivity and retry later or open a support case if this condition persists.");
                        }
                        else
                        {
                            statusResponse = null;
                            return;
                        }
                    }

                    // A private-cloud login takes priority over the online flag. When login info
                    // is missing the type stays Offline.
                    string licenseType = "Offline";
                    if (statusResponse.LoginInfo != null && statusResponse.LoginInfo.LoginInfo != null)
                    {
                        if (statusResponse.LoginInfo.LoginInfo.IsPrivateCloud)
                        {
                            licenseType = "On-premises";
                        }
                        else
                        {
                            licenseType = statusResponse.LoginInfo.LoginInfo.IsOnlineMode ? "Online" : "Offline";
                        }
                    }

                    string licenseInfo = String.Empty;
                    CheckOperationStatus(clientId);
                    licenseInfo = GetLicenseInfo(statusResponse);
                    string monitorStatus = GetMonitorStatusString(statusResponse);

                    string monitorVersion = String.Empty;
                    try
                    {
                        monitorVersion = statusResponse.LoginInfo.LoginInfo.MonitorVersion;
                    }
                    catch
                    {
                        // do nothing - the version will be presented as ""
                    }
                    
                    statusResponse.Summary = new MonitorStatusSummary(mbo.ServerFQDN, mbo.State, monitorStatus, licenseType, licenseInfo, statusResponse.LoginInfo.ConnectedToConfigurations, monitorVersion, statusResponse.LoginInfo.UploaderSummary);

                    // A running monitor shows its last login time. Any other state shows the
                    // monitor object's own last timestamp.
                    String createDateTime = mbo.MonitorClientManager.State == eMonitorStatus.Running ? statusResponse.LoginInfo.LoginInfo.LastLoginDateTime.ToString(CultureInfo.CurrentCulture) : mbo.LastTimeStamp.ToString(CultureInfo.CurrentCulture);
                    if (String.IsNullOrEmpty(mbo.ErrorDescription))
                        statusResponse.Status.Add(new MonitorStatus(mbo.State, createDateTime));
                    else
                        statusResponse.Status.Add(new MonitorStatus(mbo.ErrorDescription, createDateTime));

                    m_certificatesToApprove = statusResponse.CertificatesToApprove;

                }
            }
            catch (OperationCanceledException)
            {
                operationCancelled = true;
            }
            catch (CommunicationException ce)
            {
                // Communication failures show a fixed user message instead of the exception text,
                // and mark the monitor as Error so its state reflects the failure.
                String errorDescription = "ZalriVio could not establish a communication channel with the monitor service.\r\nPlease check your network connectivity and retry later or open a support case if this condition persists.";

                if (mbo != null)
                {
                    mbo.MonitorClientManager.ErrorDescription = errorDescription;
                    mbo.MonitorClientManager.State = eMonitorStatus.Error;

                }

                statusResponse.HasErrors = true;
                statusResponse.ExceptionData = new ExceptionDetail(ce);
                m_log.Error("Error occurred during retrieve monitor status.\r\nError: " + errorDescription);
            }
            catch (Exception ex)
            {
                if (mbo != null)
                {
                    // Any other failure stores the full exception description on the monitor.
                    mbo.MonitorClientManager.ErrorDescription = sxEventLog.GetExceptionDescription(ex, true);
                    mbo.MonitorClientManager.State = eMonitorStatus.Error;
                }

                statusResponse.HasErrors = true;
                statusResponse.ExceptionData = new ExceptionDetail(ex);
                m_log.Error("Unexpected error occurred during retrieve monitor status.", ex);
            }
            finally
            {
                // Cancelled passes skip the UI update entirely. Every other path, including the
                // early return on a connection failure, still reaches SetUpdateMonitorStatus.
                if (!operationCancelled)
                    SetUpdateMonitorStatus(statusResponse, clientId);
            }
        }

        /// <summary>
        /// Example: ComputerCount 0, two hypervisor connections and no others, five agent entries,
        /// three connected inbound, one connected outbound and one connected hypervisor. This gives
        /// "3/5 Inbound computers, 1/5 Outbound computers, 1/2 Hypervisors connections".
        /// </summary>
        private string GetMonitorStatusString(MonitorStatusResponse statusResponse)
        {
            StringBuilder monitorStatus = new StringBuilder();

            int allAgentsCount = statusResponse.ComputerCount;
            int allConnectionCount = statusResponse.HypervisorConnectionCount + statusResponse.XDSiteConnectionCount + statusResponse.CloudConnectionCount + statusResponse.NetScalerConnectionCount;
            // for cluster monitor the computer count has now value so we should to count the agents
            if (allAgentsCount == 0 && allConnectionCount != statusResponse.AgentStatus.Count)
                allAgentsCount = statusResponse.AgentStatus.Count;

            monitorStatus.AppendFormat("{0}/{1} Inbound computers", statusResponse.ConnectedAgents, allAgentsCount);
            monitorStatus.AppendFormat(", {0}/{1} Outbound computers", statusResponse.ConnectedOutboundAgents, allAgentsCount);

            if (statusResponse.HypervisorConnectionCount > 0)
            {
                monitorStatus.AppendFormat(", {0}/{1} Hypervisors", statusResponse.ConnectedHypervisors, statusResponse.HypervisorConnectionCount);
            }

            if (statusResponse.XDSiteConnectionCount > 0)
            {
                monitorStatus.AppendFormat(", {0}/{1} XenDesktop sites", statusResponse.ConnectedXDSites, statusResponse.XDSiteConnectionCount);
            }

            if (statusResponse.CloudConnectionCount > 0)
            {
                monitorStatus.AppendFormat(", {0}/{1} Clouds", statusResponse.ConnectedClouds, statusResponse.CloudConnectionCount);
            }

            if (statusResponse.NetScalerConnectionCount > 0)
            {
                monitorStatus.AppendFormat(", {0}/{1} NetScalers", statusResponse.ConnectedNetScalers, statusResponse.NetScalerConnectionCount);
            }

            // The single " connections" suffix applies to the whole comma list and is added only
            // when there is at least one connection of any kind.
            if (allConnectionCount > 0)
            {
                monitorStatus.AppendFormat(" connections");
            }

            return monitorStatus.ToString();
        }
        private void CheckOperationStatus(String clientId)
        {
            if (!CheckIsSelected(clientId))
                throw new OperationCanceledException();
        }
        private bool CheckIsSelected(String clientId)
        {
            // The comparison ignores case. When no monitor is set, only the empty-GUID string
            // matches, so a null-monitor pass whose client id is String.Empty is rejected.
            return m_monitor == null ? string.Compare(clientId, Guid.Empty.ToString(), true) == 0 : (string.Compare(m_monitor.ClientId, clientId, true) == 0);
        }

        /// <summary>
        /// Returns an empty string when there is no license. A free license shows "Unlimited", or
        /// "Undetermined" in evaluation login mode. A trial shows its expiry date, or
        /// "Undetermined" when that date is DateTime.MaxValue. Other licenses show LicenseExpireAt.
        /// </summary>
        private String GetLicenseInfo(MonitorStatusResponse statusResponse)
        {
            String licenseInfo = String.Empty;
            if (statusResponse.License != null)
            {
                string expDate = "Unlimited";
                if (statusResponse.Restrictions.IsFreeLicense)
                {
                    if (statusResponse.Restrictions.LoginMode == OnlineStatus.Evaluation)
                        // the monitor was not able to bring info
                        expDate = "Undetermined";
                }
                else if (statusResponse.Restrictions.IsInTrialMode)
                {
                    // the monitor was not able to bring info
                    if (statusResponse.License.TrialPeriodExpirationDate == DateTime.MaxValue)
                        expDate = "Undetermined";
                    else
                        expDate = statusResponse.License.TrialPeriodExpirationDate.ToShortDateString();
                }
                else
                {
                    expDate = statusResponse.License.LicenseExpireAt.ToShortDateString();
                }

                string licenseClass = statusResponse.License.LicenseClass;
                try
                {
                    // If the friendly-name lookup throws, the raw class string is shown instead.
                    licenseClass = m_monitorManager.LicenseManager.RestrictionsManager.GetClassFriendlyName(licenseClass);
                }
                catch (Exception) { }

                licenseInfo = String.Format("Class type: {0}, Exp. {1}", licenseClass, expDate);
            }
            return licenseInfo;
        }

        /// <summary>
        /// When QueueSafeInvoke returns true, the call has been handed to the UI thread and this
        /// invocation returns. The finally block still clears m_isUpdating at that point. The
        /// selection is then checked again on the UI thread, because the user may have switched
        /// monitors while the pass ran.
        /// </summary>
        private void SetUpdateMonitorStatus(MonitorStatusResponse statusResponse, String clientId)
        {
            try
            {
                // change thread
                if (sxGeneralHelper.QueueSafeInvoke(this, new object[] { statusResponse, clientId }))
                    return;

                // needed to retest since we are in an async function
                if (!CheckIsSelected(clientId))
                    return;

                bool hasError = false;
                string errMsg = null;

                if (statusResponse != null)
                {
                    // hasError depends only on ExceptionData. The error text is also added as a
                    // status row stamped with the current local time.
                    if (statusResponse.ExceptionData != null)
                    {
                        hasError = true;
                        errMsg = statusResponse.ExceptionData.Message;
                        statusResponse.Status.Add(new MonitorStatus(errMsg, DateTime.Now.ToString()));
                    }
                }
                else
                {
                    // A null response becomes a placeholder with HasErrors set and "N/A" summary
                    // fields. Because hasError stays false here, the completion event reports no
                    // error.
                    statusResponse = new MonitorStatusResponse()
                    {
                        HasErrors = true,
                        ExceptionData = new ExceptionDetail(new NullReferenceException()),
                        HasConnectionFailure = false,
                        License = new LicenseInfo(),
                        LoginInfo = new LoginInfoResponse(),
                        Restrictions = new LicenseRestrictions(),
                        Status = new List<MonitorStatus>(),
                        Summary = new MonitorStatusSummary("N/A", "N/A", "N/A", "N/A", "N/A", true, "N/A", null)
                    };
                }

                // Kept as the last response shown, and both child controls are fed from it.
                m_response = statusResponse;
  
                ctlMonitorStatus.Init(m_monitorManager, m_response.Status);
                ucMonitorAgentsStatus1.Init(this.m_monitorManager, m_response.AgentStatus, clientId);

                OnUpdatedMonitorStatus(hasError, errMsg);
            }
            finally
            {
                m_isUpdating = false;
            }
        }

        public event EventHandler<RetrieveMonitorStatusCompletedEventArgs> OnRetrieveMonitorStatusCompleted;
        private void OnUpdatedMonitorStatus(bool hasError, string errMsg)
        {
            if (OnRetrieveMonitorStatusCompleted != null)
            {
                OnRetrieveMonitorStatusCompleted(this,
                    new RetrieveMonitorStatusCompletedEventArgs()
                    {
                        HasError = hasError,
                        ErrMsg = errMsg
                    });
            }
        }

        /// <summary>
        /// Runs on a new dedicated thread, not the pool, and does not check or set m_isUpdating, so
        /// it can overlap with a timer pass.
        /// </summary>
        public void RefreshStatusAsync()
        {
            if (m_monitor == null)
                return;

            Thread thread = new Thread(new ThreadStart(RefreshStatusSync));
            thread.Start();
        }

        private void RefreshStatusSync()
        {
            LoginInfoResponse loginInfoResponse = new LoginInfoResponse();
            
            try
            {
                // Login info is fetched, and errors are cleaned from it, only while the Status tab
                // is selected. The status pass runs either way.
                if (String.Compare(tabControl.SelectedTab.Name, "tabStatus", true) == 0)
                {
                    loginInfoResponse = m_monitorManager.GetLoginInfo(new GetLoginInfoRequest(), m_monitor.ClientId);
                    m_monitorManager.CleanErrors(this.m_monitor.MonitorClientManager, loginInfoResponse);
                }

                UpdateStatus(m_monitor);
            }
            catch (Exception ex)
            {
                // UpdateStatus handles its own failures, so this catch covers GetLoginInfo and
                // CleanErrors.
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during refresh status.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        private void m_timer_Tick(object sender, EventArgs e)
        {
            // A tick that arrives while a fetch is in flight is dropped, not queued, so at most
            // one timer-driven pass runs at a time.
            if (m_isUpdating)
                return;

            GetMonitorStatus();
        }

        private void lnkApproveManager_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            OnApproveCertificateClicked(new MonitorCertificateErrorEventArgs(m_certificatesToApprove));
        }
    }

    /// <summary>
    /// Carries the outcome of one fetch. ErrMsg is null unless the response had exception data.
    /// </summary>
    public class RetrieveMonitorStatusCompletedEventArgs : EventArgs
    {
        private bool m_hasError;
        private string m_errMsg;

        public RetrieveMonitorStatusCompletedEventArgs()
        { }

        public bool HasError
        {
            get { return m_hasError; }
            set { m_hasError = value; }
        }

        public string ErrMsg
        {
            get { return m_errMsg; }
            set { m_errMsg = value; }
        }
    }

    /// <summary>
    /// Passes the certificate collection as stored, which may be null.
    /// </summary>
    public class MonitorCertificateErrorEventArgs : EventArgs
    {
        private Collection<CertificateInfo> m_certificatesToApprove;

        public MonitorCertificateErrorEventArgs(Collection<CertificateInfo> certificatesToApprove)
        {
            this.CertificatesToApprove = certificatesToApprove;
        }

        public Collection<CertificateInfo> CertificatesToApprove
        {
            get { return m_certificatesToApprove; }
            set { m_certificatesToApprove = value; }
        }
    }
}
