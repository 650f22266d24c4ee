using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ClusterGateway.Model;
using ClusterGateway.Search;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery.Contracts;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery
{
    /// <summary>
    ///     Responsible for the management of searches
    /// </summary>
    /// <typeparam name="TQuery">generic pavs topology search params</typeparam>
    /// <typeparam name="TRecord">result search data </typeparam>
    public interface IContinualQueryDriverManager<in TQuery, TRecord> 
    {
        /// <summary>
        ///     Gets the count of searches waiting to be processed
        /// </summary>
        int Count { get; }

        /// <summary>
        ///     Gets the queries.
        /// </summary>
        IReadOnlyCollection<IContinualQuery<ZalriVioRecordData>> ContinualQueries { get; }

        /// <summary>
        ///     Creates the specified search and manages the process that retrieves results
        /// </summary>
        /// <param name="q">The query to be processed</param>
        /// <param name="query">Contains the Logic that will be used to process the search with the search service</param>
        /// <param name="querySingleNode">The query single node.</param>
        /// <returns>
        ///     The searchId
        /// </returns>
        IContinualQuery<TRecord> TryCreateQuery(string logicalQueryId, TQuery q,
            Func<Task<QueryResult<TRecord>>> query, Func<string, Task> querySingleNode);

        /// <summary>
        /// Tries to update the search result with the update
        /// </summary>
        /// <param name="logicalQueryId">Query id to update</param>
        /// <param name="queryResult">New search data</param>
        Task<bool> TryUpdateResultAsync(string logicalQueryId, PartitionQueryResult queryResult);

        /// <summary>
        /// Gets the query latest data from the driver in cache if exists
        /// </summary>
        /// <param name="requestId">the request id in monitor </param>
        /// <param name="timeoutSeconds">max request processing time in second</param>
        Task<SerializableQueryResult<TRecord>> TryGetLatestDataAsync(string logicalQueryId, string requestId,
            int firstResultDelay = 0, int timeoutSeconds = 30, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets the query latest data  if exists
        /// </summary>
        /// <param name="driverId">The driver Id this query is under</param>
        /// <param name="requestId">the request id in monitor </param>
        Task<SerializableQueryResult<TRecord>> TryGetLatestDataAsync(string logicalQueryId, string driverId,
            string requestId, CancellationToken cancellationToken = default);


        /// <summary>
        /// Close the running query
        /// </summary>
        Task CloseQueryAsync(string logicalQueryId, string driverId, string requestId,
            CancellationToken cancellationToken = default);


        /// <summary>
        ///     Try to stop the search if found
        /// </summary>
        /// <param name="logicalQueryId">Search id to return the value from</param>
        /// <param name="requestId">The request id from the request service</param>
        /// <param name="isExpired">if this query has reached expiration in this case no need to stop</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>True if stopped successfully otherwise false</returns>
        Task<bool> TryStopAsync(string logicalQueryId, string requestId,bool isExpired = false , CancellationToken cancellationToken = default);

        /// <summary>
        /// Update the query driver to this is new driver id
        /// </summary>
        Task<bool> TryUpdateNewOwnerAsync(string logicalQueryID, string newDriverId);
    }
}
