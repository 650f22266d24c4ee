using System;
using System.Runtime.Serialization;
using ProtoBuf;

namespace ZalriVio.IndependentSites.Contracts.LicenseAggregation
{
    /// <summary>
    /// Asks the independent sites service to start a license usage aggregation for the site it names.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class InitiateLicenseAggregationRequest
    {
        /// <summary>
        /// The id of the site the aggregation is started for.
        /// </summary>
        [DataMember]
        [ProtoMember(1)]
        public Guid SiteId { get; set; }
    }
}
