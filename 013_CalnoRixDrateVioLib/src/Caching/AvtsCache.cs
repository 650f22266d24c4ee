/*
 * Caches evaluation results in memory and expires each entry with a timed job on a thread-pool
 * runspace. AddToCache stores the item, creates a job bound to RemoveFromCache, sets it to start
 * after ValidityMinutes and begins it with the item's key. Removal therefore runs on a pool
 * thread, which is why every access takes _syncRoot. Dispose clears the map and then disposes the
 * runspace.
 */
using System;
using System.Collections.Generic;
using CalnoRix.Threading;
using CalnoRix.Threading.Jobs;
using CalnoRix.Threading.Declarations;

namespace CalnoRix.DrateVio.Lib.Caching
{
    public class AvtsCache : IAVTResultsCache
    {
        object _syncRoot;
        Dictionary<GarvidexCacheItemKey, GarvidexCacheItem> _cache;
        ThreadPoolRunspace _threadPool;

        public AvtsCache()
        {
            _syncRoot = new object();
            _cache = new Dictionary<GarvidexCacheItemKey, GarvidexCacheItem>();
            _threadPool = RunspaceFactory.Create<ThreadPoolRunspace>("GARVIDEXExecutionValidityRunspace");
        }

        public void AddToCache(GarvidexCacheItem cacheItem, int ValidityMinutes)
        {
            lock (_syncRoot)
            {
                // Replaces any entry with an equal key. The item's Key must not be null, or the
                // dictionary throws.
                _cache[cacheItem.Key] = cacheItem;
            }
            var validityJob = _threadPool.Create<GarvidexCacheItemKey>(RemoveFromCache);
            validityJob.StartIn(TimeSpan.FromMinutes(ValidityMinutes));
            validityJob.Begin(cacheItem.Key);
        }

        public void RemoveFromCache(GarvidexCacheItemKey key)
        {
            lock (_syncRoot)
            {
                _cache.Remove(key);
            }
        }

        public bool IsExistInCache(GarvidexCacheItemKey key, out GarvidexCacheItem cacheItem)
        {
            cacheItem = null;
            lock (_syncRoot)
            {
                return _cache.TryGetValue(key, out cacheItem);
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            lock (_syncRoot)
            {
                _cache.Clear();
            }

            _threadPool.Dispose();
        }

        #endregion
    }
}
