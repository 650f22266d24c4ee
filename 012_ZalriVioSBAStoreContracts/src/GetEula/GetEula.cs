using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace ZalriVio.SBA.Store.Contracts.GetEula
{
	[DataContract]
	public class GetEulaRequest
	{
		/// <summary>
		/// [Required] rejects a null version and, by default, an empty or whitespace-only one.
		/// </summary>
		[DataMember(Order = 1)]
		[Required]
		public string EulaVersion { get; set; }
	}

	[DataContract]
	public class GetEulaResponse
	{
		[DataMember(Order = 1)]
		public string EulaContent { get; set; }
	}
}
