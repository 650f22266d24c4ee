/*
 * Request and response contracts for resolving credentials: the request adds keychain items and an
 * origin, and the response adds nothing.
 */
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.WcfMonitor.Contracts
{
    [DataContract]
    public class ResolveCredentialsRequest : MonitorBaseRequest
    {
        [DataMember]
        public Collection<MonitorKeyChainItem> MonitorKeyChainItems { get; set; }

        [DataMember]
        public string Origin { get; set; }
    }

    [DataContract]
    public class ResolveCredentialsResponse : MonitorBaseResponse
    {
    }
}
