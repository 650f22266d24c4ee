/*
 * Serializable moments for showing something: login, check-in, exit, expiry warning, organization
 * selection.
 */
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
	[DataContract]
	public enum ShowOn
	{
		[EnumMember]
		OnLogin,

		[EnumMember]
		OnCheckIn,

		[EnumMember]
		OnExit,

		[EnumMember]
		OnEnvironmentAboutToExpire,

		[EnumMember]
		OnSelectOrganization
	}
}
