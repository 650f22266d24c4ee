using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

using ZalriVio.SBA.Common.Contracts;

namespace ZalriVio.SBA.Store.Contracts.GetSbaUpdates.GetRepositoryUpdates
{
	[DataContract]
	public class GetRepositoryUpdatesRequest : BasicSbaStoreRequest
	{
		/// <summary>
		/// Nullable so [Required] can tell an absent value from zero; Range accepts zero and
		/// rejects negative sequence numbers.
		/// </summary>
		[DataMember(Order = 1)]
		[Required]
		[Range(0L, Int64.MaxValue)]
		public long? RepositorySqn { get; set; }
	}

	[DataContract]
	public class GetRepositoryUpdatesResponse
	{
		/// <summary>
		/// Starts as an empty list, so a response whose collection is never set reads as empty
		/// rather than null.
		/// </summary>
		[DataMember(Order = 1)]
		public ICollection<RepositoryUpdatesDataContract> SbaCollection { get; set; } = new List<RepositoryUpdatesDataContract>();

		[DataMember(Order = 2)]
		public long Sqn { get; set; }

		[DataMember(Order = 3)]
		public int SyncMethod { get; set; }

		[DataMember(Order = 4)]
		public string StoreId { get; set; }
	}

	[DataContract]
	public class RepositoryUpdatesDataContract
	{
		[DataMember(Order = 1)]
		public ReadSbaShortDataContract SbaDataContract { get; set; }

		[DataMember(Order = 2)]
		public SbaSummaryRowDataContract SbaSummaryRowDataContract { get; set; }
	}
}
