using System;
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    /// <summary>
    /// Request for a user's permission group, found by the user's GUID.
    /// </summary>
    [DataContract]
    public class GetUserPermissionGroupRequest
    {
        /// <summary>
        /// unique user identification GUID
        /// </summary>
        [DataMember]
        public Guid UserId { get; set; }


        /// <summary>
        /// the passphrase agreed with the webservices server
        /// </summary>
        [DataMember]
        public string Passphrase { get; set; }
    }
}
