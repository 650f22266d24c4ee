/*
 * Serializable notification levels: None, then Error, Warning and Information.
 */
using System.Runtime.Serialization;


namespace UserManagement.DataContracts
{
	[DataContract]
	public enum NotificationLevel
	{
		[EnumMember]
		None,
		[EnumMember]
		Error, 
		[EnumMember]
		Warning,
		[EnumMember]
		Information
	}
}
