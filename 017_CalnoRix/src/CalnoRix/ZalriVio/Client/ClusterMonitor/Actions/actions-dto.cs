/*
 * Holds plain parameter objects for telemetry reports on action status, compose results and
 * received requests, plus the data used to send an action notification to a URL. They carry values
 * only and contain no logic.
 */
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
    /// <summary>
    /// Parameters for telemetry report: action status
    /// </summary>
    public class ReportActionStatusParameters 
    {
        public string EventName { get; set; }
        public string Message { get; set; }
        public ActionRequestEntry ActionResult { get; set; }
        /// <summary>
        /// Nullable, so a report can leave the notification outcome unset rather than true or
        /// false.
        /// </summary>
        public bool? IsNotified { get; set; }
        public string NotificationUrl {  get; set; }
        public NotificationDispatcherTypes NotificationDispatcherType { get; set; }
    }

    /// <summary>
    /// Parameters for telemetry report: verify queue
    /// </summary>
    public class ReportComposeParameters : ReportEventParametersBase
    {
        /// <summary>
        /// Reported as given; nothing here checks Failures against Total.
        /// </summary>
        public int Total { get; set; }
        public int Failures { get; set; }
        public NotificationDispatcherTypes NotificationDispatcherType { get; set; }
        public string Error { get; set; }
    }

    /// <summary>
    /// Parameters for telemetry report: request received
    /// </summary>
    public class ReportRequestReceivedParameters : ReportEventParametersBase
    {
        public string InstructionId { get; set; }
        public string[] RecordIds { get; set; }
        public string Table { get; set; }
        /// <summary>
        /// Typed as object, so user input of any shape can be attached.
        /// </summary>
        public object UserInput { get; set; }
        public string Upn { get; set; }
        public string Email { get; set; }
    }

    public class ActionApiNotificatonData
    {
        public string NotificationUrl { get; set; }
        public string JwtToken { get; set; }
        public string OperationId { get; set; }
        public string SiteId { get; set; }
        public string MessageType { get; set; }

    }
}
