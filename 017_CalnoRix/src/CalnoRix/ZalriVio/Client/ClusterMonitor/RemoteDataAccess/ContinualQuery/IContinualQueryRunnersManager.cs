using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery
{
    /// <summary>
    /// Responsible for managing the queries runners
    /// </summary>
    public interface IContinualQueryRunnersManager : IReadOnlyCollection<IRunner>
    {

        /// <summary>
        /// Creates a Query runner and does not start it yet
        /// </summary>
        string CreateQueryRunner(QueryParams queryParams,
            Func<PartitionQueryResult> queryToRun);

        /// <summary>
        /// Stops the continual query
        /// </summary>
        Task StopContinualQueryAsync(string queryId, string requestId);
    }
}
