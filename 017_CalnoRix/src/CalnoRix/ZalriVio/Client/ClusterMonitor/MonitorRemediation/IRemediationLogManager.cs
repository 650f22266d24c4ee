using System;
using CalnoRix.ZalriVio.DataContracts;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.MonitorRemediation
{
    /// <summary>
    /// Carries out one remote log-level change request: applies the level and loggers, and raises
    /// LogChangesCompleted when the change is over.
    /// </summary>
    public interface IRemediationLogManager : IDisposable
    {
        event Action<LogLevelRequest> LogChangesCompleted;

        bool ChangeLogLevel();

        string GetRequestId();

        void SetLogLevel(string logLevel);

        void SetLoggers(string loggers);
    }
}
