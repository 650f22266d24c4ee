using System;
using System.Threading;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery
{
    /// <summary>
    /// Runs ExecuteAsync once a period, from Start until Stop. An attempt that throws is logged
    /// and the next period runs it again; an attempt may call Stop to end the runs.
    /// </summary>
    public abstract class PeriodicTask
    {
        private readonly object _sync = new object();
        private readonly ILogger _logger;
        private CancellationTokenSource _cancellation;

        protected PeriodicTask(TimeSpan period, ILogger logger = null)
        {
            Period = period;
            _logger = logger;
        }

        public TimeSpan Period { get; }

        public bool IsRunning
        {
            get
            {
                lock (_sync)
                {
                    return _cancellation != null && !_cancellation.IsCancellationRequested;
                }
            }
        }

        /// <summary>
        /// Starts the runs on the thread pool; the first attempt runs at once. Calling Start on a
        /// running task does nothing.
        /// </summary>
        public void Start()
        {
            CancellationTokenSource cancellation;
            lock (_sync)
            {
                if (_cancellation != null && !_cancellation.IsCancellationRequested)
                    return;
                cancellation = _cancellation = new CancellationTokenSource();
            }
            Task.Run(() => RunAsync(cancellation.Token));
        }

        public void Stop()
        {
            lock (_sync)
            {
                _cancellation?.Cancel();
            }
        }

        protected abstract Task ExecuteAsync(CancellationToken cancellationToken);

        private async Task RunAsync(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                try
                {
                    await ExecuteAsync(token).ConfigureAwait(false);
                }
                catch (Exception e)
                {
                    _logger?.Warn($"Periodic task {GetType().Name} attempt failed", e);
                }

                try
                {
                    await Task.Delay(Period, token).ConfigureAwait(false);
                }
                catch (TaskCanceledException)
                {
                    return;
                }
            }
        }
    }
}
