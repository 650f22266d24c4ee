/*
 * Declares the data contracts that the monitor WCF service exchanges. They cover fetching console
 * credentials, listing assigned and outbound-disconnected sources, reporting activity, running
 * auto remediation and clearing errors, plus the small info records these messages carry. Only
 * properties marked DataMember are serialized. Every response derives from MonitorBaseResponse and
 * so carries that base's members too. The assigned-sources and outbound-disconnected-sources
 * requests are the only requests that do not derive from MonitorBaseRequest.
 */
using CalnoRix.Communication;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.WcfMonitor.Contracts
{
    [DataContract]
    public class GetCredentialsForConsoleRequest : MonitorBaseRequest
    {
        [DataMember]
        public List<string> CredentialKeys { get; set; }
        [DataMember]
        public bool IsMonitorShared { get; set; }
    }
    
    [DataContract]
    public class GetCredentialsForConsoleResponse : MonitorBaseResponse
    {
        /// <summary>
        /// Starts Creds as an empty list so code building a response can add items directly.
        /// DataContractSerializer does not run constructors when reading, so a received response
        /// gets Creds only from the message.
        /// </summary>
        public GetCredentialsForConsoleResponse()
        {
            Creds = new List<MonitorKeyChainItem>();
        }

        [DataMember]
        public List<MonitorKeyChainItem> Creds { get; set; }
    }

    [DataContract]
    public class AssignedSourceInfo
    {
        [DataMember]
        public string MonitorGuidId { get; set; }
        [DataMember]
        public string SourceGuid { get; set; }
    }

    [DataContract]
    public class OutboundDisconnectedSourcesInfo
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string SourceId { get; set; }
    }

    [DataContract]
    public class OutboundDisconnectedSourcesRequest
    {
        [DataMember]
        public string SiteId { get; set; }
    }

    /// <summary>
    /// Has no members, so this request carries no parameters of its own.
    /// </summary>
    [DataContract]
    public class AssignedSourcesRequest
    {
    }

    [DataContract]
    public class AssignedSourcesResponse : MonitorBaseResponse
    {
        [DataMember]
        public IList<AssignedSourceInfo> Sources { get; set; }
    }

    [DataContract]
    public class OutboundDisconnectedSourcesResponse : MonitorBaseResponse
    {
        [DataMember]
        public IList<OutboundDisconnectedSourcesInfo> Sources { get; set; }
    }

    /// <summary>
    /// Has no data members, so the Info property of the request and response below serializes as an
    /// empty element.
    /// </summary>
    [DataContract]
    public class ActivityInfo
    {

    }

    [DataContract]
    public class ActivityInfoRequest : MonitorBaseRequest
    {
        [DataMember]
        public ActivityInfo Info { get; set; }
    }

    [DataContract]
    public class ActivityInfoResponse : MonitorBaseResponse
    {
        [DataMember]
        public ActivityInfo Info { get; set; }
    }

    [DataContract]
    public class AutoRemediationRequest : MonitorBaseRequest
    {
        [DataMember]
        public IEnumerable<MonitorDomainIdentity> MonitorDomainIdentities { get; set; }
        [DataMember]
        public IDictionary<string, ProxySettings> ProxySettingsBySite { get; set; }
        [DataMember]
        public bool ShouldSyncCreds { get; set; }
        [DataMember]
        public IEnumerable<MonitorKeyChainItem> MonitorKeyChainItems { get; set; }
        [DataMember]
        public IEnumerable<MonitorKeyChainItem> UpToDateFailedToSyncCreds { get; set; }
        [DataMember]
        public Guid OrgId { get; set; }
        [DataMember]
        public string SiteId { get; set; }
    }

    [DataContract]
    public class AutoRemediationResponse : MonitorBaseResponse
    {

    }

    [DataContract]
    public class CertificateInfo
    {
        [DataMember]
        public string Issuer { get; set; }
        [DataMember]
        public Guid CertificateErrorId { get; set; }
    }

    [DataContract]
    public class CleanErrorsRequest : MonitorBaseRequest
    {
        [DataMember]
        public List<Guid> ErrorsToRemove { get; set; }
    }
}
