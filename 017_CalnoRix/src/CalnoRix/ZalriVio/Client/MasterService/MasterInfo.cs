using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.MasterService
{
    /// <summary>
    /// Who the current master is: a monitor or a console, its description and its client id.
    /// </summary>
    [DataContract]
    public class MasterInfo
    {
        public MasterInfo(bool isMonitor, string description, string clientId)
        {
            IsMonitor = isMonitor;
            Description = description;
            ClientId = clientId;
        }

        [DataMember]
        public bool IsMonitor { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string ClientId { get; set; }
    }
}
