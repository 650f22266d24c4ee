using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using cuAttributes;

namespace UserManagement.DataContracts
{
    /// <summary>
    /// Represents the request to invite a list of contacts 
    /// </summary>

    [DataContract]
    public class InviteColleaguesForHRRequest : BaseRequest
    {
        /// <summary>
        /// sUserId of inviting account
        /// </summary>

        [DataMember]
        public Guid InvitingUserId { get; set; }

        /// <summary>
        /// List of users to be invited with either phone number or emails
        /// </summary>

        [DataMember]
        public InviteeUserInfoCollection InviteeUsers { get; set; }

    }

    /// <summary>
    /// Structure representing the invitee's email or phone number
    /// At-least one attribute is needed while sending an invite
    /// </summary>

    [DataContract]
    public class InviteeUserInfo
    {
        /// <summary>
        ///		Email address of the invited friend. 
        ///     Either this or a phone number is required
        /// </summary>

        [DataMember]
        public string InviteeEmail { get; set; }

        /// <summary>
        ///		Phone number of the invitee of the form + countrycode + areacode + phonenumber. 
        ///     Either this or email address is required
        /// </summary>

        [DataMember]
        public string InviteePhoneNumber { get; set; }

        /// <summary>
        ///		If invite succeeded for this respective user (true / false)
        /// </summary>

        [DataMember]
        public bool Success { get; set; }

        /// <summary>
        ///		Error description if the invitation failed for this respective user
        /// </summary>

        [DataMember]
        public string ErrorDescription { get; set; }

    }
}
