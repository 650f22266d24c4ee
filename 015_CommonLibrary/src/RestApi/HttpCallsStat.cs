/*
 * Collects statistics for HTTP calls that may finish on several threads at once: a request count
 * and total elapsed milliseconds updated through Interlocked, a bag of UTC timestamps with one
 * entry per throttling error, and a list of DataCollectionError records guarded by a lock on the
 * list itself. Callers record results as calls complete, drain errors with PopErrors, take a
 * snapshot with Clone, or start over with Reset.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace CommonLibrary.RestApi
{
    public class HttpCallsStat
    {
        private int totalRequestCount;
        private ConcurrentBag<DateTime> throttlingErrorsTimestamps;
        private readonly List<DataCollectionError> errors;
        private long totalTimeInMilliseconds;

        public HttpCallsStat()
        {
            throttlingErrorsTimestamps = new ConcurrentBag<DateTime>();
            errors = new List<DataCollectionError>();
        }

        /// <summary>
        /// Called only by Clone, which passes an already copied error list; the timestamps are
        /// copied into a new bag, so the snapshot and the source never share a bag.
        /// </summary>
        private HttpCallsStat(
            int totalRequestCount,
            long totalTimeInMilliseconds,
            ConcurrentBag<DateTime> throttlingErrorsTimestamps,
            List<DataCollectionError> errors)
        {
            this.totalRequestCount = totalRequestCount;
            this.totalTimeInMilliseconds = totalTimeInMilliseconds;
            this.throttlingErrorsTimestamps =
                new ConcurrentBag<DateTime>(throttlingErrorsTimestamps);
            this.errors = errors;
        }

        public int TotalRequestCount => totalRequestCount;

        /// <summary>
        /// Derived from the bag rather than kept as a separate counter: three calls to
        /// IncrementThrottlingErrorsCount give 3.
        /// </summary>
        public int ThrottlingErrorsCount => ThrottlingErrorsTimestamps.Count;

        public ConcurrentBag<DateTime> ThrottlingErrorsTimestamps
        {
            get => throttlingErrorsTimestamps;
            private set => throttlingErrorsTimestamps = value;
        }

        public long TotalTimeInMilliseconds
        {
            get => Interlocked.Read(ref totalTimeInMilliseconds);
        }

        public void IncrementTotalRequestCount()
        {
            Interlocked.Increment(ref totalRequestCount);
        }

        public void IncrementThrottlingErrorsCount()
        {
            ThrottlingErrorsTimestamps.Add(DateTime.UtcNow);
        }

        public void AddTotalTimeInMilliseconds(long milliseconds)
        {
            Interlocked.Add(ref totalTimeInMilliseconds, milliseconds);
        }

        public void AddError(
            DateTimeOffset timestamp,
            string url,
            int errorCode,
            string errorMessage)
        {
            lock (errors)
            {
                errors.Add(new DataCollectionError(timestamp, url, errorCode, errorMessage));
            }
        }

        /// <summary>
        /// Copying and clearing happen under one lock, so an error added by another thread falls
        /// into either this result or the next one, and none is returned twice.
        /// </summary>
        public IReadOnlyCollection<DataCollectionError> PopErrors()
        {
            lock (errors)
            {
                var result = new List<DataCollectionError>(errors);

                errors.Clear();

                return result;
            }
        }

        public void Reset()
        {
            totalRequestCount = 0;
            totalTimeInMilliseconds = 0;
            // Swaps in a fresh bag instead of emptying the old one, so a bag already obtained from
            // ThrottlingErrorsTimestamps keeps its entries.
            throttlingErrorsTimestamps = new ConcurrentBag<DateTime>();
            lock (errors)
            {
                errors.Clear();
            }
        }

        public HttpCallsStat Clone()
        {
            List<DataCollectionError> clonedErrors;
            lock (errors)
            {
                clonedErrors = new List<DataCollectionError>(errors);
            }


            return new HttpCallsStat(
                totalRequestCount,
                totalTimeInMilliseconds,
                ThrottlingErrorsTimestamps,
                clonedErrors);
        }
    }
}
