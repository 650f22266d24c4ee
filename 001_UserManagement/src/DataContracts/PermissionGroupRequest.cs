/*
 * Request contract naming a permission group and a user by Guid, with a passphrase.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class PermissionGroupRequest
    {
        [DataMember]
        public Guid GroupId { get; set; }
        [DataMember]
        public Guid UserId { get; set; }
        [DataMember]
        public string Passphrase { get; set; }
    }
}
