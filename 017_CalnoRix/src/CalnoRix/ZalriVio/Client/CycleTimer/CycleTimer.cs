/*
 * Runs registered delegates periodically. A threading Timer ticks every CycleInterval, each tick
 * is posted to the application's SynchronizationContext, and there a tick counter picks which
 * CycleTimerTask entries run. A task with Cycle n runs on every nth tick, so its interval is a
 * multiple of the base interval. An exception from a task goes to the CycleTimerError event and
 * does not stop the remaining tasks. The timer stays stopped until Enabled is set to true.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;


namespace CalnoRix.ZalriVio.Client.CycleTimer
{
    public class CycleTimer
    {
        #region Constructor
        public CycleTimer()
        {
            this.Tasks = new List<CycleTimerTask>();
            syncContext = General.ApplicationRunner.Current.SynchronizationContext;
            // The timer is created with a due time and period of -1, so it does not tick yet. The
            // interval assignment below does not start it either, because cycleEnabled is still
            // false.
            timer = new Timer(this._timerTick, null, -1, -1);
            this.CycleInterval = TimeSpan.FromMinutes(1d);

        }

        #endregion

        #region Events
        public event EventHandler<CalnoRix.ZalriVio.Client.CycleTimer.CycleTimerErrorEventArgs> CycleTimerError;
        #endregion

        #region Properties

        public List<CalnoRix.ZalriVio.Client.CycleTimer.CycleTimerTask> Tasks { get; private set; }

        private int cycleId { get; set; }

        #endregion

        #region Event Handler

        private void _timerTick(object state)
        {
            // Posting moves task execution off the timer's thread pool thread and onto the
            // captured context.
            syncContext.Post(this.syncContext_AsyncCallback, null);
        }

        private void syncContext_AsyncCallback(object state)
        {
            this.cycleId++;
            foreach (CycleTimerTask item in Tasks)
            {
                try
                {
                    // With Cycle 3 the task runs on ticks 3, 6 and 9. A Cycle of zero makes the
                    // modulo throw DivideByZeroException, which is reported like a task failure.
                    if (cycleId % item.Cycle == 0)
                    { item.Run(); }
                }
                catch (Exception exp)
                {
                    _cycleTask_OnCycleTimerError(item, exp);
                }
            }
        }

        private void _cycleTask_OnCycleTimerError(CycleTimerTask sender, Exception exp)
        {
            // Exceptions thrown by subscribers are swallowed, so one handler cannot break the tick
            // loop.
            try
            {
                if (this.CycleTimerError != null)
                {
                    CycleTimerErrorEventArgs args = new CycleTimerErrorEventArgs();
                    args.Exception = exp;
                    args.CycleTimerTask = sender;
                    this.CycleTimerError(this, args);
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region Members
        private SynchronizationContext syncContext;
        private System.Threading.Timer timer;
        private TimeSpan cycleInterval;
        private bool cycleEnabled;
        #endregion

        /// <summary>
        /// Gets or set the cycle timer interval.
        /// </summary>
        public TimeSpan CycleInterval
        {
            get
            {
                return this.cycleInterval;
            }
            set
            {
                // A non-positive interval stops the timer and stores zero but leaves Enabled
                // unchanged. Enabling again then applies zero, and the timer stays stopped.
                if (value.TotalMilliseconds <= 0)
                {
                    this.cycleInterval = TimeSpan.FromMinutes(0);
                    bool res = this.timer.Change(-1, -1);
                }
                else
                {
                    this.cycleInterval = value;
                    if (this.cycleEnabled)
                    {
                        this.timer.Change((long)this.cycleInterval.TotalMilliseconds, (long)this.cycleInterval.TotalMilliseconds);
                    }
                }
            }
        }

        /// <summary>
        /// Get or set whether the cycle is enabled.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return this.cycleEnabled;
            }
            set
            {
                if (this.cycleEnabled == value) { return; }
                this.cycleEnabled = value;
                if (this.cycleEnabled)
                {
                    // Assigning the current interval goes through the setter, which starts the
                    // timer with that interval as both due time and period.
                    this.CycleInterval = this.cycleInterval;
                }
                else
                {
                    this.timer.Change(-1, -1);
                }
            }
        }

        public void Dispose()
        {
            this.timer.Dispose();
        }
    }

    public class CycleTimerTask
    {
        #region Ctor
        public CycleTimerTask()
        {

        }
        #endregion

        #region Properties
        public Delegate Method { get; set; }
        public object[] Args { get; set; }
        public int Cycle { get; set; }
        #endregion

        #region Methods

        public void Run()
        {
            try
            {
                object res = this.Method.DynamicInvoke(this.Args);
            }
            catch (System.Reflection.TargetInvocationException t)
            {
                // DynamicInvoke wraps exceptions from the target in TargetInvocationException. The
                // inner exception is rethrown, so CycleTimerError reports the task's own
                // exception.
                if (t.InnerException != null) { throw t.InnerException; };
                throw t;
            }
        }
        #endregion
    }

    public class CycleTimerErrorEventArgs : EventArgs
    {
        #region Properties

        public Exception Exception { get; set; }

        public CycleTimerTask CycleTimerTask { get; set; }

        #endregion
    }
}
