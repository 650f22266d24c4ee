/*
 * Carries the timing figures, item counts, error text and round trip reported for one node of a
 * drilldown query. It carries both DataContract and protobuf-net attributes, so one object can be
 * written by either serializer.
 */
using System.Runtime.Serialization;
using ProtoBuf;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology.Datastructures;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders.NodeIterators
{
    [DataContract, ProtoContract]
    public class ProfilingInfo
    {
        /// <summary>
        /// The ProtoMember numbers 1 to 12 are the protobuf field tags, and each must stay unique.
        /// Renumbering or reusing a tag makes data serialized under the old numbers decode into the
        /// wrong property.
        /// </summary>
        [DataMember, ProtoMember(1)]
        public string NodeId { get; set; }

        [DataMember, ProtoMember(2)]
        public double RelativeStartAt { get; set; }
        [DataMember, ProtoMember(3)]
        public double GetPermissionsTime { get; set; }
        [DataMember, ProtoMember(4)]
        public double FilterPermissionsTime { get; set; }
        [DataMember, ProtoMember(5)]
        public double ScannDBTime { get; set; }
        [DataMember, ProtoMember(6)]
        public double SortAndFilterTime { get; set; }
        [DataMember, ProtoMember(7)]
        public double PagingTime { get; set; }
        [DataMember, ProtoMember(8)]
        public int ScannedItems { get; set; }
        [DataMember, ProtoMember(9)]
        public int TotalMatches { get; set; }
        [DataMember, ProtoMember(10)]
        public double ServerProcessing { get; set; }
        [DataMember, ProtoMember(11)]
        public string Error { get; set; }
        [DataMember, ProtoMember(12)]
        public double RoundTrip { get; set; }
    }
}
