using System;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery
{
    /// <summary>
    /// Log of the continual queries: plain messages by level, and named events with key/value
    /// pairs.
    /// </summary>
    public interface ILogger
    {
        bool IsDebugEnabled { get; }

        void Debug(string message);

        void Info(string message);

        void Warn(string message, Exception exception = null);

        void Error(string message, Exception exception = null);

        void VerboseEvent(string eventName, params Tuple<string, object>[] args);
    }
}
