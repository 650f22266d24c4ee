/*
 * Data contract reporting a role assignment's new status, identified by assignment id and worker
 * node name.
 */
using System;
using System.Runtime.Serialization;


namespace ZalriVio.ClusterMonitor
{
    [DataContract]
    public class UpdateRoleStatusRequest
    {
        [DataMember]
        public eRoleStatus RoleState { get; set; }

        [DataMember]
        public Guid RoleAssignmentId { get; set; }

        [DataMember]
        public string WorkerNodeName { get; set; }
    }
}
