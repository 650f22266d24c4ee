/*
 * Keeps the latest result of each named query with the time it was stored, so a caller whose live
 * query failed can fall back to a recent copy. Init reads a minutes value from the registry into
 * the static maxValidTime, which every instance shares and which HZQueryResultWithTime.IsValid
 * checks. AddQuery stores or refreshes results, and GetCachedQuery hands them back only while they
 * are still fresh.
 */
using log4net;
using Microsoft.Win32;
using System;
using System.Collections.Concurrent;

namespace HorizonViewAccessor
{
    public class HZCachedQueries
    {
        private const string ValidCachedQueryTime = "ValidCachedQueryTime(min)";
        /// <summary>
        /// Null when a registry value of zero switches caching off; AddQuery and GetCachedQuery
        /// then return at once.
        /// </summary>
        ConcurrentDictionary<string, HZQueryResultWithTime> queries;
        private static TimeSpan _maxValidTime;
        private static readonly ILog logger = LogManager.GetLogger("HorizonViewAccessor.HZCachedQueries");
        public static TimeSpan maxValidTime { get => _maxValidTime; set => _maxValidTime = value; }

        public HZCachedQueries() {
            Init();
        }

        public void Init() {
            queries = new ConcurrentDictionary<string, HZQueryResultWithTime>();
            // A missing key or value falls back to 30 minutes. Any exception, such as a value
            // Convert.ToInt32 cannot parse, is only logged; maxValidTime then keeps its previous
            // value and the new empty dictionary stays.
            try {
                using(var regkey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\CalnoRix\ZalriVio\Agent\Horizon Data Collection")) {
                    var val = regkey?.GetValue(ValidCachedQueryTime);
                    if (val == null) {
                        HZCachedQueries.maxValidTime = new TimeSpan(0, 30, 0);
                        return;
                    }
                    var min = Convert.ToInt32(val);
                    HZCachedQueries.maxValidTime = new TimeSpan(0, min, 0);
                    // A value of 0 gives a zero TimeSpan and a null dictionary, so nothing is
                    // stored or served.
                    if (min == 0) {
                        queries = null;
                    }
                }
            }
            catch (Exception ex) {
                logger.Error($"Failed to read from registry key: {ValidCachedQueryTime}",ex);
            }
        }

        /// <summary>
        /// Keys such as "Partial_Pools" or "DeleteSession" are refused, so partial and delete
        /// results are never cached.
        /// </summary>
        private bool AllowQuery(string key) {
            if(key.StartsWith("Partial_"))
                return false;
            if(key.Contains("Delete"))
                return false;
            return true;
        }

        public void AddQuery(string queryName, object quresult) {
            if (queries == null)
                return;
            if (!AllowQuery(queryName))
                return;
            try {
                // An existing entry is refreshed in place, which resets its timestamp. If another
                // thread adds the key between the lookup and TryAdd, TryAdd returns false and that
                // thread's entry stays.
                if (queries.TryGetValue(queryName, out var value)) {
                    if (value != null)
                        value.Update(quresult);
                    else
                        queries[queryName] = new HZQueryResultWithTime(quresult);
                }
                else
                    queries.TryAdd(queryName, new HZQueryResultWithTime(quresult));
            }
            catch (Exception ex) {
                logger.Error($"Failed to add Cache queryfor {queryName}\n{ex?.StackTrace}");
            }
        }

        /// <summary>
        /// The exception is used only in the log message. Null comes back when caching is off, the
        /// key is absent or the entry is older than maxValidTime, so a cached null result looks the
        /// same as a miss.
        /// </summary>
        public object GetCachedQuery(string queryName, Exception ex) {
            if (queries == null)
                return null;
            if (!queries.TryGetValue(queryName, out var value) || value == null) {
                logger.Debug($"No valid cache for {queryName}");
                return null;
            }
            if (!value.IsValid()) {
                logger.Debug($"cache is too old for {queryName}");
                return null;
            }
            logger.Debug($"Query from cache {queryName} following error {ex?.Message}");
            return value.QueryResult;
        }
    }
}
