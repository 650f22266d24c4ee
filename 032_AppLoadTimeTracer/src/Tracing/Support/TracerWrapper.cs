using System;
using AppLoadTimeTracer;

namespace Tracing.Support
{
    /// <summary>
    /// Stand-in for the native load-time tracer driver, which this machine does not have: Start
    /// takes the configuration and the handlers and Stop releases them; no process is traced, so
    /// no event is ever reported.
    /// </summary>
    public static class TracerWrapper
    {
        private static readonly object s_lock = new object();
        private static TracerEventDelegate s_eventHandler;
        private static TracerErrorDelegate s_errorHandler;

        public static string CurrentConfig { get; private set; }

        public static bool IsRunning { get; private set; }

        public static void Start(string config, TracerEventDelegate eventHandler, TracerErrorDelegate errorHandler)
        {
            if (eventHandler == null)
                throw new ArgumentNullException(nameof(eventHandler));
            lock (s_lock)
            {
                CurrentConfig = config;
                s_eventHandler = eventHandler;
                s_errorHandler = errorHandler;
                IsRunning = true;
            }
        }

        public static void Stop()
        {
            lock (s_lock)
            {
                s_eventHandler = null;
                s_errorHandler = null;
                IsRunning = false;
            }
        }
    }
}
