using System.Runtime.Serialization;

namespace CalnoRix.Configuration.Communicaton.Models
{
	/// <summary>
	/// Whether the client can follow the store's answer for a model.
	/// </summary>
	[DataContract]
	public enum SupportedSyncStatus
	{
		[EnumMember]
		Supported,
		[EnumMember]
		NotSupported
	}
}
