using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

using ZalriVio.SBA.Common.Contracts;
using ZalriVio.SBA.Store.Contracts.GetSbaUpdates.CheckPopularityUpdateStatus;
using ZalriVio.SBA.Store.Contracts.GetSbaUpdates.CheckRepositoryUpdateStatus;
using ZalriVio.SBA.Store.Contracts.GetSbaUpdates.GetPopularityUpdates;
using ZalriVio.SBA.Store.Contracts.GetSbaUpdates.GetRepositoryUpdates;

using ProtoBuf;

namespace ZalriVio.SBA.Store.Contracts.GetSbaUpdates
{
	/// <summary>
	/// Base of the four store update requests. The ProtoInclude tags 100 to 103 identify each
	/// subtype on the wire, so they must stay fixed and unique.
	/// </summary>
	[DataContract]
	[ProtoInclude(100, typeof(CheckRepositoryUpdateStatusRequest))]
	[ProtoInclude(101, typeof(CheckPopularityUpdateStatusRequest))]
	[ProtoInclude(102, typeof(GetRepositoryUpdatesRequest))]
	[ProtoInclude(103, typeof(GetPopularityUpdatesRequest))]
	public abstract class BasicSbaStoreRequest
	{
		[DataMember(Order = 1)]
		[Required]
		public Guid? StoreId { get; set; }
	}
}
