/*
 * A periodic timer whose ticks run on the application's synchronization context. A thread-pool
 * timer fires, posts to the context captured in the constructor, and the posted callback raises
 * TimerTick. ApplicationRunner.Current must be set before construction, because the constructor
 * reads it.
 */
using System;
using System.Threading;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Client
{
    public class MainThreadTimer : ISyncTimer
    {
        private int _interval;
        private SynchronizationContext _synchronizationContext;
        private System.Threading.Timer _timer;

        public MainThreadTimer()
        {
            _synchronizationContext = ApplicationRunner.Current.SynchronizationContext;
            // Created stopped (a due time and period of -1 mean never fire), so no tick arrives
            // before the Interval setter calls Change.
            _timer = new Timer(OnTimerCallback, null, -1, -1);
            Interval = 500;
        }

        public int Interval
        {
            get { return _interval; }
            set
            {
                // Zero or a negative value stops the timer: Interval = 0 becomes -1, which Change
                // treats as infinite.
                if (value <= 0)
                {
                    value = -1;
                }
                if (value == _interval)
                {
                    return;
                }
                _interval = value;
                _timer.Change(_interval, _interval);
            }
        }

        private void OnTimerCallback(object state)
        {
            try
            {
                // Post queues RaiseTimerTick without waiting for it, and any exception from Post
                // is swallowed.
                _synchronizationContext.Post(RaiseTimerTick, null);
            }
            catch (Exception)
            {
            }
        }

        private void RaiseTimerTick(object state)
        {
            if (TimerTick != null)
            {
                TimerTick(this, EventArgs.Empty);
            }
        }

        public event EventHandler TimerTick;

        public void Dispose()
        {
            _timer.Dispose();
        }

        public void Signal()
        {

        }
    }
}
