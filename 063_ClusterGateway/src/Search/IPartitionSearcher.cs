using ClusterGateway.Errors;
using ClusterGateway.Model;
using ClusterGateway.Pages;

using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace ClusterGateway.Search;

/// <summary>
/// Runs a query on one partition and then gives its pages for merging.
/// </summary>
internal interface IPartitionSearcher<TRecord> : IPartitionResult<TRecord>
{
    string PartitionName { get; }
    string OwnerDriverID { get; }
    string RequestId { get; }
    double InitializationDuration { get; }
    QueryDataEmptyReason EmptyDateReason { get; }
    ProfilingInfo[] ProfilingInfo { get; }
    IContinualQueryResult ContinualQueryResult { get; }

    Task InitializeSearch(CancellationToken cancellationToken);
    bool DataIsNonEmpty();
    IEnumerable<IPagable<TRecord>> GetPagables(bool includeNodeId);
    IEnumerable<IPageInfo> ReadPages();
    Task ClearPartitions(CancellationToken cancellationToken);
}
