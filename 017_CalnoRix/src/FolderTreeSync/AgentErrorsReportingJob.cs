/*
 * Repeating job whose interval is five seconds; each run calls PauseAsync on the injected
 * background worker and blocks until it finishes. An AgentStateServiceIsNotConfiguredException
 * from that call suppresses attempts for one hour, while any other exception is only logged, so
 * the next run tries again.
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
    internal class AgentErrorsReportingJob : RepetitiveJob
    {
        private static readonly ILog Log = LogManager.GetLogger("AgentErrorsReportingJob");
        private static readonly TimeSpan JobInterval = TimeSpan.FromSeconds(5);

        private readonly IBackgroundWorker _agentsStateReporter;
        private readonly ISystemClock _systemClock;

        /// <summary>
        /// Null means no back-off is active; otherwise runs before this UTC time return early.
        /// </summary>
        private DateTime? NextAllowedTimeForReportingAttempt { get; set; }

        public AgentErrorsReportingJob(IBackgroundWorker agentsStateReporter, ISystemClock systemClock)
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
            Log.Debug("event_name=ExecutingAgentErrorsReportingJob");
            // Blocks the synchronous DoJob on the async work; GetResult would rethrow, but
            // DoJobAsync catches every exception itself.
            DoJobAsync(token).GetAwaiter().GetResult();
            Log.Debug("event_name=ExecutedAgentErrorsReportingJob");
        }

        private async Task DoJobAsync(CancellationToken token)
        {
            try
            {
                if (NextAllowedTimeForReportingAttempt != null &&
                    _systemClock.UtcNow < NextAllowedTimeForReportingAttempt)
                {
                    Log.Debug("event_name=ReportAgentErrorsSkipped");
                    return;
                }

                await _agentsStateReporter.PauseAsync(token).ConfigureAwait(false);
            }
            catch (AgentStateServiceIsNotConfiguredException)
            {
                Log.Info("event_name=ReportAgentErrorsFailedDueToAgentStateServiceIsNotConfigured");
                // Example: a failure at 09:00 UTC means runs until 10:00 UTC are skipped; only
                // another such failure sets a new back-off.
                NextAllowedTimeForReportingAttempt = _systemClock.UtcNow.AddHours(1);
            }
            catch (Exception ex)
            {
                // Other failures set no back-off, so the next interval retries.
                Log.Error("event_name=ReportAgentErrorsFailed", ex);
            }
        }
    }
}
