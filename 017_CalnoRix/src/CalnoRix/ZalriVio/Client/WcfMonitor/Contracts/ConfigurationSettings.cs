/*
 * Data contract carrying two settings: a UseCloudServices flag and a local server URI.
 */
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.WcfMonitor.Contracts
{
    [DataContract]
    public class ConfigurationSettings
    {
        [DataMember]
        public bool UseCloudServices { get; set; }
        
        [DataMember]
        public string LocalServerURI { get; set; }
    }
}
