/*
 * Activation response contract that adds an integer error code and a MasterClaim to the inherited
 * status.
 */
using System.Runtime.Serialization;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataContracts;

namespace ZalriVio.ClusterMonitor
{
    [DataContract]
    public class ActivateRoleResponse : RoleBaseResponse
    {
        [DataMember]
        public int ErrorCode { get; set; }

        [DataMember]
        public MasterClaim Claim { get; set; }
    }
}
