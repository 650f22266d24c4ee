/*
 * Repeating job with a five-second interval that normally calls StartAsync on the injected
 * background worker, but calls StopAsync instead once an hour has passed since the last recorded
 * full report. It uses the same one-hour back-off after a not-configured exception, and it logs
 * every other exception without stopping later runs.
 */
using log4net;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace FolderTreeSync
{
    internal class AgentsStateReportingJob : RepetitiveJob
    {
        private static readonly ILog Log = LogManager.GetLogger("AgentsStateReportingJob");
        private static readonly TimeSpan JobInterval = TimeSpan.FromSeconds(5);
        private static readonly TimeSpan FullStateReportingInterval = TimeSpan.FromHours(1);

        private readonly IBackgroundWorker _agentsStateReporter;
        private readonly ISystemClock _systemClock;

        /// <summary>
        /// Starts at DateTime.MinValue, so the first run always takes the StopAsync branch.
        /// </summary>
        private DateTime LastFullStateReportingTimestamp { get; set; }
        private DateTime? NextAllowedTimeForReportingAttempt { get; set; }

        public AgentsStateReportingJob(IBackgroundWorker agentsStateReporter, ISystemClock systemClock)
        {
            _agentsStateReporter = agentsStateReporter ?? throw new ArgumentNullException(nameof(agentsStateReporter));
            _systemClock = systemClock ?? throw new ArgumentNullException(nameof(systemClock));
        }

        protected override TimeSpan GetJobInterval()
        {
            return JobInterval;
        }

        protected override void DoJob(CancellationToken token)
        {
            Log.Debug("event_name=ExecutingAgentsStateReportingJob");
            DoJobAsync(token).GetAwaiter().GetResult();
            Log.Debug("event_name=ExecutedAgentsStateReportingJob");
        }

        private async Task DoJobAsync(CancellationToken token)
        {
            try
            {
                // Read once, so the skip check, the interval check and the recorded timestamp all
                // use the same instant.
                var currentTimestamp = _systemClock.UtcNow;
                if (NextAllowedTimeForReportingAttempt != null &&
                    currentTimestamp < NextAllowedTimeForReportingAttempt)
                {
                    Log.Debug("event_name=ReportAgentsStateSkipped");
                    return;
                }

                // Example: with the last full report at 10:00, a run at 10:30 calls StartAsync,
                // and a run at 11:00 reaches one hour and calls StopAsync.
                if (currentTimestamp - LastFullStateReportingTimestamp >= FullStateReportingInterval)
                {
                    await _agentsStateReporter.StopAsync(token).ConfigureAwait(false);
                    // Recorded only after StopAsync completes, so a failed call is retried on the
                    // next run.
                    LastFullStateReportingTimestamp = currentTimestamp;
                }
                else
                {
                    await _agentsStateReporter.StartAsync(token).ConfigureAwait(false);
                }
            }
            catch (AgentStateServiceIsNotConfiguredException)
            {
                Log.Info("event_name=ReportAgentsStateFailedDueToAgentStateServiceIsNotConfigured");
                // The back-off is measured from a fresh clock read, not from currentTimestamp.
                NextAllowedTimeForReportingAttempt = _systemClock.UtcNow.AddHours(1);
            }
            catch (Exception ex)
            {
                // Swallowed so that one failure does not propagate out of DoJob.
                Log.Error("event_name=ReportAgentsStateFailed", ex);
            }
        }
    }
}
