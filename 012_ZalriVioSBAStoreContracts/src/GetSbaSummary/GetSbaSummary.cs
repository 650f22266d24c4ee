using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

using ZalriVio.SBA.Common.Contracts;

namespace ZalriVio.SBA.Store.Contracts.GetSbaSummary
{
	[DataContract]
	public class GetSbaSummaryRequest
	{
		/// <summary>
		/// [Required] only rejects a null collection; an empty list still passes validation.
		/// </summary>
		[DataMember(Order = 1)]
		[Required]
		public ICollection<Guid> SbaIds { get; set; }
	}

	[DataContract]
	public class GetSbaSummaryResponse
	{
		/// <summary>
		/// Starts empty, so an unset collection reads as an empty list.
		/// </summary>
		[DataMember(Order = 1)]
		public ICollection<SbaSummaryDataContract> SbaCollection { get; set; } = new List<SbaSummaryDataContract>();
	}

	[DataContract]
	public class SbaSummaryDataContract
	{
		[DataMember(Order = 1)]
		public Guid SbaId { get; set; }

		[DataMember(Order = 2)]
		public SbaSummaryRowDataContract SbaSummaryRowDataContract { get; set; }
	}
}
