/*
 * Extends the shared report event parameters with a total count, a failure count and one error
 * message, all as plain settable properties.
 */
using ZalriVio.Auditing.Models;
using CalnoRix.ZalriVio.TelemetryReportHelper.DataStructure;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
    public class ReportComposeParameters : ReportEventParametersBase
    {
        public ReportComposeParameters()
        {
        }

        public int Total { get; set; }

        public int Failures { get; set; }

        public string Error { get; set; }
    }
}
