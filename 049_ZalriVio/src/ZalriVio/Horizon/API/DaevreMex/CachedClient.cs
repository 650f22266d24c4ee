using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.Horizon.API.Interfaces;
using ZalriVio.Horizon.API.Models;
using log4net;

namespace ZalriVio.Horizon.API.DaevreMex
{
    /// <inheritdoc />
    /// <summary>
    /// CachedClient that uses a cache for responses
    /// </summary>
    /// <typeparam name="T">The data type</typeparam>
    public class CachedClient<T> : IHorizonClient<T>
    {
        private static readonly ILog Logger = LogManager.GetLogger("ZalriVio.Horizon.API.DaevreMex.CachedClient");

        private readonly IHorizonClient<T> _client;
        private readonly TimeSpan _expiration;
        private readonly TimeSpan _staleExpiration;

        private readonly ICacheManager _cacheManager;

        private ConcurrentDictionary<string, SemaphoreSlim> _semaphores = new ConcurrentDictionary<string, SemaphoreSlim>();

        /// <inheritdoc />
        /// <param name="client">The client to use as a backend</param>
        /// <param name="cacheManager">Caching manager</param>
        /// <param name="expiration">expiration</param>
        /// <param name="staleExpiration">staleExpiration</param>
        /// <exception cref="T:System.ArgumentNullException">throws when client is null</exception>
        public CachedClient(IHorizonClient<T> client, ICacheManager cacheManager, TimeSpan expiration, TimeSpan staleExpiration)
        {
            _client = client ?? throw new ArgumentNullException(nameof(client));
            _expiration = expiration;
            _staleExpiration = staleExpiration;
            _cacheManager = cacheManager ?? throw new ArgumentNullException(nameof(cacheManager));
        }

        /// <summary>
        /// Execute a request
        /// </summary>
        public async Task<DataResponse<T>> GetAsync(DataRequest request)
        {
            var data = await ExecuteRequestWithCacheAndSemaphoreAndRetry(() => _client.GetAsync(request), request);

            return data as DataResponse<T>;
        }

        /// <summary>
        /// Execute a post request
        /// </summary>
        public Task<DataResponse<T>> PostAsync(DataRequest request, object data)
        {
            // Posts bypass the cache and are never stored.
            return _client.PostAsync(request, data);
        }

        /// <summary>
        /// Query data
        /// </summary>
        public Task<QueryResponse<T>> QueryDataAsync(DataRequest request)
        {
            return QueryDataAsync(request, new QueryOptions<T>());
        }

        /// <summary>
        /// Query Data while filtering out the fields and data we don't need
        /// </summary>
        public async Task<QueryResponse<T>> QueryDataAsync(DataRequest request, QueryOptions<T> options)
        {
            return await ExecuteRequestWithCacheAndSemaphoreAndRetry(() => _client.QueryDataAsync(request, options),  request);
        }

        /// <inheritdoc />
        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // ReSharper disable once SuspiciousTypeConversion.Global
            _client.Dispose();
            // Semaphores still in the dictionary belong to this client and are disposed with it.
            foreach (var semaphoreSlim in _semaphores.Values)
            {
                semaphoreSlim.Dispose();
            }
            _semaphores.Clear();
        }

        /// <summary>
        /// Server and query together keep the same query against different servers apart in the
        /// cache.
        /// </summary>
        private string GetCacheKey(DataRequest request)
        {
            // create a key from url and query
            return request.Server + request.Query;
        }

        /// <summary>
        /// Returns cached data when it is younger than _expiration, otherwise fetches under a
        /// per-key semaphore so only one fetch per key runs at a time.
        /// </summary>
        private async Task<T1> ExecuteRequestWithCacheAndSemaphoreAndRetry<T1>(Func<Task<T1>> action, DataRequest request) 
            where T1 : Response
        {
            // create cache key
            var key = GetCacheKey(request);

            // look in cache and return if found
            if (_cacheManager.TryGetFromCache<T1>(key, out var data, _expiration))
            {
                Logger.Debug($"Query Data found in cache {key} expiration {_expiration}");
                return OrStale(key, data);
            }

            // execute action
            var semaphoreSlim = _semaphores.GetOrAdd(key, new SemaphoreSlim(1));
            // Callers for the same key queue here while one fetch is in progress.
            await semaphoreSlim.WaitAsync();
            try
            {
                // Checked again after the wait, because a caller that held the semaphore may have
                // just filled the cache, which saves a second fetch.
                if (_cacheManager.TryGetFromCache<T1>(key, out data, _expiration))
                {
                    Logger.Debug($"Query Data found in cache {key} expiration {_expiration}");
                    return OrStale(key, data);
                }


                var response = await action();

                return EvaluteResponseAndCache(key, response);
            }
            finally
            {
                semaphoreSlim.Release();
                // Removing the entry once the fetch ends keeps the dictionary from growing with
                // one semaphore per key ever requested.
                _semaphores.TryRemove(key, out var _);
            }
        }

        /// <summary>
        /// A failed response cached in this cycle gives what its fetch gave: the stale data when
        /// there is some.
        /// </summary>
        private TResponse OrStale<TResponse>(string key, TResponse cached) where TResponse : Response
        {
            return cached.Failed && _cacheManager.TryGetFromStale(key, out TResponse staleData, _staleExpiration) ? staleData : cached;
        }

        /// <summary>
        /// Picks what the caller receives: a good response, stale data younger than
        /// _staleExpiration, or the failed or null result when no stale data exists.
        /// </summary>
        private TResponse EvaluteResponseAndCache<TResponse>(string key, TResponse response) where TResponse : Response
        {
            // A null response is not cached, and the caller gets stale data or null.
            if (response == null)
            {
                Logger.Warn("QueryDataAsync returned no response for Query " + key + ".");
                return _cacheManager.TryGetFromStale<TResponse>(key, out var staleResponseData, _staleExpiration)
                    ? staleResponseData
                    : null;
            }

            // Stored before Failed is checked, so failed responses are cached too.
            _cacheManager.AddToCache(key, response);

            if (!response.Failed)
            {
                return response;
            }

            // Error Handling
            if (_cacheManager.TryGetFromStale(key, out TResponse staleData, _staleExpiration))
            {
                Logger.Warn("QueryDataAsync failed for Query " + key + " stale data returned.");
                return staleData;
            }

            // With no stale data left, the failed response is returned so the caller can inspect
            // the failure.
            Logger.Warn("QueryDataAsync failed for Query " + key + " stale data not exist.");

            return response;
        }
    }
}
