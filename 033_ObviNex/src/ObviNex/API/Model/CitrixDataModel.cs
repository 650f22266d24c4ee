/*
 * Defines a delivery-group record filled through setters and a thread-safe accumulator of HTTP
 * call statistics. The accumulator keeps separate request counts and elapsed milliseconds for
 * incremental and full collection, throttling timestamps, and a list of collection errors.
 * Counters are changed with Interlocked and read with Volatile or Interlocked reads, so concurrent
 * callers need no shared lock, while the error list is guarded by locking on itself. Callers drain
 * timestamps with TakeThrottlingErrors and errors with PopErrors, or take a copy with Clone.
 */
using System;
using System.Collections.Generic;
using log4net;
using ObviNex.API.Services;

namespace ObviNex.API.Model
{
    public class DeliveryGroup
    {
        public DeliveryGroup()
        {
        }

        public string Id { get; set; }
        public int Uid { get; set; }
        public string Uuid { get; set; }
        public string Name { get; set; }
        public string FullName { get; set; }
        public bool InMaintenanceMode { get; set; }
        public string DeliveryKind { get; set; }
        public string DesktopKind { get; set; }
        public int DesktopsFaulted { get; set; }
        public string MinimumFunctionalLevel { get; set; }
        public int TotalApplications { get; set; }
        public int TotalDesktops { get; set; }
        public int DesktopsAvailable { get; set; }
        public int DesktopsUnregistered { get; set; }
        public int SessionCount { get; set; }
        public int DesktopsDisconnected { get; set; }
        public string SessionSupport { get; set; }
        public bool IsRemotePC { get; set; }
        public bool HasBeenPromoted { get; set; }
        public string HasBeenPromotedFrom { get; set; }
        public string SiteId { get; set; }
        public string Description { get; set; }
        public bool Enabled { get; set; }
        public bool RequireUserHomeZone { get; set; }
        public bool IsBroken { get; set; }

        public int FailedSessions { get; set; }
        public int PublishedDesktopsInUse { get; set; }
        public int ApplicationInstanceCount { get; set; }
        public int AvaialableMachineCount { get; set; }
        public int DistinctCountApplicationInUse { get; set; }
        public int ComputerCount { get; set; }
        public int DistinctCountPublishedApplications { get; set; }
        public int UserSessions { get; set; }
        public int PreparingDesktops { get; set; }
        public int NeverRegisteredDesktops { get; set; }
        /// <summary>
        /// Lower-cases the text first, so "MultiSession" and "multisession" both match, and a null
        /// SessionSupport becomes empty and yields false; the value "1" is also accepted.
        /// </summary>
        public bool IsMultiSession()
        {
            var v = (SessionSupport ?? string.Empty).ToLower();
            return v == "multisession" ||
                                v == "1";
        }

        /// <summary>
        /// Defaults to ConnectionStatistics.Zero, so a new group carries that value until
        /// statistics are assigned.
        /// </summary>
        public ConnectionStatistics ConnectionStatistics { get; set; } = ConnectionStatistics.Zero;
    }

    public class HttpCallsStat
    {
        int fullRequestCount;
        int incrementalRequestCount;
        long fullTimeInMilliseconds;
        long incrementalTimeInMilliseconds;
        int throttlingErrorsCount;
        /// <summary>
        /// Holds one UTC time per throttling error until TakeThrottlingErrors drains it; draining
        /// leaves throttlingErrorsCount unchanged, so the count stays cumulative while the bag
        /// holds only undrained entries.
        /// </summary>
        readonly System.Collections.Concurrent.ConcurrentBag<DateTime> throttlingErrorsTimestamps;
        /// <summary>
        /// Guarded by a lock on the list itself in AddError, PopErrors and Clone.
        /// </summary>
        readonly List<DataCollectionError> errors;

        public HttpCallsStat()
        {
            throttlingErrorsTimestamps = new System.Collections.Concurrent.ConcurrentBag<DateTime>();
            errors = new List<DataCollectionError>();
        }

        /// <summary>
        /// Called from Clone; it copies the timestamps into a new bag so the clone and the original
        /// drain independently, but it keeps the errors list as passed, which is why Clone passes
        /// its own copy.
        /// </summary>
        private HttpCallsStat(
            int fullRequestCount,
            int incrementalRequestCount,
            long fullTimeInMilliseconds,
            long incrementalTimeInMilliseconds,
            int throttlingErrorsCount,
            System.Collections.Concurrent.ConcurrentBag<DateTime> throttlingErrorsTimestamps,
            List<DataCollectionError> errors)
        {
            this.fullRequestCount = fullRequestCount;
            this.incrementalRequestCount = incrementalRequestCount;
            this.fullTimeInMilliseconds = fullTimeInMilliseconds;
            this.incrementalTimeInMilliseconds = incrementalTimeInMilliseconds;
            this.throttlingErrorsCount = throttlingErrorsCount;
            this.throttlingErrorsTimestamps =
                new System.Collections.Concurrent.ConcurrentBag<DateTime>(throttlingErrorsTimestamps);
            this.errors = errors;
        }

        public int FullRequestCount => System.Threading.Volatile.Read(ref fullRequestCount);
        public int IncrementalRequestCount => System.Threading.Volatile.Read(ref incrementalRequestCount);
        /// <summary>
        /// Adds two separate reads, so under concurrent updates the sum can combine values taken at
        /// different moments.
        /// </summary>
        public int TotalRequestCount => FullRequestCount + IncrementalRequestCount;
        public int ThrottlingErrorsCount => System.Threading.Volatile.Read(ref throttlingErrorsCount);
        public System.Collections.Concurrent.ConcurrentBag<DateTime> ThrottlingErrorsTimestamps =>
            throttlingErrorsTimestamps;

        /// <summary>
        /// Interlocked.Read keeps 64-bit reads atomic even where a plain long read could be split
        /// in two.
        /// </summary>
        public long FullTimeInMilliseconds => System.Threading.Interlocked.Read(ref fullTimeInMilliseconds);
        public long IncrementalTimeInMilliseconds => System.Threading.Interlocked.Read(ref incrementalTimeInMilliseconds);
        public long TotalTimeInMilliseconds => FullTimeInMilliseconds + IncrementalTimeInMilliseconds;

        public void IncrementRequestCount(CollectionMode mode)
        {
            // Any mode other than Incremental is counted as full.
            if (mode == CollectionMode.Incremental)
                System.Threading.Interlocked.Increment(ref incrementalRequestCount);
            else
                System.Threading.Interlocked.Increment(ref fullRequestCount);
        }

        public void IncrementThrottlingErrorsCount()
        {
            System.Threading.Interlocked.Increment(ref throttlingErrorsCount);
            // The count and the timestamp are updated in two steps, so a reader between them can
            // see the count one ahead of the bag.
            ThrottlingErrorsTimestamps.Add(DateTime.UtcNow);
        }

        public List<DateTime> TakeThrottlingErrors()
        {
            var timestamps = new List<DateTime>();
            // Removes entries until the bag is empty; entries added during the loop may be
            // returned now or left for the next call, and a bag does not keep insertion order.
            while (ThrottlingErrorsTimestamps.TryTake(out var timestamp))
                timestamps.Add(timestamp);
            return timestamps;
        }

        public void AddTimeInMilliseconds(long milliseconds, CollectionMode mode)
        {
            if (mode == CollectionMode.Incremental)
                System.Threading.Interlocked.Add(ref incrementalTimeInMilliseconds, milliseconds);
            else
                System.Threading.Interlocked.Add(ref fullTimeInMilliseconds, milliseconds);
        }
        /// <summary>
        /// Always adds to the full bucket: AddTotalTimeInMilliseconds(250) raises
        /// FullTimeInMilliseconds and TotalTimeInMilliseconds by 250 and leaves
        /// IncrementalTimeInMilliseconds unchanged.
        /// </summary>
        public void AddTotalTimeInMilliseconds(long milliseconds) =>
            AddTimeInMilliseconds(milliseconds, CollectionMode.Full);
       
        public void AddError(DateTimeOffset timestamp, string url, int errorCode, string errorMessage)
        {
            lock (errors)
            {
                errors.Add(new DataCollectionError(timestamp, url, errorCode, errorMessage));
            }
        }

        public IReadOnlyCollection<DataCollectionError> PopErrors()
        {
            lock (errors)
            {
                // Copying and clearing under one lock means each error is returned by exactly one
                // PopErrors call and none added concurrently is lost.
                var copy = new List<DataCollectionError>(errors);
                errors.Clear();
                return copy;
            }
        }

        public HttpCallsStat Clone()
        {
            List<DataCollectionError> errorsCopy;
            lock (errors)
            {
                errorsCopy = new List<DataCollectionError>(errors);
            }

            // The counters are read one at a time without a lock, so the copy is not atomic across
            // fields; errors are copied but, unlike PopErrors, not cleared.
            return new HttpCallsStat(
                FullRequestCount,
                IncrementalRequestCount,
                FullTimeInMilliseconds,
                IncrementalTimeInMilliseconds,
                ThrottlingErrorsCount,
                ThrottlingErrorsTimestamps,
                errorsCopy);
        }
    }
}
