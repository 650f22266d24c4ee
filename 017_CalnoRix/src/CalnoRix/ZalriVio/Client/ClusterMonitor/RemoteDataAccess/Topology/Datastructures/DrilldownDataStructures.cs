using System.Collections.Generic;
using System.Runtime.Serialization;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.Common.Enums;
using ProtoBuf;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology.Datastructures
{
	[DataContract,ProtoContract]
	public class EntityRecordData
	{
		/// <summary>
		/// Proto tags 1 to 4 are the wire identity; renumbering or reusing one breaks data
		/// exchanged with existing peers.
		/// </summary>
		[DataMember][ProtoMember(1)]
		public CUEntityTypes.cuEntityTypes EntityType { get; set; }
		[ProtoMember(2)][DataMember]
		public eRelationType RelationType { get; set; }
		[ProtoMember(3)][DataMember]
		public CalnoRix.ZalriVio.Schema.ZalriVioRecordData Record { get; set; }
		[ProtoMember(4),DataMember]
		public Dictionary<string,string> Info { get; set; }
		/// <summary>
		/// NodeId is left out of the data contract, but it carries no ProtoIgnore, so protobuf-net
		/// handles it apart from this attribute.
		/// </summary>
		[IgnoreDataMember]
		public string NodeId { get; set; }
	}

	[DataContract]
	[ProtoContract]
	public class DrilldownResult
	{
		/// <summary>
		/// Drilldown result = list of records with realtionship type
		/// </summary>
        [ProtoMember(1), DataMember]
        public IEnumerable<EntityRecordData> Dataset { get; set; }
        /// <summary>
        /// ErrorCode in order to differentiate setialized successfull/unsuccessful responses
        /// </summary>
        [ProtoMember(2),DataMember]
        public int ErroCode { get; set; }
        /// <summary>
        /// Somewhow aggregated errors from all services
        /// </summary>
        [ProtoMember(3),DataMember]
        public DrilldownErrorInfo[] AggregatedErrors { get; set; }
	}
}
