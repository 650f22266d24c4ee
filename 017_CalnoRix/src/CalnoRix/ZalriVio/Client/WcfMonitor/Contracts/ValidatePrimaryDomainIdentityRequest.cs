using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.WcfMonitor.Contracts
{
    /// <summary>
    /// Asks the monitor to check its primary domain identity; it carries only the members of
    /// MonitorBaseRequest.
    /// </summary>
    [DataContract]
    public class ValidatePrimaryDomainIdentityRequest : MonitorBaseRequest
    {
    }
}
