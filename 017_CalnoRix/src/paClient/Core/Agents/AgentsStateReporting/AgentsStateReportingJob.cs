/*
 * Runs every five seconds and reports agent state, sending a full report when at least an hour has
 * passed since the last successful one and only modified state otherwise.
 * LastFullStateReportingTimestamp starts at DateTime's default value, so the first run always
 * sends a full report. If the service reports that it is not configured, attempts pause for an
 * hour. Any other exception is logged, and the next run tries again.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.AgentState.Contracts;
using ZalriVio.Auditing;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting;
using CalnoRix.ZalriVio.MasterService.AgentsManagement;
using CalnoRix.ZalriVio.Metrics;
using CalnoRix.ZalriVio.Metrics.Http;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.Services;

namespace paClient.Core.Agents.AgentsStateReporting
{
    internal class AgentsStateReportingJob : RepetitiveJob
    {
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger("AgentsStateReportingJob");
        private static readonly TimeSpan _jobInterval = TimeSpan.FromSeconds(5);
        /// <summary>
        /// Minimum gap between full reports. Runs inside this gap send only modified state.
        /// </summary>
        private static readonly TimeSpan _fullStateReportingInterval = TimeSpan.FromHours(1);

        /// <summary>
        /// Updated only after a full report succeeds, so a failed full report is attempted again on
        /// the next run.
        /// </summary>
        private DateTime LastFullStateReportingTimestamp { get; set; }

        private DateTime? NextAllowedTimeForReportingAttempt { get; set; }

        private readonly IAgentsStateReporter _agentsStateReporter;
        private readonly ISystemClock _systemClock;

        public AgentsStateReportingJob(IAgentsStateReporter agentsStateReporter, ISystemClock systemClock)
        {
            _agentsStateReporter = agentsStateReporter ?? throw new ArgumentNullException(nameof(agentsStateReporter));
            _systemClock = systemClock ?? throw new ArgumentNullException(nameof(systemClock));
        }

        protected override TimeSpan GetJobInterval()
        {
            return _jobInterval;
        }

        protected override void DoJob(CancellationToken token)
        {
            Log.Debug("event_name=ExecutingAgentsStateReportingJob");
            // Waits synchronously, so each run finishes its report before the job returns.
            DoJobAsync(token).GetAwaiter().GetResult();
            Log.Debug("event_name=ExecutedAgentsStateReportingJob");
        }

        private async Task DoJobAsync(CancellationToken token)
        {
            try
            {
                // The clock is read once so the pause check, the interval check and the stored
                // timestamp all use the same instant.
                var currentTimestamp = _systemClock.UtcNow;

                if (NextAllowedTimeForReportingAttempt != null)
                {
                    if (currentTimestamp < NextAllowedTimeForReportingAttempt)
                    {
                        Log.Debug("event_name=ReportAgentsStateSkipped");
                        return;
                    }
                }

                // With the last full report at 10:00, a run at 10:59:58 has a gap of 59:58 and
                // sends modified state. A run at 11:00:03 has a gap of at least one hour and sends
                // a full report.
                if (currentTimestamp - LastFullStateReportingTimestamp >= _fullStateReportingInterval)
                {
                    await _agentsStateReporter.ReportFullAgentsState(token);
                    LastFullStateReportingTimestamp = currentTimestamp;
                }
                else
                {
                    await _agentsStateReporter.ReportModifiedAgentsState(token);
                }
            }
            catch (AgentStateServiceIsNotConfiguredException)
            {
                Log.Info("event_name=ReportAgentsStateFailedDueToAgentStateServiceIsNotConfigured");
                // The pause is computed from a fresh clock reading, not from currentTimestamp, and
                // it is never cleared. It simply expires once the clock passes it.
                NextAllowedTimeForReportingAttempt = _systemClock.UtcNow.AddHours(1);
            }
            catch (Exception exception)
            {
                Log.Error("event_name=ReportAgentsStateFailed", exception);
            }
        }
    }
}
