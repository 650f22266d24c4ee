using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.AgentsManagement
{
    /// <summary>
    /// Hands an agent the connection options it is to work under from now on.
    /// </summary>
    [DataContract]
    public class AgentConnectionOptionsRequest
    {
        [DataMember]
        public AgentConnectionOptions ConnectionOptions { get; set; }
    }
}
