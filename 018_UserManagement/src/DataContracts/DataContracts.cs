/*
 * Declares the serializable request and response shapes for user management calls: login, name
 * availability, account creation and update, password reset, activation and reset mails, mobile
 * devices, invitation sign-up and email alert policy. The classes hold no logic. Most requests
 * derive from BaseRequest and most responses from BaseResponse, so they also carry whatever those
 * base types declare. Every class has [DataContract], so DataContractSerializer writes only
 * properties marked [DataMember].
 */
using System;
using System.Runtime.Serialization;
using cuAttributes;
using License.WS.Shared.DataContracts;
using UserManagement.EventSearcher;
using UserManagement.Promotions;

namespace UserManagement.DataContracts
{
	/// <summary>
	/// Extends LogInResponse with the data a client receives after login: EULA state, new version
	/// info, organizations, environment settings, license, promotion, event search results, a JWT
	/// and service URLs. NeedEULASignature is sent together with EULAText and EULAVersion.
	/// </summary>
	[DataContract]
	public class ApplicationLogInResponse : LogInResponse
	{
		[DataMember]
		public bool NeedEULASignature { get; set; }

		[DataMember]
		public string EULAText { get; set; }

		[DataMember]
		public string EULAVersion { get; set; }

		[DataMember]
		public NewVersionInfo NewVersion { get; set; }

		[DataMember]
		public OrganizationInfoCollection Organizations { get; set; }

		[DataMember]
		public ScreenshotRestriction EnvironmentScreenshotRestriction { get; set; }

		[DataMember]
		public string EnvironmentGuid { get; set; }

		[DataMember]
		public LicenseInfo LicenseInfo { get; set; }

		[DataMember]
		public PromotionInfo Promotion { get; set; }

		[DataMember]
		public string ServerName { get; set; }

		[DataMember]
		public EventSearchResponse EventSearchInfo { get; set; }

		[DataMember]
		public bool IsSuperUser { get; set; }

		[DataMember]
		public string JwtToken { get; set; }

		[DataMember]
		public string PythonServicesUrl { get; set; }

		[DataMember]
		public bool IsVMwareCustomer { get; set; }

		[DataMember]
		public string QuaviviaUrl { get; set; }

		[DataMember]
		public bool IsUserUsingRemoteDxSessionsLastDay { get; set; }

		/// <summary>
		/// DataContractSerializer does not run constructors when it deserializes, so any default
		/// values set in these empty constructors would not apply to objects received off the wire.
		/// </summary>
		public ApplicationLogInResponse()
		{
		}
	}

	[DataContract]
	public class NameAvailabilityRequest : BaseRequest
	{
		[DataMember]
		public bool SearchByEMail { get; set; }

		[DataMember]
		[LDAPQueryText]
		public string UniqueName { get; set; }

		[DataMember]
		public EnvironmentHashInfo oEnvironmentHashInfo { get; set; }

		[IPAddress]
		[DataMember]
		public string IpAddress { get; set; }

		public NameAvailabilityRequest()
		{
		}
	}

	[DataContract]
	public class NewAccountResponse : BaseResponse
	{
		[DataMember]
		public UserAccount UserAccount { get; set; }

		[DataMember]
		public NtAccountInfo NtAccountInfo { get; set; }

		public NewAccountResponse()
		{
		}
	}


	/// <summary>
	/// Does not derive from BaseRequest, so the message carries only UserId.
	/// </summary>
	[DataContract]
	public class RegistrationFileRequest
	{
		[DataMember]
		public Guid UserId { get; set; }

		public RegistrationFileRequest()
		{
		}
	}

	[DataContract]
	public class RegistrationFileResponse
	{
		/// <summary>
		/// DataContractSerializer encodes a byte array as base64 in XML, so the message is about a
		/// third larger than the file.
		/// </summary>
		[DataMember]
		public byte[] FileContent { get; set; }

		public RegistrationFileResponse()
		{
		}
	}

	[DataContract]
	public class RemoveMobileDeviceRequest : BaseRequest
	{
		[DataMember]
		public Guid DeviceId { get; set; }

		public RemoveMobileDeviceRequest()
		{
		}
	}

	/// <summary>
	/// Adds no members, so the reply carries only what BaseResponse declares; the other empty
	/// response classes in this file work the same way.
	/// </summary>
	[DataContract]
	public class RemoveMobileDeviceResponse : BaseResponse
	{
		public RemoveMobileDeviceResponse()
		{
		}
	}

	[DataContract]
	public class RenameMobileDeviceFriendlyNameRequest : BaseRequest
	{
		[DataMember]
		public Guid DeviceId { get; set; }

		[DataMember]
		public string NewFriendlyName { get; set; }

		public RenameMobileDeviceFriendlyNameRequest()
		{
		}
	}

	[DataContract]
	public class RenameMobileDeviceFriendlyNameResponse : BaseResponse
	{
		public RenameMobileDeviceFriendlyNameResponse()
		{
		}
	}

	[DataContract]
	public class ResetPasswordRequest : BaseRequest
	{
		[DataMember]
		[LDAPQueryText]
		public string UserName { get; set; }

		[DataMember]
		[Email]
		public string UserMail { get; set; }

		[DataMember]
		public string UserToken { get; set; }

		[DataMember]
		public string NewPassword { get; set; }

		[DataMember]
		public EnvironmentHashInfo oEnvironmentHashInfo { get; set; }

		public ResetPasswordRequest()
		{
		}
	}

	[DataContract]
	public class SendActivationMailResponse : BaseResponse
	{
		/// <summary>
		/// Has no [DataMember], so DataContractSerializer leaves this value out of the message; it
		/// is visible only to code holding the object in process.
		/// </summary>
		public bool IsEmailSent { get; set; }

		[DataMember]
		public bool IsEmailExistAlready { get; set; }

		[DataMember]
		public bool IsOrganizationSelected { get; set; }

		[DataMember]
		public bool ShouldBypassOtp  { get; set; }
		public SendActivationMailResponse()
		{
		}
	}

	[DataContract]
	public class SendDirectEMailResponse : BaseResponse
	{
		public SendDirectEMailResponse()
		{
		}
	}

	[DataContract]
	public class SendResetPasswordMailResponse : BaseResponse
	{
		public SendResetPasswordMailResponse()
		{
		}
	}

	[DataContract]
	public class SendTestPushNotificationRequest : BaseRequest
	{
		[DataMember]
		public Guid DeviceId { get; set; }

		public SendTestPushNotificationRequest()
		{
		}
	}

	[DataContract]
	public class SendTestPushNotificationResponse : BaseResponse
	{
		public SendTestPushNotificationResponse()
		{
		}
	}

	[DataContract]
	public class SignUpFromInvitationRequest : BaseRequest
	{
		[DataMember]
		[IPAddress]
		public string ClientIp { get; set; }

		[DataMember]
		public string Password { get; set; }

		[DataMember]
		public string FirstName { get; set; }

		[DataMember]
		public string LastName { get; set; }

		[DataMember]
		public string InviteeEmail { get; set; }

		public SignUpFromInvitationRequest()
		{
		}
	}

	[DataContract]
	public class SignUpFromInvitationResponse : BaseResponse
	{
		public SignUpFromInvitationResponse()
		{
		}
	}

	/// <summary>
	/// Does not derive from BaseRequest and sends the whole UserAccount object as its only member.
	/// </summary>
	[DataContract]
	public class UpdateAccountRequest
	{
		[DataMember]
		public UserAccount UserAccount { get; set; }

		public UpdateAccountRequest()
		{
		}
	}

	[DataContract]
	public class UpdateAccountResponse : BaseResponse
	{
		public UpdateAccountResponse()
		{
		}
	}

	[DataContract]
	public class UpdateEmailNotificationsStatusRequest : BaseRequest
	{
		/// <summary>
		/// The policy is carried as a plain int, and this contract sets no range on it.
		/// </summary>
		[DataMember]
		public int NewEmailAlertsPolicy { get; set; }

		public UpdateEmailNotificationsStatusRequest()
		{
		}
	}

	[DataContract]
	public class UpdateEmailNotificationsStatusResponse : BaseResponse
	{
		public UpdateEmailNotificationsStatusResponse()
		{
		}
	}
}
