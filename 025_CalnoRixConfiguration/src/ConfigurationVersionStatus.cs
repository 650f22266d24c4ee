using System.Runtime.Serialization;

namespace CalnoRix.Configuration
{
	/// <summary>
	/// Where a configuration copy, or one model of it, stands against the store. NotJoined is the
	/// default of a copy that has not yet been read from or written to the store.
	/// </summary>
	[DataContract]
	public enum ConfigurationVersionStatus
	{
		[EnumMember]
		NotJoined,
		[EnumMember]
		Joined,
		[EnumMember]
		Offline,
		[EnumMember]
		Latest,
		[EnumMember]
		Pending,
		[EnumMember]
		Init,
		[EnumMember]
		Valid,
		[EnumMember]
		Dirty,
		[EnumMember]
		NoVersion,
		[EnumMember]
		NormalVersion,
		[EnumMember]
		CacheAware
	}
}
