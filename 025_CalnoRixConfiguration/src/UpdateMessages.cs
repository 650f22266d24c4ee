/*
 * Serializable enums describing an update: its request type, its source and its status. Members
 * travel by their EnumMember names, so renaming one changes what other parties see.
 */
using System.Runtime.Serialization;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.Configuration.Security;


namespace CalnoRix.Configuration
{
	[DataContract]
	public enum UpdateRequestType
	{
		[EnumMember]
		None,
		[EnumMember]
		Remove,
		[EnumMember]
		Add,
		[EnumMember]
		Update
		
	}

	[DataContract]
	public enum UpdateSource
	{
		[EnumMember]
		None,
		[EnumMember]
		Response,
		[EnumMember]
		ExternalUpdate
	}
	
	[DataContract]
	public enum UpdateStatus
	{
		[EnumMember]
		None,
		[EnumMember]
		PendingRequest,
		[EnumMember]
		ElementUpdate,
		[EnumMember]
		Success,
		[EnumMember]
		Error
	}
}
