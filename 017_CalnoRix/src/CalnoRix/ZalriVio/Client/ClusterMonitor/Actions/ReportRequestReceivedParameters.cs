/*
 * Extends the shared report event parameters with the details of a received request: instruction
 * and record ids, table, free-form user input and the requester's UPN and email.
 */
using ZalriVio.Auditing.Models;

using CalnoRix.ZalriVio.TelemetryReportHelper.DataStructure;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
    public class ReportRequestReceivedParameters : ReportEventParametersBase
    {
        public ReportRequestReceivedParameters()
        {
        }

        public string InstructionId { get; set; }

        /// <summary>
        /// Has no default value, so it is null until assigned.
        /// </summary>
        public string[] RecordIds { get; set; }

        public string Table { get; set; }

        public object UserInput { get; set; }

        public string Upn { get; set; }

        public string Email { get; set; }
    }
}
