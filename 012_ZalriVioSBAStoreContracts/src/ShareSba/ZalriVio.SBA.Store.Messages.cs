using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace ZalriVio.SBA.Store.Contracts.ShareSba
{
	/// <summary>
	/// Carries the action to share; [Required] makes validation reject a request whose Sba is null.
	/// </summary>
	[DataContract]
	public class ShareSbaRequest
	{
		[DataMember(Order = 1)]
		[Required]
		public global::ZalriVio.SBA.Common.Contracts.WriteSbaDataContract Sba { get; set; }
	}
}
