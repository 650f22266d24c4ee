using System;
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
	#region AddOrganization
	/// <summary>
	/// Request to register an organization. No contract name or namespace is given, so both come
	/// from the class name and CLR namespace; renaming the class or a member breaks clients built
	/// against the old contract.
	/// </summary>
	[DataContract]
	public class AddOrganizationRequest : BaseRequest
	{
		[DataMember]
		public OrganizationInfo Organization { get; set; }

		[DataMember]
		public EnvironmentHashInfo oEnvironmentHashInfo { get; set; }

		[DataMember]
		public OrganizationSize eOrganizationSize { get; set; }

		[DataMember]
		public Guid gOrganizationOwner { get; set; }

		[DataMember]
		public string sCreationIp { get; set; }

		[DataMember]
		public string Upn { get; set; }

		[DataMember]
		public string Email { get; set; }
	}
	#endregion

	#region GetConfiguration
	/// <summary>
	/// Request to log in and load a working configuration. Members the caller does not send arrive
	/// with their type's default value, so server-set ticks start at zero. A tick is 100 ns, so one
	/// second is 10,000,000 ticks.
	/// </summary>
	[DataContract()]
	public class GetConfigurationRequest : BaseRequest
	{
		///<summary>The Logged in organization. When a user wants to change language in a certain organization, this parameter is set</summary>
		[DataMember]
		public string OrganizationId { get; set; }

		///<summary>The ID of the user that wants to work in the identified directory.</summary>
		[DataMember]
		[cuAttributes.MaxStringLength(40)]
		[cuAttributes.LDAPQueryText()]
		public string UserId { get; set; }

		///<summary>The Organization that the user wants to work in.</summary>
		[DataMember]
		public OrganizationInfo SelectedOrganization { get; set; }

		///<summary>Contains information about the client's hardware environment.</summary>
		[DataMember]
		public EnvironmentHashInfo oEnvironmentHashInfo { get; set; }

		///<summary>Contains information about the organization's size</summary>
		[DataMember]
		public OrganizationSize eOrganizationSize { get; set; }

		///<summary>The IP Address that the request originated from</summary>
		[DataMember]
		[cuAttributes.IPAddress()]
		public string IpAddress { get; set; }

		///<summary>Application version.</summary>
		[DataMember]
		[cuAttributes.MaxStringLength(40)]
		public string AppVersion { get; set; }

		///<summary>Time in ticks (1/10000 ms) when server received the (last) login request. Set by server.</summary>
		[DataMember]
		public Int64 LoginRaceLAGTicks { get; set; }

		///<summary>Time in ticks (1/10000 ms) when server processed/executed the login request. Only set by server not client.</summary>
		[DataMember]
		public Int64 LoginTimeTicks { get; set; }

		///<summary>Session tokens info</summary>
		[DataMember]
		public LibUserManagement.DataContracts.SessionsToken.SessionTokenInfo SessionTokenInfo { get; set; }

		///<summary>Password</summary>
		[DataMember]
		public byte[] UserPassword { get; set; }

		///<summary>User principal name (ex username@domain)</summary>
		[DataMember]
		public string Upn { get; set; }

		///<summary>User claims</summary>
		[DataMember]
		public System.Collections.Generic.List<CalnoRix.Core.CalnoRix.Security.Sessions.Data.AuthenticationClaim> Claims { get; set; }

		///<summary>If user wants to create a new MSP user.</summary>
		[DataMember]
		public bool NewMspUser { get; set; }

		///<summary>This parameter is used when certain organizations have OTP authentication. User is allowed only if he insert the correct otp</summary>
		[DataMember]
		public string OtpToken { get; set; }

		[DataMember]
		public string WebLoginToken { get; set; }
	}
	#endregion
}
