/*
 * Response contract for freeing a role; carries only the inherited status.
 */
using System.Runtime.Serialization;

namespace ZalriVio.ClusterMonitor
{
    [DataContract]
    public class FreeRoleResponse : RoleBaseResponse
    {
    }
}
