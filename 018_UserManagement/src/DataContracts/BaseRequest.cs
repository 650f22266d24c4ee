/*
 * Carries the user and organization identifiers that each request deriving from it serializes.
 */
using System;
using System.Runtime.Serialization;
using cuAttributes;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class BaseRequest
    {
        [DataMember]
        public Guid gUserId;
        [DataMember]
        public Guid gOrganizationID;
    }
}
