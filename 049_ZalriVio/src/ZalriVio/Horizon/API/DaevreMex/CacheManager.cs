/*
 * Keeps query responses in two thread-safe dictionaries keyed by string, and judges their age
 * against a clock the caller sets rather than the system time. AddToCache stamps each non-null
 * response with the current clock value and stores it in the primary dictionary. It also stores it
 * in the stale dictionary when the response did not fail. TryGetFromCache and TryGetFromStale
 * compare the stamp with an expiration the caller passes and drop entries that are too old, so
 * entries are evicted only during a lookup.
 */
using System;
using System.Collections.Concurrent;
using log4net;
using ZalriVio.Horizon.API.Models;

namespace ZalriVio.Horizon.API.DaevreMex
{
    public class CacheManager : ICacheManager, IDisposable
    {
        private readonly ConcurrentDictionary<string, TimedResponse>
            _cacheDictionary = new ConcurrentDictionary<string, TimedResponse>();

        private readonly ConcurrentDictionary<string, TimedResponse>
            _staleDictionary = new ConcurrentDictionary<string, TimedResponse>();

        /// <summary>
        /// Only UpdateTime moves this clock, so every entry added between two calls gets the same
        /// stamp.
        /// </summary>
        private DateTime _dateTime = DateTime.UtcNow;

        private static readonly ILog _logger = LogManager.GetLogger(typeof(CacheManager));

        public void UpdateTime(DateTime dateTime)
        {
            _dateTime = dateTime;
        }

        public void AddToCache(string key, Response result)
        {
            if (result == null)
            {
                _logger.Warn("Query Data not added to cache " + key + ". Response is null");
                return;
            }
            _logger.DebugFormat("Query Data added to cache {0} at time {1}", key, _dateTime);
            var timedResult = new TimedResponse(result, _dateTime);
            // A repeated key replaces the previous entry and its stamp.
            _cacheDictionary.AddOrUpdate(key, timedResult, (_, __) => timedResult);

            // Failed responses never enter the stale dictionary, so a stale lookup can only return
            // successful data.
            if (!result.Failed)
            {
                _staleDictionary.AddOrUpdate(key, timedResult, (_, __) => timedResult);
            }
        }

        public bool TryGetFromCache<TCache>(string key, out TCache result, TimeSpan expiration) where TCache : class
        {
            result = default;

            if (!_cacheDictionary.TryGetValue(key, out var response))
            {
                _logger.Debug("Query Data not found in cache " + key );
                return false;
            }

            // expired, or a failed response stored before the current time
            if ((response.Time.Add(expiration) <= _dateTime) ||
                (!response.Time.Equals(_dateTime) &&
                 response.Data.Failed))
            {
                _logger.DebugFormat("Query Data expired {0} insert time {1} request time {2} expiration {3} was failed {4}",
                    key,response.Time,_dateTime,expiration,response.Data.Failed);

                // Example: an entry stamped at 10:00:00 with a 30 s expiration is dropped once the
                // clock reaches 10:00:30, while a failed entry is dropped as soon as the clock
                // moves past its stamp at all.
                _cacheDictionary.TryRemove(key, out _);
                return false;
            }
            
            // A stored response of another type yields false but stays in the dictionary.
            result = response.Data as TCache;

            return result != null;
        }

        public bool TryGetFromStale<TCache>(string key, out TCache result, TimeSpan expiration) where TCache : class
        {
            result = default;

            if (!_staleDictionary.TryGetValue(key, out var response))
            {
                _logger.Debug("Query Data not found in stale " + key);
                return false;
            }

            if (response.Time.Add(expiration) <= _dateTime)
            {
                _logger.DebugFormat("Query Data expired {0} insert time {1} request time {2} expiration {3} ",
                    key, response.Time, _dateTime,expiration);
                _staleDictionary.TryRemove(key, out _);
                return false;
            }

            result = response.Data as TCache;

            return result != null;
        }

        public void Clear()
        {
            // Only the primary dictionary is emptied; stale entries stay until a lookup finds them
            // expired.
            _cacheDictionary.Clear();
        }

        public void Dispose()
        {
            _cacheDictionary?.Clear();
        }
    }
}
