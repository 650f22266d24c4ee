using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Auditing;
using Auditing.Interfaces;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.General;
using log4net;

namespace A;

internal partial class OutboundConnectionErrorReporter : QRB
{
    private static readonly ILog Log = LogManager.GetLogger("MonitorOutboundConnectionErrorReporter");

    private readonly IAuditingManager auditingManager;

    private readonly IAgentsStateRepository agentsStateRepository;

    public OutboundConnectionErrorReporter(IEventLog eventLog, IAuditingManager auditingManager, IAgentsStateRepository agentsStateRepository)
    {
        // The event log is stored in the inherited member P, which WriteEventLog uses. All three
        // dependencies are required, and a null one throws here instead of at first report.
        P = eventLog ?? throw new ArgumentNullException("eventLog");
        this.auditingManager = auditingManager ?? throw new ArgumentNullException("auditingManager");
        this.agentsStateRepository = agentsStateRepository ?? throw new ArgumentNullException("agentsStateRepository");
    }

    public void I(string message, string serverAddress, Exception exception)
    {
        Log.Error(message + " serverAddress='" + serverAddress + "'", exception);
        // A null address is shown as "N/A" in the event log text. The stats and audit details
        // below receive the raw value.
        WriteEventLog(message, exception, 1124, "Server address: " + (serverAddress ?? "N/A"));
        ReportStats(message, exception, Tuple.Create<string, object>("serverAddress", serverAddress));
        // Audit details use display labels such as "Server Address", unlike the camel-case keys
        // sent to stats.
        WriteAudit(message, exception, Tuple.Create<string, object>("Server Address", serverAddress));
    }

    public void N(string message, string computerGuid, string computerName, Exception exception)
    {
        Log.Error(message + " computerGuid='" + computerGuid + "' computerName='" + computerName + "'", exception);
        WriteEventLog(message, exception, 1125, "Computer GUID: " + (computerGuid ?? "N/A"), "Computer name: " + (computerName ?? "N/A"));
        ReportStats(message, exception, Tuple.Create<string, object>("computerGuid", computerGuid), Tuple.Create<string, object>("computerName", computerName));
        // Only the computer name goes into the audit entry; the GUID is logged and sent to stats
        // only.
        WriteAudit(message, exception, Tuple.Create<string, object>("Computer Name", computerName));
        // The repository entry is keyed by computer name, so without a name nothing is recorded
        // there.
        if (!string.IsNullOrEmpty(computerName))
        {
            IReadOnlyDictionary<string, string> info = new LNV().W(exception?.Message).P(exception?.StackTrace).Z();
            agentsStateRepository.AddAgentError(computerName, ConnectionType.Outbound, message, info);
        }
    }

    /// <summary>
    /// Text layout: the message, a blank line, each context line, a blank line, then the exception
    /// description. It is written as an Error entry through ForceLog.
    /// </summary>
    private void WriteEventLog(string message, Exception exception, int eventId, params string[] lines)
    {
        StringBuilder stringBuilder = new StringBuilder().AppendLine(message).AppendLine();
        foreach (string value in lines)
        {
            stringBuilder.AppendLine(value);
        }
        stringBuilder.AppendLine().AppendLine(sxEventLog.GetExceptionDescription(exception, true));
        P.ForceLog(stringBuilder.ToString(), EventLogEntryType.Error, eventId, true);
    }

    private static void ReportStats(string message, Exception exception, params Tuple<string, object>[] details)
    {
        // When no stats controller is available, ?. skips reporting without error.
        StatsController.GetController()?.ReportError("OutboundConnectionError", "OutboundConnection", message, exception, details);
    }

    private void WriteAudit(string message, Exception exception, params Tuple<string, object>[] details)
    {
        // Each audit entry gets a new random id and a new random group id.
        ActionAuditLogEntry entry = AuditEntryCreator.CreateAuditEntry<ActionAuditLogEntry>(Guid.NewGuid().ToString(), "Outbound connection", null, null);
        entry.GroupId = Guid.NewGuid().ToString();
        entry.ErrorMessage = message + ": " + exception.Message;
        // ToDictionary throws on duplicate keys, so the labels passed in one call must be
        // distinct.
        entry.Details = new CalnoRix.Core.Auditing.AuditObjectDetails(details.ToDictionary((Tuple<string, object> x) => x.Item1, (Tuple<string, object> x) => x.Item2));
        entry.Status = ActionStatus.Error;
        entry.IsPairedOnClient = true.ToString();
        // The insert runs on a thread-pool task that is not awaited, so reporting does not block
        // the caller, and exceptions from the insert are not seen here.
        Task.Run(() => auditingManager.InsertLogEntry(entry));
    }
}
