/*
 * Role-freeing request contract that adds a serialized node identifier to the inherited role
 * fields.
 */
using System.Runtime.Serialization;

namespace ZalriVio.ClusterMonitor
{
    [DataContract]
    public class FreeRoleRequest : RoleBaseRequest
    {
        private string _nodeId;

        [DataMember]
        public string NodeId
        {
            get => _nodeId;
            set => _nodeId = value;
        }
    }
}
