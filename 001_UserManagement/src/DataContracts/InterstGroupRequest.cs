/*
 * Request contract that names a group and a user by Guid and carries a passphrase string, all
 * serialized as data members.
 */
using System;
using System.ServiceModel;
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class InterstGroupRequest
    {
        [DataMember]
        public Guid GroupId { get; set; }

        [DataMember]
        public Guid UserId { get; set; }

        [DataMember]
        public string Passphrase { get; set; }
        
    }
}
