/*
 * Deactivation response contract whose only data is the inherited role status.
 */
using System.Runtime.Serialization;
using ZalriVio.ClusterMonitor;

namespace ZalriVio.ClusterMonitor
{
    [DataContract]
    public class DeActivateRoleResponse : RoleBaseResponse
    {
    }
}
