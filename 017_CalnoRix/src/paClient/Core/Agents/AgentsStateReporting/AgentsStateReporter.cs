/*
 * Holds a bounded backlog of agent errors and runs a periodic job that asks the agents state
 * reporter to send errors. The backlog keeps at most ten entries and drops the oldest when a new
 * one arrives. GetErrors hands out a copy, and RemoveErrors deletes only the entries passed to it,
 * so errors added after a copy was taken stay in the backlog. The job runs every five seconds. If
 * the service reports that it is not configured, the job pauses attempts for an hour; any other
 * failure is only logged and retried on the next run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.AgentState.Contracts;
using ZalriVio.Auditing;
using CalnoRix.ZalriVio;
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
    internal partial class DefaultAgentErrorsReporter
    {
        /// <summary>
        /// Caps the backlog: adding an eleventh error drops the oldest one, leaving ten.
        /// </summary>
        private const int MaxErrorsInPull = 10;

        private readonly LinkedList<AgentErrorData> _errorsToReport;

        public DefaultAgentErrorsReporter()
        {
            _errorsToReport = new LinkedList<AgentErrorData>();
        }

        public bool HasErrors => _errorsToReport.Any();

        /// <summary>
        /// Appends first and trims afterwards, so the count exceeds the cap by at most one and only
        /// until the next line runs.
        /// </summary>
        public void AddError(AgentErrorData agentError)
        {
            _errorsToReport.AddLast(agentError);

            if (_errorsToReport.Count > MaxErrorsInPull)
            {
                _errorsToReport.RemoveFirst();
            }
        }

        public IReadOnlyCollection<AgentErrorData> GetErrors()
        {
            // Returns a copy, so callers can iterate it while the backlog keeps changing.
            return new List<AgentErrorData>(_errorsToReport);
        }

        public void RemoveErrors(IReadOnlyCollection<AgentErrorData> agentErrors)
        {
            foreach (var agentError in agentErrors)
            {
                // LinkedList.Remove deletes the first node equal to the item. It returns false and
                // does nothing for an entry already trimmed from the backlog.
                _errorsToReport.Remove(agentError);
            }
        }
    }

    internal class AgentErrorsReportingJob : RepetitiveJob
    {
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger("AgentErrorsReportingJob");
        private static readonly TimeSpan _jobInterval = TimeSpan.FromSeconds(5);

        /// <summary>
        /// Null until the service is reported as unconfigured. After that it holds the time when
        /// attempts may resume, and it is never reset.
        /// </summary>
        private DateTime? NextAllowedTimeForReportingAttempt { get; set; }

        private readonly IAgentsStateReporter _agentsStateReporter;
        private readonly ISystemClock _systemClock;

        public AgentErrorsReportingJob(IAgentsStateReporter agentsStateReporter, ISystemClock systemClock)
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
            Log.Debug("event_name=ExecutingAgentErrorsReportingJob");
            // Blocks the job thread until the async report finishes, so one run does not overlap
            // the work of the next.
            DoJobAsync(token).GetAwaiter().GetResult();
            Log.Debug("event_name=ExecutedAgentErrorsReportingJob");
        }

        private async Task DoJobAsync(CancellationToken token)
        {
            try
            {
                if (NextAllowedTimeForReportingAttempt != null)
                {
                    // Attempts stay skipped until the clock reaches the stored time, then run
                    // again normally.
                    if (_systemClock.UtcNow < NextAllowedTimeForReportingAttempt)
                    {
                        Log.Debug("event_name=ReportAgentErrorsSkipped");
                        return;
                    }
                }

                await _agentsStateReporter.ReportAgentErrors(token);
            }
            catch (AgentStateServiceIsNotConfiguredException)
            {
                Log.Info("event_name=ReportAgentErrorsFailedDueToAgentStateServiceIsNotConfigured");
                // One hour from the failure. For example, a failure at 10:00 skips every
                // five-second run until 11:00.
                NextAllowedTimeForReportingAttempt = _systemClock.UtcNow.AddHours(1);
            }
            catch (Exception exception)
            {
                // No delay is set here, so an ordinary failure is retried five seconds later.
                Log.Error("event_name=ReportAgentErrorsFailed", exception);
            }
        }
    }
}
