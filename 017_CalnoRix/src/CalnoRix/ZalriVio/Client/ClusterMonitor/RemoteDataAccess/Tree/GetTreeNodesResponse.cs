/*
 * A tree-node query response that can be serialized both by DataContract serializers and by
 * protobuf-net. Its ProtoMember tags 1 to 5 set the binary field numbers.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Tree
{
	[DataContract]
	[ProtoContract]
	public class GetTreeNodesResponse
	{
		public GetTreeNodesResponse()
		{
		}

		[DataMember]
		[ProtoMember(1)]
		public bool Success
		{
			get;
			set;
		}

		[DataMember]
		[ProtoMember(2)]
		public string Error
		{
			get;
			set;
		}

		[DataMember]
		[ProtoMember(3)]
		public int ErrorCode
		{
			get;
			set;
		}

		[DataMember]
		[ProtoMember(4)]
		public int CurrentTime
		{
			get;
			set;
		}

		[DataMember]
		[ProtoMember(5)]
		public TreeNodeDataContract[] Nodes { get; set; }
	}
}
