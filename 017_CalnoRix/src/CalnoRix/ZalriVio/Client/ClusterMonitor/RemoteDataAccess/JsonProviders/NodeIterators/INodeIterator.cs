/*
 * Describes a per-node iterator: a settable node id, a count, an emptiness check, and an async
 * search setup that can be cancelled and is tied to a request id.
 */
using System.Threading;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders.NodeIterators
{
    public interface INodeIterator
    {
        string NodeId { get; set; }
        bool DataIsNonEmpty();
        int Count { get; }

        Task InitializeSearch(CancellationToken cancellationToken);

        /// <summary>
        /// The request id to work with
        /// </summary>
        string RequestId { get; }
    }
}
