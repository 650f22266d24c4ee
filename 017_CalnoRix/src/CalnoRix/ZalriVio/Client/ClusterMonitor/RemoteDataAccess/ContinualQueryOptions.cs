/*
 * Carries the settings for a continual query as one contract that DataContract, protobuf-net or
 * Newtonsoft JSON serialisation can carry. Most members start with defaults, so a caller sets only
 * what differs, and ToString gives the JSON form for display or logging.
 */
using Newtonsoft.Json;
using ProtoBuf;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery.TokenGenerator;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    [DataContract]
    [ProtoContract]
    public class ContinualQueryOptions
    {
        /// <summary>
        /// The ProtoMember numbers 1 to 10 are each member's identity on the wire; renumbering one
        /// breaks reading data written with the old numbers.
        /// </summary>
        [DataMember]
        [ProtoMember(1)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public QueryToken queryToken { get; set; }

        /// <summary>
        /// Int and bool members can never be null, so the Ignore setting never drops them and JSON
        /// always includes them, defaults such as 3000 here included.
        /// </summary>
        [DataMember]
        [ProtoMember(2)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int firstResultDelay { get; set; } = 3000;

        [DataMember]
        [ProtoMember(3)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int collectInterval { get; set; } = 30000;

        [DataMember]
        [ProtoMember(4)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int ttlSeconds { get; set; } = 120;

        [DataMember]
        [ProtoMember(5)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string driverId { get; set; } = null;

        [DataMember]
        [ProtoMember(6)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int retrySeconds { get; set; } = 30;

        [DataMember]
        [ProtoMember(7)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool forceQuery { get; set; } = true;

        [DataMember]
        [ProtoMember(8)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public ContinualQueryAction action { get; set; }

        [DataMember]
        [ProtoMember(9)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int maxCacheAgeInSeconds { get; set; } = 120;

        [DataMember]
        [ProtoMember(10)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string queryId { get; set; } = null;

        public override string ToString()
        {
            // Null strings such as driverId and queryId are left out of this string.
            return JsonConvert.SerializeObject(this);
        }
    }
}
