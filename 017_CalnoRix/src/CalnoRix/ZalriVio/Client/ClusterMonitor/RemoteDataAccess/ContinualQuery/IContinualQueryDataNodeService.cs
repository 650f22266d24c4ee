using System.ServiceModel;
using System.Threading.Tasks;
using ProtoBuf.ServiceModel;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery.Contracts;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery
{
    /// <summary>
    /// WCF contract served by each data node; every operation uses the protobuf serializer, so both
    /// ends must carry ProtoBehavior.
    /// </summary>
    [ServiceContract]
    public interface IContinualQueryDataNodeService<TRecord>
    {
        /// <summary>
        /// The operations return Task, so WCF treats them as asynchronous operations that do not
        /// block a thread while waiting.
        /// </summary>
        [OperationContract]
        [ProtoBehavior]
        Task StopQueryAsync(string queryCacheId, string requestId);

        /// <summary>
        /// Stop the continual query on the driver in cache
        /// </summary>
        [OperationContract]
        [ProtoBehavior]
        Task CloseRunningQueryAsync(string queryId, string requestId);

        /// <summary>
        /// Gets the specific query result
        /// Note: This method should be called after running the query cache analytics service
        /// </summary>
        /// <param name="queryId">the QueryCachedId</param>
        [OperationContract]
        [ProtoBehavior]
        Task<SerializableQueryResult<TRecord>> GetLatestDataAsync(string queryId, string requestId, int firstResultDelay = 0);

        /// <summary>
        /// Returns false when the update was not applied, so the caller must check the result.
        /// </summary>
        [OperationContract]
        [ProtoBehavior]
        Task<bool> TryUpdateQueryResultAsync(string queryId, PartitionQueryResult queryResult);

        /// <summary>
        /// Checks if the query is assigned to a driver.
        /// If it is assigned to the path, if not it makes 
        /// the driver a new owner and update the query data 
        /// </summary>
        [OperationContract]
        [ProtoBehavior]
        Task<bool> TryUpdateNewOwnerAsync(string logicalQueryID, string newDriverId);
    }
}
