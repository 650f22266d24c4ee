/*
 * Data contract for a user check-in, carrying the user's Guid, a passphrase and environment hash
 * info.
 */
using System;
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class CheckInUserRequest
    {
        [DataMember]
        public Guid UserId { get; set; }
        [DataMember]
        public string Passphrase { get; set; }
        [DataMember]
        public EnvironmentHashInfo oEnvironmentHashInfo { get; set; }
    }
}
