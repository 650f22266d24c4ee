/*
 * Serializable request that carries a dataset identifier and is marked for both data-contract and
 * protobuf serialization.
 */
using System;
using System.Runtime.Serialization;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.FolderAggregation
{
	[DataContract]
	[ProtoContract]
	public class AggregateFoldersRequest
	{
		[DataMember]
		[ProtoMember(1)] 
		public Guid DatasetId { get; set; }
	}
}
