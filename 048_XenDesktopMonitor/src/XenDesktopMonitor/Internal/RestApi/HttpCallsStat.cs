/*
 * Counts HTTP requests, adds up their duration in milliseconds and records the UTC time of each
 * throttling error. The counters use Interlocked and a ConcurrentBag so several threads can record
 * at once.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace XenDesktopMonitor.Internal.RestApi
{
    internal class HttpCallsStat
    {
        private int _totalRequestCount;
        public int TotalRequestCount => _totalRequestCount;
        /// <summary>
        /// Derived from the number of stored timestamps; no separate counter is kept.
        /// </summary>
        public int ThrottlingErrorsCount => ThrottlingErrorsTimestamps.Count;

        public ConcurrentBag<DateTime> ThrottlingErrorsTimestamps { get; private set; }

        private long _totalTimeInMilliseconds;
        /// <summary>
        /// Interlocked.Read returns an untorn 64-bit value even on 32-bit platforms.
        /// </summary>
        public long TotalTimeInMilliseconds => Interlocked.Read(ref _totalTimeInMilliseconds);

        public HttpCallsStat()
        {
            ThrottlingErrorsTimestamps = new ConcurrentBag<DateTime>();
        }

        public HttpCallsStat(int totalRequestCount, long totalTimeInMilliseconds, ConcurrentBag<DateTime> throttlingErrorsTimestamps)
        {
            _totalRequestCount = totalRequestCount;
            _totalTimeInMilliseconds = totalTimeInMilliseconds;
            // Copies the bag's items so the new instance never shares the source's bag.
            ThrottlingErrorsTimestamps = new ConcurrentBag<DateTime>(throttlingErrorsTimestamps);
        }

        public void IncrementTotalRequestCount()
        {
            Interlocked.Increment(ref _totalRequestCount);
        }

        public void IncrementThrottlingErrorsCount()
        {
            // Each call stores one timestamp, so ThrottlingErrorsCount grows by one.
            ThrottlingErrorsTimestamps.Add(DateTime.UtcNow);
        }

        public void AddTotalTimeInMilliseconds(long milliseconds)
        {
            Interlocked.Add(ref _totalTimeInMilliseconds, milliseconds);
        }

        public void Reset()
        {
            _totalRequestCount = 0;
            _totalTimeInMilliseconds = 0;
            // A new empty bag replaces the old one, leaving earlier clones unchanged.
            ThrottlingErrorsTimestamps = new ConcurrentBag<DateTime>();
        }

        public HttpCallsStat Clone()
        {
            // The constructor copies the bag, so the clone is a separate snapshot.
            return new HttpCallsStat(_totalRequestCount, _totalTimeInMilliseconds, ThrottlingErrorsTimestamps);
        }
    }
}
