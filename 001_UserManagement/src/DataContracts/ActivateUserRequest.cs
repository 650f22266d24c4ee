/*
 * Data contract for activating a user, carrying the user's Guid and token, a passphrase, an
 * ActivationAlternativeEmail block and environment hash info, each serialized as a DataMember.
 */
using System;
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class ActivateUserRequest
    {
        [DataMember]
        public Guid UserId { get; set; }
        [DataMember]
        public string UserToken { get; set; }
        [DataMember]
        public string Passphrase { get; set; }
        [DataMember]
        public ActivationAlternativeEmail AlternativeEmail { get; set; }
        [DataMember]
        public EnvironmentHashInfo oEnvironmentHashInfo { get; set; }
    }
}
