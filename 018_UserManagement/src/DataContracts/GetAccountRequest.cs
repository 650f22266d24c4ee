using System;

using System.Runtime.Serialization;

using cuAttributes;

namespace UserManagement.DataContracts
{
	/// <summary>
	///		The request to get a user's account information given the
	///		key used to search.
	/// </summary>

    [DataContract]
	public class GetAccountRequest
    {
		/// <summary>
		///		The user account's user Id.
		///		This is in the form of a GUID.
		/// </summary>

        [DataMember]
		public Guid UserId { get; set; }

		/// <summary>
		///		The user account's username.
		/// </summary>

        [DataMember]
        [LDAPQueryText]
        public string AccountName { get; set; }

		/// <summary>
		///		The user's email address used when creating
		///		the account.
		/// </summary>

        [DataMember]
        [Email]
        public string EMail { get; set; }

		/// <summary>
		///		Information related to the environment of the request.
		/// </summary>

        [DataMember]
        public EnvironmentHashInfo oEnvironmentHashInfo { get; set; }
    }
}
