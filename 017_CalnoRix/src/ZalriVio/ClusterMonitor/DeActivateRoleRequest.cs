/*
 * Deactivation request contract, carrying only the fields inherited from RoleBaseRequest.
 */
using System.Runtime.Serialization;


namespace ZalriVio.ClusterMonitor
{
    [DataContract]
    public class DeActivateRoleRequest : RoleBaseRequest
    {
    }
}
