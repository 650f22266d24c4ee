using System;
using CalnoRix.ZalriVio.Client.WcfMonitor;

namespace CalnoRix.ZalriVio.Client.MonitorService
{
    /// <summary>
    /// Parameters of the event for reporting errors.
    /// </summary>
    public class MonitorHasErrorsEventArgs : EventArgs
    {
        /// <summary>
        /// Initializing object.
        /// </summary>
        /// <param name="hasErrors">If true, the monitor has errors, otherwise no errors.</param>
        public MonitorHasErrorsEventArgs(bool hasErrors)
        {
            HasErrors = hasErrors;
        }

        /// <summary>
        /// Store and get info about errors in the monitor.
        /// </summary>
        public bool HasErrors { get; set; }
    }

    /// <summary>
    /// Exception on monitor that it isn't in configuration.
    /// </summary>
    public class MonitorNotInConfigurationException : Exception
    {
        /// <summary>
        /// Initializing object.
        /// </summary>
        /// <param name="message">Text message about problem.</param>
        public MonitorNotInConfigurationException(string message) : base(message) { }
    }

    /// <summary>
    /// Parameters of the event informing about update of monitor list.
    /// </summary>
    public class MonitorClientUpdatedEventArgs : EventArgs
    {
        public MonitorClientUpdatedEventArgs(
            string sRemoteMachineFQDN,
            string domainFQDN,
            int iPort,
            string clientId,
            string orgName,
            bool isIgnoreSolveSSLErrorsCOP)
        {
            RemoteMachineFQDN = sRemoteMachineFQDN;
            DomainFQDN = domainFQDN;
            Port = iPort;
            ClientId = clientId;
            OrgName = orgName;
            IsIgnoreSolveSSLErrorsCOP = isIgnoreSolveSSLErrorsCOP;
        }

        public string RemoteMachineFQDN { get; set; }
        public string DomainFQDN { get; set; }
        public int Port { get; set; }
        public string ClientId { get; set; }
        public string OrgName { get; set; }

        /// <summary>
        /// Only the update event carries this flag; the added event has no matching value.
        /// </summary>
        public bool IsIgnoreSolveSSLErrorsCOP { get; set; }
    }

    /// <summary>
    /// Parameters of the event informing about addition of monitor in the monitor list.
    /// </summary>
    public class MonitorClientAddedEventArgs : EventArgs
    {
        public MonitorClientAddedEventArgs(
            string sRemoteMachineFQDN,
            string domainFQDN,
            int iPort,
            string clientId,
            string orgName)
        {
            RemoteMachineFQDN = sRemoteMachineFQDN;
            DomainFQDN = domainFQDN;
            Port = iPort;
            ClientId = clientId;
            OrgName = orgName;
        }

        public string RemoteMachineFQDN { get; set; }
        public string DomainFQDN { get; set; }
        public int Port { get; set; }
        public string ClientId { get; set; }
        public string OrgName { get; set; }

    }

    /// <summary>
    /// Identifies the removed client by Guid, whereas the added and updated events carry the client
    /// ID as a string.
    /// </summary>
    public class MonitorClientRemovedEventArgs : EventArgs
    {
        public MonitorClientRemovedEventArgs(
            Guid clientId)
        {
            ClientId = clientId;
        }

        public Guid ClientId { get; set; }
    }

    public class MonitorSiteAddedEventArgs : EventArgs
    {
        public MonitorSiteAddedEventArgs(
            string sSiteId,
            string sSiteName,
            string sSiteDescription)
        {
            SiteId = sSiteId;
            SiteName = sSiteName;
            SiteDescription = sSiteDescription;
        }
        public string SiteId { get; set; }

        /// <summary>
        /// Never set by the constructor, so it stays false unless assigned after construction.
        /// </summary>
        public bool IsAssociatedWithDeletedSite { get; set; }

        public string SiteName { get; set; }
        public string SiteDescription { get; set; }
    }

    public class MonitorSiteRemovedEventArgs : EventArgs
    {
        public MonitorSiteRemovedEventArgs(
            string siteId)
        {
            SiteId = siteId;
        }

        public string SiteId { get; set; }
    }

    /// <summary>
    /// Unlike the other event data classes, the site ID is read-only once constructed.
    /// </summary>
    public class MonitorGlobalSiteChangedEventArgs : EventArgs
    {
        #region Constructors
        /// <summary>
        /// Ctor
        /// </summary>
        public MonitorGlobalSiteChangedEventArgs(
            string siteId)
        {
            m_SiteId = siteId;
        }
        #endregion

        #region Fields
        readonly string m_SiteId;
        #endregion

        #region Properties
        public string SiteId
        {
            get
            {
                return m_SiteId;
            }
        }
        #endregion
    }

    /// <summary>
    /// Parameters of the event informing about error of the client updating.
    /// </summary>
    public class MonitorClientUpdateErrorEventArgs : EventArgs
    {
        public MonitorClientUpdateErrorEventArgs(
            Guid clientId,
            string msg,
            Exception ex)
        {
            ClientId = clientId;
            Message = msg;
            // May be null when the failure is reported by message only; handlers should check
            // before reading it.
            ExceptionDetails = ex;
        }

#region Properties
        public Guid ClientId { get; set; }

        public string Message { get; set; }

        public Exception ExceptionDetails { get; set; }
#endregion
    }

    /// <summary>
    /// Parameters of the event informing about errors the monitors reporting.
    /// </summary>
    public class MonitorReportingErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Both flags are stored exactly as passed in; this class does not check them against each
        /// other.
        /// </summary>
        public MonitorReportingErrorEventArgs(bool isMonitor, bool allNeedUpgrade)
        {
            IsMonitor = isMonitor;
            AllNeedUpgrade = allNeedUpgrade;
        }

        public bool IsMonitor { get; set; }
        public bool AllNeedUpgrade { get; set; }
    }

    /// <summary>
    /// Parameters of the event informing about all monitors connected.
    /// </summary>
    public class MonitorConnectedEventArgs : EventArgs
    {
        #region Constructors
        /// <summary>
        /// Hands handlers the manager of the monitor that connected, not a copy of its details.
        /// </summary>
        public MonitorConnectedEventArgs(WcfDorveTiaClientManager monitor)
        {
            Monitor = monitor;
        }
        #endregion

        #region Properties
        public WcfDorveTiaClientManager Monitor { get; set; }
        #endregion
    }
}
