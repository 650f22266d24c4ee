/*
 * Limits how many jobs run at once on the .NET thread pool. Jobs enter a queue under a lock, and
 * QueueHandler moves one job to the pool only while the in-work count is below the throttle. Each
 * pool job runs through TimerElapsed, whose finally step lowers the count and calls QueueHandler
 * again, so a finishing job pulls the next waiting one. The count, throttle and queue are shared
 * across threads and guarded by _lock. The throttle starts at 100 and is changed by SetCapacity or
 * by a registry read.
 */
using log4net;
using Microsoft.Win32;
using System;
using System.Reflection;
using System.Threading;

namespace CalnoRix.Threading
{
    public class ThrottleThreadPoolRunspace : TimerRunspace
    {
        public static readonly string ThrottleThreadPoolCapacityRegVal = "ThrottleThreadPoolCapacity";
        public static readonly string ThrottleThreadPoolCapacityRegKey = @"Software\CalnoRix\ZalriVio\Preferences";
        public static readonly int DefaultThrottleThreadPoolCapacity = 100;

        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger
    (System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// When true, every QueueHandler pass rereads the throttle from the registry before it
        /// checks capacity.
        /// </summary>
        private bool _InitThrottleCapacityFromRegistry;
        /// <summary>
        /// Jobs handed to the pool and not yet finished; raised in QueueHandler and lowered in
        /// DecreaseJobCount, both under _lock.
        /// </summary>
        private int _taskCount;
        private int _throttle;
        private object _lock;
        private ConsumerSupplierQueue<Job> _queue;

        public ThrottleThreadPoolRunspace()
        {
            _queue = new ConsumerSupplierQueue<Job>();
            _lock = new object();
            _InitThrottleCapacityFromRegistry = false;
            _throttle = DefaultThrottleThreadPoolCapacity;
        }

        public void SetCapacity(int capacity) {

            // Lowering the throttle stops no running job; it only blocks new pulls until the count
            // falls below the new value.
            if (_throttle == capacity) {
                return;
            }

            lock (_lock) {
                _throttle = capacity;
            }
        }

        protected override void DoQueue(Threading.Job job)
        {

            try {
                lock (_lock) {
                    _queue.Enqueue(job);
                }

                // Starts at most one queued job now; if the pool slots are full, the job waits
                // until a finishing job calls QueueHandler.
                QueueHandler();
            }
            catch (Exception ex) {
                _log.ErrorFormat("Unexpected error occurred during Throttle ThreadPool runspace operation.\r\n{0}", CalnoRix.General.sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        /// <summary>
        /// A due timer queues the job, so a timed run takes a slot as any queued job does.
        /// </summary>
        protected override void DoTimeJob(Threading.Job job, TimeSpan dueIn, TimeSpan interval)
        {
            ((TimerJobContext)job.Context).TimeCallback(state => DoQueue((Job)state), job, dueIn, interval);
        }

        protected override void TimerElapsed(object state)
        {
            #region "ThreadPool"
            Job j = ((Job)state);
            if (j == null) {
                return;
            }

            try {
                // A skipped job still reaches the finally block, so its slot is released like a
                // finished one.
                if (j.IsAborted || j.IsSuspended || j.Context.State == JobState.Running) {
                    return;
                }

                _log.DebugFormat("Enter task '{0}' , Tasks throttle cacpcity: '{1}' , Tasks in work: '{2}'", j.Method.Method.Name, _throttle, _taskCount);

                Runspace.Invoke(j);
            }
            catch (Exception ex) {
                _log.ErrorFormat("Unexpected error occurred during Throttle ThreadPool operation.\r\n{0}", CalnoRix.General.sxEventLog.GetExceptionDescription(ex, true));
            }
            finally {
                _log.DebugFormat("Before exit task '{0}' , Tasks throttle cacpcity: '{1}' , Tasks in work: '{2}'", j.Method.Method.Name, _throttle, _taskCount);

                // Runs on every exit path, including skips and exceptions, so the slot taken in
                // QueueHandler comes back. With a throttle of 2 and two jobs running, a third job
                // stays queued until one of these calls drops the count to 1 and pulls it.
                DecreaseJobCount(j.Method.Method.Name);
            }
            #endregion

        }


        protected override void OnNameChanged()
        {
            _queue.Name = Name;
        }

        private void QueueHandler() {
            try {
                lock (_lock) {
                    if (_InitThrottleCapacityFromRegistry) {
                        InitThrottleCapacityFromRegistry();
                    }

                    _log.DebugFormat("Before pull task , Tasks throttle cacpcity: '{0}' , Tasks in work: '{1}', Tasks in queue: '{2}'", _throttle, _taskCount, _queue.Count);

                    // Pulls at most one job per call, and only while the count is under the
                    // throttle.
                    if (_taskCount < _throttle) {
                        if (_queue.Count > 0) {
                            var j = _queue.Dequeue();

                            _log.DebugFormat("Queue task '{0}' on thread pool , Tasks throttle cacpcity: '{1}' , Tasks in work: '{2}'", j.Method.Method.Name, _throttle, _taskCount);

                            // The count rises inside the same lock as the dequeue, so two threads
                            // cannot both pass the capacity check for the last free slot.
                            System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(TimerElapsed), j);
                            _taskCount++;
                        }
                    }
                }
            }
            catch (Exception ex) {
                _log.ErrorFormat("Unexpected error occurred during Throttle ThreadPool runspace operation.\r\n{0}", CalnoRix.General.sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        private void DecreaseJobCount(string method) {
            
            try {
                lock (_lock) {
                    _taskCount--;
                    _log.DebugFormat("After exit task '{0}' , Tasks throttle cacpcity: '{1}' , Tasks in work: '{2}'", method, _throttle, _taskCount);
                }

                // After decreasing job count , go and try to queue more jobs
                QueueHandler();
            }
            catch (Exception ex) {
                _log.ErrorFormat("Unexpected error occurred during Throttle ThreadPool operation.\r\n{0}", CalnoRix.General.sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        private void InitThrottleCapacityFromRegistry()
        {
            try
            {
                // CreateSubKey opens the key, or creates it if it is absent. The current throttle
                // is the fallback when the value is missing. A read or conversion failure is
                // logged and leaves the throttle unchanged.
                RegistryKey rk_subfolder = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(ThrottleThreadPoolCapacityRegKey);
                using (rk_subfolder)
                {
                    int capacity = Convert.ToInt32(rk_subfolder.GetValue(ThrottleThreadPoolCapacityRegVal, _throttle));
                    
                    _throttle = capacity;
                }
            }
            catch (Exception e)
            {
                _log.ErrorFormat("Unexpected error occurred during Throttle ThreadPool runspace operation.\r\n{0}", CalnoRix.General.sxEventLog.GetExceptionDescription(e, true));
            }
        }
    }
}
