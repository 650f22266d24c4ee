/*
 * Declares how callers reach continual queries across the cluster: query all nodes, query one node
 * addressed by a QueryToken, or stop a query by its parameters, with both queries cancellable.
 */
using System.Threading;
using System.Threading.Tasks;
using ClusterGateway.Format;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery.TokenGenerator;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery
{
    public interface IClusterContinualQueryProvider
    {
        Task<QueryResponse> QueryDataAsync(QueryParams queryParams, CancellationToken cancellationToken,
            bool isTokenReplaced = false);

        Task<QueryResponse> QuerySingleNodeAsync(QueryToken queryToken, QueryParams queryParams, CancellationToken cancellationToken);

        void StopQuery(QueryParams queryParams);
    }
}
