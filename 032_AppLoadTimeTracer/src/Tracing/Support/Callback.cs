using System;
using System.ServiceModel;

namespace Tracing.Support
{
    public class LoadTimeMeasuredEventArgs
    {
        public int ProcessID { get; set; }
        public int LoadTimeMs { get; set; }
    }

    public class TimeoutReachedEventArgs
    {
        public int ProcessID { get; set; }
        public int TimeoutDefinitionMs { get; set; }
    }

    /// <summary>
    /// A subscriber's end of the tracer pipe: raises an event for each measurement the host sends.
    /// </summary>
    [CallbackBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
    public class Callback : ITracerCallback
    {
        public event Action<LoadTimeMeasuredEventArgs> LoadTimeMeasured;

        public event Action<TimeoutReachedEventArgs> TimeoutReached;

        public void OnLoadTimeMeasured(int processId, int loadTimeMs)
        {
            LoadTimeMeasured?.Invoke(new LoadTimeMeasuredEventArgs { ProcessID = processId, LoadTimeMs = loadTimeMs });
        }

        public void OnTimeoutReached(int processId, int timeoutDefinitionMs)
        {
            TimeoutReached?.Invoke(new TimeoutReachedEventArgs { ProcessID = processId, TimeoutDefinitionMs = timeoutDefinitionMs });
        }
    }
}
