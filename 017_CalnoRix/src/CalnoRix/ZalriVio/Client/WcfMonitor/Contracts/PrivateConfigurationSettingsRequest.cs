using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.WcfMonitor.Contracts
{
    /// <summary>
    /// Reads or replaces the monitor's private settings.
    /// </summary>
    [DataContract]
    public class PrivateConfigurationSettingsRequest : MonitorBaseRequest
    {
        [DataMember]
        public PrivateConfigurationSettings Settings { get; set; }
    }
}
