/*
 * Request contract for a password reset. It carries the user's Guid, name and mail, a passphrase,
 * a user token, the new password and environment hash info.
 */
using System;
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class ResetPasswordRequest
    {
        [DataMember]
        public Guid UserId { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string UserMail { get; set; }

        [DataMember]        
        public string Passphrase { get; set; }

        [DataMember]
        public string UserToken { get; set; }

        [DataMember]
        public string NewPassword { get; set; }

        [DataMember]
        public EnvironmentHashInfo oEnvironmentHashInfo { get; set; }
    }
}
