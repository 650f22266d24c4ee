/*
 * Sends each outbound connection failure to several sinks: the log4net logger, the event log, the
 * stats controller when one exists, and the auditing manager. LogOperationFailure handles failures
 * tied to a server address and writes event id 1124. LogOperationFailureDetails handles failures
 * tied to a computer and writes event id 1125; the explicit
 * IOutboundConnectionErrorReporter.Report also leads there. The computer path also records the
 * error against the agent in the agents state repository when a computer name is given.
 */
using Auditing;
using Auditing.Interfaces;
using log4net;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.Core.Auditing;
using CalnoRix.General;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace FolderTreeSync
{
    class OutboundConnectionErrorReporter : IOperationFailureLogger, IOutboundConnectionErrorReporter
    {
        private readonly IEventLog _eventLog;
        private readonly IAuditingManager _auditingManager;
        private readonly IAgentsStateRepository _agentsStateRepository;

        /// <summary>
        /// Initializes a new instance of <see cref="OutboundConnectionErrorReporter"/>
        /// </summary>
        /// <param name="eventLog">Event log to report connections errors</param>
        /// <param name="auditingManager">Auditing manager for audit events</param>
        /// <seealso cref="IEventLog"/>
        /// <seealso cref="IAuditingManager"/>
        public OutboundConnectionErrorReporter(IEventLog eventLog, IAuditingManager auditingManager, IAgentsStateRepository agentsStateRepository)
        {
            // All three dependencies are required, so a null one fails here at construction
            // instead of at the first failure report.
            _eventLog = eventLog ?? throw new ArgumentNullException(nameof(eventLog));
            _auditingManager = auditingManager ?? throw new ArgumentNullException(nameof(auditingManager));
            _agentsStateRepository = agentsStateRepository ?? throw new ArgumentNullException(nameof(agentsStateRepository));
        }

        private static readonly ILog Log = LogManager.GetLogger("MonitorOutboundConnectionErrorReporter");

        public void LogOperationFailure(string message, string serverAddress, Exception ex)
        {
            // A null address shows as empty quotes here, while the event log text below prints
            // "N/A".
            Log.Error($"{message} serverAddress='{serverAddress}'", ex);

            LogEventLog(
                message,
                ex,
                1124, // Using a magic number, because I don't know how to avoid it
                $"Server address: {serverAddress ?? "N/A"}");

            // Stats and audit entries use different key spellings for the same value,
            // "serverAddress" and "Server Address".
            SendStatSignalDisconnectFailure(message, ex, new Tuple<string, object>("serverAddress", serverAddress));

            ReportToMonitorClient(
                message,
                ex,
                new Tuple<string, object>("Server Address", serverAddress));
        }

        /// <summary>
        /// Explicit interface member that only forwards, so callers through the interface get
        /// exactly the computer-path behaviour.
        /// </summary>
        void IOutboundConnectionErrorReporter.Report(string message, string computerGuid, string computerName, Exception ex)
            => LogOperationFailureDetails(message, computerGuid, computerName, ex);

        public void LogOperationFailureDetails(string message, string computerGuid, string computerName, Exception ex)
        {
            Log.Error($"{message} computerGuid='{computerGuid}' computerName='{computerName}'", ex);

            LogEventLog(
                message,
                ex,
                1125, // Using a magic number, because I don't know how to avoid it
                $"Computer GUID: {computerGuid ?? "N/A"}",
                $"Computer name: {computerName ?? "N/A"}");

            SendStatSignalDisconnectFailure(
                message, 
                ex, 
                new Tuple<string, object>("computerGuid", computerGuid), 
                new Tuple<string, object>("computerName", computerName));

            // The audit details carry only the computer name; the GUID goes to the logger, the
            // event log and stats.
            ReportToMonitorClient(
                message,
                ex,
                new Tuple<string, object>("Computer Name", computerName));

            // Repository errors are keyed by computer name, so a null or empty name skips this
            // step.
            if (!string.IsNullOrEmpty(computerName))
            {
                // The exception's message and stack trace become the detail entries stored with
                // the agent's error.
                IReadOnlyDictionary<string, string> errorDetails = new AgentErrorDataBuilder()
                    .WithExceptionMessage(ex?.Message)
                    .WithStackTrace(ex?.StackTrace)
                    .Build();

                _agentsStateRepository.AddAgentError(computerName, ConnectionType.Outbound, message, errorDetails);
            }
        }

        private void LogEventLog(string message, Exception ex, int errorCode, params string[] additionalMessageParameters)
        {
            // Event text layout: message, blank line, one line per extra parameter, blank line,
            // exception description. For example, a server failure yields the message, "Server
            // address: N/A", and then the exception text.
            var sb = new StringBuilder()
                .AppendLine(message)
                .AppendLine();

            foreach (var additionalParameter in additionalMessageParameters)
            {
                sb.AppendLine(additionalParameter);
            }

            var eventLogMessage = sb
                .AppendLine()
                .AppendLine(sxEventLog.GetExceptionDescription(ex, true))
                .ToString();

            _eventLog.ForceLog(eventLogMessage, System.Diagnostics.EventLogEntryType.Error, errorCode, true);
        }

        private static void SendStatSignalDisconnectFailure(string message, Exception ex, params Tuple<string, object>[] nameValuePairs)
        {
            // Stats reporting is optional: without a controller the method returns silently and
            // the other sinks still run.
            IStatsController statsController = StatsController.GetController();
            if (statsController == null)
            {
                return;
            }

            statsController.ReportError(
                "OutboundConnectionError",
                "OutboundConnection",
                message,
                ex,
                nameValuePairs);
        }

        private void ReportToMonitorClient(string message, Exception ex, params Tuple<string, object>[] details)
        {
            // Two separate new GUIDs are used, one passed to CreateAuditEntry and one as GroupId,
            // so each failure gets its own group id.
            var auditLogEntry = AuditEntryCreator.CreateAuditEntry<ActionAuditLogEntry>(Guid.NewGuid().ToString(), "Outbound connection", null, null);
            auditLogEntry.GroupId = Guid.NewGuid().ToString();

            auditLogEntry.ErrorMessage = $"{message}: {ex.Message}";
            // Each caller passes one pair, so ToDictionary cannot hit a duplicate key here.
            auditLogEntry.Details = new AuditObjectDetails(details.ToDictionary(x => x.Item1, x => x.Item2));
            auditLogEntry.Status = ActionStatus.Error;
            auditLogEntry.IsPairedOnClient = "True";
            // The insert is started on the thread pool and not awaited, so this method returns
            // before the entry is stored.
            var task = Task.Run(async () => await _auditingManager.InsertLogEntry(auditLogEntry));
        }
    }
}
