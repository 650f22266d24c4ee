/*
 * Shared data contract for role requests: role, assignment id, update time and master claim.
 */
using System;
using System.Runtime.Serialization;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataContracts;

namespace ZalriVio.ClusterMonitor
{
    /// <summary>
    /// KnownType registers ActivateRoleRequest so it can be deserialized where RoleBaseRequest is
    /// the declared type.
    /// </summary>
    [DataContract]
    [KnownType(typeof(ActivateRoleRequest))]
    public class RoleBaseRequest
    {
        [DataMember]
        public eRole Role { get; set; }

        [DataMember]
        public Guid RoleAssignmentId { get; set; }

        [DataMember]
        public DateTime UpdateTime { get; set; }

        [DataMember]
        public MasterClaim MasterClaim { get; set; }
    }
}
