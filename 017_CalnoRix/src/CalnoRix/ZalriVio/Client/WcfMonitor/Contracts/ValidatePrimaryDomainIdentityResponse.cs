using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.WcfMonitor.Contracts
{
    /// <summary>
    /// The monitor's answer to ValidatePrimaryDomainIdentityRequest; its data comes from
    /// MonitorBaseResponse.
    /// </summary>
    [DataContract]
    public class ValidatePrimaryDomainIdentityResponse : MonitorBaseResponse
    {
    }
}
