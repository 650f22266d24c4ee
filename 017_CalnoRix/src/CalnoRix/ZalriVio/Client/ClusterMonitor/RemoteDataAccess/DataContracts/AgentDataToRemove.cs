/*
 * Describes one agent to remove: its ID, connection type, weight and configuration element. The
 * attributes on each property let JSON.NET, data-contract and protobuf-net serializers all carry
 * it.
 */
using Newtonsoft.Json;
using CalnoRix.ZalriVio;
using ProtoBuf;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts
{
    [ProtoContract]
    [DataContract]
    public class AgentDataToRemove
    {
        /// <summary>
        /// Protobuf tags 1 to 4 identify these fields in encoded data, so they must stay unique and
        /// unchanged.
        /// </summary>
        [ JsonProperty( PropertyName = "AgentID" )]
        [DataMember]
        [ProtoMember(1)]
        public string AgentID { get; set; }
        
        [ProtoMember(2)]
        [DataMember]
        [JsonProperty(PropertyName = "ConnectionType")]
        public ConnectionType ConnectionType { get; set; }

        [DataMember]
        [JsonProperty( PropertyName = "Weight" )]
        [ProtoMember(3)]
        public double Weight { get; set; }
        
        [JsonProperty(PropertyName = "AgentConfigurationElement")]
        [DataMember]
        [ProtoMember(4)]
        public cuTreeItem AgentConfigurationElement { get; set; }
    }
}
