/*
 * Caches, per credentials id, whether shared credentials are allowed, in one process-wide
 * instance. Each call returns a stored answer while it is at most three seconds old. Otherwise it
 * asks SecurityPolicyFactory again and stores the fresh answer. An hourly timer also empties the
 * whole cache, so ids that are never looked up again do not pile up.
 */
using System;
using System.Collections.Concurrent;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;

namespace CalnoRix.ZalriVio.Client.SecurityPolicy
{
    public class CredentialsPermissionProvider
    {
        private static CredentialsPermissionProvider _provider;

        // credentialsId -> allowed
        private readonly ConcurrentDictionary<string, CacheEntry> _cache;

        /// <summary>
        /// The check below is inclusive: an answer stamped at T is still served at T+3.0 s and
        /// recomputed at T+3.1 s.
        /// </summary>
        private const int CacheTtlSeconds = 3;

        private readonly System.Timers.Timer _cleanerTimer;

        private CredentialsPermissionProvider()
        {
            _cache = new ConcurrentDictionary<string, CacheEntry>();

            // Periodically clear the cache to prevent unbounded growth.
            _cleanerTimer = new System.Timers.Timer(3600000); // run every hour
            _cleanerTimer.Elapsed += Cleanup;
            _cleanerTimer.Start();
        }

        private static readonly Object _objSync = new Object();

        public static CredentialsPermissionProvider Instance
        {
            get
            {
                // The lock makes the null check and the creation one step, so concurrent first
                // callers share one instance and only one cleanup timer is started.
                lock (_objSync)
                {
                    // Here is where we instantiate our singleton.
                    if (_provider == null)
                    {
                        _provider = new CredentialsPermissionProvider();
                    }

                    return _provider;
                }
            }
        }

        public bool IsSharedCredentialsAllowed(string credentialsId, PrincipleContext context = null)
        {
            // ConcurrentDictionary rejects a null key, so a null credentialsId throws here instead
            // of reaching the factory.
            if (_cache.TryGetValue(credentialsId, out var cached))
            {
                var age = DateTime.UtcNow - cached.Timestamp;
                if (age.TotalSeconds <= CacheTtlSeconds)
                {
                    return cached.IsAllowed;
                }

                // Expired
                _cache.TryRemove(credentialsId, out _);
            }


            // Compute authoritative answer
            bool allowed = SecurityPolicyFactory.Instance.IsAllowPermission(credentialsId, context);

            // Store with fresh timestamp
            var entry = new CacheEntry
            {
                IsAllowed = allowed,
                Timestamp = DateTime.UtcNow
            };
            // The indexer overwrites any entry another thread stored in the meantime, so the last
            // computed answer wins.
            _cache[credentialsId] = entry;

            return allowed;
        }

        private void Cleanup(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Every entry is dropped, fresh or not, so the first call for any id after a tick
            // always goes to SecurityPolicyFactory.
            _cache.Clear();
        }
    }

    public class CacheEntry
    {
        public bool IsAllowed { get; set; }
        public DateTime Timestamp { get; set; }
    }
}
