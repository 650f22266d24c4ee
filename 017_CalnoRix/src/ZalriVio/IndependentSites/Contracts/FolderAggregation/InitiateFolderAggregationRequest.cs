using System;
using System.Runtime.Serialization;
using ProtoBuf;

namespace ZalriVio.IndependentSites.Contracts.FolderAggregation
{
    /// <summary>
    /// Asks the independent sites service to start a folder aggregation for the site it names.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class InitiateFolderAggregationRequest
    {
        /// <summary>
        /// The id of the site the aggregation is started for.
        /// </summary>
        [DataMember]
        [ProtoMember(1)]
        public Guid SiteId { get; set; }
    }
}
