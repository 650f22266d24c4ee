using System;
using System.Threading;
using System.Threading.Tasks;
using log4net;

namespace CalnoRix.ZalriVio.Infra
{
    /// <summary>
    /// A timer that runs one tick at a time: the next tick is due an interval after the previous
    /// one has finished, so ticks never overlap. Stop cancels the token of the running tick.
    /// </summary>
    public abstract class TickAtATimeTimerBase : IStartStop, IDisposable
    {
        protected readonly ILog _log;
        private readonly int _intervalMilliseconds;
        private readonly object _sync = new object();
        private Timer _timer;
        private CancellationTokenSource _cancellation;

        protected TickAtATimeTimerBase(int intervalMilliseconds, ILog log)
        {
            _intervalMilliseconds = intervalMilliseconds;
            _log = log ?? LogManager.GetLogger(GetType());
        }

        protected abstract Task OnTickAsync(CancellationToken token);

        public virtual void Start()
        {
            lock (_sync)
            {
                if (_timer != null)
                    return;
                _cancellation = new CancellationTokenSource();
                _timer = new Timer(OnTimer, _cancellation, _intervalMilliseconds, Timeout.Infinite);
            }
        }

        public virtual void Stop()
        {
            lock (_sync)
            {
                _timer?.Dispose();
                _timer = null;
                _cancellation?.Cancel();
                _cancellation = null;
            }
        }

        private async void OnTimer(object state)
        {
            var cancellation = (CancellationTokenSource)state;
            try
            {
                await OnTickAsync(cancellation.Token);
            }
            catch (OperationCanceledException) when (cancellation.IsCancellationRequested)
            {
            }
            catch (Exception ex)
            {
                _log.Error("Tick failed", ex);
            }

            lock (_sync)
            {
                if (!cancellation.IsCancellationRequested && _timer != null)
                    _timer.Change(_intervalMilliseconds, Timeout.Infinite);
            }
        }

        public virtual void Dispose()
        {
            Stop();
        }
    }
}
