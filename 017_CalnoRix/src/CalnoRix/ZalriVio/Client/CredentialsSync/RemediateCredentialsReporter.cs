/*
 * Turns credential remediation outcomes into named events for the stats controller. Each event
 * carries this component's name, a message and key/value fields, and credential lists are
 * flattened into one comma-separated string per field.
 */
using CalnoRix.ZalriVio.Stats;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.CredentialsSync
{
    public class RemediateCredentialsReporter
    {
        private readonly IStatsController _statsController;

        private readonly string componentName;
        public RemediateCredentialsReporter(IStatsController statsController)
        {
            _statsController = statsController;
            this.componentName = "RemediateCredentialsReporter";
        }

        public void ReportPushCredentials(PushCredentialsReporterData data)
        {
            // string.Join uses each CredentialsReportData's ToString, and it throws if
            // CredentialsList is null.
            this._statsController.ReportEvent("PushCredentials", this.componentName, "Reporting remediate credentials push",
                new System.Tuple<string, object>("push_monitor", data.PushingMonitor),
                new System.Tuple<string, object>("receiving_monitor", data.ReceivingMonitor),
                new System.Tuple<string, object>("credentials_id", string.Join(",", data.CredentialsList)),
                new System.Tuple<string, object>("origin_flow", data.Origin)
                );
        }


        public void ReportTakeCredentials(TakeCredentialsReporterData data)
        {
            this._statsController.ReportEvent("TakeCredentials", this.componentName, "Reporting remediate credentials push",
                new System.Tuple<string, object>("credentials_id", string.Join(",", data.CredentialsList)),
                new System.Tuple<string, object>("origin_flow", data.Origin)
                );
        }

        public void ReportError(ErrorCredentialsReporterData data) {
            // The event message is the caller's Message, while ErrorMessage travels as a separate
            // field.
            this._statsController.ReportEvent("SyncCredentialsError", this.componentName, data.Message,
                new System.Tuple<string, object>("node_id", data.NodeId),
                new System.Tuple<string, object>("outdated_credentials_ids", string.Join(",", data.OutdatedCredentialsIds)),
                new System.Tuple<string, object>("error_message", data.ErrorMessage)
                );
        }
    }

    /// <summary>
    /// Fields shared by push and take reports: the credentials involved and the origin flow label.
    /// </summary>
    public class BaseRemediateCredentialsReporterData
    {
        public List<CredentialsReportData> CredentialsList { get; set; }
        public string Origin { get; set; }
    }

    /// <summary>
    /// Adds the two monitors of a push: the one sending the credentials and the one receiving them.
    /// </summary>
    public class PushCredentialsReporterData: BaseRemediateCredentialsReporterData
    {
        public string PushingMonitor { get; set; }
        public string ReceivingMonitor { get; set; }
    }
}
