using System.Collections.Generic;

namespace ClusterGateway.ResultCache;

/// <summary>
/// The last answer of each partition to one query.
/// </summary>
public interface IDistributedPageResultCache<TResult, TRecord>
{
    void AppendResult(TResult result, bool isSubDriver);

    void RemoveResult(string partitionId);

    /// <summary>
    /// The entries of the requested partitions that are still young enough.
    /// </summary>
    IEnumerable<PageResultEntry<TRecord>> FromCache(IEnumerable<string> partitionIds);
}
