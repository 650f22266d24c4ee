/*
 * Base response contract carrying the role status; KnownType registers ActivateRoleResponse for
 * polymorphic deserialization.
 */
using System.Runtime.Serialization;

namespace ZalriVio.ClusterMonitor
{
    [DataContract]
    [KnownType(typeof(ActivateRoleResponse))]
    public class RoleBaseResponse
    {
        [DataMember]
        public eRoleStatus Status { get; set; }
    }
}
