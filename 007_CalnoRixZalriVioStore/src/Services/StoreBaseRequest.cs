/*
 * Shared data contract for store requests. It carries user and organization ids, each required to
 * be GUID-formatted text, along with a StoreDescriptor.
 */
using CalnoRix.ZalriVio.Store.Domain;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Store.Services
{
    [DataContract]
    public class StoreBaseRequest
    {
        [DataMember]
        [UserManagement.DataContracts.cuAttributes.GuidString]
        public string UserId { get; set; }

        [DataMember]
        [UserManagement.DataContracts.cuAttributes.GuidString]
        public string OrganizationId { get; set; }

        [DataMember]
        public StoreDescriptor StoreDescriptor { get; set; }
    }
}
