/*
 * Defines the wire contracts for registering and logging in a service user: requests extend
 * BaseRequest and responses extend BaseResponse. Both requests carry the computer name, a client
 * IP, environment hash data, a traffic source id and a Mak value with its salt; the login request
 * adds session token, claims and mode flags. Both responses return a ServiceUserAccount, and the
 * login response also carries license, org configuration, user key and token data. Two helpers on
 * the login response turn the returned account and EnvironmentGuid into OrganizationInfo and
 * UserAccount objects.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using cuAttributes;
using LibUserManagement;
using LibUserManagement.DataContracts.SessionsToken;
using License.WS.Shared.DataContracts;
using CalnoRix.Core.CalnoRix.Security.Sessions.Data;
using UserManagement.DataContracts.Organization;

namespace UserManagement.DataContracts.ServiceUser
{

	#region User Registration

	/// <summary>
	/// Identity record returned by both responses; its fields feed the two helper methods on
	/// ServiceUserLoginResponse.
	/// </summary>
	[DataContract]

	public class ServiceUserAccount
	{
		[DataMember]
		public string ComputerName { get; set; }

		[DataMember]
		public System.Guid OrganizationId { get; set; }

		[DataMember]
		public string UserName { get; set; }

		[DataMember]
		public System.Guid UserId { get; set; }

		[DataMember]
		public string OrgName { get; set; }
	}

	[DataContract]
	public class ServiceUserLoginRequest : BaseRequest
	{

		private string _computerName;
		/// <summary>
		/// ComputerName carries LDAPQueryText here and in the registration request, the IP
		/// properties carry IPAddress, and AppVersion carries MaxStringLength(40).
		/// </summary>
		[LDAPQueryText]
		[DataMember]
		public string ComputerName
		{
			get { return _computerName; }
			set { _computerName = value; }
		}

		private string _appVersion;
		[DataMember]
		[MaxStringLength(40)]
		public string AppVersion
		{
			get { return _appVersion; }
			set { _appVersion = value; }
		}

		private EnvironmentHashInfo _oEnvironmentHashInfo;
		[DataMember]
		public EnvironmentHashInfo oEnvironmentHashInfo
		{
			get { return _oEnvironmentHashInfo; }
			set { _oEnvironmentHashInfo = value; }
		}
		private string _loginIP;
		[DataMember]
		[IPAddress]
		public string sLoginIP
		{
			get { return _loginIP; }
			set { _loginIP = value; }
		}

		private string _sTraficSourceID;
		[DataMember]
		public string sTraficSourceID
		{
			get { return _sTraficSourceID; }
			set { _sTraficSourceID = value; }
		}

		/// <summary>
		/// Named CreatingUserId here but CreatingUser in the registration request; with no
		/// DataMember Name set, the property name is the wire member name, so the two differ on the
		/// wire.
		/// </summary>
		private System.Guid _creatingUserId;
		[DataMember]
		public System.Guid CreatingUserId
		{
			get { return _creatingUserId; }
			set { _creatingUserId = value; }
		}

		private SessionTokenInfo _sessionTokenInfo;
		[DataMember]
		public SessionTokenInfo SessionTokenInfo
		{
			get { return _sessionTokenInfo; }
			set { _sessionTokenInfo = value; }
		}

		private List<AuthenticationClaim> _claims;
		[DataMember]
		public List<AuthenticationClaim> Claims
		{
			get { return _claims; }
			set { _claims = value; }
		}

		private bool _isMspMode;
		[DataMember]
		public bool IsMspMode
		{
			get { return _isMspMode; }
			set { _isMspMode = value; }
		}

		private Boolean _isAdvancedLoginMode;
        [DataMember]
		public Boolean IsAdvancedLoginMode
		{
			get { return _isAdvancedLoginMode; }
			set { _isAdvancedLoginMode = value; }
		}

		/// <summary>
		/// Mak and MakSalt travel together here and in the registration request, as a string plus a
		/// byte array.
		/// </summary>
		private string _mak;
		[DataMember]
		public string Mak
		{
			get { return _mak; }
			set { _mak = value; }
		}

		private byte[] _makSalt;
		[DataMember]
		public Byte[] MakSalt
		{
			get { return _makSalt; }
			set { _makSalt = value; }
		}
	}

	[DataContract]
	public class ServiceUserLoginResponse : BaseResponse
	{
		private ServiceUserAccount _serviceUserAccount;
		[DataMember]
		public ServiceUserAccount ServiceUserAccount
		{
			get { return _serviceUserAccount; }
			set { _serviceUserAccount = value; }
		}

		private LicenseInfo _licenseInfo;
        [DataMember]
		public LicenseInfo LicenseInfo
		{
			get { return _licenseInfo; }
			set { _licenseInfo = value; }
		}

		private string _serverName;
		[DataMember]
		public string ServerName
		{
			get { return _serverName; }
			set { _serverName = value; }
		}

		private string _environmentGuid;
		[DataMember]
		public string EnvironmentGuid
		{
			get { return _environmentGuid; }
			set { _environmentGuid = value; }
		}

		private OrgConfigInfo _orgConfigInfo;
        [DataMember]
		public OrgConfigInfo OrgConfigInfo
		{
			get { return _orgConfigInfo; }
			set { _orgConfigInfo = value; }
		}
		[DataMember]
		public byte[] UserKey { get; set; }

		[DataMember]
        public OrganizationInfoCollection OrganizationInfoCollection { get; set; }

		/// <summary>
		/// Requires ServiceUserAccount to be set and EnvironmentGuid to hold a GUID string: new
		/// Guid(string) throws on null or an unparseable value, e.g.
		/// "3f2504e0-4f89-11d3-9a0c-0305e82c3301" parses while "abc" throws.
		/// </summary>
		public OrganizationInfo GetOrganizationInfo()
		{
			return new OrganizationInfo()
			{
				OrganizationId = ServiceUserAccount.OrganizationId,
				OrganizationName = ServiceUserAccount.OrgName,
				EnvironmentId = new Guid(EnvironmentGuid)
			};
		}

		/// <summary>
		/// Copies only UserName and UserId; the account's organization fields are left out.
		/// </summary>
		public UserAccount GetUserAccount()
		{
			return new UserAccount()
			{
				UserName = ServiceUserAccount.UserName,
				UserId = ServiceUserAccount.UserId
			};
		}

		private string _jwtToken;
        [DataMember]
		public string JwtToken
		{
			get { return _jwtToken; }
			set { _jwtToken = value; }
		}

		private string _pythonServicesUrl;
        [DataMember]
		public string PythonServicesUrl
		{
			get { return _pythonServicesUrl; }
			set { _pythonServicesUrl = value; }
		}

		private CuManagementOperations _cuManagementOperations;
		[DataMember]
		public CuManagementOperations CuManagementOperations
		{
			get { return _cuManagementOperations; }
			set { _cuManagementOperations = value; }
		}
		/// <summary>
		/// Mak on this response is a Boolean, unlike the string Mak on both requests; the shared
		/// name does not mean a shared type.
		/// </summary>
		[DataMember]
		public Boolean Mak { get; set; }
	}

	[DataContract]
	public class ServiceUserRegistrationRequest : BaseRequest
	{

		private EnvironmentHashInfo _oEnvironmentHashInfo;
		[DataMember]
		public EnvironmentHashInfo oEnvironmentHashInfo
		{
			get { return _oEnvironmentHashInfo; }
			set { _oEnvironmentHashInfo = value; }
		}

		private string _creationIP;
		[DataMember]
		[IPAddress]
		public string sCreationIP
		{
			get { return _creationIP; }
			set { _creationIP = value; }
		}

		private string _computerName;
		[DataMember]
		[LDAPQueryText]
		public string ComputerName
		{
			get { return _computerName; }
			set { _computerName = value; }
		}

		private System.Guid _creatingUser;
		[DataMember]
		public System.Guid CreatingUser
		{
			get { return _creatingUser; }
			set { _creatingUser = value; }
		}

		private string _sTraficSourceID;
		[DataMember]
		public string sTraficSourceID
		{
			get { return _sTraficSourceID; }
			set { _sTraficSourceID = value; }
		}

		private Byte[] _makSalt;
		[DataMember]
		public Byte[] MakSalt
		{
			get { return _makSalt; }
			set { _makSalt = value; }
		}

		private string _mak;
		[DataMember]
		public string Mak
		{
			get { return _mak; }
			set { _mak = value; }
		}
	}

	/// <summary>
	/// Returns only the created account; unlike the login response it carries no license, token or
	/// configuration data.
	/// </summary>
	[DataContract]
	public class ServiceUserRegistrationResponse : BaseResponse
	{
		private ServiceUserAccount _serviceUserAccount;
		[DataMember]
		public ServiceUserAccount ServiceUserAccount
		{
			get { return _serviceUserAccount; }
			set { _serviceUserAccount = value; }
		}
	}

	#endregion User Registration

}
