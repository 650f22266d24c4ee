using System.Runtime.Serialization;

using cuAttributes;

namespace UserManagement.DataContracts
{
    /// <summary>
    /// Represents the response to a request to invite a list of contacts 
    /// </summary>

    [DataContract]
    public class InviteColleaguesForHRResponse : BaseResponse
    {
        /// <summary>
        /// A collection of response for each invitee in the invite.
        /// </summary>

        [DataMember]
        public InviteeUserInfoCollection InviteeUsers { get; set; }

    }
}
