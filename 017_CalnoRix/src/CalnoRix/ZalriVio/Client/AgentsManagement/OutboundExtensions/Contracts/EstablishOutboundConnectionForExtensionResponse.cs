using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.OutboundExtensions.Contracts
{
    /// <summary>
    /// The id of the connection opened for the extension.
    /// </summary>
    [DataContract]
    public class EstablishOutboundConnectionForExtensionResponse
    {
        [DataMember]
        public string ConnectionId { get; set; }
    }
}
