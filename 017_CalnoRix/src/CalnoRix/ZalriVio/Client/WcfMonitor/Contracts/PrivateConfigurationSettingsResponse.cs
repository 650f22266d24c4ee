using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.WcfMonitor.Contracts
{
    /// <summary>
    /// The monitor's private settings.
    /// </summary>
    [DataContract]
    public class PrivateConfigurationSettingsResponse : MonitorBaseResponse
    {
        [DataMember]
        public PrivateConfigurationSettings Settings { get; set; }
    }
}
