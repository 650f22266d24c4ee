/*
 * Opens and closes two endpoints: an authentication service created through ClusterController, and
 * a TLS net.tcp host that exposes IBelmeZoService from one shared WcfDorveTiaService instance.
 * Each open call first refreshes _iPort from the monitor metadata. It then retries every five
 * seconds for up to five minutes, force-logging a warning on attempts 0, 10, 20 and so on, and
 * throws with the last logged exception if no attempt succeeds. ClusterController must be assigned
 * before either open call. Both endpoints use the same _iPort, and only the authentication path
 * checks first that the port is free.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Security;
using CalnoRix.ZalriVio.Client.Extensions;
using CalnoRix.ZalriVio.Client.Login;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Security.Certificate;
using CalnoRix.General;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.NetworkInformation;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;

namespace CalnoRix.ZalriVio.Client.WcfMonitor
{
    ///<summary>
    /// Class for managing the wcf endpoint on the ZalriVio Server agent
    /// </summary>
    public class WcfDorveTiaServiceManager
    {
        #region Fields
        protected ServiceHost _oHost;
        private IDisposable _oAuthHost;
        protected WcfDorveTiaService _oService;
        protected static log4net.ILog log = log4net.LogManager.GetLogger("WcfDorveTiaServiceManager");
        /// <summary>
        /// Default port, kept when the metadata lookup in SetPortFromRegistrySettings fails.
        /// </summary>
        protected int _iPort = 40706;

        #endregion Fields

        #region Properties
        public IClusterController ClusterController { get; set; }
        public bool SkipFreePortValidation { get; set; }

        #endregion Properties

        #region Methods
        public void OpenAuthenticationService(ServiceMonitorListener listener)
        {
            SetPortFromRegistrySettings();
            // Lifts the XML nesting-depth reader quota on AuthenticatebleBinding before the
            // authentication service is opened.
            CalnoRix.ZalriVio.Utils.AuthenticatebleBinding.ReaderQuotas.MaxDepth = int.MaxValue;

            var timeLimit = TimeSpan.FromMinutes(5);
            // tryUntil holds the start time, so the loop stops five minutes after the first
            // attempt. With five-second sleeps that allows roughly 60 attempts, fewer if attempts
            // themselves take time.
            var tryUntil = DateTime.Now;
            var success = false;
            Exception lastException = null;
            int tryCount = 0;
            while (tryUntil.Add(timeLimit) > DateTime.Now)
            {
                try
                {
                    // A busy port throws here and is handled like any other failure: logged on
                    // every tenth attempt, then retried after the sleep.
                    ValidateThatPortIsAvailable();
                    _oAuthHost = ClusterController.OpenAuthenticationService(_iPort);
                    new paEventLog("").Log("Authentication Service started.", EventLogEntryType.Information, 1114);
                    success = true;
                    break;
                }
                catch (Exception ex)
                {
                    // Only attempts whose count is a multiple of ten are stored and logged, so the
                    // exception thrown at timeout comes from the latest such attempt (for example
                    // attempt 50), not necessarily the final one.
                    if (tryCount % 10 == 0)
                    {
                        lastException = ex;
                        var message = $"Failed to open ZalriVio auth endpoint(attempt {tryCount})\r\n. Retrying in 5 seconds...\r\nDetails:\r\n{sxEventLog.GetExceptionDescription(ex, true)}";
                        new paEventLog("").ForceLog(message, EventLogEntryType.Warning, 1114, true);
                    }
                    tryCount++;
                    Thread.Sleep(5000);
                }
            }

            if (!success)
                throw new Exception("Failed to open auth endpoint on.", lastException);
        }

        public void OpenMainServiceListener(ServiceMonitorListener listener)
        {
            SetPortFromRegistrySettings();

            var netTcpBinding = CalnoRix.ZalriVio.Utils.AuthenticatebleBinding.RequireTLS();
            netTcpBinding.ReaderQuotas.MaxDepth = int.MaxValue;

            var address = $"{netTcpBinding.Scheme}://{string.Format("{0}.{1}", System.Environment.MachineName, System.Environment.GetEnvironmentVariable("USERDNSDOMAIN"))}:{_iPort.ToString()}/dorveTia";

            // Created once outside the loop and passed to every ServiceHost attempt, so WCF serves
            // this one object as a singleton.
            _oService = new WcfDorveTiaService(listener);

            var uri = new Uri(address);
            var timeLimit = TimeSpan.FromMinutes(5);
            var tryUntil = DateTime.Now;
            var success = false;
            Exception lastException = null;
            int tryCount = 0;
            while (tryUntil.Add(timeLimit) > DateTime.Now)
            {
                try
                {
                    // A fresh host is built on each attempt because a ServiceHost that failed to
                    // open cannot be opened again.
                    _oHost = new ServiceHost(_oService, new Uri[] { uri });
                    ServiceEndpoint ep = _oHost.AddServiceEndpoint(typeof(IBelmeZoService), netTcpBinding, uri);

                    //Add the authentication behavior:
                    var authenticationMessageInspector = new MonitorAuthenticationMessageInspector(typeof(IBelmeZoService))
                    {
                        TokenGeneratorServerSide = ClusterController.TokenGeneratorServerSide,
                    };
                    // The behavior is added to the host description before Open, since WCF applies
                    // description behaviors while the host opens.
                    _oHost.Description.Behaviors.Add(new MonitorAuthenticationBehavior(authenticationMessageInspector));
                    // Loaded inside the loop, so a failure to obtain the certificate is retried
                    // like any other.
                    _oHost.Credentials.ServiceCertificate.Certificate = new CertificateManager().GetMonitorCertificate("dorveTia");

                    _oHost.Open();
                    _oHost.Faulted += OnMainHostFaulted;
                    new paEventLog("").Log("ZalriVio Monitor Service started.", EventLogEntryType.Information, 1114);
                    success = true;
                    break;
                }
                catch (Exception ex)
                {
                    if (tryCount % 10 == 0)
                    {
                        lastException = ex;
                        var message = $"Failed to open ZalriVio main endpoint on {address} (attempt {tryCount})\r\n. Retrying in 5 seconds...\r\nDetails:\r\n{sxEventLog.GetExceptionDescription(ex, true)}";
                        new paEventLog("").ForceLog(message, EventLogEntryType.Warning, 1114, true);
                    }
                    tryCount++;
                    Thread.Sleep(5000);
                }
            }

            if (!success)
                throw new Exception($"Failed to open main endpoint on {address}.", lastException);
        }

        private void OnMainHostFaulted(object sender, EventArgs e)
        {
        }

        public void Close()
        {
            try
            {
                // The main host is closed only when Opened, while the auth host is disposed
                // regardless. An exception from either step is traced, not rethrown.
                if (_oHost != null && _oHost.State == CommunicationState.Opened)
                    _oHost.Close();
                _oAuthHost.Dispose();
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, $"Failed closing server agent\r\n{ sxEventLog.GetExceptionDescription(ex, true)}");
            }
        }

        private void SetPortFromRegistrySettings()
        {
            try
            {
                // On any failure the previous _iPort is kept and the error is logged, so opening
                // continues.
                MonitorMetadata infoProvider = ServiceMonitorInfo.Provider.GetMetadata();
                _iPort = infoProvider.Port;
            }
            catch (Exception ex)
            {
                new paEventLog("").Log($"An error occurred while getting custom port from the registry. Agent will continue with default settings (port {_iPort.ToString()}). Error description:\r\n{sxDebug.GetRecursiveException(ex)}", EventLogEntryType.Error, 1114);
            }
        }

        /// <summary>
        /// Validates that the port that the agent will try to use is available
        /// </summary>
        private void ValidateThatPortIsAvailable()
        {
            var isPortAvailable = true;
            if (SkipFreePortValidation)
                return;

            var activeTcpListeners = new List<IPEndPoint>();

            try
            {
                // If the listener list cannot be read, a warning is logged and the list stays
                // empty, so the port counts as available.
                var iPEndPoints = IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners();
                activeTcpListeners.AddRange(iPEndPoints);
            }
            catch (Exception ex)
            {
                new paEventLog("").Log($"There was an error determining if the TCP port {_iPort} is already in use by another application..\r\nControl up will continue assuming the port is available.", EventLogEntryType.Warning, 1114);
            }

            try
            {
                foreach (IPEndPoint endPoint in activeTcpListeners)
                {
                    // Only the port number is compared, so a listener on any local address with
                    // that port marks it as taken.
                    if (endPoint.Port == _iPort)
                    {
                        isPortAvailable = false;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                new paEventLog("").Log($"There was an error determining if the TCP port {_iPort} is already in use by another application..\r\nControl up will continue assuming the port is available.", EventLogEntryType.Warning, 1114);
            }

            if (!isPortAvailable)
                throw new Exception($"The port {_iPort} is not available. Opening service on the desired address is not possible. Aborting.");
        }

        #endregion Methods
    }
}
