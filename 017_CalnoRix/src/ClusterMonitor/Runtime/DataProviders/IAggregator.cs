using System;

namespace ClusterMonitor.Runtime.DataProviders
{
    /// <summary>
    /// A periodic aggregation: Execute runs once every ExecutionInterval.
    /// </summary>
    internal interface IAggregator
    {
        TimeSpan ExecutionInterval { get; }

        void Execute();
    }
}
