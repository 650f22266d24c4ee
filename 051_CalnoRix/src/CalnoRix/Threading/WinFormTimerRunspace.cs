/*
 * Runs queued jobs on a Windows Forms timer by keeping a virtual clock that moves forward by the
 * configured interval on every tick, instead of measuring real elapsed time. A timer must be
 * attached with SetTimer before Interval, DoQueue or DoTimeJob are used, because each of them
 * throws without one. SetTimer applies the stored interval and hooks up the tick handler. Queuing
 * a job stores a ScheduledJob keyed by that job. Each tick then scans these entries under a lock,
 * invokes every job whose next due point has been reached, and drops the ones that do not repeat.
 */
namespace CalnoRix.Threading {
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    /// <summary>
    /// A runspace driven by a Windows Forms timer.
    /// </summary>
    /// <remarks>
    /// This runspace accumulates timer ticks as a virtual timer.
    /// It won't calculate any milliseconds less than the defined interval.
    /// By default, the timing interval is 1000 milliseconds.        
    /// </remarks>
	public class WinFormTimerRunspace : Runspace {
		private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(WinFormTimerRunspace));
        private Timer _timer;
        /// <summary>
        /// Virtual milliseconds elapsed. Only OnTick moves it forward, so time shorter than one
        /// interval is never counted.
        /// </summary>
        private long _VirtualTimer;
        /// <summary>
        /// Keyed by job, so queuing the same job again replaces its earlier schedule.
        /// </summary>
        private Dictionary<Job, ScheduledJob> _jobs = new Dictionary<Job, ScheduledJob> ();
        private object _sync = new object ();
		/// <summary>
		/// Kept apart from the timer so SetTimer can apply it to a timer attached later, and so
		/// OnTick knows how far to move the virtual clock.
		/// </summary>
		private int _Interval = 1000;
		
		public WinFormTimerRunspace () {}

        public Timer innerTimer {
            get { return _timer; }
            private set { _timer = value; }
        }

		/// <summary>
		/// Gets or sets the value of timing interval.
		/// </summary>		
		public int Interval {
		    get {
		        if (innerTimer == null) throw new Exception("Timer is not initialized.");
		        return innerTimer.Interval;
		    }
			set {
                if (innerTimer == null) throw new Exception("Timer is not initialized.");
                innerTimer.Interval = value;
                _Interval = value;
            }
        }

        public bool Enabled {
            get {
                // Without a timer, reading gives false and writing is ignored, unlike Interval,
                // which throws.
                if (innerTimer == null) return false;
                return innerTimer.Enabled;
            }
            set {
                if (innerTimer == null) return;
                innerTimer.Enabled = value;
            }
        }

        public void SetTimer(Timer timer) {
            innerTimer = timer;
            innerTimer.Interval = _Interval;
            // Ticks arrive on the UI thread's message loop, so OnTick runs there.
            innerTimer.Tick += new EventHandler(innerTimer_Tick);
        }

        private void innerTimer_Tick(object sender, EventArgs e) {
            OnTick();
        }
		
		/// <summary>
		/// Timer-break handle. Responding to timing task
		/// </summary>
		private void OnTick() {
		    // Worked example: with interval 1000, StartDelay 2000 and RepeatInterval 3000, a job
		    // queued at virtual time 0 gets DueTime 2000 and NextDueTime 5000, so it runs on the
		    // fifth tick. DueTime then becomes 5000, and the next run is at 8000.
		    _VirtualTimer += _Interval;

            lock (_sync) {
                // The values are copied into a list so one-shot jobs can be removed from the
                // dictionary while the loop runs.
                List<ScheduledJob> list = new List<ScheduledJob>(_jobs.Values);
                foreach (var item in list) {
                    try {
                        if (_VirtualTimer >= item.NextDueTime) {
                            item.DueTime = _VirtualTimer;
                            var job = item.job;
                            if (item.IsOneShot) {
                                // A one-shot job is removed before Invoke, so it is gone even if
                                // Invoke throws.
                                _jobs.Remove(job);
                            }
                            Invoke(job);
                        }
                    } catch (Exception x) {
                        this.LogError("Error during invoke job.", x);
                    }
                }
            }
		}
		

        protected override void DoQueue(Job job) {
            if (innerTimer == null) throw new Exception("Timer is not initialized.");            

            ScheduledJob item = new ScheduledJob();
            item.job = job;
            // StartDelay is counted from the current virtual time, and fractional milliseconds are
            // truncated by the cast.
            item.DueTime = _VirtualTimer + (long)job.Context.StartDelay.TotalMilliseconds;

            lock (_sync) {
                _jobs[job] = item;
            }
		}
        protected override void DoTimeJob(Job job, TimeSpan dueIn, TimeSpan interval) {
            if (innerTimer == null) throw new Exception("Timer is not initialized.");     

            ScheduledJob item = new ScheduledJob();
            item.job = job;
            // The schedule is built from the job's context, the same way DoQueue builds it.
            item.DueTime = _VirtualTimer + (long)job.Context.StartDelay.TotalMilliseconds;

            lock (_sync) {
                _jobs[job] = item;
            }
        }

        private class ScheduledJob {
            public long DueTime;
            private Job _job;

            /// <summary>
            /// 下一次执行该job的虚拟计时点
            /// </summary>
            public long NextDueTime {
                // The repeat interval is added to DueTime, so even the first run waits one repeat
                // interval after the start delay.
                get { return DueTime + (long)RepeatIntervalMs; }
            }

            public Job job {
                get {
                    return _job;
                }
                set {
                    _job = value;
                }
            }

            /// <summary>
            /// 该job指定为只执行一次，然后需要移出该job
            /// </summary>
            public bool IsOneShot {
                get {
                    return !job.Context.IsRepetative;
                }
            }

            /// <summary>
            /// 执行该Job的时间间隔，单位：毫秒
            /// </summary>
            public double RepeatIntervalMs {
                get {
                    return job.Context.RepeatInterval.TotalMilliseconds;
                }
            }
        }
	}
}
