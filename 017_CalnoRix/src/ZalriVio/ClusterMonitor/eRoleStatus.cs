/*
 * States of a role assignment. Pending is 0, the default.
 */
namespace ZalriVio.ClusterMonitor
{
    public enum eRoleStatus
    {
        Pending,
        Assigned,
        Accepted,
        Declined,
        Removed
    }
}
