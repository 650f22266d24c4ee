using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
	/// <summary>
	/// Represents the online status of the user session.
	/// </summary>
	[DataContract]
	public enum OnlineStatus
	{
		/// <summary>
		/// Disconnected is zero, the default for an unset status.
		/// </summary>
		[EnumMember]
		Disconnected,

		[EnumMember]
		Offline,

		[EnumMember]
		Online,

		[EnumMember]
		Evaluation,

		[EnumMember]
		Connecting,

		/// <summary>
		/// Logged in from cached credentials without contacting the server.
		/// </summary>
		[EnumMember]
		CachedLogin
	}
}
