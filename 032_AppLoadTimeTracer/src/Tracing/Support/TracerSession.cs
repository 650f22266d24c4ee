using System;
using AppLoadTimeTracer;
using Newtonsoft.Json;

namespace Tracing.Support
{
    /// <summary>
    /// One run of the tracer driver with a configuration; disposing it stops the driver.
    /// </summary>
    public class TracerSession : IDisposable
    {
        private readonly TracerEventDelegate _eventHandler;
        private readonly TracerErrorDelegate _errorHandler;
        private LoadTimeFullConfig _config;
        private bool _started;

        public TracerSession(TracerEventDelegate eventHandler, TracerErrorDelegate errorHandler)
        {
            _eventHandler = eventHandler;
            _errorHandler = errorHandler;
        }

        /// <summary>
        /// A running session is restarted with the new configuration.
        /// </summary>
        public void SetConfig(LoadTimeFullConfig config)
        {
            _config = config;
            if (_started)
                Start(true);
        }

        public LoadTimeFullConfig GetConfig() => _config;

        /// <param name="stopPrevious">Stops whatever run of the driver is going on first.</param>
        public void Start(bool stopPrevious)
        {
            if (stopPrevious)
                TracerWrapper.Stop();
            TracerWrapper.Start(JsonConvert.SerializeObject(_config), _eventHandler, _errorHandler);
            _started = true;
        }

        public void Stop()
        {
            if (!_started)
                return;
            TracerWrapper.Stop();
            _started = false;
        }

        public void Dispose() => Stop();
    }
}
