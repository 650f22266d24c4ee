using ClusterGateway.Model;

using System;
using System.Threading;
using System.Threading.Tasks;

namespace ClusterGateway.Driver
{
    /// <summary>
    /// Runs a query on the cluster's partitions and gives one merged, sorted page.
    /// </summary>
    public interface IClusterQueryProvider<TQuery, TRecord>
    {
        Task<QueryResult<TRecord>> Query(TQuery q, bool includeProfiling, CancellationToken cancellationToken);

        Task<QueryResult<TRecord>> QuerySingleNode(string nodeId, TQuery q, bool rethrowException, CancellationToken cancellationToken);

        IDisposable StartRetentionTimer();
    }
}
