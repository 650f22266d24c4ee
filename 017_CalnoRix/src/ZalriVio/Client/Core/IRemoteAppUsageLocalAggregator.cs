using System;

namespace ZalriVio.Client.Core
{
    /// <summary>
    /// Aggregates the remote applications' usage locally; its job runs it at its own interval.
    /// </summary>
    public interface IRemoteAppUsageLocalAggregator
    {
        TimeSpan JobInterval { get; }

        void ExecuteAggregation();
    }
}
