/*
 * Lifecycle states reported by IRunner.State; Created is 0, the default value.
 */
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery
{
    public enum StateEnum
    {
        Created,
        Running,
        Stopped
    }
}
