/*
 * Serializable block nested in ActivateUserRequest, holding a new email address, a resend-link
 * flag and a password.
 */
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class ActivationAlternativeEmail
    {
        [DataMember]
        public string NewEmail { get; set; }
        [DataMember]
        public bool ResendLink { get; set; }
        [DataMember]
        public string Password { get; set; }
    }
}
