/*
 * Empty response type with no members or data contract attributes.
 */
namespace ZalriVio.ClusterMonitor
{
    public class UpdateRoleStatusReponse
    {
    }
}
