using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZalriVio.SBA.Store.Contracts.DownloadSba
{
	/// <summary>
	/// No member is marked [Required], so validation accepts null SbaIds and UserName.
	/// </summary>
	[DataContract]
	public class DownloadSbaRequest
	{
		[DataMember(Order = 1)]
		public ICollection<Guid> SbaIds { get; set; }

		[DataMember(Order = 2)]
		public string UserName { get; set; }
	}
}
