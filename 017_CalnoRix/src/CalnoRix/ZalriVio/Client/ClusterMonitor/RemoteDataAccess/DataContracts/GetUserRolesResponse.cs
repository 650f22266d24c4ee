/*
 * Defines a role lookup. The request names a user by UPN and email and carries a request ID in its
 * headers. The response returns the roles found through each of the two, with an error code and
 * message.
 */
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts
{
	using System.Runtime.Serialization;
	using System.Collections.Generic;

	[DataContract]
	public class UserRoleData
	{
		[DataMember]
		public string RoleId { get; set; }
	}

	[DataContract]
	public class GetUserRolesHeaders
	{
		[DataMember]
		public string RequestId { get; set; }
	}

	[DataContract]
	public class GetUserRolesRequest
	{
		[DataMember]
		public GetUserRolesHeaders Headers { get; set; }

		[DataMember]
		public string Upn { get; set; }

		[DataMember]
		public string Email { get; set; }
	}

	/// <summary>
	/// Has no access modifier, so the class is internal to its assembly, unlike the other types
	/// here.
	/// </summary>
	[DataContract]
	class GetUserRolesResponse
	{
		[DataMember]
		public ICollection<UserRoleDataContract> UserRolesViaUpn { get; set; }

		[DataMember]
		public ICollection<UserRoleDataContract> UserRolesViaEmail { get; set; }

		[DataMember]
		public int ErrorCode { get; set; }

		[DataMember]
		public string ErrorMessage { get; set; }
	}

	[DataContract]
	public class UserRoleDataContract
	{
		[DataMember]
		public string RoleId { get; set; }
	}
}
