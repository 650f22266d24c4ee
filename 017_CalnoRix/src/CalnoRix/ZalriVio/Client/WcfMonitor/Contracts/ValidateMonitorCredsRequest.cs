using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.WcfMonitor.Contracts
{
    /// <summary>
    /// Asks the monitor to validate its credentials.
    /// </summary>
    [DataContract]
    public class ValidateMonitorCredsRequest : MonitorBaseRequest
    {
    }
}
