/*
 * Tracks a deadline and a cancellation signal for one continual query, so a runner can poll
 * whether to stop. The constructor checks and clamps the time-to-live and sets the first end time.
 * Restart and ExtendQueryEndTimeAsync move the end time, while Stop cancels the token. ShouldStop
 * reads both under the lock and reports whether the deadline alone caused the stop.
 */
using System;
using System.Threading;
using log4net;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery
{
    public class IntervalQueryStopper : IIntervalQueryStopper
    {
        // Max duration for a continual query
        public static TimeSpan MaxQueryTime = TimeSpan.FromSeconds(120);

        private TimeSpan _duration;
        private DateTime _expectedEndTime;
        private readonly object _lock = new object();
        private CancellationTokenSource _cts = new CancellationTokenSource();

        private static readonly ILog _logger = LogManager.GetLogger("IntervalStopChecker");

        public IntervalQueryStopper(TimeSpan ttl)
        {
            _logger.Debug($"Initializing IntervalStopChecker...");

            // A zero or negative ttl is rejected before any state is set.
            if (ttl.TotalMilliseconds <= 0)
            {
                _logger.Error($"ttl is invalid. Throwing ArgumentException...");
                throw new ArgumentException("ttl must be greater than 0", nameof(ttl));
            }

            // A longer ttl is cut to MaxQueryTime, so 300 seconds becomes 120 and the end time
            // lands 120 seconds from now.
            if (ttl > MaxQueryTime)
            {
                _logger.Warn($"ttl is greater than {MaxQueryTime}. Reducing to {MaxQueryTime}.");
                ttl = MaxQueryTime;
            }

            _duration = ttl;
            ExpectedEndTime = DateTime.UtcNow + ttl;
            _logger.Info($"IntervalStopChecker initialized interval={ttl}.");
        }

        /// <summary>
        /// Restart swaps in a new source, so a token read before Restart belongs to the old,
        /// disposed source.
        /// </summary>
        public CancellationToken Token => _cts.Token;

        public DateTime ExpectedEndTime
        {
            get => _expectedEndTime;
            private set => _expectedEndTime = value;
        }

        public void Restart()
        {
            lock (_lock)
            {
                _logger.Info($"Restarting IntervalStopChecker...");
                _cts?.Dispose();
                _cts = new CancellationTokenSource();
                ExpectedEndTime = DateTime.UtcNow + _duration;
                _logger.Info($"IntervalStopChecker restarted. New end time={ExpectedEndTime}");
            }
        }

        public bool ShouldStop(out bool isSelfExpired)
        {
            lock (_lock)
            {
                // isSelfExpired is true only when the deadline has passed; a Stop with time left
                // returns true with isSelfExpired false.
                isSelfExpired = DateTime.UtcNow >= ExpectedEndTime;
                var shouldStop = isSelfExpired || _cts.Token.IsCancellationRequested;
                _logger.Info($"ShouldStop check completed. Result={shouldStop} isSelfExpired={isSelfExpired} IsCancellationRequested={_cts.Token.IsCancellationRequested}");
                return shouldStop;
            }
        }

        public void ExtendQueryEndTimeAsync(TimeSpan ttl)
        {
            // The new end time is counted from now, not added to the old one, and is not capped by
            // MaxQueryTime.
            DateTime newStopTime = DateTime.UtcNow.Add(ttl);
            lock (_lock)
            {
                ExpectedEndTime = newStopTime;
                _logger.Info($"ExtendQueryEndTime Extending query duration by {ttl}. newStopTime={newStopTime}");
            }
        }

        public void Stop()
        {
            _logger.Info($"Stop() Stopping IntervalStopChecker...");
            _cts.Cancel();
        }

        public void Dispose()
        {
            _cts?.Dispose();
        }
    }
}
