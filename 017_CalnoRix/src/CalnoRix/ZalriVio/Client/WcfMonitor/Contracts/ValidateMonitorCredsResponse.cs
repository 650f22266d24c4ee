using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.WcfMonitor.Contracts
{
    /// <summary>
    /// The monitor's answer to a credentials validation.
    /// </summary>
    [DataContract]
    public class ValidateMonitorCredsResponse : MonitorBaseResponse
    {
    }
}
