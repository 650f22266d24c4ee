/*
 * Test hooks to read a node's role mask, run a health check, and change timing intervals.
 */
namespace ZalriVio.ClusterMonitor
{
    public interface IRoleManagerTestService
    {
        int GetActiveRoleMaskByNode(string node);
        void CheckNodeRoleHealthForTest();
        void ChangeCheckNodeHealthEveryXMinutes(int interval);
        void ChangeDueDate(int interval);
    }
}
