/*
 * Defines the wire types, serialized through both DataContract and protobuf. TopologyResponse
 * carries one partition's records, elapsed time and per-node errors, and each error is described
 * by a DrilldownErrorInfo.
 */
using System.Runtime.Serialization;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology.Datastructures;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology
{
	[DataContract]
	[ProtoContract]
	public class TopologyResponse
	{
		/// <summary>
		/// Protobuf tag numbers 1 to 5 identify each member on the wire, so changing one breaks
		/// reading data written with the old number.
		/// </summary>
		[DataMember]
		[ProtoMember(1)]
		public string PartitionId { get; set; }
		[ProtoMember(2)]
		[DataMember]
		public EntityRecordData[] Dataset { get; set; }
		/// <summary>
		/// Outside code can read Elapsed, Errors and ErrorCode but cannot set them, because their
		/// setters are internal.
		/// </summary>
		[ProtoMember(3)]
		[DataMember]
		public double Elapsed { get; internal set; }
		[ProtoMember(4)]
		[DataMember]
		public DrilldownErrorInfo[] Errors { get; internal set; }
		[DataMember]
		[ProtoMember(5)]
		public int ErrorCode { get; internal set; }
	}

	[DataContract,ProtoContract]
	public class DrilldownErrorInfo
	{
		[ProtoMember(1)][DataMember]
		public string Message { get; set; }
		[ProtoMember(2)][DataMember]
		public int ErrorCode { get; set; }
		[ProtoMember(3)][DataMember]
		public string NodeId { get; set; }

		public override string ToString()
		{
			return $"ErrorInfo: nodeId= {NodeId} /nErrorCode= {ErrorCode} /nError= {Message}";
		}
	}
}
