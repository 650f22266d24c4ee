/*
 * Bundles one data query's parameters into a contract sent through DataContract or protobuf-net
 * serialisation. These run from schema and table, through match, sort, field, page and filter
 * settings, to caller identity and node targeting. Each carried property has its own ProtoMember
 * number, which fixes its place on the wire.
 */
using CalnoRix.Common.CalnoRix.DataBase.Struct;
using CalnoRix.Common.CalnoRix.EasyOperationTracking.DataContract;
using System;
using System.Runtime.Serialization;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    [DataContract]
    [ProtoContract]
    public class QueryParams
    {
        [DataMember]
        [ProtoMember(1)]
        // ReSharper disable once InconsistentNaming
        public string Schema { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public string Table { get; set; }

        [DataMember]
        [ProtoMember(3)]
        public QueryMatchParams[] Matchs { get; set; }

        [DataMember]
        [ProtoMember(4)]
        public QuerySortParams[] Sort { get; set; }

        [DataMember]
        [ProtoMember(5)]
        public QueryFieldsParams[] Fields { get; set; }

        [DataMember]
        [ProtoMember(6)]
        public QueryPageParams Page { get; set; }

        [DataMember]
        [ProtoMember(7)]
        public QueryBooleanParams Filter { get; set; }

        [DataMember]
        [ProtoMember(8)]
        public QueryOptions Options { get; set; }

        [DataMember]
        [ProtoMember(9)]
        public string Focus { get; set; }

        [DataMember]
        [ProtoMember(10)]
        public string Upn { get; set; }

        [DataMember]
        [ProtoMember(11)]
        public string requestId { get; set; }

        [DataMember]
        [ProtoMember(12)]
        public string requestJson { get; set; }

        [DataMember]
        [ProtoMember(13)]
        public string ExptectedNode { get; set; }

        [DataMember]
        [ProtoMember(14)]
        public DataLossQueryOptions DataLoss { get; set; }

        [DataMember]
        [ProtoMember(15)]
        public PrincipleContext UserContext { get; set; }

        [DataMember]
        [ProtoMember(16)]
        public bool IncludeDataEmptyReason { get; set; }

        [DataMember]
        [ProtoMember(17)]
        public string Email { get; set; }
        
        /// <summary>
        /// IncludeNodeId and SiteId have no DataMember or ProtoMember attribute, so neither
        /// contract serialiser carries them; they keep their values only within the process that
        /// set them.
        /// </summary>
        public bool IncludeNodeId { get; set; }

        public string SiteId { get; set; }

        /// <summary>
        /// Numbering resumes at 18 after the two untagged properties; a new carried member would
        /// take the next unused number, 24, and existing numbers must stay as they are so older
        /// payloads still read.
        /// </summary>
        [DataMember]
        [ProtoMember(18)]
        public SubDriverMode SubDriverMode { get; set; }

        [DataMember]
        [ProtoMember(19)]
        public string NodeId { get; set; }

        [DataMember]
        [ProtoMember(20)]
        public bool IsIndependentSiteMode { get; set; }

        [DataMember]
        [ProtoMember(21)]
        public string PartitionID { get; set; }

        /// <summary>
        /// Nullable, so a query can leave the focused object unset rather than sending an empty
        /// Guid.
        /// </summary>
        [DataMember]
        [ProtoMember(22)]
        public Guid? FocusedObjectId { get; set; }

        [DataMember]
        [ProtoMember(23)]
        public bool MapOverviewTopologyFieldsNames { get; set; }
    }
}
