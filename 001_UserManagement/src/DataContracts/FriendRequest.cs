/*
 * Data contract pairing a user's Guid and passphrase with a FriendInfo describing the friend
 * involved.
 */
using System;
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class FriendRequest
    {
        [DataMember]
        public Guid UserId { get; set; }
        [DataMember]
        public FriendInfo Friend { get; set; }
        [DataMember]
        public string Passphrase { get; set; }
    }
}
