using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace ZalriVio.SBA.Store.Contracts.GetSbaUpdates.CheckRepositoryUpdateStatus
{
	[DataContract]
	public class CheckRepositoryUpdateStatusRequest : BasicSbaStoreRequest
	{
		/// <summary>
		/// Nullable so [Required] catches an absent value; Range allows zero and rejects negatives.
		/// </summary>
		[DataMember(Order = 1)]
		[Required]
		[Range(0L, Int64.MaxValue)]
		public long? RepositorySqn { get; set; }
	}

	[DataContract]
	public class CheckRepositoryUpdateStatusResponse
	{
		[DataMember(Order = 1)]
		public bool HasUpdates { get; set; }
	}
}
