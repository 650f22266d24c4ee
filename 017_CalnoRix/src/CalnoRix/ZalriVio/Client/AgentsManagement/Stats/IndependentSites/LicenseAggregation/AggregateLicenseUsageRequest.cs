/*
 * Request message holding one dataset Guid, serializable by both protobuf-net and the
 * data-contract serializer.
 */
using System;
using System.Runtime.Serialization;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.LicenseAggregation
{
    /// <summary>
    /// The protobuf field number 1 identifies the dataset on the wire, so changing it breaks
    /// compatibility with existing peers.
    /// </summary>
    [ProtoContract]
    [DataContract]
    public class AggregateLicenseUsageRequest
    {
        /// <summary>
        /// The ID of the dataset
        /// </summary>
        [DataMember]
        [ProtoMember(1, DataFormat = DataFormat.Default)]
        public Guid DatasetId { get; set; }
    }
}
