using ClusterGateway.Format;
using ClusterGateway.Search;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace ClusterGateway.ResultCache;

/// <summary>
/// One result cache per query identifier. Only first pages that are not exports are cached, for
/// the query's maximum cache age.
/// </summary>
public class ViewNodeResultsCache<TQuery, TRecord> : IViewNodeResultsCache<TQuery, TRecord>
{
    private readonly IQueryFormatReader<TQuery> _queryFormatReader;
    private readonly Dictionary<string, DistributedPageResultCache<TRecord>> _caches = new Dictionary<string, DistributedPageResultCache<TRecord>>();
    private readonly object _lock = new object();

    public ViewNodeResultsCache(IQueryFormatReader<TQuery> queryFormatReader)
    {
        _queryFormatReader = queryFormatReader;
    }

    public IDistributedPageResultCache<IPartitionResult<TRecord>, TRecord> TryGetQueryCache(TQuery query)
    {
        var maxAge = _queryFormatReader.GetMaxCacheAge(query);
        if (_queryFormatReader.GetQueryOffset(query) > 0 || _queryFormatReader.IsExport(query) || maxAge <= TimeSpan.Zero)
            return null;

        var identifier = _queryFormatReader.ReadQueryCacheIdentifier(query);
        lock (_lock)
        {
            // An expired cache is replaced by a fresh, empty one.
            if (_caches.TryGetValue(identifier, out var cache) && cache.LastUpdateTimeUtc > DateTime.UtcNow.Subtract(cache.MaxAge))
                return cache;
            cache = new DistributedPageResultCache<TRecord>(identifier, maxAge);
            _caches[identifier] = cache;
            return cache;
        }
    }

    /// <summary>
    /// Drops the caches not updated within their maximum age.
    /// </summary>
    public void RemoveOldEntries()
    {
        var now = DateTime.UtcNow;
        lock (_lock)
        {
            _caches.Values.Where(c => c.LastUpdateTimeUtc < now.Subtract(c.MaxAge)).ToList()
                .ForEach(c => _caches.Remove(c.QueryIdentifier));
        }
    }

    public IDisposable StartRetentionTimer()
    {
        return new Timer(_ => RemoveOldEntries(), null, TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(1));
    }
}
