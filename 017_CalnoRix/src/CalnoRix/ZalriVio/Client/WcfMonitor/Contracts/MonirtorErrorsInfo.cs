/*
 * Gathers error state into one serializable contract: a bit-flag integer, flags for proxy,
 * certificate, trust, primary-domain and credential-sync problems, the details each needs, and the
 * full error list.
 */
using CalnoRix.Communication;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.WcfMonitor.Contracts
{
    [DataContract]
    public class MonirtorErrorsInfo
    {
        public MonirtorErrorsInfo()
        {
            // These collections start empty only when the object is built in code, because
            // deserialization does not run this constructor.
            AllErrors = new List<ErrorInfo>();
            FailedToSyncCreds = new List<string>();
            CertificatesToApprove = new Collection<CertificateInfo>();
        }

        /// <summary>
        /// Only this integer goes over the wire; the typed Errors view below is worked out from it.
        /// </summary>
        [DataMember]
        public int ErrorFlags { get; set; }

        public eErrorStatus Errors
        {
            // A direct cast keeps every bit, so combined flags or values that no enum member names
            // come through unchanged.
            get { return (eErrorStatus)ErrorFlags; }
        }

        [DataMember]
        public bool HasProxyError { get; set; }

        [DataMember]
        public ProxySettings ProxySettings { get; set; }

        [DataMember]
        public bool HasCertificateError { get; set; }

        [DataMember]
        public Collection<CertificateInfo> CertificatesToApprove { get; set; }

        [DataMember]
        public bool HasTrustError { get; set; }

        [DataMember]
        public List<ErrorInfo> AllErrors { get; set; }

        [DataMember]
        public List<string> FailedToSyncCreds { get; set; }

        [DataMember]
        public bool HasPrimaryDomainError { get; set; }

        [DataMember]
        public bool HasCredsSyncError { get; set; }
    }
}
