using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Caching;

namespace CalnoRix.ZalriVio.Client.CitrixConnectionFailureSecurityCorrelation
{
    /// <summary>
    /// Cache for storing DessLogon failure reasons keyed by machine+targeted user.
    /// Enables correlation between connection failures and security logs.
    /// </summary>
    public sealed class ConnectionFailureSecurityCorrelationCache : IDisposable
    {
        private readonly IConnectionFailureSecurityCorrelationSettingsProvider _settingsProvider;
        private MemoryCache _cache = new MemoryCache("ConnectionFailureSecurityCorrelationCache");
        private readonly object _cacheLock = new object();

        public ConnectionFailureSecurityCorrelationCache(IConnectionFailureSecurityCorrelationSettingsProvider settingsProvider)
        {
            _settingsProvider = settingsProvider ?? throw new ArgumentNullException(nameof(settingsProvider));
        }

        /// <summary>
        /// Adds a cached failure reason for the specified key.
        /// </summary>
        /// <param name="machineName">Machine name.</param>
        /// <param name="targetUserName">Target user name.</param>
        /// <param name="eventTimeTicks">Event time ticks (UTC) for the connection failure event.</param>
        /// <param name="failureReason">The failure reason text.</param>
        /// <param name="recordId">The record id of the event.</param>
        public void AddToCache(string machineName, string targetUserName, long eventTimeTicks, string failureReason, string recordId)
        {
            // Any empty key part, blank reason or missing record id drops the event silently, so a
            // cache entry always carries all four values.
            if (string.IsNullOrEmpty(machineName) || string.IsNullOrEmpty(targetUserName) || string.IsNullOrWhiteSpace(failureReason) || string.IsNullOrEmpty(recordId))
            {
                return;
            }

            var cacheKey = GetCacheKey(machineName, targetUserName);

            lock (_cacheLock)
            {
                // Both add and read run under one lock because the stored dictionary is mutated in
                // place and is not itself thread-safe.
                var failureReasons = _cache.Get(cacheKey) as Dictionary<string, CachedFailureReason>
                                    ?? new Dictionary<string, CachedFailureReason>();

                // Cleanup entries older than data retention
                var dataRetention = _settingsProvider.DataRetentionPeriod;
                // Pruning compares the event's own time, not the time it was cached, so an event
                // already older than retention is added but removed on the next add for this key.
                var cutoffTicks = DateTime.UtcNow.Subtract(dataRetention).Ticks;
                foreach (var expiredKey in failureReasons.Where(kvp => kvp.Value.EventTimeTicks < cutoffTicks).Select(kvp => kvp.Key).ToList())
                {
                    failureReasons.Remove(expiredKey);
                }

                // Add new cached entry
                if (!failureReasons.ContainsKey(recordId))
                {
                    failureReasons.Add(recordId, new CachedFailureReason
                    {
                        EventTimeTicks = eventTimeTicks,
                        FailureReason = failureReason,
                    });
                }

                // The expiry restarts on every add, so a key that keeps receiving failures lives
                // on; only the per-entry pruning above ages out its older events. With a 15 minute
                // retention, a key last written at 10:00 is evicted at 10:15.
                var cacheItemPolicy = new CacheItemPolicy
                {
                    AbsoluteExpiration = DateTimeOffset.UtcNow.Add(dataRetention),
                };

                // Set is needed even when the dictionary came from the cache, to apply the renewed
                // expiry.
                _cache.Set(cacheKey, failureReasons, cacheItemPolicy);
            }
        }

        /// <summary>
        /// Tries to get failure reasons for the specified key.
        /// </summary>
        /// <param name="machineName">Machine name.</param>
        /// <param name="targetUserName">Target user name.</param>
        /// <param name="failureReasons">The failure reasons if found.</param>
        /// <returns>True if found, otherwise false.</returns>
        public bool TryGetFailureReasons(string machineName, string targetUserName, out List<CachedFailureReason> failureReasons)
        {
            if (string.IsNullOrEmpty(machineName) || string.IsNullOrEmpty(targetUserName))
            {
                failureReasons = null;
                return false;
            }

            var cacheKey = GetCacheKey(machineName, targetUserName);

            lock (_cacheLock)
            {
                var cached = _cache.Get(cacheKey) as Dictionary<string, CachedFailureReason>;
                // An empty dictionary is treated as not found, so callers receive either null with
                // false or a non-empty list with true.
                if (cached == null || cached.Count == 0)
                {
                    failureReasons = null;
                    return false;
                }

                // The list is a fresh copy, so callers can enumerate it while other threads add to
                // the cached dictionary.
                failureReasons = cached.Values.ToList();
                return true;
            }
        }

        /// <summary>
        /// Gets the cache key based on machine name and target user name.
        /// </summary>
        /// <param name="machineName">Machine name.</param>
        /// <param name="targetUserName">Target user name.</param>
        /// <returns>Cache key.</returns>
        private static string GetCacheKey(string machineName, string targetUserName)
        {
            // Lowercasing makes lookup case-insensitive for both parts, so "HOST1" with "Alice"
            // and "host1" with "alice" share one entry.
            return $"{machineName}|{targetUserName}".ToLower();
        }

        /// <summary>
        /// Represents a cached failure reason.
        /// </summary>
        public class CachedFailureReason
        {
            public long EventTimeTicks { get; set; }
            public string FailureReason { get; set; }
        }

        /// <summary>
        /// Disposes the cache and releases resources.
        /// </summary>

        public void Dispose()
        {
            lock (_cacheLock)
            {
                // After disposal _cache is null, so any later add or read fails with
                // NullReferenceException.
                _cache?.Dispose();
                _cache = null;
            }
        }
    }
}
