using ClusterGateway.Search;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace ClusterGateway.ResultCache;

/// <summary>
/// Holds the newest answer of each partition to one query; entries older than MaxAge are dropped
/// when read.
/// </summary>
public class DistributedPageResultCache<TRecord> : IDistributedPageResultCache<IPartitionResult<TRecord>, TRecord>
{
    private readonly ConcurrentDictionary<string, PageResultEntry<TRecord>> _entries = new ConcurrentDictionary<string, PageResultEntry<TRecord>>();

    public DistributedPageResultCache(string queryIdentifier, TimeSpan maxAge)
    {
        QueryIdentifier = queryIdentifier;
        MaxAge = maxAge;
        LastUpdateTimeUtc = DateTime.UtcNow;
    }

    public string QueryIdentifier { get; }

    public TimeSpan MaxAge { get; }

    public DateTime LastUpdateTimeUtc { get; private set; }

    public void AppendResult(IPartitionResult<TRecord> result, bool isSubDriver)
    {
        var now = DateTime.UtcNow;
        LastUpdateTimeUtc = now;
        _entries[result.PartitionId] = new PageResultEntry<TRecord>
        {
            PartitionId = result.PartitionId,
            UpdatedUtc = now,
            Data = (result.ReadBufferedData(isSubDriver) ?? Enumerable.Empty<TRecord>()).ToArray(),
            Count = result.Count
        };
    }

    public void RemoveResult(string partitionId)
    {
        _entries.TryRemove(partitionId, out _);
    }

    public IEnumerable<PageResultEntry<TRecord>> FromCache(IEnumerable<string> partitionIds)
    {
        var oldestUpdated = DateTime.UtcNow.Subtract(MaxAge);
        foreach (var partitionId in partitionIds)
        {
            if (!_entries.TryGetValue(partitionId, out var entry))
                continue;
            if (entry.UpdatedUtc < oldestUpdated)
            {
                _entries.TryRemove(partitionId, out _);
                continue;
            }
            yield return entry;
        }
    }
}
