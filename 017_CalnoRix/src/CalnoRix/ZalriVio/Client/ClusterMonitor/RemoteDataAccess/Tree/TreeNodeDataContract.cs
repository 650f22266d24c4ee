/*
 * A single tree node, serializable by DataContract serializers and by protobuf-net. Name, Path,
 * Id, ParentId, two numeric kinds and an error code describe the node, and Children lists its
 * child entries.
 */
using System;
using System.Runtime.Serialization;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Tree
{
	[ProtoContract]
	[DataContract]
	public class TreeNodeDataContract
	{
		public TreeNodeDataContract()
		{
		}

		[ProtoMember(1)]
		[DataMember]
		public string Name
		{
			get;
			set;
		}

		[DataMember]
		[ProtoMember(2)]
		public string Path
		{
			get;
			set;
		}

		[DataMember]
		[ProtoMember(3)]
		public string Id
		{
			get;
			set;
		}

		[DataMember]
		[ProtoMember(4)]
		public string ParentId
		{
			get;
			set;
		}

		[DataMember]
		[ProtoMember(5)]
		public long Type
		{
			get;
			set;
		}

		[DataMember]
		[ProtoMember(6)]
		public long ContainerType
		{
			get;
			set;
		}

		[DataMember]
		[ProtoMember(7)]
		public string ErrorCode
		{
			get;
			set;
		}

		/// <summary>
		/// Children uses ChildTreeNodeDataContract rather than this type. As with every member
		/// here, its tag must stay unchanged so that protobuf data written earlier still reads
		/// back.
		/// </summary>
		[ProtoMember(8)]
		[DataMember]
		public ChildTreeNodeDataContract[] Children
		{
			get;
			set;
		}
	}
}
