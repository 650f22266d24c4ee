using System.Runtime.Serialization;

using cuAttributes;

namespace UserManagement.DataContracts
{
	/// <summary>
	///		The request to login a user.
	///		At least one of the user name or e-mail parameters
	///		must be filled in.
	/// </summary>

    [DataContract]
	public class LogInRequest: BaseRequest
    {
        

		/// <summary>
		///		Longin name of the user.
		/// </summary>

        [DataMember]
        [LDAPQueryText]
        public string UserName { get; set; }

		/// <summary>
		///		E-mail address of the user.
		/// </summary>

        [DataMember]
		[Email]
        public string EMail { get; set; }

		/// <summary>
		///		The password required for authentication.
		/// </summary>

        [DataMember]
        public string Password { get; set; }

        /// <summary>
        ///     The NT account name (optional) attempting validated logon
        ///     that should be checked against the user account database
        ///     in case either username or login/email is not provided
        /// </summary>
        [DataMember]
        public string NTAccount { get; set; }
	}
}
