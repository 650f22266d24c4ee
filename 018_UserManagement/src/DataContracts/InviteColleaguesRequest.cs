using System.Runtime.Serialization;

using cuAttributes;

namespace UserManagement.DataContracts
{
	/// <summary>
	///		The request to invite a user through its email address
	/// </summary>

    [DataContract]
	public class InviteColleaguesRequest: BaseRequest
    {
		/// <summary>
		///		UserName of the inviting user.
		/// </summary>

        [DataMember]
        [LDAPQueryText]
        public string InvitingUserName { get; set; }

		/// <summary>
		///		Email address of the non-member the user wants to invite
		/// </summary>

        [DataMember]
        [Email]
        public string ColleaguesMail { get; set; }
    }
}
