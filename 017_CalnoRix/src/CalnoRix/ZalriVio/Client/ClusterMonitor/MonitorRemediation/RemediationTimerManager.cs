/*
 * Runs a single countdown for a log-level remediation request and invokes a callback once the
 * request's LogDuration in minutes has passed. RemediationTimer wraps a repeating
 * System.Timers.Timer whose state is all static, so every instance shares one timer, callback,
 * start time and request, and the newest construction overwrites the previous values.
 * RemediationTimerManager drives one RemediationTimer for its request, refuses a second start
 * until StopRemediationTimer clears its started flag, and stops the timer when disposed. Both
 * classes log every message at Error level, prefixed with the request id.
 */
using log4net;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.MonitorRemediation
{
    public class RemediationTimer
    {
        /// <summary>
        /// Both limits hold milliseconds, so the tick is clamped between 5000 and 60000.
        /// </summary>
        private const int DEFAULT_TICK_SECONDS = 5 * 1000;
        private const int MAX_TICK_SECONDS = 60 * 1000;
        /// <summary>
        /// Static, so it is shared by all RemediationTimer instances; Dispose sets it back to null
        /// so that the next Start builds a new one.
        /// </summary>
        private static System.Timers.Timer _timer = null;
        private static double _durationInMs;
        private static double _tickMilliseconds;
        private static DateTime _startTime;

        private static Action _callback = null;
        private static ILog _log;
        private static global::CalnoRix.ZalriVio.DataContracts.LogLevelRequest _thinRequest;

        public RemediationTimer(global::CalnoRix.ZalriVio.DataContracts.LogLevelRequest thinRequest, Action callback, int tickSeconds, ILog log = null)
        {
            _thinRequest = thinRequest;
            // Clamps the tick to the 5000 to 60000 ms range: tickSeconds 10 gives 10000, 2 gives
            // 5000 and 90 gives 60000.
            _tickMilliseconds = Math.Max(DEFAULT_TICK_SECONDS, Math.Min(MAX_TICK_SECONDS, (tickSeconds * 1000d)));
            // LogDuration is in minutes, so 5 gives 300000 ms.
            _durationInMs = thinRequest.LogDuration * 60 * 1000;
            _callback = callback;
            _log = log;
            Log($"Remediation timer CTOR - durationInMinutes={thinRequest.LogDuration} tickSeconds={tickSeconds}");
        }    

        public int TickSeconds => (int) (_tickMilliseconds / 1000);                    
        public global::CalnoRix.ZalriVio.DataContracts.LogLevelRequest ThinRequest => _thinRequest;

        public void Start()
        {            
            // The start time is reset on every Start, and each tick measures elapsed time from
            // here.
            _startTime = DateTime.Now;
            // Reuses an existing timer; after Stop or completion Dispose has nulled it, so a new
            // one is made with the current tick.
            if (_timer == null)
            {
                SetTimer();
            }

            // Start the timer
            _timer.Start();
            Log($"Remediation timer STARTED for RequestId={_thinRequest.RequestId}");
        }

        public void Stop()
        {
            _durationInMs = 0d;
            if (_timer != null)
            {
                // Detaches the handler and turns off auto-reset before stopping, so no further
                // Elapsed events reach OnTimedEvent through this timer; Stop never invokes the
                // callback, and Dispose then clears it.
                _timer.Elapsed -= OnTimedEvent;
                _timer.AutoReset = false;
                _timer.Stop();
            }

            Log($"Remediation timer STOPPED...RequestId={_thinRequest.RequestId}");
            Dispose();
        }           

        private void SetTimer()
        {
            // Create a timer with  milliseconds interval.
            _timer = new System.Timers.Timer(_tickMilliseconds);
            // Hook up the Elapsed event for the timer. 
            _timer.Elapsed += OnTimedEvent;
            _timer.AutoReset = true;            
        }

        /// <summary>
        /// Runs on each tick, on a thread-pool thread since System.Timers.Timer raises Elapsed
        /// there. Once elapsed time reaches the duration it stops the timer, calls the callback
        /// once and clears the shared state; earlier ticks only log the seconds elapsed. With a
        /// 10000 ms tick and a 300000 ms duration, the callback fires on about the 30th tick.
        /// </summary>
        private static void OnTimedEvent(Object source, System.Timers.ElapsedEventArgs e)
        {
            double durationMinutesElapsed = (DateTime.Now - _startTime).TotalMinutes;
            double secondsElapsed = (DateTime.Now - _startTime).TotalSeconds;
            if ((DateTime.Now - _startTime).TotalMilliseconds >= _durationInMs)
            {
                _timer.Stop();
                _callback?.Invoke();
                Log($"Remediation timer TIMER - STOPPED after duration elapsed in minutes == {durationMinutesElapsed} RequestId={_thinRequest.RequestId}");               
                Dispose();
            }
            else
            {
                Log($"Remediation timer - TICK - {secondsElapsed} seconds elapsed");
            }
        }
        
        private static void Dispose()
        {
            _callback = null;
            _timer = null;
            Log($"Remediation timer - Instance DESTROYED and set to NULL");
        }

        /// <summary>
        /// Writes at Error level with the request id prefix, and does nothing when no logger was
        /// given.
        /// </summary>
        private static void Log(string str)
        {
            _log?.Error($"RequestID={_thinRequest.RequestId} {str}");
        }
    }

    public class RemediationTimerManager : IDisposable
    {
        /// <summary>
        /// Tick in seconds passed to RemediationTimer, which turns it into 10000 ms.
        /// </summary>
        const int DEFAULT_TICK_SECONDS = 10;
        const bool DEBUG_TIMER_MODE = true;
        const bool DEBUG_TIMER_MODE_RUN_TEST = false;

        private bool _disposed = false;
        private RemediationTimer _timer;        
        /// <summary>
        /// Static, so the logger of the most recently constructed manager is used by all instances.
        /// </summary>
        private static log4net.ILog _log;
        private global::CalnoRix.ZalriVio.DataContracts.LogLevelRequest _request;
        private bool _isTimerStarted;

        public RemediationTimerManager(global::CalnoRix.ZalriVio.DataContracts.LogLevelRequest request, log4net.ILog log = null)
        {
            _log = log;            
            _request = request;
            _timer = null;
            Log($"RemediationTimerManager timer CTOR");
        }

        #region Window Remediation Timer
        public bool IsTimerStarted => _isTimerStarted;

        //============================================Dispose()
        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        //============================================Dispose()
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                // If disposing equals true, dispose all managed and unmanaged resources
                if (disposing)
                {
                    string error = string.Empty;
                    bool isStopped = this.StopRemediationTimer(out error);
                }
                _disposed = true;
                Log($"RemediationTimerManager Dispose()");
            }
        }
        //============================================~RemediationTimerManager()
        ~RemediationTimerManager()
        {
            // Call the virtual Dispose method and set disposing to false
            Dispose(disposing: false);
            Log($"RemediationTimerManager timer DTOR _timer is stopped , NULL");
        }

        //============================================StartRemediationTimer()
        /// <summary>
        /// Start the timer with a data structure containing an SOWP request and a delegate to invoke when the 
        /// time elapses without performance issue on the client has been detected and resolved
        /// </summary>        
        /// <param name="callback"></param>
        public bool StartRemediationTimer(Action callback, out string error)
        {
            error = string.Empty;

            // A second start is refused while the flag is set; only StopRemediationTimer clears
            // it, not the timer finishing by itself.
            if (_isTimerStarted)
            {
                error = "function=StartRemediationTimer error=Timer already started";
                Log(error);
                return false;
            }

            try
            {
                Log("function=StartRemediationTimer");

                // Failures during construction or Start become a false return with the message in
                // error, and the flag stays unset.
                _timer = new RemediationTimer(_request, callback, DEFAULT_TICK_SECONDS, _log);

                _timer.Start();
            }
            catch (Exception ex)
            {
                error = $"function=StartRemediationTimer error=Failed to add timer. Exception: {ex.Message}";
                Log(error);
                return false;
            }

            _isTimerStarted = true;
            return true;
        }

        //============================================StopRemediationTimer()
        /// <summary>
        /// Stops the running timer and releases it.
        /// </summary>        
        /// <param name="error"></param>
        public bool StopRemediationTimer(out string error)
        {
            error = string.Empty;
            // Cleared before the null check, so the manager can be started again even when there
            // was no timer to stop; in that case the method returns false.
            _isTimerStarted = false;
            if (_timer == null)
            {
                return false;
            }

            try
            {
                Log("function=StopRemediationTimer");
                _timer.Stop();
                // The reference is dropped only after a successful stop; on an exception it is
                // kept and false is returned.
                _timer = null;
            }
            catch(Exception ex)
            {
                error = $"function=StopRemediationTimer error=Failed to stop the timer. Exception: {ex.Message}";
                Log(error);
                return false;
            }

            return true;
        }
        #endregion Window Remediation Timer

        /// <summary>
        /// Blocks the calling thread for the given milliseconds by waiting on Task.Delay
        /// synchronously.
        /// </summary>
        public static void SynchroneousDelay(int millisecs)
        {
            var task = Task.Delay(millisecs);

            task.GetAwaiter().GetResult();
        }

        private void Log(string str)
        {
            _log?.Error($"RequestId={_request.RequestId} {str}");
        }
    }
}
