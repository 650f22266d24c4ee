/*
 * Carries one continual query result's identifiers, tokens and progress percentage in a form that
 * DataContract, protobuf-net (fields 1 to 5) and Json.NET can all serialize. JSON output holds
 * only QueryTokens and Percentage, because the three ID properties are excluded from Json.NET.
 */
using Newtonsoft.Json;
using ProtoBuf;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ClusterGateway.Model;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery.Contracts
{
    [DataContract]
    [ProtoContract]
    public class SerializableContinualQueryResult : IContinualQueryResult
    {
        /// <summary>
        /// Protobuf field numbers fix the wire layout, so renumbering any member breaks exchange
        /// with peers using the current numbers.
        /// </summary>
        [DataMember]
        [JsonIgnore]
        [ProtoMember(1)]
        public string PartitionID { get; set; }


        [DataMember]
        [ProtoMember(2)]
        public IReadOnlyCollection<string> QueryTokens { get; set; }

        [DataMember]
        [ProtoMember(3)]
        [JsonIgnore]
        public string QueryID { get; set; }

        [DataMember]
        [ProtoMember(4)]
        [JsonIgnore]
        public string DriverID { get; set; }

        [DataMember]
        [ProtoMember(5)]
        public double Percentage { get; set; }

        public override string ToString()
        {
            return "PartitionID=" + PartitionID + " QueryTokens=" + QueryID + " QueryID=" + QueryID + " DriverId=" + DriverID;
        }
    }
}
