/*
 * Sync methods marked for data contract serialization; members travel by name, so renaming a
 * member changes the serialized form.
 */
using System.Runtime.Serialization;

namespace CalnoRix.Configuration
{
	[DataContract]
    public enum SyncMethod
    {
		[EnumMember]
		None,
		[EnumMember]
		Sync,
		[EnumMember]
		LatestVersion,
		[EnumMember]
		Publish,
		[EnumMember]
		OfflineSync,
		[EnumMember]
		Upgrade,
		[EnumMember]
		WaitForLatestVersion,
		[EnumMember]
		OutdatedVersion
	}
}
