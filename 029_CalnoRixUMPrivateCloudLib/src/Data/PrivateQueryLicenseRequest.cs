/*
 * License query request whose only serialized content is the user's Guid.
 */
using System;
using UserManagement.DataContracts;
using UserManagement.DataContracts.cuAttributes;
using System.Runtime.Serialization;

namespace CalnoRix.UMPrivateCloud.Lib.Data
{
    [DataContract]
    public class PrivateQueryLicenseRequest
    {
        [DataMember]
        public Guid UserId { get; set; }
    }

}
