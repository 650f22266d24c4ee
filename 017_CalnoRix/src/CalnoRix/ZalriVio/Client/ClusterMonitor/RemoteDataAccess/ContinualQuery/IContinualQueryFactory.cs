using System;
using System.Threading.Tasks;
using ClusterGateway.Model;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery
{
    /// <summary>
    /// Creates new continual query instances
    /// </summary>
    public interface IContinualQueryFactory<in TQuery, TRecord> 
    {
        /// <summary>
        ///     Gets the total count created search waiting for processing
        /// </summary>
        int TotalCount { get; }

        /// <summary>
        ///     Creates the search instance.
        /// </summary>
        /// <param name="q">The q.</param>
        /// <param name="query">The query.</param>
        IContinualQuery<TRecord> CreateContinualQuery(TQuery q, Func<Task<QueryResult<TRecord>>> query,
            Func<string, Task> querySingleNode, string logicalQueryId, Action onExpiration);
    }
}
