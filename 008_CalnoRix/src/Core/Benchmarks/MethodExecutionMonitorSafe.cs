using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;

namespace CalnoRix.Core.Benchmarks
{
	/// <summary>
    /// This library allows method profiling. It keeps track of the execution time of a certain method. It can be used
    /// in order to calculate average execution time of a certain method.
	/// </summary>
	public class MethodExecutionMonitorSafe 
    {
        #region Constructors

        /// <summary>
        /// Keeps the most recent maxHistoryCount timings, so the average follows recent calls. For
        /// example, a limit of 3 with timings 10, 20, 30, 40 averages to 30.
        /// </summary>
        public MethodExecutionMonitorSafe(int maxHistoryCount)
        {
            _maxHistoryCount = maxHistoryCount;
        }
        #endregion

        #region Public Methods
        public void ExecMethod(Action methodToMonitor)
        {
            Stopwatch watch = new Stopwatch();
            watch.Start();
            // If the action throws, nothing is recorded and the exception propagates.
            methodToMonitor();
            watch.Stop();

            // Whole milliseconds only, so sub-millisecond calls record 0.
            float executionTime = watch.ElapsedMilliseconds;
            _executionHistory.Enqueue(executionTime);
            if (_executionHistory.Count > this._maxHistoryCount)
            {
                float tmp;
                bool dequeued = _executionHistory.TryDequeue(out tmp);
            }
        }

        #endregion

        /// <summary>
        /// This property calculates the average execution time of the monitored method over the stored history
        /// of calls to ExecMethod.
        /// </summary>
        public float AverageExecutionTime
        {
            get
            {
                // Returns 0 when nothing has been timed yet.
                if (_executionHistory.Count == 0) return 0f;
                return _executionHistory.Average();
            }
        }




        private readonly int _maxHistoryCount;
        private readonly ConcurrentQueue<float> _executionHistory = new ConcurrentQueue<float>();
    }
}
