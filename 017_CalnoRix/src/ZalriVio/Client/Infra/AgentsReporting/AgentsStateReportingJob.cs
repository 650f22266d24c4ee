/*
 * Every five seconds, sends agent state to the service through the reporter. It sends the full
 * state when an hour or more has passed since the last full report, and only the modified state
 * otherwise. After AgentStateServiceIsNotConfiguredException, runs are held off for an hour by a
 * stored time. Other exceptions are logged without touching either timestamp, so the next run
 * retries the same kind of report.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting;
using paClient.Core.Agents.AgentsStateReporting;

namespace ZalriVio.Client.Infra.AgentsReporting
{
    internal class AgentsStateReportingJob : RepetitiveJob
    {
        private static readonly ILog Logger = LogManager.GetLogger("AgentsStateReportingJob");
        private static readonly TimeSpan JobInterval = TimeSpan.FromSeconds(5);
        private static readonly TimeSpan StateReportingInterval = TimeSpan.FromHours(1);

        private readonly IAgentsStateReporter _agentsStateReporter;
        private readonly ISystemClock _systemClock;

        /// <summary>
        /// Starts at DateTime.MinValue, so the first run sends the full state.
        /// </summary>
        private DateTime LastFullStateReportingTimestamp { get; set; }
        private DateTime? NextAllowedTimeForReportingAttempt { get; set; }

        public AgentsStateReportingJob(IAgentsStateReporter agentsStateReporter, ISystemClock systemClock)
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
            Logger.Debug("event_name=ExecutingAgentsStateReportingJob");
            ProcessReportingAsync(token).GetAwaiter().GetResult();
            Logger.Debug("event_name=ExecutedAgentsStateReportingJob");
        }

        private async Task ProcessReportingAsync(CancellationToken token)
        {
            try
            {
                // Read once so that the interval check and the stored timestamp use the same
                // instant.
                var now = _systemClock.UtcNow;

                if (NextAllowedTimeForReportingAttempt.HasValue && now < NextAllowedTimeForReportingAttempt.Value)
                {
                    Logger.Debug("event_name=ReportAgentsStateSkipped");
                    return;
                }

                // Example: after a full report at 10:00, a run at 10:59:58 sends modified state
                // and the run at 11:00:03 sends full state.
                if (now - LastFullStateReportingTimestamp >= StateReportingInterval)
                {
                    await _agentsStateReporter.ReportFullAgentsState(token).ConfigureAwait(false);
                    // Set only after the full report completes, so a failed full report is tried
                    // again on the next run instead of waiting another hour.
                    LastFullStateReportingTimestamp = now;
                }
                else
                {
                    await _agentsStateReporter.ReportModifiedAgentsState(token).ConfigureAwait(false);
                }
            }
            catch (AgentStateServiceIsNotConfiguredException)
            {
                Logger.Info("event_name=ReportAgentsStateFailedDueToAgentStateServiceIsNotConfigured");
                NextAllowedTimeForReportingAttempt = _systemClock.UtcNow.AddHours(1);
            }
            catch (Exception ex)
            {
                Logger.Error("event_name=ReportAgentsStateFailed", ex);
            }
        }
    }
}
