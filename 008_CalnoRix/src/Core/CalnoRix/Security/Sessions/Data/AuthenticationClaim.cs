using System;
using System.Runtime.Serialization;

namespace CalnoRix.Core.CalnoRix.Security.Sessions.Data
{
    /// <summary>
    /// A claim signed with the organization's key (see ClaimBasedAuthorization): the wrapped
    /// claim text, when it was made, the hash under the signature and the signature in Base64.
    /// </summary>
    [DataContract]
    public class AuthenticationClaim
    {
        [DataMember]
        public string Claim { get; set; }

        [DataMember]
        public string SessionId { get; set; }

        [DataMember]
        public string OrganizationId { get; set; }

        [DataMember]
        public DateTime TimetampUTC { get; set; }

        [DataMember]
        public string HashAlg { get; set; }

        [DataMember]
        public string Signature { get; set; }

        /// <summary>
        /// The claim with the session it is made for, as the signature covers it.
        /// </summary>
        public string WrapClaim()
        {
            return $"claim={Claim} session={SessionId}";
        }
    }
}
