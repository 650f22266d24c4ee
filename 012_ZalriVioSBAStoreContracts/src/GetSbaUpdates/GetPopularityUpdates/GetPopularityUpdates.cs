using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace ZalriVio.SBA.Store.Contracts.GetSbaUpdates.GetPopularityUpdates
{
	[DataContract]
	public class GetPopularityUpdatesRequest : BasicSbaStoreRequest
	{
		/// <summary>
		/// Nullable so [Required] can tell an absent value from zero; Range accepts zero and
		/// rejects negatives.
		/// </summary>
		[DataMember(Order = 1)]
		[Required]
		[Range(0L, Int64.MaxValue)]
		public long? PopularitySqn { get; set; }
	}

	[DataContract]
	public class GetPopularityUpdatesResponse
	{
		/// <summary>
		/// Starts as an empty list, so an unset collection reads as empty rather than null.
		/// </summary>
		[DataMember(Order = 1)]
		public ICollection<ItemPopularityDescriptorDataContract> ItemsPopularity { get; set; } = new List<ItemPopularityDescriptorDataContract>();

		[DataMember(Order = 2)]
		public long Sqn { get; set; }

		[DataMember(Order = 3)]
		public string StoreId { get; set; }
	}

	[DataContract]
	public class ItemPopularityDescriptorDataContract
	{
		[DataMember(Order = 1)]
		public Guid ItemId { get; set; }

		[DataMember(Order = 2)]
		public int DownloadCount { get; set; }
	}
}
