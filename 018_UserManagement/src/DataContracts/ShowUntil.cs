/*
 * Serializable rules for how long something stays shown.
 */
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
	[DataContract]
	public enum ShowUntil
	{
		[EnumMember]
		Always,

		[EnumMember]
		MessageDisplayOnce,

		[EnumMember]
		UserPressOK
	}
}
