using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Communication.Data
{
    /// <summary>
    /// Asks an agent for the state of one Windows service on its computer, by service name.
    /// </summary>
    [DataContract]
    public class GetServiceStatusRequest
    {
        [DataMember]
        public string ServiceName { get; set; }
    }
}
