using CalnoRix.ZalriVio.Client.WcfMonitor.BL;
using System;
using System.Collections.ObjectModel;
using System.Data.Common;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.WcfMonitor.Contracts {
  using CalnoRix.Communication;
  using System.CodeDom;
  using System.Runtime.Serialization;

  /// <summary>
  /// Basic information regarding the Console's login
  /// </summary>
  [DataContract]
  public class GeneralLoginInfo {
    /// <summary>
    /// Kept public and parameterless so callers can build the object and set members one by one
    /// before sending.
    /// </summary>
    public GeneralLoginInfo() {
    }

    /// <summary>
    /// The organization ID
    /// </summary>
    [DataMember]
    public Guid OrganizationId { get; set; }
    /// <summary>
    /// Is the console logged in with online accounts
    /// </summary>
    [DataMember]
    public bool IsOnlineMode { get; set; }
    /// <summary>
    /// True if an offline file is required
    /// </summary>
    [DataMember]
    public bool OfflineFileRequired { get; set; }
    /// <summary>
    /// The date and time stamp of the last successful login
    /// </summary>
    [DataMember]
    public string LastLogin { get; set; }
    /// <summary>
    /// Carries the same login moment as LastLogin in typed form; both are sent, so a sender should
    /// fill them consistently.
    /// </summary>
    [DataMember]
    public DateTime LastLoginDateTime { get; set; }
    /// <summary>
    /// The monitor account who is at use
    /// </summary>
    [DataMember]
    public string MonitorAccountName { get; set; }
    /// <summary>
    /// The monitor program version
    /// </summary>
    [DataMember]
    public string MonitorVersion { get; set; }
    /// <summary>
    /// Check if Scanning to Private cloud is to be used
    /// </summary>
    [DataMember]
    public bool IsPrivateCloud { get; set; }

    /// <summary>
    /// True if there is an indication that the Monitor is still using the old proxy information
    /// </summary>
    [DataMember]
    public bool ProxyProblem { get; set; }
  }

  /// <summary>
  /// Represents a request for basic login information from the monitor service
  /// </summary>
  [DataContract]
  public class GetLoginInfoRequest : MonitorBaseRequest {
  }

  /// <summary>
  /// Represents a request to set basic login information from the monitor service
  /// </summary>
  [DataContract]
  public class SetLoginInfoRequest : MonitorBaseRequest {
    /// <summary>
    /// Null leaves the service nothing to apply.
    /// </summary>
    [DataMember]
    public GeneralLoginInfo LoginInfo { get; set; }
  }

  /// <summary>
  /// Represents a reply to a request for basic login information from the monitor service
  /// </summary>
  [DataContract]
  public class LoginInfoResponse : MonitorBaseResponse {
    /// <summary>
    /// May be null, so check before reading fields.
    /// </summary>
    [DataMember]
    public GeneralLoginInfo LoginInfo { get; set; }
  }

  /// <summary>
  /// Carries only the inherited ConsoleId.
  /// </summary>
  [DataContract]
  public class GetLoginSettingsRequest : MonitorBaseRequest {
  }

  [DataContract]
  public class SetLoginSettingsRequest : MonitorBaseRequest {
    /// <summary>
    /// Runs only for instances built in code, not for ones received over the wire.
    /// </summary>
    public SetLoginSettingsRequest() {
      // Starts with an empty collection so callers can add certificates without a null check;
      // deserialization fills members without running this constructor, so a received instance may
      // still hold null here.
      ApproveCertificates = new Collection<CertificateInfo>();
    }

    /// <summary>
    /// ProxySettings are applied only when this is true, letting a request approve certificates
    /// without touching the proxy.
    /// </summary>
    [DataMember]
    public bool SetProxySettings { get; set; }

    /// <summary>
    /// Ignored unless SetProxySettings is true.
    /// </summary>
    [DataMember]
    public ProxySettings ProxySettings { get; set; }

    /// <summary>
    /// Certificates listed here are sent for approval in the same call as any proxy change.
    /// </summary>
    [DataMember]
    public Collection<CertificateInfo> ApproveCertificates { get; set; }
  }

  /// <summary>
  /// Returns the proxy settings along with the common monitor status from the base response.
  /// </summary>
  [DataContract]
  public class LoginSettingsResponse : MonitorBaseResponse {
    [DataMember]
    public ProxySettings ProxySettings { get; set; }
  }

  /// <summary>
  /// A base class for all requests to the monitor
  /// </summary>
  [DataContract]
  public class MonitorBaseRequest {
    /// <summary>
    /// The identification of the requesting console
    /// </summary>
    [DataMember]
    public string ConsoleId { get; set; }
  }

  /// <summary>
  /// A base class for all responses from the monitor
  /// </summary>
  [DataContract]
  public class MonitorBaseResponse {

    /// <summary>
    /// The current monitor state
    /// </summary>
    [DataMember]
    public eMonitorStatus MonitorStatus { get; set; }

    /// <summary>
    /// If there are Errors, they will be saved here
    /// </summary>
    [DataMember]
    public MonirtorErrorsInfo MonitorErrorsInfo { get; set; }

    /// <summary>
    /// Number of resource connections the Monitor has
    /// </summary>
    [DataMember]
    public int ConnectedResources { get; set; }

    /// <summary>
    /// Number of agent connections the Monitor has
    /// </summary>
    [DataMember]
    public int ConnectedAgents { get; set; }

    /// <summary>
    /// Number of outbound agent connections the Monitor has
    /// </summary>
    [DataMember]
    public int ConnectedOutboundAgents { get; set; }

    /// <summary>
    /// Number of outbound extensions connections the Monitor has
    /// </summary>
    [DataMember]
    public int ConnectedOutboundExtensions { get; set; }

    /// <summary>
    /// Number of hypervisors connections the Monitor has
    /// </summary>
    [DataMember]
    public int ConnectedHypervisors { get; set; }

    /// <summary>
    /// Number of XenDesktop sites connections the Monitor has
    /// </summary>
    [DataMember]
    public int ConnectedXDSites { get; set; }

    /// <summary>
    /// Number of cloud connections the Monitor has
    /// </summary>
    [DataMember]
    public int ConnectedClouds { get; set; }

    /// <summary>
    /// Number of netscaler connections the Monitor has
    /// </summary>
    [DataMember]
    public int ConnectedNetScalers { get; set; }

    /// <summary>
    /// If its currently connected to the configurations
    /// </summary>
    [DataMember]
    public bool ConnectedToConfigurations { get; set; }

    /// <summary>
    /// The monitor version to communicate with
    /// </summary>
    [DataMember]
    public string MonitorVersion { get; set; }

    /// <summary>
    /// If nonzero, the console should show this as the critical error
    /// </summary>
    [DataMember]
    public short ErrorFlags { get; set; }

    /// <summary>
    /// If nonzero, the console should show this as the warning
    /// </summary>
    [DataMember]
    public short WarningFlags { get; set; }

    /// <summary>
    /// The status information from the Uploader
    /// </summary>
    [DataMember]
    public UploaderStatus UploaderSummary { get; set; }

    #region Public Properties

    /// <summary>
    /// True if the console should display the error
    /// </summary>
    public bool HasErrors {
      // HasErrors, HasWarnings and HasMessages carry no DataMember, so they are never serialized
      // and are recomputed on each side from the transmitted members.
      get {
        // Yields false whenever MonitorErrorsInfo is null, even if ErrorFlags is nonzero; a
        // response carrying flags must also carry the errors info object for the console to show
        // them.
        return (MonitorErrorsInfo == null) ? false : (this.ErrorFlags > 0);
      }
    }

    /// <summary>
    /// True if the console should display the warning
    /// </summary>
    public bool HasWarnings {
      get {
        // Same rule as HasErrors: needs MonitorErrorsInfo to be non-null, and a negative
        // WarningFlags value counts as no warning.
        return (MonitorErrorsInfo == null) ? false : (this.WarningFlags > 0);
      }
    }

    /// <summary>
    /// True if the console should display the messages
    /// </summary>
    public bool HasMessages {
      get {
        // Reads AllErrors.Count directly, so AllErrors itself must be non-null whenever
        // MonitorErrorsInfo is set, or this getter throws.
        return (MonitorErrorsInfo == null) ? false : (MonitorErrorsInfo.AllErrors.Count > 0);
      }
    }

    #endregion
  }
}
