/*
 * Extends the shared report event parameters with a list of error messages and a notification
 * dispatcher type.
 */
using ZalriVio.Auditing.Models;
using CalnoRix.ZalriVio.TelemetryReportHelper.DataStructure;
using System;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
    public class ReportComposeErrorsParameters : ReportEventParametersBase
    {
        public ReportComposeErrorsParameters()
        {
        }

        /// <summary>
        /// Defaults to an empty array, so readers see no errors rather than null unless one is
        /// assigned.
        /// </summary>
        public string[] Errors { get; set; } = Array.Empty<string>();
        public NotificationDispatcherTypes NotificationDispatcherType { get; set; }
    }
}
