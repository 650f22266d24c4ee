/*
 * Collects node iterators, one per AppendResult call; T must implement INodeIterator.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders.NodeIterators;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders
{
    public interface IDistributedPageResultCache<T> where T : INodeIterator
    {
        void AppendResult(T item);
    }
}
