/*
 * Wraps a System.Timers.Timer behind ITimer and re-raises its Elapsed events through TimerElapsed,
 * on thread-pool threads. IntervalMilliseconds can only be written, and the timer rejects values
 * of zero or less.
 */
using System.Timers;
using Auditing.Interfaces;

namespace Auditing
{
    public class TimerWrapper : ITimer
    {
        private readonly Timer _timer;

        public TimerWrapper()
        {
            _timer = new Timer();
            _timer.Elapsed += HandleTimerOnElapsed;
        }

        public event ElapsedEventHandler TimerElapsed;
        public int IntervalMilliseconds
        {
            set { _timer.Interval = value; }
        }

        private void HandleTimerOnElapsed(object sender, ElapsedEventArgs e)
        {
            TimerElapsed?.Invoke(sender, e);
        }

        public void Start()
        {
            _timer.Start();
        }

        public void Stop()
        {
            _timer.Stop();
        }

        public void Dispose()
        {
            // Unsubscribes before disposing, so an Elapsed event already in flight can no longer
            // reach TimerElapsed.
            _timer.Elapsed -= HandleTimerOnElapsed;
            _timer.Dispose();
        }
    }
}
