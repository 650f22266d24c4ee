/*
 * Defines a continual query that is also a runner. Partition results are pushed in one partition
 * at a time, the set of initialized partitions is tracked, and callers read a serializable result
 * per request or hand ownership to another driver.
 */
using System.Threading.Tasks;
using ClusterGateway.Search;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery.Contracts;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery
{
    /// <summary>
    ///     Represents a continual search operation
    /// </summary>
    /// <seealso cref="CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery.IRunner" />
    public interface IContinualQuery<TRecord> : IRunner, IContinualQueryInfo
    {
        SerializableQueryResult<TRecord> GetResult(string requestId, int firstResultDelay);

        /// <summary>
        /// Update the query result collection
        /// </summary>
        /// <param name="queryResultPartitionId">Updated partition id</param>
        void UpdateResult(string queryResultPartitionId, IPartitionResult<TRecord> queryResult);

        /// <summary>
        /// Takes the whole array of initialized partition ids in one call, not one id per call.
        /// </summary>
        void UpdateInitializedPartitions(string[] initializedPartitionsIDs);

        /// <summary>
        /// The bool result says whether the new owner was taken, so callers must check it.
        /// </summary>
        Task<bool> UpdateNewOwnerAsync(string newOwnerDriverId);
    }
}
