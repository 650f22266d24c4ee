using ClusterGateway.Search;

using System;

namespace ClusterGateway.ResultCache;

/// <summary>
/// Keeps the last first-page answer of each partition per query, to fill in for partitions that
/// are missing from a later run of the same query.
/// </summary>
public interface IViewNodeResultsCache<TQuery, TRecord>
{
    /// <summary>
    /// The cache of the query, or null when the query's results are not cached.
    /// </summary>
    IDistributedPageResultCache<IPartitionResult<TRecord>, TRecord> TryGetQueryCache(TQuery query);

    /// <summary>
    /// Starts dropping expired queries every minute until the returned object is disposed.
    /// </summary>
    IDisposable StartRetentionTimer();
}
