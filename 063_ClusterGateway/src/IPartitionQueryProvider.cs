using ClusterGateway.Pages;

using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace ClusterGateway;

/// <summary>
/// One partition (node) of the cluster as the gateway sees it: it runs a query, keeps the result
/// in a query cache and serves pages and records of that cache.
/// </summary>
public interface IPartitionQueryProvider<TQuery, TRecord>
{
    string PartitionId { get; }

    string PartitionName { get; }

    Task<PartitionQueryResult<TRecord>> Query(TQuery query, CancellationToken cancellationToken);

    Task ClearPartition(string nodeId, string queryCacheId, CancellationToken cancellationToken);

    Task<IReadOnlyCollection<TRecord>> CollectQueryData(string nodeId, string queryCacheId, int offset, int count, CancellationToken cancellationToken);

    Task<IReadOnlyCollection<IPageInfo>> GetPages(string nodeId, string queryCacheId, int offset, int upperbound, int smallestPageSize, int maxPages, CancellationToken cancellationToken);
}
