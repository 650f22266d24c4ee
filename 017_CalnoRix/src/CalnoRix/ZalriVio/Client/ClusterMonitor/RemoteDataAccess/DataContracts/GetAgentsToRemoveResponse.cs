/*
 * Wraps the list of agents to remove in one response, with attributes letting JSON.NET,
 * data-contract and protobuf-net serializers all carry it.
 */
using Newtonsoft.Json;
using ProtoBuf;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts
{
    [ProtoContract]
    [DataContract]
    public class GetAgentsToRemoveResponse
    {
          [ProtoMember(1)]
          [DataMember]
          [JsonProperty(PropertyName = "AgentsListToRemove")]
          public List<AgentDataToRemove> AgentsListToRemove {get; set;}
      }
}
