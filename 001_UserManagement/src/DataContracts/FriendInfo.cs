/*
 * Data contract for another user's identity: GUID, account name, first and last name and e-mail.
 * UserAccount.ToFriendInfo fills it by copying these fields from an account.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Principal;
using System.Security.Cryptography;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class FriendInfo
    {
        public FriendInfo() { }

        [DataMember]
        public Guid UserId { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string LastName { get; set; }

        [DataMember]
        public string EMail { get; set; }

    }
}
