/*
 * Creates an id of type TId from an argument of type TParam.
 */
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery
{
    public interface IIDGenerator<in TParam, out TId>
    {
        TId Create(TParam args);
    }
}
