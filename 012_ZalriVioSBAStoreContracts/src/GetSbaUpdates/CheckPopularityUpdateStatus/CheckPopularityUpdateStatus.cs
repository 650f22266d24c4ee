using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace ZalriVio.SBA.Store.Contracts.GetSbaUpdates.CheckPopularityUpdateStatus
{
	[DataContract]
	public class CheckPopularityUpdateStatusRequest : BasicSbaStoreRequest
	{
		/// <summary>
		/// Nullable so [Required] catches an absent value; Range allows zero and rejects negatives.
		/// </summary>
		[DataMember(Order = 1)]
		[Required]
		[Range(0L, Int64.MaxValue)]
		public long? PopularitySqn { get; set; }
	}

	[DataContract]
	public class CheckPopularityUpdateStatusResponse
	{
		[DataMember(Order = 1)]
		public bool HasUpdates { get; set; }
	}
}
