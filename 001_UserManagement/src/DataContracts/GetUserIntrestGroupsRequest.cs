/*
 * Request contract carrying a user Guid and a passphrase to fetch that user's interest groups.
 */
using System;

using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class GetUserIntrestGroupsRequest
    {
        [DataMember]
        public Guid UserId { get; set; }

        [DataMember]
        public string Passphrase { get; set; }
    }
}
