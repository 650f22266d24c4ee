using System;
using System.Threading;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery
{
    /// <summary>
    /// Responsible for stopping queries after some time or when the time needs to be extended
    /// </summary>
    public interface IIntervalQueryStopper : IDisposable
    {
        /// <summary>
        /// Token that is cancelled when the query should stop.
        /// </summary>
        CancellationToken Token { get; }
        DateTime ExpectedEndTime { get; }
        void ExtendQueryEndTimeAsync(TimeSpan ttl);
        void Restart();
        /// <summary>
        /// isSelfExpired tells the caller whether the stop came from this stopper's own expiry
        /// rather than an outside request.
        /// </summary>
        bool ShouldStop(out bool isSelfExpired);
        void Stop();
    }
}
