/*
 * Runs every five seconds and blocks on an asynchronous call that reports agent errors through the
 * reporter. When the reporter throws AgentStateServiceIsNotConfiguredException, the job stores a
 * time one hour ahead. Each run checks that time first and skips itself until it has passed. Any
 * other exception is logged and the next run tries again.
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
    internal class AgentErrorsReportingJob : RepetitiveJob
    {
        private static readonly ILog Logger = LogManager.GetLogger("AgentErrorsReportingJob");
        private static readonly TimeSpan JobInterval = TimeSpan.FromSeconds(5);

        private readonly IAgentsStateReporter _agentsStateReporter;
        private readonly ISystemClock _systemClock;

        /// <summary>
        /// Null until the service is first found unconfigured; it is only ever moved forward by a
        /// later such failure, never cleared.
        /// </summary>
        private DateTime? NextAllowedTimeForReportingAttempt { get; set; }

        public AgentErrorsReportingJob(IAgentsStateReporter agentsStateReporter, ISystemClock systemClock)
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
            Logger.Debug("event_name=ExecutingAgentErrorsReportingJob");
            // Blocks the job thread until the attempt finishes, so DoJob returns only afterwards;
            // exceptions are caught inside ProcessReportingAsync and do not reach the base job.
            ProcessReportingAsync(token).GetAwaiter().GetResult();
            Logger.Debug("event_name=ExecutedAgentErrorsReportingJob");
        }

        private async Task ProcessReportingAsync(CancellationToken token)
        {
            try
            {
                if (NextAllowedTimeForReportingAttempt.HasValue && _systemClock.UtcNow < NextAllowedTimeForReportingAttempt.Value)
                {
                    Logger.Debug("event_name=ReportAgentErrorsSkipped");
                    return;
                }

                await _agentsStateReporter.ReportAgentErrors(token).ConfigureAwait(false);
            }
            catch (AgentStateServiceIsNotConfiguredException)
            {
                Logger.Info("event_name=ReportAgentErrorsFailedDueToAgentStateServiceIsNotConfigured");
                // Example: a failure at 10:00 UTC sets 11:00, so every run before 11:00 is
                // skipped.
                NextAllowedTimeForReportingAttempt = _systemClock.UtcNow.AddHours(1);
            }
            catch (Exception ex)
            {
                Logger.Error("event_name=ReportAgentErrorsFailed", ex);
            }
        }
    }
}
