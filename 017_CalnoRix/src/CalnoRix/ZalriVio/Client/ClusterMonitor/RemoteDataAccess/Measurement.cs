/*
 * Times a delegate with a Stopwatch and writes the elapsed milliseconds at debug level to a
 * log4net logger; Enter and Exit do nothing.
 */
using log4net;
using System;
using System.Diagnostics;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    public class Measurement
    {
        public class MeasureResult
        {
            public string methodName { get; set; }

            public long durationMs { get; set; }
        }

        /// <summary>
        /// Static, so every Measurement shares the logger passed to the most recent constructor
        /// call.
        /// </summary>
        static ILog _log;

        public Measurement(log4net.ILog log)
        {
            _log = log;
        }

        public void Measure(Action action, string methodName)
        {
            Stopwatch watch = new Stopwatch();
            watch.Start();
            action.Invoke();
            // Elapsed time is read before Stop; if the action throws, nothing is logged.
            _log.Debug($"Method {methodName} duration= {watch.ElapsedMilliseconds} ms.");
            watch.Stop();
        }

        public void Enter()
        {
        }

        public void Exit()
        {
        }
    }
}
