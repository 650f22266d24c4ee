using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.OutboundExtensions.Contracts
{
    /// <summary>
    /// Asks the monitor that holds an agent's outbound connection to open a connection for one of
    /// the agent's extensions, on behalf of the monitor that needs it.
    /// </summary>
    [DataContract]
    public class EstablishOutboundConnectionForExtensionRequest
    {
        [DataMember]
        public string AgentComputerName { get; set; }

        [DataMember]
        public string AgentComputerId { get; set; }

        [DataMember]
        public string SourceMonitorFullName { get; set; }

        [DataMember]
        public string ExtensionId { get; set; }
    }
}
