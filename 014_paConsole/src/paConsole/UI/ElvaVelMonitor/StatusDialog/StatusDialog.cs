/*
 * Holds the rows and summary shown in a monitor status dialog, built from raw agent and connection
 * states. MonitorAgentStatus turns a state into display text: it picks an image index, converts
 * the "since" time to local time, and adds a note to the error text when the agent and monitor
 * versions disagree. Its Update method copies every public property from a newer instance by
 * reflection and raises PropertyChanged for each one, so a bound row can refresh in place instead
 * of being replaced. MonitorStatusResponse gathers these rows with MonitorStatus messages, a
 * MonitorStatusSummary, license data, counts and error flags. Its constructor creates empty lists
 * and a login object, so callers can add to them without null checks.
 */
using LicenseWS;
using Newtonsoft.Json;
using paClient.Core.Common;
using paCommon.Core;
using paConsole.UI.ElvaVelLicenseManagement;
using paConsole.UI.TreeViews;
using CalnoRix;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.ZalriVio.Client.WcfMonitor.WcfClient;
using CalnoRix.ZalriVio.Diagnostics;
using CalnoRix.ZalriVio.Store;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Management;
using System.Management.Instrumentation;
using System.ServiceModel;
using System.Threading;
using System.Windows.Forms;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels;

namespace paConsole.UI.ElvaVelMonitor.StatusDialog
{
    /// <summary>
    /// Representing a monitor agent (Computer) status
    /// </summary>
    public class MonitorAgentStatus : INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Index into the repository tree image list. The constructors set it from the client state
        /// or the extension connection state, and it stays 0 when no branch applies.
        /// </summary>
        private int imgIndexField;
        private string computerNameField;
        private string connectionTypeField;
        private string statusField;
        private string sinceField;
        private string lastErrorField;
        /// <summary>
        /// The DateTime form of the "since" value. The constructors always store it in local time,
        /// while Since keeps the caller's string as given.
        /// </summary>
        private DateTime dtSinceField;

        #endregion

        #region Properties

        public int Img
        {
            get
            {
                return imgIndexField;
            }
            set { imgIndexField = value; }
        }


        public string ComputerName
        {
            get { return computerNameField; }
            set { computerNameField = value; }
        }

        public string ConnectionType
        {
            get { return this.connectionTypeField; }
            set { this.connectionTypeField = value; }
        }


        public string Status
        {
            get { return this.statusField; }
            set { this.statusField = value; }
        }

        public string Since
        {
            get { return this.sinceField; }
            set { this.sinceField = value; }
        }

        public string LastError
        {
            get { return this.lastErrorField; }
            set { this.lastErrorField = value; }
        }

        public DateTime DtSince
        {
            get { return this.dtSinceField; }
            set { this.dtSinceField = value; }
        }
        /// <summary>
        /// None for computer agent rows. Extension connection rows get the type passed by the
        /// caller.
        /// </summary>
        public eEntityType EntityType { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Builds a row for a computer agent. The image comes from the client state, Status is the
        /// enum name, and EntityType is None.
        /// </summary>
        public MonitorAgentStatus(string computerName, CalnoRix.ZalriVio.eClientState status, string startTime, string details, DateTime dtSince, CalnoRix.ZalriVio.ConnectionType connectionType, Version agentVersion, Version monitorVersion)
        {
            ComputerName = computerName;
            ConnectionType = GetConnectionTypeDescription(connectionType, monitorVersion);
            Img = RepositoryTreeImages.GetMachineImageByState(status);
            Status = status.ToString();
            LastError = ProcessMessage(computerName, details, connectionType, agentVersion, monitorVersion);
            // ToLocalTime treats a DateTime whose Kind is Unspecified as UTC and returns a Local
            // one unchanged, so callers should pass UTC or Local values.
            DtSince = dtSince.ToLocalTime();
            Since = startTime;
            EntityType = eEntityType.None;
        }

        /// <summary>
        /// Builds a row for an extension connection such as a hypervisor, XD site, cloud or
        /// NetScaler connection. The image depends on both the entity type and the connection
        /// state.
        /// </summary>
        public MonitorAgentStatus(string computerName, CalnoRix.ZalriVio.Client.InformationSources.ExtensionConnectionState state, string startTime, string details,
            ExtensionInfo Info, DateTime dtSince, eEntityType entityType, CalnoRix.ZalriVio.ConnectionType connectionType, Version agentVersion, Version monitorVersion)
        {
            ComputerName = computerName;
            ConnectionType = GetConnectionTypeDescription(connectionType, monitorVersion);
            SetImageByEntityType(state, Info, entityType);

            // Uses the enum's Description() when it is non-empty, and otherwise falls back to the
            // enum name.
            Status = string.IsNullOrEmpty(state.Description()) ? state.ToString() : state.Description();
            LastError = ProcessMessage(computerName, details, connectionType, agentVersion, monitorVersion);
            DtSince = dtSince.ToLocalTime();
            Since = startTime;
            EntityType = entityType;
        }

        /// <summary>
        /// Chooses Img from the entity type. A null Info is replaced with a default ExtensionInfo,
        /// so the Horizon checks below can read its members without a null check. Any other entity
        /// type, including None, leaves Img unchanged at 0.
        /// </summary>
        private void SetImageByEntityType(ExtensionConnectionState state, ExtensionInfo Info, eEntityType entityType)
        {
            if (Info == null)
            {
                Info = new ExtensionInfo();
            }
            if (entityType == eEntityType.Hypervisor)
            {
                Img = RepositoryTreeImages.GetHConnectionImageIndex(state, Info.ExtensionTypes, false);
            }
            else if (entityType == eEntityType.XDSite)
            {
                // The Horizon flag is true only when ExtensionTypes equals Horizon exactly.
                Img = RepositoryTreeImages.GetXDSiteImageIndex(state, Info.ExtensionTypes == ExtensionTypes.Horizon, Info.IsHorizonStandard);
            }
            else if (entityType == eEntityType.AWSConnection)
            {
                Img = RepositoryTreeImages.GetAWSConnectionImageIndex(state);
            }
            else if (entityType == eEntityType.AzureConnection)
            {
                Img = RepositoryTreeImages.GetAzureConnectionImageIndex(state);
            }
            else if (entityType == eEntityType.NetScaler)
            {
                Img = RepositoryTreeImages.GetNetScalerConnectionImageIndex(state);
            }
        }
        #endregion

        #region INotifyPropertyChanged
        /// <summary>
        /// The property setters never raise this event. It is raised only from Update, once for
        /// each copied property.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <param name="propName"></param>
        private void NotifyPropertyChanged(string propName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }
        #endregion

        /// <summary>
        /// update self properties according to param
        /// </summary>
        /// <param name="update"></param>
        public void Update(MonitorAgentStatus update)
        {
            // A null update leaves the row unchanged and raises no events.
            if (update == null)
                return;
            // Copies each public property found on update's runtime type, including Img,
            // EntityType and DtSince. Every one is overwritten, even when the value is the same.
            foreach (System.Reflection.PropertyInfo currentProperty in update.GetType().GetProperties())
            {
                object currentValue = currentProperty.GetValue(update, null);
                currentProperty.SetValue(this, currentValue, null);////this is how you assign
                // Raised after every assignment, so a listener gets one notification per property
                // on each Update, whether or not the value changed.
                this.NotifyPropertyChanged(currentProperty.Name);
            }
        }

        /// <summary>
        /// Return description based on connection type
        /// </summary>
        /// <param name="connectionType"></param>
        /// <returns></returns>
        private string GetConnectionTypeDescription(CalnoRix.ZalriVio.ConnectionType connectionType, Version monitorVersion)
        {
            // Inbound and Outbound map to their names. Any other value depends on the monitor
            // version: "N/A" when the version is at or above the minimum that supports outbound
            // connections, and "Inbound" when it is below.
            switch (connectionType)
            {
                case CalnoRix.ZalriVio.ConnectionType.Inbound:
                    return "Inbound";
                case CalnoRix.ZalriVio.ConnectionType.Outbound:
                    return "Outbound";
                default:

                    // The condition reads "not below the minimum", so a version exactly equal to
                    // the minimum also yields "N/A".
                    if (!(monitorVersion < CalnoRix.ZalriVio.Utils.MinimumOutboundConnectionSupportedServerVersion))
                    {
                        return "N/A";
                    }
                    return "Inbound";


            }
        }

        /// <summary>
        /// return processed messages to show in monitor status based on agent version
        /// </summary>
        /// <param name="computerName"></param>
        /// <param name="details"></param>
        /// <param name="connectionType">ConectionType</param>
        /// <param name="agentVersion">Agent version</param>
        /// <param name="monitorVersion">Monitor version</param>
        /// <returns>detail string</returns>
        private string ProcessMessage(string computerName, string details, CalnoRix.ZalriVio.ConnectionType connectionType, Version agentVersion, Version monitorVersion)
        {

            // Details equal to the computer name, ignoring case, are dropped. For "PC01" with
            // details "pc01", the result starts from an empty string.
            details = string.Compare(details, computerName, true) == 0 ? string.Empty : details;

            string msg = string.Empty;
            // With no agent version, no validation runs and msg stays empty, so the details are
            // returned as they are.
            if (agentVersion != null)
            {
                var status = VersionValidation.ValidateAgentVersion(agentVersion, connectionType, monitorVersion);
                // Only these three outcomes add a note. Any other status from ValidateAgentVersion
                // leaves msg empty.
                if (status == AgentVersionStatus.VersionHigher || status == AgentVersionStatus.MajorVersionMismatch || status == AgentVersionStatus.MinorVersionMismatch)
                {
                    // A higher agent version gets an informational note. A major or minor mismatch
                    // gets the shorter mismatch text.
                    if (status == AgentVersionStatus.VersionHigher)
                    {
                        msg = string.Format("INFO: Agent version {0} is higher than monitor version {1}. Supported for outbound agents only. Resolve this version mismatch if agent is used for inbound connectivity from the monitor or console", agentVersion, monitorVersion);
                    }
                    else
                    {
                        msg = string.Format("Version mismatch. Agent version: {0}, Monitor version: {1}", agentVersion, monitorVersion);
                    }
                }
            }


            // Merges the version note into the details. With details "Timeout" and a mismatch
            // between agent version 1.2 and monitor version 1.3, the result is "Timeout. Version
            // mismatch. Agent version: 1.2, Monitor version: 1.3". If the details already contain
            // the note, nothing is added again. An empty msg is always contained, so in that case
            // the details come back unchanged.
            if (string.IsNullOrEmpty(details))
            {
                details = msg;
            }
            else if (!details.Contains(msg))
            {
                details += ". " + msg;
            }
            return details;
        }
    }

    #region MonitorStatus

    /// <summary>
    /// Representing a monitor status
    /// </summary>
    public class MonitorStatus
    {
        #region Fields

        string messageField;
        string timeStampField;
        /// <summary>
        /// The constructor sets this to false, and nothing in this class changes it.
        /// </summary>
        private bool utcConvertedField;
        #endregion


        #region Properties

        public string Message
        {
            get { return this.messageField; }
            set { this.messageField = value; }
        }

        public string TimeStamp
        {
            get { return this.timeStampField; }
            set { this.timeStampField = value; }
        }

        public bool UtcConverted
        {
            get { return utcConvertedField; }
            set { utcConvertedField = value; }
        }


        #endregion

        #region Constructor

        public MonitorStatus(string message, string timeStamp)
        {
            // While AlertsFactory.Current reports its penalty flag, every MonitorStatus built gets
            // a suffix saying incident reporting is suspended, together with the flag's since
            // value.
            if (AlertsFactory.Current.IncidentsDispatcherPanelty)
            {
                message = $"{message} Incident reporting suspended - daily limit exceeded since {AlertsFactory.Current.IncidentsDispatcherPaneltySince}.";
            }
            Message = message;
            TimeStamp = timeStamp;
            
            // Each new status starts out marked as not converted.
            UtcConverted = false;
        }
        #endregion
    }
    #endregion

    #region MonitorStatusResponse
    /// <summary>
    /// Aggregates everything the status dialog shows for one monitor query: summary, message list,
    /// agent rows, license and restrictions, login info, connection counts and error or certificate
    /// flags. Only the lists and LoginInfo get values in the constructor. Every other member keeps
    /// its default (null, 0 or false) until a caller sets it.
    /// </summary>
    public class MonitorStatusResponse
    {
        #region Fields

        private MonitorStatusSummary summaryField;
        private List<MonitorStatus> statusField;
        private List<MonitorAgentStatus> agentStatusField;
        private License.WS.Shared.DataContracts.LicenseInfo _license;
        private LicenseRestrictions _restrictions;
        private LoginInfoResponse loginInfo;
        /// <summary>
        /// The Connected* counts and the *Count fields below are separate values. Each is set
        /// independently, and nothing here links one group to the other.
        /// </summary>
        private int connectedAgentsValue;
        private int connectedOutboundAgentsValue;
        private int connectedResourcesValue;
        private int connectedHypervisorsValue;
        private int connectedXDSitesValue;
        private int connectedCloudsValue;
        private int connectedNetScalersValue;
        /// <summary>
        /// HasErrors, ExceptionData, HasConnectionFailure and HasCertificateError are plain values
        /// that callers set. Nothing in this class derives one from another.
        /// </summary>
        private bool hasErrors;
        private ExceptionDetail exceptionData;
        private bool hasConnectionFailure;
        private bool hasCertificateError;
        /// <summary>
        /// Stays null unless a caller assigns it. The constructor does not create this collection.
        /// </summary>
        private Collection<CertificateInfo> _certificatesToApprove;
        private int _computerCount;
        private int _hypervisorConnectionCount;
        private int _XDSiteConnectionCount;
        private int _CloudConnectionCount;
        private int _NetScalerConnectionCount;
        private int _excludedHypervisorsCount;
        #endregion

        #region Properties
        public MonitorStatusSummary Summary
        {
            get { return summaryField; }
            set { summaryField = value; }
        }

        public List<MonitorStatus> Status
        {
            get { return statusField; }
            set { statusField = value; }
        }

        public List<MonitorAgentStatus> AgentStatus
        {
            get { return agentStatusField; }
            set { agentStatusField = value; }
        }

        /// <summary>
        /// holds the license information
        /// </summary>
        public License.WS.Shared.DataContracts.LicenseInfo License
        {
            get { return _license; }
            set { _license = value; }
        }
        /// <summary>
        /// holds the license restrictions conectivity info
        /// </summary>
        public LicenseRestrictions Restrictions
        {
            get { return _restrictions; }
            set { _restrictions = value; }
        }
        public LoginInfoResponse LoginInfo
        {
            get { return this.loginInfo; }
            set { this.loginInfo = value; }
        }

        public int ConnectedAgents
        {
            get { return this.connectedAgentsValue; }
            set { this.connectedAgentsValue = value; }
        }
        public int ConnectedOutboundAgents
        {
            get { return this.connectedOutboundAgentsValue; }
            set { this.connectedOutboundAgentsValue = value; }
        }

        public int ConnectedResources
        {
            get { return this.connectedResourcesValue; }
            set { this.connectedResourcesValue = value; }
        }
        public int ConnectedHypervisors
        {
            get { return this.connectedHypervisorsValue; }
            set { this.connectedHypervisorsValue = value; }
        }
        public int ConnectedXDSites
        {
            get { return this.connectedXDSitesValue; }
            set { this.connectedXDSitesValue = value; }
        }
        public int ConnectedClouds
        {
            get { return this.connectedCloudsValue; }
            set { this.connectedCloudsValue = value; }
        }
        public int ConnectedNetScalers
        {
            get { return this.connectedNetScalersValue; }
            set { this.connectedNetScalersValue = value; }
        }
        public bool HasErrors
        {
            get { return this.hasErrors; }
            set { this.hasErrors = value; }
        }
        public ExceptionDetail ExceptionData
        {
            get { return exceptionData; }
            set { exceptionData = value; }
        }

        public bool HasConnectionFailure
        {
            get { return hasConnectionFailure; }
            set { hasConnectionFailure = value; }
        }
        public bool HasCertificateError
        {
            get { return hasCertificateError; }
            set { hasCertificateError = value; }

        }
        public Collection<CertificateInfo> CertificatesToApprove
        {
            get => _certificatesToApprove;
            set => _certificatesToApprove = value;
        }
        public int ComputerCount
        {
            get =>  _computerCount;
            set =>  _computerCount = value;
        }

        public int HypervisorConnectionCount
        {
            get => _hypervisorConnectionCount;
            set => _hypervisorConnectionCount = value;
        }

        public int XDSiteConnectionCount
        {
            get => _XDSiteConnectionCount;
            set => _XDSiteConnectionCount = value;
        }

        public int CloudConnectionCount
        {
            get => _CloudConnectionCount;
            set => _CloudConnectionCount = value;
        }

        public int NetScalerConnectionCount
        {
            get => _NetScalerConnectionCount;
            set => _NetScalerConnectionCount = value;
        }

        public int ExcludedHypervisorsCount
        {
            get => _excludedHypervisorsCount;
            set => _excludedHypervisorsCount = value;
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Creates empty lists and a fresh LoginInfoResponse, so code that fills the response can
        /// call Add and read LoginInfo right away.
        /// </summary>
        public MonitorStatusResponse()
        {
            Status = new List<MonitorStatus>();
            AgentStatus = new List<MonitorAgentStatus>();
            LoginInfo = new LoginInfoResponse();
        }
        #endregion
    }
    #endregion

    #region MonitorStatusSummary
    /// <summary>
    /// Header values for the dialog's summary area. All are supplied through the constructor and
    /// stored exactly as given.
    /// </summary>
    public class MonitorStatusSummary
    {
        #region Fields

        string serverName;
        string status;
        string connectivity;
        string loginStatusValue;
        string activeLisence;
        /// <summary>
        /// Stored from the constructor argument. This class does not compute it.
        /// </summary>
        bool connectedToPreferredServer;
        string _monitorVersion;

        /// <summary>
        /// Uploader state from the WCF monitor contracts. It is kept as the object passed in, not
        /// converted to text.
        /// </summary>
        private CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.UploaderStatus _uploaderStatus;
        #endregion

        #region Properties

        public string ServerName
        {
            get { return this.serverName; }
            set { this.serverName = value; }
        }

        public string Status
        {
            get { return this.status; }
            set { this.status = value; }
        }

        public string Connectivity
        {
            get { return this.connectivity; }
            set { this.connectivity = value; }
        }

        public string loginStatus
        {
            get { return this.loginStatusValue; }
            set { this.loginStatusValue = value; }
        }

        public string ActiveLisence
        {
            get { return this.activeLisence; }
            set { this.activeLisence = value; }
        }
        public bool ConnectedToPreferredServer
        {
            get { return connectedToPreferredServer; }
            set { connectedToPreferredServer = value; }
        }
        public string MonitorVersion
        {
            get { return _monitorVersion; }
            set { _monitorVersion = value; }
        }
        public CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.UploaderStatus UploaderSummary
        {
            get { return _uploaderStatus; }
            set { _uploaderStatus = value; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Copies each argument into its property without validation. Null strings and a null
        /// uploader summary are stored as they are.
        /// </summary>
        public MonitorStatusSummary(string serverName, string status, string connectivity, string loginStatus, string lisence, bool connectedToPreferredServer, string monitorVersion, CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.UploaderStatus uploaderSummary)
        {
            this.ServerName = serverName;
            this.Status = status;
            this.Connectivity = connectivity;
            this.loginStatus = loginStatus;
            this.ActiveLisence = lisence;
            ConnectedToPreferredServer = connectedToPreferredServer;
            MonitorVersion = monitorVersion;
            UploaderSummary = uploaderSummary;
        }
        #endregion
    }
    #endregion
}
