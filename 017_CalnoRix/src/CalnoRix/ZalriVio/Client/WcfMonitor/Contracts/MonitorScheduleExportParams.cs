using CalnoRix.ZalriVio.Security;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.WcfMonitor.Contracts
{
    /// <summary>
    /// Where the monitor writes its scheduled report exports, and the key chain item (with its
    /// user and password) it writes them as.
    /// </summary>
    [DataContract]
    public class MonitorScheduleExportParams
    {
        [DataMember]
        public string Path { get; set; }

        [DataMember]
        public string KeyChainId { get; set; }

        [DataMember]
        public string FriendlyName { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string UserDomainFQDN { get; set; }

        [DataMember]
        public PasswordString Password { get; set; }
    }
}
