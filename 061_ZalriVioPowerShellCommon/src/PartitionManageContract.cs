/*
 * Defines the reply to a partition query: a response wrapping a list of per-partition rows. Both
 * types are marked for DataContract and protobuf-net serialization.
 */
using System;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Security;
using System.Management.Automation;
using System.Runtime.Serialization;
using ProtoBuf;

namespace ZalriVio.PowerShell.Common
{
	[DataContract, ProtoContract]
	public class PartitionDetailsResponse
	{
		[DataMember, ProtoMember(1)]
		public List<PartitionDetails> Partitions { get; set; }
	}


	[DataContract, ProtoContract]
	public class PartitionDetails
	{
		/// <summary>
		/// The ProtoMember numbers are protobuf wire tags. Changing or reusing one breaks reading
		/// by peers that use the current numbering.
		/// </summary>
		[DataMember, ProtoMember(1)]
		public string Name { get; set; }
		[DataMember, ProtoMember(2)]
		public string RecordId { get; set; }
		[DataMember, ProtoMember(3)]
		public int PartitionId { get; set; }
		[DataMember, ProtoMember(4)]
		public string NodeId { get; set; }
		[DataMember, ProtoMember(5)]
		public string Status { get; set; }
		[DataMember, ProtoMember(6)]
		public int Type { get; set; }
	}

}
